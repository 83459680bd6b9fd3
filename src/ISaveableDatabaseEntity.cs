using System.Windows.Forms;

namespace LibSolteria.Windows
{
    /// <summary>
    /// Implemented by document windows that save themselves without a file name.
    /// </summary>
    public interface ISaveableDatabaseEntity
    {
        string EntityType { get; }

        string EntityName { get; }

        bool DoSave();

        DialogResult Save(SaveAsMode mode);
    }
}
