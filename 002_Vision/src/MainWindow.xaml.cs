using ML;

namespace Vision
{
    /// <summary>
    /// The main window: hosts the screens and shows the busy state with its message.
    /// </summary>
    public partial class MainWindow : MLChromelessWindow
    {
        private BusyIndicatorViewModel bind = new BusyIndicatorViewModel();

        public MainWindow()
        {
            InitializeComponent();
            this.BusyBee.DataContext = bind;
        }

        public void ChangeBusyState(bool state)
        {
            bind.Busy = state;
        }

        public void ChangeHeader(string msg)
        {
            this.tb_header.Text = msg;
        }

        public void ShowRx()
        {
            this.cc_rx.Visibility = System.Windows.Visibility.Visible;
        }

        public void HideRx()
        {
            this.cc_rx.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
