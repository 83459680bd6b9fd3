/*
 * Wraps one save type and exposes it as the flags that DocumentWindow.Save reads to decide whether
 * to prompt, whether to ask for a file and whether to save a clean window.
 */
namespace LibSolteria.Windows
{
    public class SaveAsMode
    {
        private SaveAsType _type;

        public SaveAsMode(SaveAsType type)
        {
            _type = type;
        }

        public bool IfDirtyThenConfirm
        {
            get
            {
                return (_type == SaveAsType.IfDirtyThenConfirm);
            }
        }

        public bool SaveAs
        {
            get
            {
                // Template counts as a save-as, so it also skips the confirm prompt and sends
                // DocumentWindow.Save to the file dialog.
                return ((_type == SaveAsType.SaveAs) || (_type == SaveAsType.Template));
            }
        }

        public bool Template
        {
            get
            {
                return (_type == SaveAsType.Template);
            }
        }

        public bool ForceQuiet
        {
            get
            {
                return (_type == SaveAsType.ForceQuiet);
            }
        }
    }
}
