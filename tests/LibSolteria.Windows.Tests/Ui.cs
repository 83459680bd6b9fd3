using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LibSolteria.Windows.Stubs;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

// The tests share WindowFactory.Def and one display, so they run one at a time.
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly)]

namespace LibSolteria.Windows.Tests
{
    /// <summary>
    /// The host's part, made once: a main form with a tool strip and a themed dock panel handed to
    /// WindowFactory; and the answers to the message boxes and dialogs that the library shows.
    /// </summary>
    public static class Ui
    {
        public static readonly ToolStrip Strip = new ToolStrip();
        public static readonly DockPanel Panel = new DockPanel();
        public static readonly List<string> FilesUsed = new List<string>();

        static Ui()
        {
            Form mainForm = new Form();
            Panel.Dock = DockStyle.Fill;
            Panel.Theme = new PlainTheme(Panel.Theme.Extender);
            mainForm.Controls.Add(Panel);
            mainForm.Controls.Add(Strip);
            mainForm.Show();
            WindowFactory.Def.Init(Strip, Panel);
            WindowEventBroker.Host.FileUsed += delegate(object sender, string fileName) { FilesUsed.Add(fileName); };
        }

        /// <summary>
        /// Runs call while a timer presses button on every modal form it shows; returns those forms.
        /// </summary>
        public static List<Form> Answer(DialogResult button, Action call)
        {
            List<Form> shown = new List<Form>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 20;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !shown.Contains(f)).ToList())
                    {
                        shown.Add(form);
                        form.DialogResult = button;
                    }
                };
                timer.Start();
                call();
            }
            return shown;
        }

        /// <summary>
        /// The text of a MessageBox form under Mono.
        /// </summary>
        public static string MessageText(Form messageBox)
        {
            return (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
        }

        /// <summary>
        /// Opens key through WindowFactory as the host does; returns the texts of the messages shown.
        /// </summary>
        public static List<string> Open(string key)
        {
            return Answer(DialogResult.OK, () => WindowFactory.Def.ActivateWindow(key)).Select(MessageText).ToList();
        }

        public static DocumentWindow Document(string key)
        {
            return Panel.Contents.OfType<DocumentWindow>().Single(d => d.Key == key);
        }

        /// <summary>
        /// A new path of a short name in the temp folder; with text, the file is written.
        /// </summary>
        public static string TempFile(string text = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), ".txt"));
            if (text != null)
                File.WriteAllText(path, text);
            return path;
        }

        public static T Docked<T>(T window, string key, bool fileFlag = true) where T : DocumentWindow
        {
            window.OpenFile(key, Strip, Panel, fileFlag);
            FilesUsed.Clear();
            return window;
        }

        /// <summary>
        /// Closes a window without the save prompt.
        /// </summary>
        public static void Discard(params DocumentWindow[] windows)
        {
            foreach (DocumentWindow window in windows)
            {
                window.IsDirty = false;
                window.Close();
            }
        }
    }

    /// <summary>
    /// A caller's file document: the file dialog and the write return what the test sets.
    /// </summary>
    public class FileWindow : DocumentWindow, ISaveableFile
    {
        public DialogResult FileDialogResult = DialogResult.OK;
        public string NameToGive = "";
        public bool SaveWorks = true;
        public List<string> Calls = new List<string>();

        public string EntityType => "Text";

        public DialogResult GetFileForSave(out string fileName)
        {
            Calls.Add("ask");
            fileName = NameToGive;
            return FileDialogResult;
        }

        public bool DoSave(string fileName)
        {
            Calls.Add("save " + fileName);
            return SaveWorks;
        }

        public DialogResult Save(SaveAsMode mode) => Save(mode, this);
    }

    /// <summary>
    /// A caller's database entity document that counts its saves.
    /// </summary>
    public class EntityWindow : DocumentWindow, ISaveableDatabaseEntity
    {
        public int Saves;

        public string EntityType => "Customer";

        public string EntityName => "Customer 7";

        public bool DoSave()
        {
            Saves++;
            return true;
        }

        public DialogResult Save(SaveAsMode mode) => Save(mode, this);
    }
}
