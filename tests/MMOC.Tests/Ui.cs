using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

// The windows share one display, Application.Idle and Application.OpenForms: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MMOC.Tests
{
    // Drives the program's windows as a user would: starts frmMain on a host seeded as start.sh seeds it, reads its
    // controls by name, and answers the modal dialogs it opens from Application.Idle.
    static class Ui
    {
        public static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        // What Windows and an installer provide (start.sh), then the main window shown; the splash closes by itself.
        public static frmMain Start()
        {
            Directory.CreateDirectory(Path.Combine(AppData, "Vsaft2"));
            // Mono's file dialogs fall back to the desktop folder when their last folder is gone, and say so if it is missing
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            RegistryKey u = Registry.CurrentUser;
            u.CreateSubKey(@"Control Panel\Desktop\WindowMetrics").SetValue("AppliedDPI", 96);
            u.CreateSubKey(@"Software\MMOC\FileMRUList");
            u.CreateSubKey(@"Software\MMOC\TECPLOT").SetValue("Name", Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
                .Select(d => Path.Combine(d, "tecplot.exe")).First(File.Exists)); // the stand-in, on PATH (build.sh)
            frmMain f = new frmMain();
            f.Show();
            Application.DoEvents();
            return f;
        }

        // Disposes the window after the dialogs it still owns: under Mono a dialog finalized after its owner crashes the runner.
        public static void Stop(Form f)
        {
            foreach (Form o in f.OwnedForms) o.Dispose();
            f.Dispose();
        }

        // A private member (field or property) of the form, by its name in the sources.
        public static T Get<T>(object o, string name)
        {
            const BindingFlags b = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            FieldInfo f = o.GetType().GetField(name, b);
            return (T)(f != null ? f.GetValue(o) : o.GetType().GetProperty(name, b).GetValue(o));
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        public static void Menu(Form f, string name) { Get<MenuItem>(f, name).PerformClick(); }
        public static void Press(Form f, string name) { Get<Button>(f, name).PerformClick(); }

        // Answers the next modal dialog of type T: fill sets its controls, then its accept button (else OK) is clicked.
        public static void Answer<T>(Action<Form> fill) where T : Form
        {
            EventHandler h = null;
            h = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.Modal && f is T)
                    {
                        Application.Idle -= h;
                        fill(f);
                        if (f.AcceptButton != null) f.AcceptButton.PerformClick(); else f.DialogResult = DialogResult.OK;
                        return;
                    }
            };
            Application.Idle += h;
        }

        // Answers the next message box by its text: the button with the given caption, and keeps what it said. The handler
        // is returned, to be taken off Application.Idle where no box may come.
        public static EventHandler AnswerMessage(string button, Action<string> said = null)
        {
            EventHandler h = null;
            h = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.Modal && f.GetType().Name == "MessageBoxForm")
                    {
                        Application.Idle -= h;
                        said?.Invoke(Get<string>(f, "msgbox_text"));
                        foreach (Control c in f.Controls)
                            if (c is Button && c.Text.Replace("&", "") == button) { ((Button)c).PerformClick(); return; }
                    }
            };
            Application.Idle += h;
            return h;
        }

        // Answers the next Open/Save file dialog with a path: under Mono the dialog is a form of its own (CommonDialog's
        // DialogForm); as a user would, it goes to the path's folder (the one Mono remembers from the last dialog may be a
        // deleted test folder), types the file name and clicks Open/Save.
        public static void AnswerFile(string path)
        {
            const BindingFlags b = BindingFlags.NonPublic | BindingFlags.Instance;
            EventHandler h = null;
            h = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.Modal && f.GetType().Name == "DialogForm" && Get<object>(f, "owner") is FileDialog d)
                    {
                        Application.Idle -= h;
                        object view = typeof(FileDialog).GetField("mwfFileView", b).GetValue(d);
                        view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(path) });
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", b).GetValue(d)).Text = Path.GetFileName(path);
                        ((Button)typeof(FileDialog).GetField("openSaveButton", b).GetValue(d)).PerformClick();
                        return;
                    }
            };
            Application.Idle += h;
        }

        public static void Set(Form f, string name, string text) { f.Controls.Find(name, true)[0].Text = text; }
        public static void Check(Form f, string name) { ((RadioButton)f.Controls.Find(name, true)[0]).Checked = true; }
    }
}
