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
        private DevicePropertieIn devicesin;
        private DevicePropertieOut devicesout;
        public event Initialize initialize;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region init
        [AddToLog]
        public DeviceProperies()
        {         
            // The output object exists before any ShowPropertyout call, so the value-change
            // handlers can write to it early. devicesin stays null until a grid or editor supplies
            // one.
            devicesout = new DevicePropertieOut();

            InitializeComponent();
            propertiesin.DataContext = MainController.GetManager();
            propertiesout.DataContext = MainController.GetManager();
            btn_initialize.Width = Double.NaN;
        }

        [AddToLog]
        private void btn_initialize_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DeviceManager.GetManager().GetConnectionStatus() == false)
                {
                    String s = "Device not connected! ";
                    ML.MLMsgBox.Show("Connection Failure", s, ML.MessageBoxType.Error);
                    MLFrameWork.Logger.Exception("<" + this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                    // The early return skips the e.Handled assignment below. It is set only when
                    // the connection check passes, even if the handler then throws.
                    return;
                }
                // Initialization runs only for a connected device, and only if a subscriber is
                // attached.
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
                devicesin = DevicesIn as DevicePropertieIn;
                CustomEditor customEditor = new CustomEditor();
                customEditor.Editor = new DoubleUpDownEditor((DevicesIn as DevicePropertieIn).Linerate, DevicesIn as DevicePropertieIn, "Linerate", 25, 64, 9);
                (customEditor.Editor as DoubleUpDownEditor).ValueChnaged += ValueChanged;
                // The property name must match the DevicePropertieIn member exactly, or the editor
                // is not applied to it.
                customEditor.Properties.Add("Linerate");
                // Both grids bind to this shared collection. Each call appends new editors, and
                // nothing here removes the earlier ones.
                MainController.GetManager().CustomEditorsCollection.Add(customEditor);
                CustomEditor customEditor2 = new CustomEditor();
                customEditor2.Editor = new DoubleUpDownEditor((DevicesIn as DevicePropertieIn).sigLinerate, DevicesIn as DevicePropertieIn, "sigLinerate", 1, 1e19, 9);
                (customEditor2.Editor as DoubleUpDownEditor).ValueChnaged += ValueChanged;
                customEditor2.Properties.Add("sigLinerate");
                MainController.GetManager().CustomEditorsCollection.Add(customEditor2);
                CustomEditor customEditor3 = new CustomEditor();
                customEditor3.Editor = new IntUpDownEditor((DevicesIn as DevicePropertieIn).NbSamples, DevicesIn as DevicePropertieIn, "NbSamples", 1, 122640.000000);
                (customEditor3.Editor as IntUpDownEditor).ValueChnaged += ValueChanged;
                customEditor3.Properties.Add("NbSamples");
                MainController.GetManager().CustomEditorsCollection.Add(customEditor3);
                CustomEditor customEditor4 = new CustomEditor();
                // The upper bound is NbSamples as it stands when the editor is built. A later
                // NbSamples change does not move this bound.
                customEditor4.Editor = new IntUpDownEditor((DevicesIn as DevicePropertieIn).Patternlength, DevicesIn as DevicePropertieIn, "Patternlength", 1, (DevicesIn as DevicePropertieIn).NbSamples);
                (customEditor4.Editor as IntUpDownEditor).ValueChnaged += ValueChanged;
                customEditor4.Properties.Add("Patternlength");
                MainController.GetManager().CustomEditorsCollection.Add(customEditor4);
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
                customEditor.Editor = new DoubleUpDownEditor((DevicesOut as DevicePropertieOut).ClockOut, DevicesOut as DevicePropertieOut, "ClockOut", 1, 10000000000000000000.0, 6);
                customEditor.Properties.Add("ClockOut");
                MainController.GetManager().CustomEditorsCollection.Add(customEditor);
                propertiesout.SelectedObject = devicesout;
                propertiesout.EnableGrouping = true;
                // This needs ShowPropertyin to have run first. Otherwise devicesin is null, the
                // exception is logged, and the output rates stay unset.
                devicesout.Samplingfreq = (double)devicesin.Linerate * MainController.GetManager().OSRToDoubleObj.Convert(devicesin.osr);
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
            Nullable<double> value;
            ML_AWG_Manager.AWGMGR_OSR opm;
            ML_AWG_Manager.AWGMGR_WVFRMMODE wfMode;
            int valueOrDefault;
            int valueOrDefault2;
            try
            {
                // The editor's object replaces the current input object, so the getters below read
                // from it afterwards.
                devicesin = device;
                if (devicesin != null)
                {
                    value = devicesin.Linerate;
                    opm = devicesin.osr;
                    wfMode = device.mode;
                    valueOrDefault = devicesin.NbSamples;
                    valueOrDefault2 = devicesin.Patternlength;
                    // The (double) cast throws if Linerate is null, and the catch logs it. For
                    // example, if Convert returns 2, a line rate of 32 gives a sampling frequency
                    // of 64.
                    devicesout.Samplingfreq = (double)(value * MainController.GetManager().OSRToDoubleObj.Convert(opm));
                    devicesout.Bauderate = (double)value;
                    setClockOut(DeviceManager.GetManager().GetClockout((double)value, opm));
                    propertiesout.RefreshPropertygrid();
                    MainController.GetManager().AddWaveform.SetSettings((double)value, opm,wfMode);
                }
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// This handler has no try/catch, so a null Linerate throws out of it. It leaves Bauderate
        /// alone and sends no rate to the device.
        /// </summary>
        [AddToLog]
        private void propertiesout_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            // The rates come from the input grid's object, because the output grid holds only
            // derived values.
            devicesin = propertiesin.SelectedObject as DevicePropertieIn;
            if (devicesin != null)
            {
                Nullable<double> value = devicesin.Linerate;
                ML_AWG_Manager.AWGMGR_OSR opm = devicesin.osr;
                devicesout.Samplingfreq = (double)(value * MainController.GetManager().OSRToDoubleObj.Convert(opm));
                setClockOut(DeviceManager.GetManager().GetClockout((double)value, opm));
                propertiesout.RefreshPropertygrid();
            }
        }


        [AddToLog]
        public Devices GetProperty()
        {
            return (Devices)d;
        }
        [AddToLog]
        public void ClearProperties()
        {
            try
            {
                propertiesin.SelectedObject = null;
                propertiesout.SelectedObject = null;
                // The Initialize button is shown only while an input object is on display.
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
            // Until an input object exists, the getters return placeholder values (1, or Low_OSR)
            // rather than throwing.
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
            return devicesin == null ? ML_AWG_Manager.AWGMGR_OSR.LOW : devicesin.osr;
        }
        [AddToLog]
        public Nullable<int> GetNbofSamples()
        {
            return devicesin == null ? 1 : (int?)devicesin.NbSamples;
        }
        [AddToLog]
        public Nullable<double> GetSigLinerate()
        {
            return devicesin == null ? 1 : devicesin.sigLinerate;
        }
        [AddToLog]
        public Nullable<int> GetPaternLength()
        {
            return devicesin == null ? 1 : (int?)devicesin.Patternlength;
        }

        [AddToLog]
        public void SetConfig(double linerate, ML_AWG_Manager.AWGMGR_OSR osr)
        {
            // There is no null check or try/catch here, so calling this before any input object is
            // set throws.
            devicesin.Linerate = linerate;
            devicesin.osr = osr;
            // tapsMode follows the OSR on every path that changes the OSR.
            devicesout.tapsMode = osr;
            setClockOut(DeviceManager.GetManager().GetClockout((double)linerate, osr));
            devicesout.Samplingfreq = (double)(linerate * MainController.GetManager().OSRToDoubleObj.Convert(osr));
            devicesout.Bauderate = linerate;
            propertiesin.RefreshPropertygrid();
            propertiesout.RefreshPropertygrid();
        }
        [AddToLog]
        public void setClockOut(double clk)
        {
            // Rounds to 6 decimals, so 12.3456789 becomes 12.345679.
            devicesout.ClockOut = Math.Round(clk, 6);
            propertiesout.RefreshPropertygrid();
        }
        [AddToLog]
        public void Properties_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            try
            {
                devicesin = (sender as PropertyGrid).SelectedObject as DevicePropertieIn;
                if (devicesin != null)
                {
                    Nullable<double> value = devicesin.Linerate;
                    ML_AWG_Manager.AWGMGR_OSR opm = devicesin.osr;                    
                    ML_AWG_Manager.AWGMGR_WVFRMMODE wfMode = devicesin.mode;
                    string text = args.Property.DisplayName;
                    // Only a Linerate or OSR change pushes a new rate to the device. Any other
                    // property only recomputes the output values. The match is on the display
                    // name, so renaming a display name changes which edits reach the device.
                    if (!(text == "Linerate"))
                    {
                        if (text == "OSR")
                        {
                            DeviceManager.GetManager().setRate((double)value, opm, wfMode);
                        }
                    }
                    else
                    {
                        DeviceManager.GetManager().setRate((double)value, opm, wfMode);
                    }

                    devicesout.tapsMode = opm;
                    int valueOrDefault = devicesin.NbSamples;
                    int valueOrDefault2 = devicesin.Patternlength;
                    devicesout.Bauderate = (double)value;
                    devicesout.Samplingfreq = (double)(value * MainController.GetManager().OSRToDoubleObj.Convert(opm));
                    setClockOut(DeviceManager.GetManager().GetClockout((double)value, opm));
                    propertiesout.RefreshPropertygrid();
                    MainController.GetManager().AddWaveform.SetSettings((double)value, opm, wfMode);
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
