/*
 * Polls a device for its temperature and DAC line rate and shows them in this control, colouring a
 * thermometer image and label by temperature band. A change to either dependency property calls
 * TemperatureMonitor, which loops while both MonitorStatus and Flag are true. Each pass does up to
 * four temperature reads and a configuration read on a worker thread, then updates the UI back on
 * the UI thread. The shared run counter lets only the newest call keep polling. At 100 or more the
 * loop ends, and if all four reads of that pass failed, a connection-lost message is shown and the
 * active device is disconnected.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using ML;
using System.Threading;
using ML_AWG_Manager;
using MLFrameWork;
using System.Threading.Tasks;

namespace Vision
{
    /// <summary>
    /// Interaction logic for Monitor.xaml
    /// </summary>
    public partial class Monitor : UserControl
    {
        #region Members

        /// <summary>
        /// Filled by ReadTemperature through ref on a thread-pool thread and read on the UI thread
        /// after the await; the thresholds use whatever value it holds once the reads finish.
        /// </summary>
        private int temperature;
        /// <summary>
        /// Counts TemperatureMonitor calls; each call keeps its own number and stops once this
        /// counter has moved past it.
        /// </summary>
        private int monitorRuns;

        #endregion

        #region Properties

        /// <summary>
        /// Registered as "MonitorStatus". Both properties share one change callback, so every
        /// change of either starts a new TemperatureMonitor call, which ends the one before.
        /// </summary>
        public static readonly DependencyProperty MonitorStatusProperty = DependencyProperty.Register
            ("MonitorStatus", typeof(bool), typeof(Monitor), new PropertyMetadata(false, OnDependencyChangeWrapper));

        #region MonitorStatus

        public bool MonitorStatus
        {
            get { return (bool)GetValue(MonitorStatusProperty); }
            set { SetValue(MonitorStatusProperty, value); }
        }

        #endregion

        /// <summary>
        /// Defaults to false and uses the same change callback as MonitorStatus; the loop polls
        /// only while both are true.
        /// </summary>
        public static readonly DependencyProperty FlagProperty = DependencyProperty.Register
           ("Flag", typeof(bool), typeof(Monitor), new PropertyMetadata(false, OnDependencyChangeWrapper));

        #region Flag
        public bool Flag
        {
            get { return (bool)GetValue(FlagProperty); }
            set { SetValue(FlagProperty, value); }
        }
        #endregion

        #endregion

        #region Constructor
        [AddToLog]
        public Monitor()
        {
            InitializeComponent();
            // Setting Flag from false to true fires the callback at once; with MonitorStatus still
            // false the loop body is skipped and the display resets to the 0°C image.
            Flag = true;
            linerate.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Methods

        #region Callbacks

        /// <summary>
        /// Class wrapper for OnDependencyChange because it's a static method.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [AddToLog]
        private static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Monitor).TemperatureMonitor();
        }

        #endregion

        #region USER FUNCTION

        [AddToLog]
        public async void TemperatureMonitor()
        {
            int firstRun = 1;
            int j = 0;
            bool connectionLost = false;
            // Incrementing here, before the first await, marks any earlier call as stale when it
            // next resumes.
            int run = ++monitorRuns;
            while (this.MonitorStatus && this.Flag)
            {
                bool status = false;
                ConfigurationSettings settings = new ConfigurationSettings();
                double rate = 0;
                // Captured on the UI thread because the background lambda can't read a dependency
                // property off its owning thread.
                var flag = this.Flag;

                // Move to a background thread
                await Task.Run(() =>
                {
                    j = 0;
                    // Up to four reads, stopping at the first success; after four failures j is 4
                    // and status is false, the pair checked further down.
                    do
                    {
                        status = DeviceManager.GetManager().ReadTemperature(ref this.temperature);
                        j++;
                    }
                    while (status == false && j < 4);
                    DeviceManager.GetManager().GetConfiguration(ref settings);
                    rate = settings.DAClineRate;
                    // A call's first pass has no pause so the display fills at once; later passes
                    // wait 4 seconds on the worker thread, setting the polling interval without
                    // blocking the UI.
                    if (flag && firstRun == 0)
                    {
                        Thread.Sleep(4000);
                    }
                    firstRun = 0;
                });
                // A newer call polls from here on.
                if (run != monitorRuns)
                    return;

                // Bands: below 70 green, 70 to 79 orange, 80 to 99 orange-red with a warning; for
                // example 85 fails the first two tests and picks tab_temp_3.
                if (temperature < 70)
                {
                    l_Temp_img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Images/tab_temp_1.png"));
                    l_Temp_img.Width = 50;
                    lbl_temp.Foreground = Brushes.MediumSeaGreen;
                }
                else if (temperature < 80)
                {
                    l_Temp_img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Images/tab_temp_2.png"));
                    l_Temp_img.Width = 50;
                    lbl_temp.Foreground = Brushes.Orange;
                }
                else if (temperature < 100)
                {
                    l_Temp_img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Images/tab_temp_3.png"));
                    l_Temp_img.Width = 50;
                    lbl_temp.Foreground = Brushes.OrangeRed;
                    Logger.Warning("<" + this.GetType().Name + "::" + "TemperatureMonitor"+ "> Temperature too high device will soon shutdown");
                }
                else
                {
                    // A reading of 100 or above ends this call; the message and disconnect appear
                    // only when all four reads of this pass failed, otherwise the call just
                    // returns with the last values still shown.
                    if (status == false && j == 4 && connectionLost == false)
                    {
                        var msg = "Connection lost please reconnect to your device ";
                        MLMsgBox.Show("Data error", msg, MessageBoxButton.OK, ML.MessageBoxImage.Error);
                        Logger.Exception("<" + this.GetType().Name + "::" + System.Reflection.MethodInfo.GetCurrentMethod().Name + "> Connection Failure" );
                        MainController.GetManager().Devices.DisconnectActive(); //  toptab disconnect
                        connectionLost = true;
                        j = 0;
                    }
                    return;
                }

                // Label and line rate change only after a successful read, so a pass whose four
                // reads failed below 100 keeps the previous numbers.
                if (status != false)
                {
                    lbl_temp.Content = temperature.ToString() + "°C";
                    lbl_linerate.Content = rate.ToString();
                    connectionLost = false;
                }
            }

            // Reached only when the loop condition fails, not after a return; the reset runs only
            // for MonitorStatus false, so Flag false alone leaves the last reading on screen.
            if (MonitorStatus == false)
            {
                l_Temp_img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Images/tab_temp_0.png"));
                l_Temp_img.Width = 50;
                lbl_temp.Foreground = Brushes.White;
                lbl_temp.Content = "0°C";
                lbl_linerate.Content = "0";
            }
        }
        #endregion

        #endregion
    }
}
