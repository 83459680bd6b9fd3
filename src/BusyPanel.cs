/*
 * Keeps a BusyForm that is created on a separate above-normal-priority thread started by the
 * static constructor, and forwards status text to it; until that thread has assigned the form,
 * reads return an empty string and writes are dropped.
 */
using System.Threading;
using System.Windows.Forms;

namespace LibSolteria.Windows
{
    public class BusyPanel
    {
        private static BusyForm _busyForm;

        public delegate void ParameterlessDelegate();

        static BusyPanel()
        {
            Thread thread = new Thread(new ThreadStart(InitForm));
            thread.Priority = ThreadPriority.AboveNormal;
            thread.Start();
        }

        private static void InitForm()
        {
            _busyForm = new BusyForm();
        }

        public static string Status
        {
            get
            {
                return _busyForm == null ? "" : _busyForm.Status;
            }
            set
            {
                if(_busyForm != null)
                    _busyForm.Status = value;
            }
        }

        /// <summary>
        /// Hiding amounts to setting the status to an empty string, the same as assigning Status =
        /// "".
        /// </summary>
        public static void Hide()
        {
            if(_busyForm != null)
                _busyForm.Status = "";
        }
    }
}
