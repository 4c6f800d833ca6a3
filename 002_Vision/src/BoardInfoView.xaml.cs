/*
 * Shows a device's board information and lets the user edit its ethernet settings. One button
 * switches between modes, and its caption stores the current mode. In edit mode the labels are
 * hidden and text boxes holding their values are shown. On confirm the texts go back into the
 * labels and are sent to the device through the controller. If the device accepts them, it is
 * marked disconnected and disconnected. If it refuses, the labels are restored from the
 * BoardInfoModel built at construction.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using MethodDecorator.Fody.Interfaces;
using ML;
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// Interaction logic for BoardInfoView.xaml
    /// </summary>
    public partial class BoardInfoView : MLChromelessWindow
    {
        [AddToLog]
        public BoardInfoView(DeviceModel Device)
        {
            InitializeComponent();
            device = Device;

            // This model is the data context of both tabs and the source used to restore the
            // labels after a refused change.
            info = new BoardInfoModel(Device.BoardInfo);

            tab_ethernet.DataContext = info;
            tab_settings.DataContext = info;
        }

        #region Events

        [AddToLog]
        private void MLButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new config is built on every click but is filled and sent only in the confirm
                // branch.
                NetworkConfiguration config = new NetworkConfiguration();

                // Button is on edit mode
                if (btn_edit.Content.Equals("Edit"))
                {
                    btn_edit.Content = "Ok";

                    lbl_ip.Visibility = Visibility.Hidden;
                    // Each text box starts from what its label currently shows, so an edit begins
                    // from the values on display.
                    tb_ip.Text = lbl_ip.Content.ToString();
                    tb_ip.Visibility = Visibility.Visible;

                    lbl_gate.Visibility = Visibility.Hidden;
                    tb_gate.Text = lbl_gate.Content.ToString();
                    tb_gate.Visibility = Visibility.Visible;

                    lbl_subnet.Visibility = Visibility.Hidden;
                    tb_subnet.Text = lbl_subnet.Content.ToString();
                    tb_subnet.Visibility = Visibility.Visible;
                }
                else
                {
                    // The labels take the new text before the device confirms it; a refused change
                    // puts the device's values back.
                    lbl_ip.Content = tb_ip.Text;
                    lbl_ip.Visibility = Visibility.Visible;
                    tb_ip.Visibility = Visibility.Hidden;

                    lbl_gate.Content = tb_gate.Text;
                    lbl_gate.Visibility = Visibility.Visible;
                    tb_gate.Visibility = Visibility.Hidden;

                    lbl_subnet.Content = tb_subnet.Text;
                    lbl_subnet.Visibility = Visibility.Visible;
                    tb_subnet.Visibility = Visibility.Hidden;

                    config.gateway = tb_gate.Text;
                    config.IPAddress = tb_ip.Text;
                    config.mask = tb_subnet.Text;

                    // The request is addressed by device.IP, which is still the address from
                    // before the change.
                    if (MainController.GetManager().Devices.setEathernetsettings(device.IP, ref config))
                    {
                        var msg = "Ethernet settings changed succsessfully disconnecting device";
                        MLMsgBox.Show("Device settings", msg, MessageBoxButton.OK, ML.MessageBoxImage.Information);
                        // The status is cleared before Disconnect, because after a successful
                        // change the device may no longer be reachable at its old IP.
                        device.ConnectionStatus = false;
                        MainController.GetManager().Devices.Disconnect(device.IP);
                    }
                    else
                    {
                        var msg = "Could not change ethernet settings";
                        MLMsgBox.Show("Device settings", msg, MessageBoxButton.OK, ML.MessageBoxImage.Information);
                        lbl_ip.Content = info.IP;
                        lbl_gate.Content = info.Gateway;
                        lbl_subnet.Content = info.SubnetMask;
                    }

                    // The caption goes back to Edit after both outcomes, so the next click enters
                    // edit mode again.
                    btn_edit.Content = "Edit";
                }

            }
            catch (Exception exception)
            {
                // Exceptions are only logged; no message is shown to the user.
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }

        #endregion
        #region Properties

        private BoardInfoModel info;

        /// <summary>
        /// This default is replaced by the constructor argument.
        /// </summary>
        private DeviceModel device = new DeviceModel();
        #endregion
    }
}
