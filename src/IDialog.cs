namespace LibSolteria.Windows
{
    /// <summary>
    /// Implemented by module dialogs that WindowFactory.ShowDialog creates and reuses.
    /// </summary>
    public interface IDialog
    {
        void ShowModal(string targetFormName);
    }
}
