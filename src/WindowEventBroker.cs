/*
 * Holds one shared broker, reached through Host, that relays two notifications from any window to
 * whoever subscribes: a file or entity name being opened or saved, and a document's dirty flag
 * changing. Raising either one with no subscribers does nothing.
 */
namespace LibSolteria.Windows
{
    public class WindowEventBroker
    {
        private static WindowEventBroker _host;

        static WindowEventBroker()
        {
            _host = new WindowEventBroker();
        }
 
        public static WindowEventBroker Host
        {
            get
            {
                return _host;
            }
        }

        public delegate void StringDelegate(object sender, string inputString);
        public event StringDelegate FileUsed;

        public void RaiseFileUsedEvent(object sender, string inputString)
        {
            if (FileUsed != null)
                FileUsed(sender, inputString);
        }

        public delegate void BooleanDelegate(object sender, bool input);
        public event BooleanDelegate DirtyPropertyChanged;

        public void RaiseDirtyPropertyChangedEvent(object sender, bool input)
        {
            if (DirtyPropertyChanged != null)
                DirtyPropertyChanged(sender, input);
        }

    }
}
