/*
 * Implements one transmit channel tile. The tile shows a channel's name, colour, pattern,
 * modulation, enable state, scale and skew, and it uploads waveforms to the device for that
 * channel. Setting ChannelIndex ties the tile to a slot in the shared MainController by
 * registering the embedded TxContent0 editor in MainController.TxContent; most later calls index
 * by ChannelIndex, so it must be set first. The internal Set methods forward settings to
 * TxContent0, and its value-changed handler makes this tile and its paired channel reread and
 * repaint through UpdateContent and UpdateValue. awg_sendData and Tx_sendData read the device
 * configuration, refresh the clock output, copy the waveform into a fixed 33600-sample buffer and
 * upload it to device channel index + 1; Tx_sendData first asks the user to confirm when the
 * waveform's line rate or oversampling differs from the device's.
 */
using ML_AWG_Manager;
using MLFrameWork;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Vision
{
    /// <summary>
    /// Interaction logic for Tx.xaml
    /// </summary>
    public partial class Tx : UserControl
    {
        /// <summary>
        /// Signature of OnChannelClick, which carries the tile's ChannelIndex and the element that
        /// received the mouse-up.
        /// </summary>
        public delegate void ChannelClickEventHandler(int index, object chObject);
        /// <summary>
        /// Raised from uc_PreviewMouseUp on each mouse-up over the tile.
        /// </summary>
        public event ChannelClickEventHandler OnChannelClick;
        /// <summary>
        /// Raised by the IsChannelEnabled setter with the new value on every set, including when
        /// the value does not change.
        /// </summary>
        private event Action<bool> OnChannelEnableChanged;
        
        /// <summary>
        /// Shared controller fetched once in the constructor; the same singleton is also reached
        /// through Vision.MainController.GetManager() elsewhere in this class.
        /// </summary>
        MainController MainController;
       
        private string _channelName;
        private System.Windows.Media.Color _channelColor;
        private bool isChannelEnabled_;

        /// <summary>
        /// Backs ChannelIndex with a default of 0, and changes are routed through
        /// OndependencyChanged. Registration in MainController.TxContent happens only in the CLR
        /// setter below, not in that callback.
        /// </summary>
        private static readonly DependencyProperty ChannelIndexProp =
            DependencyProperty.Register("ChannelIndex", typeof(int), typeof(Tx), new PropertyMetadata(0, OndependencyChanged));
        

        /// <summary>
        /// Registered as a Brush that defaults to black; the ChannelColor property below is a Color
        /// kept in _channelColor and does not read or write this dependency property.
        /// </summary>
        private static readonly DependencyProperty ChannelColorProp =
        DependencyProperty.Register("ChannelColor", typeof(Brush), typeof(Tx), new PropertyMetadata(Brushes.Black, OndependencyChanged));

        
        [AddToLog]
        public Tx()
        {            
            InitializeComponent();
            // The controller must be in place before ChannelIndex is set, because that setter
            // writes into MainController.TxContent.
            MainController = MainController.GetManager();
        }

        [AddToLog]
        static void OndependencyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast yields null for any other DependencyObject, so the call is skipped;
            // exceptions are logged under "Tx" and not rethrown into the property system.
            try { (d as Tx)?.DependencyValueChanged(e); } catch (Exception exe) { App.ExceptionLog("Tx", System.Reflection.MethodBase.GetCurrentMethod().Name, exe); }
        }

        [AddToLog]
        void DependencyValueChanged(DependencyPropertyChangedEventArgs e)
        {
            try {
                switch (e.Property.Name)
                {
                    case "ChannelIndex":
                        break;
                    case "ChannelName":
                        break;
                } }catch(Exception exe) { App.ExceptionLog("Tx", System.Reflection.MethodBase.GetCurrentMethod().Name, exe); }
        }

        public int ChannelIndex
        {
            set
            {
                // The dependency value is stored first, so it has already changed if the
                // registration below throws.
                this.SetValue(ChannelIndexProp, value);
                // Registers this tile's embedded editor as the controller's content for this
                // channel, so code that indexes TxContent by channel number reaches this tile's
                // TxContent0.
                MainController.TxContent[value] = TxContent0;
                // Tells the editor which channel it now represents.
                MainController.TxContent[value].ChannelIndex = value;
            }
            get { return (int)GetValue(ChannelIndexProp); }
        }


        public string ChannelName
        {
            set 
            {
                // Shows the name in the header label; the getter returns the stored copy, not the
                // label text.
                this.lbl_hi.Content = value;
                this._channelName = value;
            }
            get => _channelName;
        }

        /// <summary>
        /// Shows the colour in the header gradient and keeps a copy for the getter.
        /// </summary>
        public Color ChannelColor
        {
            set
            {
                this.color2.Color = value;
                this._channelColor = value;
            }
            get => _channelColor;
        }


        [AddToLog]
        public async void awg_sendData(Waveform waveform, int index)
        {
            try
            {
                // All four entries start true, so the upload branch runs for any index from 0 to
                // 3; an index outside that range throws IndexOutOfRangeException, which the catch
                // logs.
                bool[] isselected = { true, true, true, true };

                ML_AWG_Manager.ConfigurationSettings configurationSettings = new ML_AWG_Manager.ConfigurationSettings();
                DeviceManager.GetManager().GetConfiguration(ref configurationSettings);
                // The device line rate is rounded to 9 decimal places before it feeds the
                // clock-output calculation, together with the OSR from the waveform settings view
                // model.
                double linerate = Math.Round(configurationSettings.DAClineRate, 9);
                MainController.DeviceProperies.setClockOut(DeviceManager.GetManager().GetClockout(linerate, MainController.WaveformSettingsViewModel.GetOSR));

                Waveform selectedWaveform = waveform;
                ML_AWG_Manager.WaveformData awgWaveform = new ML_AWG_Manager.WaveformData();
                // Fixed-size upload buffer. CopyTo below throws ArgumentException when the source
                // has more than 33600 samples, and a shorter waveform leaves the remaining entries
                // zero.
                awgWaveform.data = new short[33600];

                // When waveform is null nothing is copied, and the zero-filled buffer with default
                // fields is still uploaded because isselected[index] is already true.
                if (selectedWaveform != null)
                {
                    selectedWaveform.data.CopyTo(awgWaveform.data, 0);
                    awgWaveform.dataLength = selectedWaveform.dataLength;
                    awgWaveform.frequencyOut = selectedWaveform.frequencyOut;
                    // As in Tx_sendData, the line rate is uploaded as it is, fractions included.
                    awgWaveform.DACLineRateOut = selectedWaveform.DAClineRateOut;
                    awgWaveform.OSR = selectedWaveform.OSR;
                    isselected[index] = true;
                }


                if (isselected[index])
                {
                    // The busy state is entered before the await and left after it; if SetWaveform
                    // throws, the catch below leaves it.
                    Vision.MainController.GetManager().EnterBusyState(true, "Sending data...");

                    // Device channels are numbered from 1, so tile index 0 uploads to channel 1.
                    await DeviceManager.GetManager().SetWaveform(index + 1, awgWaveform);

                    Vision.MainController.GetManager().EnterBusyState(false, "");

                    // Goes through the controller's Tx list to reach the tile at index, which need
                    // not be this instance.
                    MainController.Tx[index].TxContent0.SetLoadBtnStat(true);
                
                    // Awaited after the busy state has been cleared, so the UI is no longer marked
                    // busy while the device finishes configuring.
                    await DeviceManager.GetManager().WaitForConfiguration();


                }
            }
            catch (Exception ex)
            {
                // Clears the busy state whichever step failed, including steps before it was
                // entered, and then logs.
                Vision.MainController.GetManager().EnterBusyState(false, "");
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Same upload path as awg_sendData, except that the clock output uses the unrounded device
        /// line rate and the upload is preceded by a check against the device's line rate and
        /// oversampling.
        /// </summary>
        [AddToLog]
        public async void Tx_sendData(Waveform waveform, int index)
        {
            try
            {
                    try
                    {
                    bool[] isselected = { true, true, true, true };

                    ML_AWG_Manager.ConfigurationSettings configurationSettings = new ML_AWG_Manager.ConfigurationSettings();
                        DeviceManager.GetManager().GetConfiguration(ref configurationSettings);
                        // The line rate is kept unrounded here; rounding happens only inside the
                        // comparisons below.
                        double linerate = configurationSettings.DAClineRate;
                        // Device oversampling, which is compared below with the waveform's OSR.
                        AWGMGR_OSR OSR = configurationSettings.oversampling;
                        MainController.DeviceProperies.setClockOut(DeviceManager.GetManager().GetClockout(linerate, MainController.WaveformSettingsViewModel.GetOSR));

                        Waveform selectedWaveform = waveform;
                        ML_AWG_Manager.WaveformData awgWaveform = new ML_AWG_Manager.WaveformData();
                        awgWaveform.data = new short[33600];

                        if (selectedWaveform != null)
                        {
                            selectedWaveform.data.CopyTo(awgWaveform.data, 0);
                            awgWaveform.dataLength = selectedWaveform.dataLength;
                            awgWaveform.frequencyOut = selectedWaveform.frequencyOut;
                            awgWaveform.DACLineRateOut = selectedWaveform.DAClineRateOut;
                            awgWaveform.OSR = selectedWaveform.OSR;
                            
                            
            } isselected[index] = true;

                        // There are three exclusive cases: both line rate and oversampling differ,
                        // only the line rate differs, or only oversampling differs. A
                        // DACLineRateOut of 0 skips the line-rate test. Rates are compared after
                        // rounding to 9 decimals, so 28.0000000001 and 28.0 count as equal, while
                        // 28.000000001 and 28.0 differ.
                        if (awgWaveform.DACLineRateOut != 0 && Math.Round(awgWaveform.DACLineRateOut, 9) != Math.Round(linerate, 9) && awgWaveform.OSR != OSR)
                        {
                            string str = "Generated waveform Linerate and oversamling differs from device. Do you want to proceed? ";
                            // Asks the user to confirm; the log entry below is written whatever
                            // the answer.
                            var result = ML.MLMsgBox.Show("Data error", str, ML.MessageBoxType.YesNo);
                        Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> " + ("Connection Failure"));
                            if (result == MessageBoxResult.No)
                            {
							    // Declining clears the load-button state on the tile at index and
							    // returns before the busy state is entered or anything is
							    // uploaded.
							    MainController.Tx[index].TxContent0.SetLoadBtnStat(false);
							    return;
                            }
                        }

                        else if (awgWaveform.DACLineRateOut != 0 && Math.Round(awgWaveform.DACLineRateOut, 9) != Math.Round(linerate, 9))
                        {
                            // Reached only when the line rate differs and oversampling matches.
                            string str = "Generated waveform Linerate differs from device. Do you want to proceed? ";
                            var result = ML.MLMsgBox.Show("Data error", str, ML.MessageBoxType.YesNo);
                        Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> " + ("Connection Failure"));
                            if (result == MessageBoxResult.No)
                            {
                                MainController.Tx[index].TxContent0.SetLoadBtnStat(false);
                                return;
                            }
                        }

                        else if (awgWaveform.OSR != OSR)
                        {
                            // Reached when oversampling differs and the line-rate test did not
                            // apply, for example a DACLineRateOut of 0 or a null waveform whose
                            // OSR keeps its default.
                            string str = "Generated waveform oversampling differs from device. Do you want to proceed?";
                            var result = ML.MLMsgBox.Show("Data error", str, ML.MessageBoxType.YesNo);
                        Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> " + ("Connection Failure"));
                            if (result == MessageBoxResult.No)

                            {
                                MainController.Tx[index].TxContent0.SetLoadBtnStat(false);
                                return;
                            }

                        }

                        // Reached when no mismatch was found or the user answered Yes.
                        if (isselected[index])
                        {
                            MainController.EnterBusyState(true, "Sending data...");

                            await DeviceManager.GetManager().SetWaveform(index + 1, awgWaveform);

                            MainController.EnterBusyState(false, "");

                            MainController.Tx[index].TxContent0.SetLoadBtnStat(true);

                            await DeviceManager.GetManager().WaitForConfiguration();


                        }

                    }
                    catch (Exception ex1)
                    {
                        // Failures in the inner block clear the busy state here; the outer catch
                        // only logs what escapes this handler.
                        MainController.EnterBusyState(false, "");
                        App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex1);
                    }
               
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Each of these internal setters forwards unchanged to TxContent0, the editor registered
        /// in MainController.TxContent for this channel, with the trigger flag passed through as
        /// given.
        /// </summary>
        [AddToLog]
        internal  void SetChannelStatus(bool status, bool trigger)
        {
            TxContent0.SetChannelStatus(status, trigger);
        }

        [AddToLog]
        internal void SetChannelScale(int scale, bool trigger)
        {
            TxContent0.SetChannelScale(scale, trigger);
        }

        [AddToLog]
        internal void SetChannelMode(AWGMGR_MODE mode, AWGMGR_PATTERNTYPE type, bool trigger)
        {
            TxContent0.SetChannelMod(mode, type, trigger);
        }

        [AddToLog]
        internal void SetChannelModulation(AWGMGR_SIGMODULATION mode, bool trigger)
        {
            TxContent0.SetChannelModulation(mode, trigger);
        }

        [AddToLog]
        internal void SetLoadBtnStat(bool stat)
        {
            TxContent0.SetLoadBtnStat(stat);
        }

        [AddToLog]
        internal void SetChannelTaps(int[] taps)
        {
            TxContent0.SetChannelTaps(taps);
        }

        [AddToLog]
        internal void SetSkew(double skew)
        {
            TxContent0.SetSkew(skew);
        }

        [AddToLog]
        internal void SetNormalizedAmp(double Namp)
        {
            TxContent0.SetNormalizedAmp(Namp);
        }
        [AddToLog]
        internal void SetAmp(int amp)
        {
            TxContent0.SetAmp(amp);
        }


        /// <summary>
        /// Setting this raises OnChannelEnableChanged but does not recolour the enabled label,
        /// which UpdateValue colours from TxSettings.enabled.
        /// </summary>
        public bool IsChannelEnabled
        {
            get { return isChannelEnabled_; }
            set { isChannelEnabled_ = value; OnChannelEnableChanged?.Invoke(value); }
        }

        [AddToLog]
        private void uc_PreviewMouseUp(object sender, MouseButtonEventArgs e)        
        {
            try
            {                
                // Reports the click with this tile's ChannelIndex. Marking it handled also stops
                // the paired bubbling MouseUp, because both events share the same arguments.
                OnChannelClick?.Invoke(ChannelIndex, sender);                
                e.Handled = true;                
            }
            catch (Exception exe) { throw; }
        }


        [AddToLog]
        public void UpdatePattern(DeviceManager.pattern pattern)
        {
            // The label shows the enum name, while the controller's model stores its integer value
            // for this channel.
            this.lbl_pattern.Content = pattern;
            Vision.MainController.GetManager().TxContentModel[ChannelIndex].PatternType = (int)pattern;
        }

        [AddToLog]
        public DeviceManager.mode GetChannelmode()
        {
            // Reads the mode from the controller's model at this ChannelIndex rather than from
            // TxContent0, and converts the stored integer back to the enum.
            return (DeviceManager.mode)Vision.MainController.GetManager().TxContentModel[ChannelIndex].AWGMode;
        }

        [AddToLog]
        public void UpdateValue(DeviceManager.TxSettings txSettings)
        {
            try
            {
                
                // In AWG mode the type label is highlighted, skew and pattern are greyed, and the
                // modulation icon is disabled; any other mode reverses all of this.
                if (GetChannelmode() == DeviceManager.mode.AWG)
                {
                    
                    this.lbl_type.Foreground = Brushes.White;
                    
                    
                    
                    
                    this.lbl_skew.Foreground = Brushes.Gray;
                    this.lbl_skew2.Foreground = Brushes.Gray;
                    this.lbl_pattern.Foreground = Brushes.Gray;
                    this.img_modulation.IsEnabled = false;
                }
                else
                {
                    this.lbl_type.Foreground = Brushes.Gray;
                    
                    
                    
                    
                    this.lbl_skew.Foreground = Brushes.White;
                    this.lbl_skew2.Foreground = Brushes.White;
                    this.lbl_pattern.Foreground = Brushes.White;
                    this.img_modulation.IsEnabled = true;
                }
                
                {

                    

                    // The values below are applied in every mode; only their colours depend on the
                    // mode.
                    lbl_pattern.Content = txSettings.pattern;

                    // NRZ gets its own icon; every other modulation value shows the PAM4 icon.
                    if (txSettings.modulation == DeviceManager.modulation.NRZ)
                    {
                        this.img_modulation.Source = new BitmapImage(new Uri("pack://application:,,,/Images/NRZIconW.png", UriKind.Absolute));
                    }
                    else
                    {
                        this.img_modulation.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PAM4IconW.png", UriKind.Absolute));
                    }



                    // Green when the channel is enabled, red otherwise.
                    if (txSettings.enabled)
                    {
                        this.lbl_enabled.Foreground = new SolidColorBrush(Colors.MediumSeaGreen);
                    }
                    else
                    {
                        this.lbl_enabled.Foreground = new SolidColorBrush(Colors.OrangeRed);
                    }

                    // For example, a scale of 80 and a skew of 1.5 show as 80% and 1.5 ps.
                    this.lbl_scale.Content = txSettings.scale.ToString() + "%";
                    this.lbl_skew.Content = txSettings.skew.ToString() + " ps";
                }


            }
            catch(Exception exe) { App.ExceptionLog("Tx", System.Reflection.MethodBase.GetCurrentMethod().Name, exe); }
        }

        [AddToLog]
        private void uc_MouseEnter(object sender, MouseEventArgs e)
        {

            try
            {
                // Hovering flips the vertical gradient so the lighter gray is on top, and
                // uc_MouseLeave restores the darker top. A new brush is built on each event.
                LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush();
                myLinearGradientBrush.StartPoint = new Point(0.5, 0);
                myLinearGradientBrush.EndPoint = new Point(0.5, 1);
                myLinearGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 48, 48, 48), 0.0));
                myLinearGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 28, 28, 28), 1.0));
                channelBorder.Background = myLinearGradientBrush;
                e.Handled = true; //Event has been handled no need to call other handlers 
            }
            catch (Exception exe) { throw; }
        }

        [AddToLog]
        private void uc_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Same two colours as uc_MouseEnter with the stops swapped, putting the lighter
                // gray at the bottom.
                LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush();
                myLinearGradientBrush.StartPoint = new Point(0.5, 0);
                myLinearGradientBrush.EndPoint = new Point(0.5, 1);
                myLinearGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 28, 28, 28), 0.0));
                myLinearGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 48, 48, 48), 1.0));
                channelBorder.Background = myLinearGradientBrush;
                e.Handled = true; //Event has been handled no need to call other handlers                 
            }
            catch (Exception exe) { throw; }
        }

        [AddToLog]
        void TxContent0_valuechanged(DeviceManager.TxSettings txSettings, int index)
        {
            // Repaints this tile and then the tile whose index GetOtherChannel returns for this
            // ChannelIndex; both reread their settings from the controller through UpdateContent.
            UpdateContent();
            int otherindex= Vision.MainController.GetManager().GetOtherChannel(this.ChannelIndex);
            Vision.MainController.GetManager().Tx[otherindex].UpdateContent();

        }


        [AddToLog]
        public void UpdateContent()
        {
            // Reads the current settings from the editor registered for this ChannelIndex, then
            // repaints the tile at the same index in the controller's Tx list.
            DeviceManager.TxSettings txSettings = Vision.MainController.GetManager().TxContent[ChannelIndex].GetAllValues();
            this.MainController.Tx[ChannelIndex].UpdateValue(txSettings);
        }

        [AddToLog]
        private async void TxContent0_OnChannelStateChanged(int channelindex, bool ChEnable)
        {
            // Because this is async void, TxContent0 does not wait for the device to apply the
            // state; the channel index and flag are passed to DeviceManager unchanged.
            await DeviceManager.GetManager().ChangeChannelsState(channelindex, ChEnable);
        }
    }
}
