/*
 * Collects a device name and IP, checks them, and registers a new DeviceModel with both
 * DeviceManager and the controller's device list. The IP that passes the checks is saved to
 * application settings so that the next dialog starts with it. Each new device gets the same fixed
 * input properties, and its ClockOut is computed by DeviceManager from the line rate and OSR.
 * Pressing Enter runs the same OK handler with null arguments, so that handler must cope with a
 * null event.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using MethodDecorator.Fody.Interfaces;
using ML;
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// Interaction logic for AddDevice.xaml
    /// </summary>
    public partial class AddDevice : MLChromelessWindow
    {

        #region Constructors

        [AddToLog]
        public AddDevice()
        {
            InitializeComponent();
            // The shared controller is cached here; the duplicate check and the final registration
            // both use it.
            MainController = MainController.GetManager();
            tb_name.Text = "ML-xxxx";
            tb_name.Value = "ML-xxxx";
            tb_ip.Text = Properties.Settings.Default["IP"].ToString();
            tb_ip.Value = Properties.Settings.Default["IP"].ToString();
        }

        #endregion

        #region Events

        [AddToLog]
        private void btn_ok_OnClick(object sender, RoutedEventArgs e)
        {
            //Create device
            try
            {
                // The name is trimmed, so a name of only spaces counts as empty; the IP is not
                // trimmed.
                var deviceName = tb_name.Text.Trim();
                if (String.IsNullOrEmpty(deviceName))
                {
                    var msg = "Device name cannot be empty!";
                    MLMsgBox.Show("Add Device", msg, MessageBoxType.Error);
                    return;
                }
                else if (String.IsNullOrEmpty(tb_ip.Text))
                {
                    var msg = "Device IP cannot be empty!";
                    MLMsgBox.Show("Add Device", msg, MessageBoxType.Error);
                    return;
                }
                else if (MainController.Devices.Contains(deviceName, tb_ip.Text))
                {
                    var msg = "Device name or IP already exists!";
                    MLMsgBox.Show("Add Device", msg, MessageBoxType.Error);
                    return;
                }
                
                Properties.Settings.Default["IP"] = tb_ip.Text;
                Properties.Settings.Default.Save();

                // These starting values are the same for every new device; changing Linerate or
                // osr also changes the ClockOut computed below.
                var propertiesIn = new DevicePropertieIn()
                {
                    Linerate = 60,
                    osr = AWGMGR_OSR.LOW,
                    NbSamples = 3000,
                    Patternlength = 127,
                    sigLinerate = 26.5625
                };
                var propertiesOut = new DevicePropertieOut()
                {
                    ClockOut = DeviceManager.GetManager().GetClockout(propertiesIn.Linerate.Value, propertiesIn.osr),
                };
                var model = new DeviceModel
                {
                    DeviceName = deviceName,
                    IP = tb_ip.Text,
                    ConnectionStatus = false,
                    IsActive = false,
                    PropertiesIn = propertiesIn,
                    PropertiesOut = propertiesOut,
                };

                // The device is registered with DeviceManager by IP first and then with the
                // controller list, so a failed registration lists nothing; Close runs only if both
                // calls succeed.
                DeviceManager.GetManager().AddDevice(model.IP);
                MainController.Devices.AddDevice(model);
                Close();
            }
            catch (Exception exception)
            {
                MLMsgBox.Show("Add Device", "Device could not be added! " + exception.Message, MessageBoxType.Error);
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
            // e is null when the Enter key calls this handler, so Handled is set only for a real
            // click.
            if (e != null)
                e.Handled = true;
        }

        [AddToLog]
        private void MLChromelessWindow_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Enter runs the same checks and add path as the OK button; on any failure the
                    // error box is shown and the window stays open.
                    btn_ok_OnClick(null, null);
                }
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        #endregion

        #region Functions

        #endregion Functions

        #region Properties

        /// <summary>
        /// Set once in the constructor from MainController.GetManager().
        /// </summary>
        private MainController MainController;

        #endregion
    }
}
