/*
 * Helpers that drive WinForms programs from tests. WaitFor pumps the message loop while it polls a
 * condition. Start, Find, Text and Click open forms and reach their controls by name. MessageBoxes
 * answers boxes and dialogs from a timer, which ticks whenever messages are pumped, including
 * inside the modal loop a click opens. Test parallelization is turned off for the whole assembly,
 * so tests that share registry keys, units and static settings run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zennotia.Tests.Helpers
{
    public static class Ui
    {
        /// <summary>Pumps messages until done() or 20 s.</summary>
        public static void WaitFor(Func<bool> done)
        {
            // 400 rounds of 50 ms give the 20 s limit. done() is tested before every pump, so a
            // condition that is already true returns at once.
            for (int i = 0; i < 400 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // A condition that turns true during the last sleep still passes, because done() is
            // tested once more here.
            Assert.True(done());
        }

        /// <summary>Starts a program's main form as its Main does, without the mutex.</summary>
        public static T Start<T>() where T : Form, new()
        {
            // The version set here is the test program's assembly version.
            Zennotia.WelbeNo.VMxxxDef.SetAppRev(typeof(T).Assembly.GetName().Version);
            T form = new T();
            form.Show();
            return form;
        }

        public static string Text(Control root, string name)
        {
            return Find<Control>(root, name).Text;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // Single throws when no control, or more than one, has the name, so a misspelled or
            // ambiguous name fails at once.
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>Gives the program a fresh, empty application-data folder.</summary>
        public static void FreshAppData()
        {
            // Each call picks a new GUID-named folder under the temp path; nothing creates the
            // folder here.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        }

        /// <summary>Types a path into an open-file dialog and presses Open.</summary>
        public static void ChooseFile(Form dialog, string path)
        {
            // Only direct children of the dialog are searched: the first drop-down combo box and
            // the first button labelled Open.
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
        }

        public static void Click(Control root, string name)
        {
            Button button = Find<Button>(root, name);
            // Checked first, so a disabled button fails the test with its name rather than the
            // click doing nothing unnoticed.
            Assert.True(button.Enabled, name + " is disabled");
            button.PerformClick();
        }
    }

    /// <summary>
    /// Answers every message box shown while it lives (on any thread), keeping their texts, and
    /// hands any other modal dialog once to OtherDialog.
    /// </summary>
    public sealed class MessageBoxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public DialogResult Answer;
        public Action<Form> OtherDialog;
        /// <summary>
        /// Holds the dialogs already passed to OtherDialog, so a dialog that stays open across
        /// ticks is handed over once.
        /// </summary>
        private readonly HashSet<Form> handled = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public MessageBoxes(DialogResult answer = DialogResult.Yes)
        {
            Answer = answer;
            timer.Tick += (s, e) =>
            {
                // The box type and its private msgbox_text field are found by name through
                // reflection. ToArray copies the matches first, because setting DialogResult
                // closes a box and so changes OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                {
                    lock (Texts) Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = Answer;
                }
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f.GetType().Name != "MessageBoxForm").ToArray())
                {
                    if (OtherDialog != null && handled.Add(dialog)) OtherDialog(dialog);
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
