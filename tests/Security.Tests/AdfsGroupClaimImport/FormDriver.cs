/*
 * Lets the tests drive the import form as a user would. A WinForms timer polls the open forms and
 * answers any message box or file dialog while a button's handler is blocked inside it. Click and
 * LoadFile store the answer or file name in fields before clicking, and the tick handler reads
 * those fields. They must therefore be set before the click that opens the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SYSATRO.AdfsGroupClaimImport;

namespace Security.Tests.AdfsGroupClaimImport
{
    /// <summary>
    /// Drives MainFormFase2 as a user would under Xvfb: sets the mode, clicks its buttons, types a
    /// file name into the open dialog, and answers each message box with the answer given
    /// (recording it as "caption: text"). Mono's message box and file dialog are found by their
    /// internal type and fields.
    /// </summary>
    public class FormDriver : IDisposable
    {
        public readonly MainFormFase2 Form = new MainFormFase2();
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// A WinForms timer ticks on the UI thread, and a modal dialog's own message loop keeps
        /// dispatching those ticks. That is how a PerformClick that is blocked in a dialog gets the
        /// dialog answered.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };
        private DialogResult answer;
        private string fileToOpen;

        public FormDriver()
        {
            Form.Show();
            timer.Tick += AnswerDialogs;
            timer.Start();
        }

        public T Control<T>(string name) where T : Control
        {
            // Searches all nested controls; Single throws if the name is missing or appears more
            // than once.
            return (T)Form.Controls.Find(name, true).Single();
        }

        public string Status
        {
            get { return Control<TextBox>("txtStatus").Text; }
        }

        public void Mode(string radioButton)
        {
            Control<RadioButton>(radioButton).Checked = true;
        }

        public void LoadFile(string radioButton, string file)
        {
            Mode(radioButton);
            fileToOpen = file;
            Click("btnBrowse");
        }

        public void Click(string button, DialogResult answer = DialogResult.OK)
        {
            this.answer = answer;
            // Clearing first limits Messages to the boxes raised by this click.
            Messages.Clear();
            Control<Button>(button).PerformClick();
            // Runs any messages still queued after the handler returns.
            Application.DoEvents();
        }

        public static string WriteFile(string xml)
        {
            // The returned path is the temp name with .xml appended, which is a separate path from
            // the file that GetTempFileName creates.
            string file = Path.GetTempFileName() + ".xml";
            File.WriteAllText(file, xml);
            return file;
        }

        private void AnswerDialogs(object sender, EventArgs e)
        {
            // The open forms are copied to a list first because answering or closing a dialog
            // changes Application.OpenForms during the loop.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
            {
                if (dialog.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(dialog.Text + ": " + Field(dialog, "msgbox_text"));
                    // Captions such as "&Yes" lose their ampersand and are compared with the
                    // DialogResult name. If no button matches, the box is simply closed.
                    Button button = ((Button[])Field(dialog, "buttons")).FirstOrDefault(b => b != null && b.Text.Replace("&", "") == answer.ToString());
                    if (button != null)
                        button.PerformClick();
                    else
                        dialog.Close();
                }
                else if (dialog.GetType().Name == "DialogForm")
                {
                    OpenFileDialog fileDialog = (OpenFileDialog)Field(Form, "openFileDialog");
                    ((ComboBox)Field(fileDialog, "fileNameComboBox")).Text = fileToOpen;
                    ((Button)Field(fileDialog, "openSaveButton")).PerformClick();
                }
            }
        }

        private static object Field(object owner, string name)
        {
            // Walks up the base types because GetField with NonPublic does not return private
            // fields declared on a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    return field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public void Dispose()
        {
            // The timer stops before the form is disposed, so no tick touches a disposed form. The
            // form may already be gone if a test closed it.
            timer.Stop();
            if (!Form.IsDisposed)
                Form.Dispose();
        }
    }
}
