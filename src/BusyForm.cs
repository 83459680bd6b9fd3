using System.Windows.Forms;

namespace LibSolteria.Windows
{
    /// <summary>
    /// Small status form behind BusyPanel: a non-empty status shows it, "" hides it.
    /// </summary>
    public class BusyForm : Form
    {
        private Label _statusLabel;
        private System.ComponentModel.IContainer components = null;

        public BusyForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caller's thread is busy loading, so the form is repainted at once rather than by a
        /// message loop.
        /// </summary>
        public string Status
        {
            get
            {
                return _statusLabel.Text;
            }
            set
            {
                _statusLabel.Text = value;

                if (value.Length > 0)
                {
                    this.Show();
                    this.Refresh();
                }
                else
                    this.Hide();
            }
        }

        /// <summary>
        /// Showing the form never takes activation from the document windows.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _statusLabel
            // 
            this._statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BusyForm
            // 
            this.ClientSize = new System.Drawing.Size(300, 60);
            this.Controls.Add(this._statusLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "BusyForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Busy";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
