#!/usr/bin/env bash
# Builds everything (the library, its example, the program, the stand-ins in stubs/) and runs all the tests under Mono.
#   bash build.sh           build, then run every test
#   bash build.sh build     build only
#   bash build.sh example   build, then run the library's short example
set -eu
cd "$(dirname "$0")"
root=$(pwd)
mkdir -p stubs/bin # native stand-ins (MMOC.csproj copies them beside the program) and the PATH launchers
gcc -shared -fPIC -O2 -o stubs/bin/librfft2d.so stubs/rfft2d.c -lm
gcc -shared -fPIC -O2 -o stubs/bin/libuser32.so stubs/user32.c
export PATH="$root/stubs/bin:$PATH" # tecplot.exe, notepad.exe, solver.exe, zgp.exe (refinement)
export MONO_IOMAP=all
dotnet build MMOC.sln -c Release -nologo -v quiet
case "${1:-test}" in
  build) exit 0 ;;
  example) exec mono 001_GeostatisticalLibClasses/example/bin/Release/Example.exe ;;
esac
if [ -z "${DISPLAY:-}" ]; then # the program's tests open windows
  Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
  xvfb=$!; trap 'kill $xvfb 2>/dev/null' EXIT
  export DISPLAY=:97; sleep 2
fi
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472)
passed=0; failed=0; status=0
for t in tests/*/; do
  name=$(basename "$t"); bin="$t/bin/Release"
  [ -f "$bin/$name.dll" ] || { echo "$name: no test assembly"; status=1; continue; }
  cp -n "$runner"/* "$bin"/ # the runner beside the tests: the program's folder is where the stand-ins sit
  rm -f "$bin/results.xml"; mkdir -p "$bin/home" # the tests' own HOME: Mono's registry and %AppData% live there
  (cd "$bin" && HOME="$root/$bin/home" mono xunit.console.exe "$name.dll" -noshadow -noappdomain -xml "$root/$bin/results.xml") || status=1
  p=$(grep -o 'passed="[0-9]*"' "$bin/results.xml" | head -1 | tr -dc 0-9); f=$(grep -o 'failed="[0-9]*"' "$bin/results.xml" | head -1 | tr -dc 0-9)
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
done
echo "$passed passed, $failed failed"
exit $status
