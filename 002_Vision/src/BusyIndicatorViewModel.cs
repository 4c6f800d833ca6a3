using Syncfusion.Windows.Shared;

namespace Vision
{
    /// <summary>
    /// Busy state bound by the busy indicators of the splash screen and the main window.
    /// </summary>
    public class BusyIndicatorViewModel : NotificationObject
    {
        private bool busy;
        public bool Busy
        {
            get { return busy; }
            set
            {
                busy = value;
                RaisePropertyChanged("Busy");
            }
        }
    }
}
