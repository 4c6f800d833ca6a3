/*
 * Shows an input-settings object and an output-settings object in two property grids, registers
 * custom numeric editors for the input values, and keeps the derived output values in step with
 * them. Whenever line rate or OSR changes, from an editor, a grid edit or SetConfig, the sampling
 * frequency becomes line rate times the manager's OSR factor, the baud rate becomes the line rate,
 * and the output clock is fetched from the device manager and rounded. Some handlers also push the
 * settings to the device or to the waveform builder. ShowPropertyin must run before
 * ShowPropertyout, and the input getters fall back to defaults until an input object is held.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Syncfusion.Windows.PropertyGrid;
namespace Vision
{
    /// <summary>
    /// Interaction logic for DeviceProperies.xaml
    /// </summary>
    public partial class DeviceProperies : UserControl, INotifyPropertyChanged
    {
        #region Properties
        public delegate void Initialize();
        private Devices d;
        /// <summary>
        /// Null until ShowPropertyin or a value-change handler sets it; the Get methods below check
        /// it before reading.
        /// </summary>
        private DevicePropertieIn devicesin;
        /// <summary>
        /// Replaced by the object passed to ShowPropertyout; it becomes null if that object is not
        /// a DevicePropertieOut.
        /// </summary>
        private DevicePropertieOut devicesout;
        /// <summary>
        /// Raised by the initialize button only when the device manager reports a connection; the
        /// control itself does no initialization.
        /// </summary>
        public event Initialize initialize;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region init
        [AddToLog]
        public DeviceProperies()
        {         
            // Created here so the value-change handlers have an object to write into before
            // ShowPropertyout supplies the real one.
            devicesout = new DevicePropertieOut();

            InitializeComponent();
            // Both grids bind to the same manager instance, whose CustomEditorsCollection receives
            // the editors built below.
            propertiesin.DataContext = MainController.GetManager();
            propertiesout.DataContext = MainController.GetManager();
            // A NaN width lets WPF size the button to its content.
            btn_initialize.Width = Double.NaN;
        }

        [AddToLog]
        private void btn_initialize_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // When disconnected, the method shows an error, logs it and returns inside the
                // try, so e.Handled is not set on that path.
                if (DeviceManager.GetManager().GetConnectionStatus() == false)
                {
                    String s = "Device not connected! ";
                    ML.MLMsgBox.Show("Connection Failure", s, ML.MessageBoxType.Error);
                    MLFrameWork.Logger.Exception("<" + this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                    return;
                }
                // The null-conditional call skips raising the event when nothing has subscribed.
                initialize?.Invoke();
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
        [AddToLog]
        public void ShowPropertyin(Object DevicesIn)
        {
            try
            {
                // If the argument is not a DevicePropertieIn, the cast yields null, the next line
                // throws NullReferenceException, and the catch logs it before any editor is
                // registered.
                devicesin = DevicesIn as DevicePropertieIn;
                CustomEditor linerateEditor = new CustomEditor();
                // Each editor is given the input object and a property name, and its ValueChanged
                // is routed to ValueChanged below, so editor changes recompute the output values.
                linerateEditor.Editor = new DoubleUpDownEditor((DevicesIn as DevicePropertieIn).Linerate, DevicesIn as DevicePropertieIn, "Linerate", 25, 64, 9);
                (linerateEditor.Editor as DoubleUpDownEditor).ValueChanged += ValueChanged;
                linerateEditor.Properties.Add("Linerate");
                // Editors go into the manager's shared collection, not straight into this grid;
                // each call to this method adds another set.
                MainController.GetManager().CustomEditorsCollection.Add(linerateEditor);
                CustomEditor sigLinerateEditor = new CustomEditor();
                sigLinerateEditor.Editor = new DoubleUpDownEditor((DevicesIn as DevicePropertieIn).sigLinerate, DevicesIn as DevicePropertieIn, "sigLinerate", 1, 1e19, 9);
                (sigLinerateEditor.Editor as DoubleUpDownEditor).ValueChanged += ValueChanged;
                sigLinerateEditor.Properties.Add("sigLinerate");
                MainController.GetManager().CustomEditorsCollection.Add(sigLinerateEditor);
                CustomEditor nbSamplesEditor = new CustomEditor();
                nbSamplesEditor.Editor = new IntUpDownEditor((DevicesIn as DevicePropertieIn).NbSamples, DevicesIn as DevicePropertieIn, "NbSamples", 1, 122640.0);
                (nbSamplesEditor.Editor as IntUpDownEditor).ValueChanged += ValueChanged;
                nbSamplesEditor.Properties.Add("NbSamples");
                MainController.GetManager().CustomEditorsCollection.Add(nbSamplesEditor);
                CustomEditor patternLengthEditor = new CustomEditor();
                // The last limit is NbSamples read at this moment, passed as a plain int, so later
                // NbSamples edits do not change this argument.
                patternLengthEditor.Editor = new IntUpDownEditor((DevicesIn as DevicePropertieIn).Patternlength, DevicesIn as DevicePropertieIn, "Patternlength", 1, (DevicesIn as DevicePropertieIn).NbSamples);
                (patternLengthEditor.Editor as IntUpDownEditor).ValueChanged += ValueChanged;
                patternLengthEditor.Properties.Add("Patternlength");
                MainController.GetManager().CustomEditorsCollection.Add(patternLengthEditor);
                // The object is selected only after its editors are registered.
                propertiesin.SelectedObject = devicesin;
                propertiesin.EnableGrouping = true;
                btn_initialize.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        public void ShowPropertyout(Object DevicesOut)
        {
            try
            {
                devicesout = DevicesOut as DevicePropertieOut;
                CustomEditor customEditor = new CustomEditor();
                // This editor is not hooked to ValueChanged; setClockOut below overwrites ClockOut
                // anyway.
                customEditor.Editor = new DoubleUpDownEditor((DevicesOut as DevicePropertieOut).ClockOut, DevicesOut as DevicePropertieOut, "ClockOut", 1, 1e19, 6);
                customEditor.Properties.Add("ClockOut");
                MainController.GetManager().CustomEditorsCollection.Add(customEditor);
                propertiesout.SelectedObject = devicesout;
                propertiesout.EnableGrouping = true;
                // This needs ShowPropertyin to have run first. Otherwise devicesin is null, the
                // exception is logged, and the output rates stay unset.
                devicesout.Samplingfreq = (double)devicesin.Linerate * MainController.GetManager().OSRToDoubleObj.Convert(devicesin.osr);
                // Example: with Linerate 32 and an OSR factor of 2, Samplingfreq is 64 and
                // Bauderate is 32.
                devicesout.Bauderate = (double)devicesin.Linerate;
                setClockOut(DeviceManager.GetManager().GetClockout((double)devicesin.Linerate, devicesin.osr));
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region messaging
        #region events
        [AddToLog]
        public void ValueChanged(DevicePropertieIn device)
        {
            Nullable<double> linerate;
            ML_AWG_Manager.AWGMGR_OSR osr;
            ML_AWG_Manager.AWGMGR_WVFRMMODE wfMode;
            int nbSamples;
            int patternLength;
            try
            {
                // The editor's object replaces the held input object, so later getters read the
                // edited one.
                devicesin = device;
                if (devicesin != null)
                {
                    linerate = devicesin.Linerate;
                    osr = devicesin.osr;
                    wfMode = device.mode;
                    nbSamples = devicesin.NbSamples;
                    patternLength = devicesin.Patternlength;
                    // If Linerate is null, the lifted product is null and the cast throws
                    // InvalidOperationException, which the catch logs, leaving the outputs
                    // unchanged.
                    devicesout.Samplingfreq = (double)(linerate * MainController.GetManager().OSRToDoubleObj.Convert(osr));
                    devicesout.Bauderate = (double)linerate;
                    setClockOut(DeviceManager.GetManager().GetClockout((double)linerate, osr));
                    propertiesout.RefreshPropertygrid();
                    // The waveform builder receives the same line rate, OSR and mode, so new
                    // waveforms use the current settings.
                    MainController.GetManager().AddWaveform.SetSettings((double)linerate, osr,wfMode);
                }
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void propertiesout_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            // Values come from the input grid's object, not from the sender, so an output-grid
            // edit recomputes from the current input values.
            devicesin = propertiesin.SelectedObject as DevicePropertieIn;
            if (devicesin != null)
            {
                Nullable<double> linerate = devicesin.Linerate;
                ML_AWG_Manager.AWGMGR_OSR osr = devicesin.osr;
                // With no try/catch here, a null Linerate makes the cast throw out of this
                // handler; Bauderate and the waveform settings are not updated on this path.
                devicesout.Samplingfreq = (double)(linerate * MainController.GetManager().OSRToDoubleObj.Convert(osr));
                setClockOut(DeviceManager.GetManager().GetClockout((double)linerate, osr));
                propertiesout.RefreshPropertygrid();
            }
        }


        [AddToLog]
        public Devices GetProperty()
        {
            // Returns the field d as it stands.
            return d;
        }
        [AddToLog]
        public void ClearProperties()
        {
            try
            {
                // Only the grids are cleared; the held input and output objects stay, so the
                // getters below keep returning the last values.
                propertiesin.SelectedObject = null;
                propertiesout.SelectedObject = null;
                btn_initialize.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        public double GetSamplingFreq()
        {
            // Reads devicesin only as a presence check; the value returned is the output object's
            // sampling frequency, or 1 when no input is held.
            return devicesin == null ? 1 : devicesout.Samplingfreq;
        }
        [AddToLog]
        public Nullable<double> GetLinerate()
        {
            return devicesin == null ? 1 : devicesin.Linerate;
        }
        [AddToLog]
        public ML_AWG_Manager.AWGMGR_OSR GetOSR()
        {
            // LOW is the default OSR when no input object is held.
            return devicesin == null ? ML_AWG_Manager.AWGMGR_OSR.LOW : devicesin.osr;
        }
        [AddToLog]
        public Nullable<int> GetNbofSamples()
        {
            return devicesin == null ? 1 : devicesin.NbSamples;
        }
        [AddToLog]
        public Nullable<double> GetSigLinerate()
        {
            return devicesin == null ? 1 : devicesin.sigLinerate;
        }
        [AddToLog]
        public Nullable<int> GetPaternLength()
        {
            return devicesin == null ? 1 : devicesin.Patternlength;
        }

        [AddToLog]
        public void SetConfig(double linerate, ML_AWG_Manager.AWGMGR_OSR osr)
        {
            // No null check or try: this throws if no input object has been set yet.
            devicesin.Linerate = linerate;
            devicesin.osr = osr;
            // tapsMode on the output object mirrors the input OSR.
            devicesout.tapsMode = osr;
            setClockOut(DeviceManager.GetManager().GetClockout(linerate, osr));
            devicesout.Samplingfreq = linerate * MainController.GetManager().OSRToDoubleObj.Convert(osr);
            devicesout.Bauderate = linerate;
            // Both grids are refreshed because the values were set in code, not through the grids.
            propertiesin.RefreshPropertygrid();
            propertiesout.RefreshPropertygrid();
        }
        [AddToLog]
        public void setClockOut(double clk)
        {
            // Rounded to six decimals, so 12.3456789 becomes 12.345679 before the grid refresh.
            devicesout.ClockOut = Math.Round(clk, 6);
            propertiesout.RefreshPropertygrid();
        }
        [AddToLog]
        public void Properties_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            try
            {
                // If sender is not a PropertyGrid, the cast yields null, the access throws, and
                // the catch logs it.
                devicesin = (sender as PropertyGrid).SelectedObject as DevicePropertieIn;
                if (devicesin != null)
                {
                    Nullable<double> linerate = devicesin.Linerate;
                    ML_AWG_Manager.AWGMGR_OSR osr = devicesin.osr;                    
                    ML_AWG_Manager.AWGMGR_WVFRMMODE wfMode = devicesin.mode;
                    string displayName = args.Property.DisplayName;
                    // Only a change to the property shown as Linerate or OSR sends the rate to the
                    // device; any other property only recomputes the outputs below.
                    if (!(displayName == "Linerate"))
                    {
                        if (displayName == "OSR")
                        {
                            DeviceManager.GetManager().setRate((double)linerate, osr, wfMode);
                        }
                    }
                    else
                    {
                        DeviceManager.GetManager().setRate((double)linerate, osr, wfMode);
                    }

                    // The outputs are then updated in the same order as in ValueChanged, with
                    // tapsMode also kept equal to the OSR.
                    devicesout.tapsMode = osr;
                    int nbSamples = devicesin.NbSamples;
                    int patternLength = devicesin.Patternlength;
                    devicesout.Bauderate = (double)linerate;
                    devicesout.Samplingfreq = (double)(linerate * MainController.GetManager().OSRToDoubleObj.Convert(osr));
                    setClockOut(DeviceManager.GetManager().GetClockout((double)linerate, osr));
                    propertiesout.RefreshPropertygrid();
                    MainController.GetManager().AddWaveform.SetSettings((double)linerate, osr, wfMode);
                }
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
        #endregion
    }
}
