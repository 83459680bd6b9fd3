/*
 * Provides the dockable base form for documents: it tracks the document's file name, whether it
 * has a name yet and whether it has unsaved changes, and shows that state on its tab.
 * WindowFactory opens a window through OpenFile, and a caller can use NewFile; both store the key,
 * show the window in the dock panel and report named files through WindowEventBroker. The two Save
 * overloads run the confirm, choose-file and save sequence against a form implementing
 * ISaveableFile or ISaveableDatabaseEntity. FormClosing asks the form to save with confirmation
 * and keeps the window open on Cancel, while activation merges the document's tool strip into the
 * main one and deactivation or closing reverts it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LibSolteria.Windows
{
	public class DocumentWindow : DockContent
	{
        #region Private Member Variables

        /// <summary>
        /// The document's own tool strip, merged into _parentToolStrip only while this window is
        /// active.
        /// </summary>
        private ToolStrip _mainToolStrip = null;
        private ToolStrip _parentToolStrip = null;
        private string _fileName = "";
        private string _displayedFileName = "";
        private bool _dirty = false;
        /// <summary>
        /// True once the window has a real file behind it, set from fileFlag in LoadFile or by
        /// SetFileName; an unnamed window is asked for a file when saved.
        /// </summary>
        private bool _isNamed = false;
        /// <summary>
        /// Set by LoadFile; while it is null, SetTabText does not shorten long names.
        /// </summary>
        private DockPanel _dockPanel = null;
        private System.ComponentModel.IContainer components = null;

        public delegate void PropertyChangedDelegate();

        /// <summary>
        /// Raised at the end of every LoadFile, after the key, the named flag and the tab text are
        /// set.
        /// </summary>
        public event PropertyChangedDelegate KeyChanged;

        #endregion

        public DocumentWindow()
        {
            InitializeComponent();
        }

        #region Public Member Variables

        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        public string DisplayedFileName
        {
            get
            {
                return _displayedFileName;
            }
            set
            {
                _displayedFileName = value;
            }
        }

        public virtual bool IsDirty
        {
            get
            {
                return _dirty;
            }
            // The tab text is rewritten on every assignment, so assigning the current value
            // refreshes the star after Text has changed, which SetTabText relies on; the broker
            // event fires only on a real change, e.g. false to true, not true to true.
            set
            {
                bool raiseEvent = (_dirty != value);

                _dirty = value;

                if (_dirty)
                    base.TabText = this.Text + "*";
                else
                    base.TabText = this.Text;

                if (raiseEvent)
                    WindowEventBroker.Host.RaiseDirtyPropertyChangedEvent(this, _dirty);
            }
        }

        public bool IsNamed
        {
            get
            {
                return _isNamed;
            }
        }

        /// <summary>
        /// Same value as FileName; WindowFactory files open windows under it, so for a window made
        /// by NewFile it is the template path.
        /// </summary>
        public string Key
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Handle to the document's main tool strip object.  This object
        /// will be merged with the main window's tool strip object when the
        /// DocumentWindow's Activated event is fired.  It will be unmerged from
        /// the main window's tool strip object when the DocumentWindow's Deactivate
        /// event is fired.
        /// </summary>
        public ToolStrip MainToolStrip
        {
            get
            {
                return _mainToolStrip;
            }
            set
            {
                _mainToolStrip = value;
            }
        }


        /// <summary>
        /// Loads the template as an unnamed window (fileFlag false), so no FileUsed event is raised
        /// and the first save asks for a file; the caller's tabName then replaces the tab text.
        /// </summary>
        public bool NewFile(string templateFile, ToolStrip parentToolStrip, DockPanel dockPanel, string tabName)
        {
            bool success = LoadFile(templateFile, false, parentToolStrip, dockPanel, FormWindowState.Normal);
            if (success)
            {
                this.Text = tabName;
                base.TabText = tabName;
            }
            return success;
        }

        /// <summary>
        /// With fileFlag true the key counts as a real file: the tab shows its last path segment
        /// and FileUsed is raised; false leaves the window unnamed.
        /// </summary>
        public bool OpenFile(string key, ToolStrip parentToolStrip, DockPanel dockPanel, bool fileFlag)
        {
            return LoadFile(key, fileFlag, parentToolStrip, dockPanel, FormWindowState.Normal);
        }

        [Browsable(false)]
        public ToolStrip ParentToolStrip
        {
            get
            {
                return _parentToolStrip;
            }
            set
            {
                _parentToolStrip = value;
            }
        }

        /// <summary>
        /// Returns Yes when saved or nothing needed saving, No when the user declined, Cancel when
        /// the user cancelled the prompt or the file dialog, or the save failed.
        /// </summary>
        public DialogResult Save(SaveAsMode mode, ISaveableFile callingForm)
        {
            try
            {
                DialogResult result = DialogResult.Yes;
                // The placeholder only appears in the prompt text; an unnamed window gets its real
                // target from the file dialog below.
                string fileName = this.IsNamed ? this.FileName : "(unnamed)";
                // A clean window returns Yes at once, but SaveAs and ForceQuiet go ahead even when
                // nothing has changed.
                if (IsDirty || mode.SaveAs || mode.ForceQuiet)
                {
                    // ForceQuiet and SaveAs skip the prompt; under IfDirtyThenConfirm a No answer
                    // leaves result as No and the save is skipped.
                    if (mode.IfDirtyThenConfirm && !mode.SaveAs)
                        result = MessageBox.Show(SaveChangesPrompt(callingForm.EntityType, fileName),
                            Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    // Example: a named, dirty window closed with IfDirtyThenConfirm gets Yes at
                    // the prompt, sees no file dialog because it is named, and DoSave(FileName)
                    // returning true gives Yes and a tab without the star.
                    if (result == DialogResult.Yes)
                    {
                        DialogResult workingResult = DialogResult.OK;
                        // An unnamed window or a save-as asks the form for a file; only OK changes
                        // the target, and any answer other than OK ends in the else branch below
                        // as Cancel.
                        if (!this.IsNamed || mode.SaveAs)
                        {
                            string newFileName = "";
                            workingResult = callingForm.GetFileForSave(out newFileName);
                            switch (workingResult) 
                            {
                                case DialogResult.OK:
                                    fileName = newFileName;
                                    break;
                                case DialogResult.Cancel:
                                    result = DialogResult.Cancel;
                                    break;
                            }
                        }

                        // A failed DoSave leaves the window dirty and returns Cancel, so a closing
                        // form stays open.
                        if ((workingResult == DialogResult.OK) && (callingForm.DoSave(fileName)))
                        {
                            result = DialogResult.Yes;
                            IsDirty = false;
                            // This method doesn't change FileName or IsNamed; only FileUsed
                            // listeners receive the name chosen in the dialog.
                            WindowEventBroker.Host.RaiseFileUsedEvent(this, fileName);
                        }
                        else
                            result = DialogResult.Cancel;
                    }
                }
                else
                    result = DialogResult.Yes;

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Entity type "Report" with name "C:\a.rpt" gives "Save changes to report", a newline,
        /// then "C:\a.rpt?"; an empty name gives "Save changes to report?".
        /// </summary>
        private string SaveChangesPrompt(string entityType, string entityName)
        {
            string txt = "Save changes to " + entityType.ToLower();
            if (entityName.Length > 0)
                txt = txt + "\n" + entityName;
            txt = txt + "?";

            return txt;
        }

        public DialogResult Save(SaveAsMode mode, ISaveableDatabaseEntity callingForm)
        {
            try
            {
                DialogResult result = DialogResult.Yes;

                // Unnamed windows use the placeholder in the prompt; the file-used event gets the
                // name the entity has once saved.
                string entityName = this.IsNamed ? callingForm.EntityName : "(unnamed)";

                if (IsDirty || mode.SaveAs || mode.ForceQuiet)
                {
                    if (mode.IfDirtyThenConfirm && !mode.SaveAs)
                    {
                        result = MessageBox.Show(SaveChangesPrompt(callingForm.EntityType, entityName),
                            Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    }

                    if (result == DialogResult.Yes)
                    {
                        // The wait cursor covers DoSave, and the catch below also restores the
                        // default cursor before rethrowing.
                        this.Cursor = Cursors.WaitCursor;
                        // No file dialog is shown here: the entity itself decides where it is
                        // stored, so an unnamed window goes straight to DoSave.
                        bool success = callingForm.DoSave();
                        this.Cursor = Cursors.Default;

                        if (success)
                        {
                            result = DialogResult.Yes;
                            IsDirty = false;
                            WindowEventBroker.Host.RaiseFileUsedEvent(this, callingForm.EntityName);
                        }
                        else
                            result = DialogResult.Cancel;
                    }
                }
                else
                    result = DialogResult.Yes;

                return result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                throw ex;
            }
        }

        /// <summary>
        /// Moves the value in parameter 'fileName' to the public member variable 'FileName'
        /// </summary>
        /// <param name="fileName">Requires a filename.  Cannot be empty.</param>
        protected void SetFileName(string fileName)
        {
            // Lets a derived form name the window; this changes Key as well, but it doesn't update
            // the tab or raise any event.
            this._fileName = fileName;
            _isNamed = true;
        }

        public void SetTabText(string tabText)
        {
            // Keeps the text after the last \ or /, e.g.
            // "C:\data\quarterly_sales_summary_final.xml" leaves 33 characters; over 25 with a
            // dock panel set, it becomes the first 19, "..." and the last 3, giving
            // "quarterly_sales_sum...xml" (25).
            string newTab = tabText.Substring(tabText.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            if (newTab.Length > 25 && _dockPanel != null)
                newTab = newTab.Substring(0, 19) + "..." + newTab.Substring(newTab.Length - 3);

            this.TabText = newTab;
            this.Text = newTab;
            // Re-applies the dirty star to the new Text; the value is unchanged, so no broker
            // event is raised.
            IsDirty = IsDirty;
        }

        #endregion

        #region Private Member Functions

        /// <summary>
        /// Initial function to hook the child window to the parent window's
        /// dock panel.
        /// </summary>
        /// <returns>
        /// True, once the child window has been shown.
        /// </returns>
        private bool LoadFile(string key, bool fileFlag, ToolStrip parentToolStrip, DockPanel dockPanel, FormWindowState state)
        {
            try
            {
                // The key becomes the file name, so Key stays equal to it until something calls
                // SetFileName.
                _fileName = key;
                _isNamed = fileFlag;
                _dockPanel = dockPanel;
                this.ParentToolStrip = parentToolStrip;

                // Without a dock panel the window opens as an ordinary form in the given state; a
                // docked window ignores the state.
                if (dockPanel == null)
                {
                    this.Show();
                    this.WindowState = state;
                }
                else
                {
                    this.Show(dockPanel);
                }

                // Only named windows get tab text from the key and a FileUsed event; unnamed ones
                // keep their Text until a caller such as NewFile sets it.
                if (_isNamed)
                {
                    SetTabText(_fileName);
                    WindowEventBroker.Host.RaiseFileUsedEvent(this, FileName);
                }

                if (KeyChanged != null)
                    KeyChanged();

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Merge pulls the document's items into the parent strip and RevertMerge below takes them
        /// out again; both do nothing until both strips are set.
        /// </summary>
        private void MergeToolStrip()
        {
            if ((this._mainToolStrip != null) && (this._parentToolStrip != null))
                ToolStripManager.Merge(this._mainToolStrip, this._parentToolStrip);
        }

        private void RevertMergeToolStrip()
        {
            if ((this._mainToolStrip != null) && (this._parentToolStrip != null))
                ToolStripManager.RevertMerge(this._parentToolStrip, this._mainToolStrip);
        }

        #endregion

        /// <summary>
        /// Closing reverts the merge as well as deactivation does, so the main strip doesn't keep
        /// this document's items.
        /// </summary>
        private void DocumentWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            RevertMergeToolStrip();
        }

        /// <summary>
        /// The sender is this window, so the checks test which interfaces the derived form
        /// implements; a form implementing both is asked twice and either Cancel stops the close.
        /// </summary>
        private void DocumentWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sender is ISaveableFile)
            {
                ISaveableFile fileForm = (ISaveableFile)sender;

                if (fileForm.Save(new SaveAsMode(SaveAsType.IfDirtyThenConfirm)) == DialogResult.Cancel)
                    e.Cancel = true;
            }

            if (sender is ISaveableDatabaseEntity)
            {
                ISaveableDatabaseEntity dbForm = (ISaveableDatabaseEntity)sender;

                if (dbForm.Save(new SaveAsMode(SaveAsType.IfDirtyThenConfirm)) == DialogResult.Cancel)
                    e.Cancel = true;
            }
        }

        private void DocumentWindow_GotFocus(object sender, EventArgs e)
        {
        }

        private void DocumentWindow_LostFocus(object sender, EventArgs e)
        {
 
        }

        /// <summary>
        /// Each activation merges and each deactivation reverts, so the main strip only carries the
        /// active document's items.
        /// </summary>
        private void DocumentWindow_Activated(object sender, EventArgs e)
        {
            MergeToolStrip();
        }

        private void DocumentWindow_Deactivate(object sender, EventArgs e)
        {
            RevertMergeToolStrip();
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
            this.SuspendLayout();
            // 
            // DocumentWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DocumentWindow";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.Document;
            this.ShowInTaskbar = false;
            this.Text = "DocumentWindow";
            this.GotFocus += new System.EventHandler(this.DocumentWindow_GotFocus);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DocumentWindow_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentWindow_FormClosing);
            this.LostFocus += new System.EventHandler(this.DocumentWindow_LostFocus);
            this.Activated += new System.EventHandler(this.DocumentWindow_Activated);
            this.Deactivate += new System.EventHandler(this.DocumentWindow_Deactivate);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
