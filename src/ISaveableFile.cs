using System.Windows.Forms;

namespace LibSolteria.Windows
{
    /// <summary>
    /// Implemented by document windows that save to a file; DocumentWindow.Save drives the calls.
    /// </summary>
    public interface ISaveableFile
    {
        string EntityType { get; }

        DialogResult GetFileForSave(out string fileName);

        bool DoSave(string fileName);

        DialogResult Save(SaveAsMode mode);
    }
}
