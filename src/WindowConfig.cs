using System.Drawing;
using System.IO;
using System.Xml;

namespace LibSolteria.Windows
{
    /// <summary>
    /// The module and window definitions of WindowConfig.xml in the application's folder, loaded
    /// on first use.
    /// </summary>
    public class WindowConfig
    {
        private static WindowConfig _def;
        private XmlDocument _document;

        static WindowConfig()
        {
            _def = new WindowConfig();
        }

        public static WindowConfig Def
        {
            get
            {
                return _def;
            }
        }

        public WindowConfig()
        {
            _document = new XmlDocument();
            _document.Load(Helper.AppPathWithSlash("") + "WindowConfig.xml");
        }

        /// <summary>
        /// The window elements, in file order, of every module not marked active="false".
        /// </summary>
        public XmlNodeList GetActiveWindowDefs()
        {
            return _document.SelectNodes("/windowConfig/module[not(@active='false')]/window");
        }

        /// <summary>
        /// formName is "module name without extension.form"; null where the window names no icon.
        /// </summary>
        public Icon GetIconByFormName(string formName)
        {
            foreach (XmlNode window in GetActiveWindowDefs())
            {
                string moduleName = Path.GetFileNameWithoutExtension(Helper.GetChild(window, "../@name"));
                string icon = Helper.GetChild(window, "@icon");

                if ((moduleName + "." + Helper.GetChild(window, "@form") == formName) && (icon.Length > 0))
                    return new Icon(Helper.AppPathWithSlash("Modules") + icon);
            }

            return null;
        }
    }
}
