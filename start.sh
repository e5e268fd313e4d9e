#!/usr/bin/env bash
# Starts the program as a user would on this host: builds it if needed, seeds Mono's registry with what Windows and an
# installer provide, puts the stand-ins (stubs/) on PATH, starts the printer, and runs it under Mono (under Xvfb when there
# is no display).
set -eu
cd "$(dirname "$0")"
root=$(pwd)
[ -f 002_MMOC/bin/Release/MMOC.exe ] || bash build.sh build
export MONO_IOMAP=all PATH="$root/stubs/bin:$PATH"
mkdir -p "$HOME/.config/Vsaft2" # %AppData% and the data folder an installer leaves there
TECPLOT="$root/stubs/bin/tecplot.exe" csharp -e 'var u = Microsoft.Win32.Registry.CurrentUser;
var k = u.CreateSubKey(@"Control Panel\Desktop\WindowMetrics"); if (k.GetValue("AppliedDPI") == null) k.SetValue("AppliedDPI", 96);
u.CreateSubKey(@"Software\MMOC\FileMRUList");
k = u.CreateSubKey(@"Software\MMOC\TECPLOT"); if (k.GetValue("Name") == null) k.SetValue("Name", System.Environment.GetEnvironmentVariable("TECPLOT"));' >/dev/null
pids="" # what this script starts, ended with it
trap 'kill $pids 2>/dev/null' EXIT
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :98 -screen 0 1280x1024x24 >/dev/null 2>&1 &
  pids="$pids $!"
  export DISPLAY=:98; sleep 2
fi
# The printer: CUPS (cupsd, started when none runs) and its PDF printer, added when there is none (the PDF lands in ~/PDF).
# One that an installer started may still be starting, so this waits until the scheduler answers.
for i in $(seq 60); do
  lpstat -r 2>/dev/null | grep -q "is running" && break
  pgrep -x cupsd >/dev/null || { cupsd -f & pids="$pids $!"; }
  sleep 1
done
lpstat -p >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
cd 002_MMOC/bin/Release
mono MMOC.exe "$@"
