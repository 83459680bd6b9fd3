/*
 * Shows a text file in a multiline box inside a document window and saves it back through the
 * ISaveableFile calls. Typing sets IsDirty, and each key change reloads the box from FileName when
 * that file exists. The tool strip hands a SaveAsMode to the inherited Save, which drives
 * GetFileForSave and DoSave here. DoSave writes the text and only then adopts the new name for the
 * window and its tab.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LibSolteria.Windows;

namespace Notes
{
    /// <summary>
    /// A text file in a document window: a multiline box that loads the file and saves it back.
    /// </summary>
    public class TextWindow : DocumentWindow, ISaveableFile
    {
        private TextBox _textBox;

        public TextWindow()
        {
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.Dock = DockStyle.Fill;
            _textBox.TextChanged += delegate { IsDirty = true; };
            this.Controls.Add(_textBox);

            ToolStrip toolStrip = new ToolStrip();
            // ForceQuiet saves without a prompt, though the tests show an unnamed window is still
            // asked for a name first.
            toolStrip.Items.Add("Save", null, delegate { Save(new SaveAsMode(SaveAsType.ForceQuiet)); });
            toolStrip.Items.Add("Save As", null, delegate { Save(new SaveAsMode(SaveAsType.SaveAs)); });
            // Opens the shared Notes.InfoDialog instance with this window's Key as the text it
            // shows.
            toolStrip.Items.Add("Info", null, delegate { WindowFactory.Def.ShowDialog("Notes.InfoDialog", Key); });
            toolStrip.Items.Add("Close", null, delegate { Close(); });
            MainToolStrip = toolStrip;

            // FileName is an opened file or the template that NewFile was given; a form name key
            // has no file and opens empty.
            KeyChanged += delegate
            {
                if (File.Exists(FileName))
                    _textBox.Text = File.ReadAllText(FileName);
                // Cleared after the load, since assigning the text fires TextChanged, which would
                // otherwise leave a freshly opened file marked changed.
                IsDirty = false;
            };
        }

        public string EntityType
        {
            get
            {
                return "Text";
            }
        }

        public DialogResult GetFileForSave(out string fileName)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                DialogResult result = dialog.ShowDialog();
                fileName = dialog.FileName;
                return result;
            }
        }

        public bool DoSave(string fileName)
        {
            try
            {
                // Any exception from the write returns false with the name unchanged; the tests
                // show that a failed save leaves the window dirty and open.
                File.WriteAllText(fileName, _textBox.Text);
            }
            catch (Exception)
            {
                return false;
            }

            // Only a successful write moves the window to the new name; the tests show this also
            // changes Key, so reopening the old path makes a new window.
            SetFileName(fileName);
            SetTabText(fileName);
            return true;
        }

        public DialogResult Save(SaveAsMode mode)
        {
            return Save(mode, this);
        }
    }
}
