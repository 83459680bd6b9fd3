/*
 * A modal dialog that shows the target name it is given. The constructor lays out a label that
 * fills the form above an OK button, and ShowModal writes the target into that label and then
 * blocks until the dialog closes.
 */
using System.Windows.Forms;
using LibSolteria.Windows;

namespace Notes
{
    /// <summary>
    /// Shows, as a modal dialog, the target it was opened for.
    /// </summary>
    public class InfoDialog : Form, IDialog
    {
        private Label _targetLabel;

        public InfoDialog()
        {
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Dock = DockStyle.Bottom;

            _targetLabel = new Label();
            _targetLabel.Dock = DockStyle.Fill;

            this.Controls.Add(_targetLabel);
            this.Controls.Add(okButton);
            // OK carries DialogResult.OK and is the accept button, so either Enter or a click ends
            // the modal call.
            this.AcceptButton = okButton;
            this.ClientSize = new System.Drawing.Size(300, 100);
            this.Text = "Info";
        }

        public void ShowModal(string targetFormName)
        {
            _targetLabel.Text = targetFormName;
            this.ShowDialog();
        }
    }
}
