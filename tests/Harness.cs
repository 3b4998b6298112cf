/*
 * Each Session gets its own temporary data folder, registers that folder as the data path and
 * starts a host in ribbon or menu mode. Tests drive the host with Run command lines and read cells
 * back with Value. Dialogs answers the modal forms that those commands raise by polling with
 * WinForms timers, and it records each dialog's title and text in Seen; a per-thread watch closes
 * any dialog left unanswered. Tests run one at a time because the registry value and Seen are
 * shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MagiaTests
{
    // One host example with its own data folder (HKLM\SOFTWARE\Magia\DataPath), as a user starts it.
    internal sealed class Session
    {
        public readonly string sData = Path.Combine(Path.GetTempPath(), "magia-" + Guid.NewGuid().ToString("N"));
        public ExcelHost.Host Host;

        static Session()
        {
            // This runs once, before any session writes the registry, so the registry emulation
            // that reads this variable keeps its store under the temp folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "magia-registry"));
        }

        public Session(string sMode, bool bTemplate = false)
        {
            // The watch starts before the host does, so a dialog raised while the host loads
            // cannot hang the test either.
            Dialogs.Watch();
            Directory.CreateDirectory(sData);
            if (bTemplate)
                File.Copy(Path.Combine(Root, "DralaTix", "Data", "MagiaT.xltx"), Path.Combine(sData, "MagiaT.xltx"));
            Start(sMode);
        }

        public static string Root
        {
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..")); }
        }

        public Excel.Application App { get { return Host.App; } }

        public void Start(string sMode)
        {
            // The folder is written before the host is built, so a restart through Start also uses
            // this session's folder.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Magia", "DataPath", sData);
            Host = new ExcelHost.Host(sMode);
        }

        // Runs host commands; an exception out of the add-in fails the test.
        public string Run(params string[] asLines)
        {
            string s = string.Concat(asLines.Select(Host.Run));
            Assert.DoesNotContain("Exception", s);
            return s;
        }

        // Whether the ribbon button (by name) or command bar button (by caption without '&') is enabled; null when absent.
        public bool? Enabled(string sName)
        {
            foreach (string sLine in Host.Run("state").Split('\n'))
            {
                // Example: the ribbon line "StartMagia (Start Magia): enabled" leaves "StartMagia
                // (Start Magia)", which matches by name. The menu line "Worksheet Menu Bar: &Start
                // Magia: enabled" loses its & and matches "Start Magia" by its ending.
                int n = sLine.LastIndexOf(": ");
                string sLeft = n < 0 ? "" : sLine.Substring(0, n).Replace("&", "");
                if (sLeft.StartsWith(sName + " (") || sLeft.EndsWith(": " + sName))
                    return sLine.EndsWith("enabled");
            }
            return null;
        }

        public object Value(string sCell, string sSheet = null)
        {
            Excel.Worksheet ws = sSheet == null ? App.ActiveSheet : App.ActiveWorkbook.Sheets[sSheet];
            return ws.Range[sCell].Value;
        }

        // Double-clicks row n of the picker window.
        public static void Pick(int n)
        {
            ListView list = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Magia" && f.Visible).Controls.OfType<ListView>().Single();
            list.Items[n].Selected = true;
            // OnDoubleClick is protected, so reflection is used to raise the same event a real
            // double-click would. The item index is zero-based.
            typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(list, new object[] { EventArgs.Empty });
        }
    }

    // Answers the next modal dialogs in turn, as a user would; each answer is handed the dialog.
    internal static class Dialogs
    {
        public static readonly List<string> Seen = new List<string>();

        [ThreadStatic]
        private static Timer s_Watch;

        // A dialog that no answer expects is closed after a second or two, so that the test fails instead of hanging.
        public static void Watch()
        {
            if (s_Watch != null)
                return;
            Form stuck = null;
            s_Watch = new Timer { Interval = 1500 };
            s_Watch.Tick += (s, e) =>
            {
                // A dialog is closed only when the same form is topmost at two ticks in a row,
                // which is between 1.5 and 3 seconds after it appears.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
                if (f != null && f == stuck)
                {
                    Seen.Add("unanswered " + f.Text);
                    f.Close();
                }
                stuck = f;
            };
            s_Watch.Start();
        }

        public static IDisposable Answer(params Action<Form>[] aAnswers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(aAnswers);
            Form last = null;
            Timer timer = new Timer { Interval = 50 };
            // Because Seen is cleared here, it only ever holds the dialogs met since the latest
            // Answer.
            Seen.Clear();
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
                if (f == null || f == last)
                    return;
                last = f;
                // When the form has a private msgbox_text field, that field's value is recorded;
                // otherwise the form's labels are joined. This gives entries such as "Magia:
                // Please enter a sheet name."
                System.Reflection.FieldInfo text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Seen.Add(f.Text + ": " + (text != null ? text.GetValue(f) : string.Join(" ", f.Controls.OfType<Label>().Select(l => l.Text))));
                // The timer is disposed before the last answer is handed over, so this call
                // answers no later dialog. The form kept in last stops the same dialog from being
                // answered twice.
                if (queue.Count == 1)
                    timer.Dispose();
                Action<Form> answer = queue.Dequeue();
                // BeginInvoke posts the answer to the dialog's message loop, so the tick returns
                // before a button press closes the form.
                f.BeginInvoke((Action)(() => answer(f)));
            };
            timer.Start();
            // Disposing the returned timer drops any answers still queued, which is what the using
            // blocks rely on.
            return timer;
        }

        public static Action<Form> Press(string sButton, params string[] asFields)
        {
            return f =>
            {
                for (int i = 0; i < asFields.Length; i += 2)
                    f.Controls.Find(asFields[i], true).Single().Text = asFields[i + 1];
                f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == sButton).PerformClick();
            };
        }

        // Types the path into a file dialog and presses Save or Open.
        public static Action<Form> File(string sPath, string sButton)
        {
            return f =>
            {
                f.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = sPath;
                Press(sButton)(f);
            };
        }
    }
}
