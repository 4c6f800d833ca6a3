using ML;

namespace Vision
{
    /// <summary>
    /// The main window: hosts the screens, registers them on the MainController and shows the
    /// busy state with its message.
    /// </summary>
    public partial class MainWindow : MLChromelessWindow
    {
        private BusyIndicatorViewModel bind = new BusyIndicatorViewModel();

        public MainWindow()
        {
            InitializeComponent();
            this.BusyBee.DataContext = bind;

            MainController mainController = MainController.GetManager();
            mainController.AWG = awg;
            mainController.Devices = devices;
            mainController.DeviceProperies = deviceProperies;
            mainController.MonitorTab = monitor;
            Tx[] tx = { tx0, tx1, tx2, tx3 };
            for (int i = 0; i < tx.Length; i++)
            {
                mainController.Tx[i] = tx[i];
                mainController.TxContentModel[i] = new TxContentModel();
                // Set in code: the CLR setters also register the tile's TxContent and show the name.
                tx[i].ChannelIndex = i;
                tx[i].ChannelName = "Channel " + (i + 1);
                tx[i].TxContent0.DataContext = mainController.TxContentModel[i];
            }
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
            this.rx.Visibility = System.Windows.Visibility.Visible;
            this.row_rx.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
        }

        public void HideRx()
        {
            this.rx.Visibility = System.Windows.Visibility.Collapsed;
            this.row_rx.Height = System.Windows.GridLength.Auto;
        }

        /// <summary>
        /// Sends the line rate and OSR shown in the device properties to the board.
        /// </summary>
        private async void deviceProperies_initialize()
        {
            await DeviceManager.GetManager().SetLinerate((double)deviceProperies.GetLinerate(), deviceProperies.GetOSR());
        }
    }
}
