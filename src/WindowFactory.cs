/*
 * Opens document windows and dialogs that live in module assemblies, chosen by a key or a form
 * name. GetAssemblyForKey walks the active window definitions from WindowConfig to turn a key into
 * an assembly path, a full form type name and a file flag. AssemblyLoader loads the assembly,
 * reflection creates the form, and the result is kept in a dictionary so the same key or dialog
 * name reuses it. Init supplies the main tool strip and dock panel that each new window is given,
 * BusyPanel shows each step, and failures in ActivateWindow and ShowDialog are passed to
 * ExceptionHandler rather than to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.IO;

namespace LibSolteria.Windows
{
    public class WindowFactory
    {
        private static WindowFactory _def;
        /// <summary>
        /// Open windows keyed by their Key; an entry is removed when its window closes.
        /// </summary>
        private Dictionary<string, DocumentWindow> _documents;
        /// <summary>
        /// Each dialog is created once per form name and kept for reuse for the life of the
        /// factory.
        /// </summary>
        private Dictionary<string, IDialog> _dialogs;
        private ToolStrip _mainToolStrip;
        private DockPanel _dockPanel;
        /// <summary>
        /// Key of the most recent ActivateWindow call.
        /// </summary>
        private string _key;

        static WindowFactory()
        {
            _def = new WindowFactory();
        }

        public static WindowFactory Def
        {
            get
            {
                return _def;
            }
        }

        /// <summary>
        /// Only the assembly path is needed for dialogs; a dotted name has an extension for
        /// Path.GetExtension, e.g. "Reports.FindDialog" gives ".finddialog", so it is also compared
        /// against the definitions' file extensions.
        /// </summary>
        private static bool GetAssemblyForForm(string formName, out string assemblyName)
        {
            string matchedFormName;
            bool fileFlag;

            return GetAssemblyForKey(formName, out assemblyName, out matchedFormName, out fileFlag);
        }

        private static bool GetAssemblyForKey(string key, out string assemblyName, out string formName, out bool fileFlag)
        {
            bool success = false;
            assemblyName = "";
            formName = "";
            fileFlag = false;

            try
            {
                string extension;
                // A key with '|' is matched only by form name, using the part before the first
                // '|': "Reports.ReportForm|north" looks for the form "Reports.ReportForm".
                // Otherwise the lowercased extension, dot included, is tried first against each
                // definition's fileExtension.
                if (key.Contains("|"))
                    extension = "";
                else
                {
                    extension = System.IO.Path.GetExtension(key).ToLower();
                }

                string fileName = key.Split(new char[] { '|' })[0];

                XmlNodeList nl = WindowConfig.Def.GetActiveWindowDefs();

                foreach (XmlNode window in nl)
                {
                    // The parent of each definition supplies the assembly file name; e.g. name
                    // "Reports.dll" and form "ReportForm" give the type name "Reports.ReportForm".
                    XmlNode windowType = window.SelectSingleNode("..");

                    string 
                        windowFileExtension = Helper.GetChild(window, "@fileExtension").ToLower(),
                        windowName = Helper.GetChild(windowType, "@name"),
                        windowNameWoType = Path.GetFileNameWithoutExtension(windowName),
                        windowFormName = windowNameWoType + "." + Helper.GetChild(window, "@form");

                    // The first place tried is the Modules folder joined under the entry
                    // assembly's folder; Path.Combine returns the second part alone when that part
                    // is rooted.
                    string assemblyLocation = Helper.AppPathWithSlash("Modules");
                    string entryPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                    assemblyLocation = Path.Combine(assemblyLocation, windowName);

                    assemblyLocation = Path.Combine(entryPath, assemblyLocation);

                    if (!System.IO.File.Exists(assemblyLocation))
                    {
                        #region probably a Debug session
                        entryPath = System.Reflection.Assembly.GetEntryAssembly().Location;

                        #region Trying to catch when this application is being debugged in Visual Studio
                        // A path of fewer than four segments keeps its folders.
                        string[] parts = entryPath.Split('\\');
                        int parts_ub = parts.GetUpperBound(0);

                        // Built from the entry assembly path: for "C:\src\App\bin\Debug\App.exe"
                        // the file name becomes "Reports.dll" and the folder three levels up
                        // becomes "Reports", giving "C:\src\Reports\bin\Debug\Reports.dll".
                        parts[parts_ub] = windowName;
                        if (parts_ub >= 3)
                            parts[parts_ub - 3] = windowNameWoType;

                        assemblyLocation = string.Join("\\", parts);
                        #endregion

                        // If that file is missing too, the same parts are rejoined without index
                        // 4, here giving "C:\src\Reports\bin\Reports.dll"; this path isn't
                        // checked, so AssemblyLoader later returns null if it is absent.
                        if ((!System.IO.File.Exists(assemblyLocation)) && (parts != null))
                        {
                            assemblyLocation = "";
                            for (int partno = 0; partno <= parts.GetUpperBound(0); partno++)
                            {
                                if ((partno > 0) && (partno != 4))
                                    assemblyLocation = assemblyLocation + "\\";

                                if (partno != 4)
                                    assemblyLocation = assemblyLocation + parts[partno];
                            }
                        }

                        #endregion
                    }

                    // The extension comparison ignores case because both sides are lowercased,
                    // while the form name must match exactly; an extension match also marks the
                    // key as a file.
                    if ((extension.Length > 0) && (windowFileExtension == extension))
                    {
                        assemblyName = assemblyLocation;
                        formName = windowFormName;
                        fileFlag = true;
                    }
                    else
                    {
                        if (windowFormName == fileName)
                        {
                            assemblyName = assemblyLocation;
                            formName = windowFormName;
                        }                        
                    }

                    // The first definition that fills both names ends the loop; with no match both
                    // stay empty and false is returned.
                    if ((assemblyName.Length != 0) && (formName.Length != 0))
                    {
                        success = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null key, for one, throws here and comes back as a false result after being
                // reported.
                System.Diagnostics.Debug.Print(ex.Message);
                ExceptionHandler.Handle(ex);
            }

            return success;
        }

        public WindowFactory()
        {
            _documents = new Dictionary<string, DocumentWindow>();
            _dialogs = new Dictionary<string, IDialog>();
        }

        /// <summary>
        /// Sets the tool strip and dock panel handed to each window created afterwards; windows
        /// already open keep the ones they were given.
        /// </summary>
        public void Init(ToolStrip mainToolStrip, DockPanel dockPanel)
        {
            _mainToolStrip = mainToolStrip;
            _dockPanel = dockPanel;
        }

        public void ActivateWindow(string key)
        {
            try
            {
                _key = key;

                BusyPanel.Status = "Loading window";

                DocumentWindow newWindow = null;

                // A key that is already open is only brought forward, not reloaded.
                if (_documents.ContainsKey(_key))
                {
                    newWindow = _documents[_key];
                    newWindow.BringToFront();
                    newWindow.Activate();
                }
                else
                {
                    BusyPanel.Status = "Determining assembly for [" + _key + "]";
                    string assemblyName;
                    string formName;
                    bool fileFlag;


                    if (!GetAssemblyForKey(_key, out assemblyName, out formName, out fileFlag))
                    {
                        // The busy status is cleared before each throw.
                        BusyPanel.Hide();
                        throw new Exception("Couldn't get assembly for [" + _key + "]");
                    }

                    BusyPanel.Status = "Loading assembly [" + assemblyName + "]";
                    // The cache is per path, so a second form from the same module doesn't load
                    // the assembly again.
                    Assembly a = AssemblyLoader.Def.GetAssembly(assemblyName);

                    if (a == null)
                    {
                        BusyPanel.Hide();
                        throw new Exception("Couldn't get assembly [" + assemblyName + "]");
                    }

                    BusyPanel.Status = "Creating [" + formName + "]";
                    // CreateInstance needs the namespace-qualified type name built in
                    // GetAssemblyForKey and a public parameterless constructor.
                    object o = a.CreateInstance(formName);
                    if (o == null)
                    {
                        BusyPanel.Hide();
                        throw new Exception("Couldn't create [" + formName + "]");
                    }

                    newWindow = o as DocumentWindow;
                    if (newWindow == null)
                    {
                        BusyPanel.Hide();
                        throw new Exception("Couldn't create [" + formName + "] as DocumentWindow");
                    }

                    newWindow.Icon = WindowConfig.Def.GetIconByFormName(formName);

                    // OpenFile stores _key as the window's file name, so newWindow.Key equals _key
                    // when it is added to the dictionary below.
                    newWindow.OpenFile(_key, _mainToolStrip, _dockPanel, fileFlag);
                    newWindow.Show(_dockPanel);
                    _documents.Add(newWindow.Key, newWindow);

                    // Subscribed after the window's own handlers, so its tool-strip revert runs
                    // before the entry is removed.
                    newWindow.FormClosed += new FormClosedEventHandler(DocumentWindow_FormClosed);
                    newWindow.BringToFront();
                }

                BusyPanel.Hide();
            }
            catch (Exception ex)
            {
                // The exceptions thrown above end here and are handed to ExceptionHandler instead
                // of the caller.
                BusyPanel.Hide();
                ExceptionHandler.Handle(ex);
            }
        }

        /// <summary>
        /// A cached dialog is shown again with the new target; the busy status is cleared before
        /// each modal call so it isn't left showing while the dialog is open.
        /// </summary>
        public void ShowDialog(string dialogFormName, string targetFormName)
        {
            try
            {
                BusyPanel.Status = "Loading dialog";
                IDialog dialog = null;
                if (_dialogs.ContainsKey(dialogFormName))
                {
                    dialog = _dialogs[dialogFormName];
                    BusyPanel.Hide();
                    dialog.ShowModal(targetFormName);
                }
                else
                {
                    BusyPanel.Status = "Determining assembly for [" + dialogFormName + "]";
                    string assemblyName;

                    if (!GetAssemblyForForm(dialogFormName, out assemblyName))
                    {
                        BusyPanel.Hide();
                        throw new Exception("Couldn't get assembly for [" + dialogFormName + "]");
                    }

                    BusyPanel.Status = "Loading assembly [" + assemblyName + "]";
                    Assembly a = AssemblyLoader.Def.GetAssembly(assemblyName);

                    if (a == null)
                    {
                        BusyPanel.Hide();
                        throw new Exception("Couldn't get assembly [" + assemblyName + "]");
                    }

                    BusyPanel.Status = "Creating [" + dialogFormName + "]";
                    // A null from CreateInstance and an object that isn't an IDialog both end in
                    // the same error.
                    object o = a.CreateInstance(dialogFormName);
                    dialog = o as IDialog;
                    if (dialog == null)
                    {
                        BusyPanel.Hide();
                        throw new Exception("Couldn't create [" + dialogFormName + "] as IDialog");
                    }

                    // The dialog is cached before it is shown, so one that fails inside ShowModal
                    // is still reused next time.
                    _dialogs.Add(dialogFormName, dialog);
                    BusyPanel.Hide();
                    dialog.ShowModal(targetFormName);
                }

                BusyPanel.Hide();
            }
            catch (Exception ex)
            {
                BusyPanel.Hide();
                ExceptionHandler.Handle(ex);
            }
        }


        private void DocumentWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            DocumentWindow dw = (DocumentWindow)sender;

            // A Save As changes Key, so the entry is found by the window it holds.
            _documents.Remove(_documents.First(d => d.Value == dw).Key);
        }
    }
}
