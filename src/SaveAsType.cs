namespace LibSolteria.Windows
{
    /// <summary>
    /// How a save runs; SaveAsMode wraps it for the flag tests in DocumentWindow.
    /// </summary>
    public enum SaveAsType
    {
        IfDirtyThenConfirm,
        SaveAs,
        Template,
        ForceQuiet
    }
}
