using ML;
using ML_AWG_Manager;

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
                // Set in code: the CLR setter also registers the tile's TxContent.
                tx[i].ChannelIndex = i;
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
            this.ti_rx.Visibility = System.Windows.Visibility.Visible;
        }

        public void HideRx()
        {
            this.ti_rx.Visibility = System.Windows.Visibility.Collapsed;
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
