/*
 * A user control hosted in an MLChromelessWindow that fills in a Waveform's name, OSR and DAC line
 * rate. It generates the samples through Generator and stores a clone in the controller's
 * generated-waveform list. When it first loads, it takes the rate and OSR from the shared waveform
 * settings view model. Combo-box index 0 means OSR_LOW and index 1 means OSR_HIGH; SetSettings and
 * the OK handler both rely on this mapping. Closing the control closes its host window.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MethodDecorator.Fody.Interfaces;
using ML;
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// Interaction logic for CustomGenerator.xaml
    /// </summary>
    public partial class CustomGenerator : UserControl
    {
        [AddToLog]
        public CustomGenerator(Waveform waveform)
        {
            InitializeComponent();
            wave = waveform;
            // The order of these two entries must match the index mapping used in SetSettings and
            // btn_ok_OnClick.
            OSR = new List<string>
            {
                "LOWOSR",
                "HIGHOSR"
            };
            cb_osr.ItemsSource = OSR;
            // The handler unsubscribes itself, so it runs only on the first Loaded event.
            Loaded += UserControl_Initialized;
        }

        [AddToLog]
        public void SetSettings(double rate, AWGMGR_OSR osr)
        {
            tb_LRin.Text = rate.ToString();
            // Any value other than OSR_LOW selects index 1.
            if (osr == AWGMGR_OSR.OSR_LOW)
            {
                cb_osr.SelectedIndex = 0;
            }
            else
            {
                cb_osr.SelectedIndex = 1;
            }

            // Once this is set, a later load skips the default index; the view model's values are
            // still applied on load either way.
            initialized = true;
        }

        #region Events

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            if (!initialized)
            {
                cb_osr.SelectedIndex = 0;
            }

            SetSettings(MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn, MainController.GetManager().WaveformSettingsViewModel.GetOSR);
            Loaded -= UserControl_Initialized;
            e.Handled = true;
        }

        [AddToLog]
        private void btn_ok_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var converter = new OSRToDouble();

                wave.WaveFormName = tb_waveformname.Text;
                if (cb_osr.SelectedIndex == 0)
                {
                    wave.OSR = AWGMGR_OSR.OSR_LOW;
                }
                else
                {
                    wave.OSR = AWGMGR_OSR.OSR_HIGH;
                }

                wave.DAClineRateIn = Convert.ToDouble(tb_LRin.Text);
                // The sampling frequency is the line rate times the converter's factor for the
                // OSR. For example, a rate of 26.5625 with a factor of 2 would give 53.125.
                wave.samplingfreqin = wave.DAClineRateIn * converter.Convert(wave.OSR);
                // If generation fails, the message is shown and the host window closes without
                // storing anything.
                if (Generator.Generate(ref wave) != AWGMGR_STATUS.AWGMGR_OK)
                {
                    MLMsgBox.Show("Invalid Data");
                    Close();
                    return;
                }

                // The buffer holds at most 33600 samples, and dataLength records how many were
                // copied.
                WaveformData[] waveformData = new WaveformData[1];
                waveformData[0].data = new short[33600];
                for (int i = 0; i < wave.data.Length; i++)
                    waveformData[0].data[i] = wave.data[i];
                waveformData[0].dataLength = (uint)wave.data.Length;
                waveformData[0].DACLineRateOut = wave.DAClineRateOut;
                waveformData[0].frequencyOut = wave.frequencyOut;

                // Matching is by waveform name only. Choosing No returns without closing, so the
                // user can rename and try again.
                if (MainController.GetManager().GeneratedWaveform.Contains(wave.WaveFormName))
                {
                    if (MessageBox.Show("Waveform name already exists. Do you want to replace it?", "Close Window",
                            MessageBoxButton.YesNo) ==
                        MessageBoxResult.Yes)
                    {
                        MainController.GetManager().GeneratedWaveform.ReplaceNode(wave.Clone());
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    MainController.GetManager().GeneratedWaveform.AddWaveform(wave.Clone());
                }

                Close();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }

        [AddToLog]
        private void btn_cancel_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }

        [AddToLog]
        private void Close()
        {
            // GetWindow finds the host window from the parent; if there is no host, the resulting
            // exception is logged and nothing closes.
            try
            {
                (Window.GetWindow(Parent) as MLChromelessWindow).Close();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        #endregion

        [AddToLog]
        private void cb_dacrate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change is only marked handled.
            e.Handled = true;
        }

        #region Properties

        private List<string> OSR { get; set; }

        /// <summary>
        /// Tells the Loaded handler whether SetSettings has already run.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// This default is replaced by the constructor argument.
        /// </summary>
        private Waveform wave = new Custom();

        #endregion Properties
    }
}
