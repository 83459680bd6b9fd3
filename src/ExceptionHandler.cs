using System;
using System.Windows.Forms;

namespace LibSolteria.Windows
{
    /// <summary>
    /// Shows an exception's message to the user.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void Handle(Exception ex)
        {
            MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
