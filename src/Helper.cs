using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace LibSolteria.Windows
{
    public static class Helper
    {
        /// <summary>
        /// The application's folder joined with folder, ending in the directory separator.
        /// </summary>
        public static string AppPathWithSlash(string folder)
        {
            string path = Path.Combine(Application.StartupPath, folder);
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                path = path + Path.DirectorySeparatorChar;

            return path;
        }

        /// <summary>
        /// The text of what xpath selects from node, or "" where nothing is selected.
        /// </summary>
        public static string GetChild(XmlNode node, string xpath)
        {
            XmlNode child = node.SelectSingleNode(xpath);
            return child == null ? "" : child.InnerText;
        }
    }
}
