using System;
using System.Windows.Forms;
using LibSolteria.Windows;
using LibSolteria.Windows.Stubs;
using WeifenLuo.WinFormsUI.Docking;

namespace Host
{
    /// <summary>
    /// Example host: a main form with a tool strip and a dock panel that WindowFactory opens the
    /// modules' windows in.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Form mainForm = new Form();
            mainForm.Text = "Host";
            mainForm.ClientSize = new System.Drawing.Size(800, 600);

            DockPanel dockPanel = new DockPanel();
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.Theme = new PlainTheme(dockPanel.Theme.Extender);
            ToolStrip toolStrip = new ToolStrip();
            mainForm.Controls.Add(dockPanel);
            mainForm.Controls.Add(toolStrip);

            WindowFactory.Def.Init(toolStrip, dockPanel);

            // DockPanelSuite activates float windows only (IDockContent.OnActivated); a docked
            // document shown last is the one in front, so the host activates it in their place.
            dockPanel.ContentAdded += delegate(object sender, DockContentEventArgs e)
            {
                foreach (IDockContent content in dockPanel.Contents)
                    content.OnDeactivate(EventArgs.Empty);
                e.Content.OnActivated(EventArgs.Empty);
            };

            toolStrip.Items.Add("Open...", null, delegate
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                        WindowFactory.Def.ActivateWindow(dialog.FileName);
                }
            });

            mainForm.Shown += delegate
            {
                foreach (string arg in args)
                    WindowFactory.Def.ActivateWindow(arg);
            };

            string lastFile = "";
            bool dirty = false;
            Action showTitle = delegate { mainForm.Text = "Host - " + lastFile + (dirty ? " (changed)" : ""); };
            WindowEventBroker.Host.FileUsed += delegate(object sender, string fileName) { lastFile = fileName; showTitle(); };
            WindowEventBroker.Host.DirtyPropertyChanged += delegate(object sender, bool isDirty) { dirty = isDirty; showTitle(); };

            Application.Run(mainForm);
        }
    }
}
