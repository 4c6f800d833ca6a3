/*
 * Dialog content for waveform settings. The constructor fills the OSR and mode combo boxes with
 * fixed labels and binds the control to the shared WaveformSettingsViewModel. SetSettings then
 * pushes a line rate, OSR and mode into the controls, and the OK button closes the hosting window.
 */
using ML.GraphManager;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Vision
{
    /// <summary>
    /// Interaction logic for WaveformSettings.xaml
    /// </summary>
    public partial class WaveformSettings : UserControl
    {
        private bool initialized = false;
        private List<string> OSR { get; set; }
        private List<string> WFM { get; set; }

        [AddToLog]
        public WaveformSettings()
        {
            InitializeComponent();

            // Order matters: SetSettings selects by index, so index 0 must stay the low OSR entry
            // and the fixed frequency entry.
            OSR = new List<string> { "LOW (1)", "HIGH (1.5)" };
            WFM = new List<string> { "FIXED FREQUENCY", "FIXED SAMPLE RATE" };

            cb_osr.ItemsSource = OSR;
            cb_wvfrmmode.ItemsSource = WFM;
            DataContext = MainController.GetManager().WaveformSettingsViewModel;

            Loaded += UserControl_Initialized;
        }

        [AddToLog]
        public void SetSettings(double rate, ML_AWG_Manager.AWGMGR_OSR osr, ML_AWG_Manager.AWGMGR_WVFRMMODE mode)
        {
            ntb_lineratein.Value = rate;

            // Any OSR other than OSR_LOW selects the second entry; likewise any mode other than
            // CONST_FREQ selects index 1.
            if (osr == ML_AWG_Manager.AWGMGR_OSR.OSR_LOW) 
            {
                cb_osr.SelectedIndex = 0;
            }
            else
            {
                cb_osr.SelectedIndex = 1;
            }

            if (mode == ML_AWG_Manager.AWGMGR_WVFRMMODE.CONST_FREQ)
            {
                cb_wvfrmmode.SelectedIndex = 0;
            }
            else
            {
                cb_wvfrmmode.SelectedIndex = 1;
            }
            initialized = true;
        }

        [AddToLog]
        private void Close()
        {
            // If the hosting window is not an ML.MLChromelessWindow, the as cast gives null, and
            // the exception from calling Close is logged here.
            try
            {
                (Window.GetWindow(Parent) as ML.MLChromelessWindow).Close();
            }
            catch (System.Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }

        [AddToLog]
        private void btn_ok_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }

            // Set even when closing failed, so the click never bubbles to parent elements.
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes this run only on the first Loaded event, since WPF can raise
            // Loaded again when the control re-enters the visual tree.
            Loaded -= UserControl_Initialized;          

            e.Handled = true;
        }
    }
}
