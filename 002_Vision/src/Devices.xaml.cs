/*
 * Manages the list of devices shown in a Syncfusion tree view, bound to a DeviceViewModel, and
 * handles its context-menu commands: activate, connect or disconnect, show board info, delete and
 * power saving. Connecting reads a ConfigurationSettings from the device manager and pushes each
 * channel's settings into the main controller's four Tx panels; disconnecting through the
 * DeviceModel overload resets those panels to fixed values. Activation marks one device, appends
 * an " [ Active ]" suffix to its name, tells the device manager, refreshes the monitor tab and
 * shows the device's properties. Renames are checked by a flag that the edit box sets and the
 * tree's end-edit handler reads.
 */
using ML;
using ML_AWG_Manager;
using Syncfusion.UI.Xaml.TreeView;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Vision
{
    /// <summary>
    /// Interaction logic for Devices.xaml
    /// </summary>
    public partial class Devices : UserControl
    {
        MainController MainController;
        DeviceViewModel devices;
        DeviceManager DeviceManager;
        private double clkout;
        /// <summary>
        /// Filled by reference from the device manager on each successful connect, then read to
        /// configure the channel panels, the DAC line rate and the oversampling.
        /// </summary>
        private ConfigurationSettings setting;

        /// <summary>
        /// Set by TextBox_TextChanged when the typed name already exists, and read by
        /// sfTreeView_ItemEndEdit to reject the edit.
        /// </summary>
        private bool renameFailed;

        [AddToLog]
        public Devices()
        {
            InitializeComponent();
            this.DeviceManager = DeviceManager.GetManager();
            devices = new DeviceViewModel();
            sfTreeView.DataContext = devices;

            this.MainController = MainController.GetManager();
        }
        [AddToLog]
        public void AddDevice(DeviceModel device)
        {
            try
            {
                // Only the first device added becomes active automatically; the count is checked
                // before AddNode, so it is zero only while the list is empty.
                if (devices.CountNode() == 0)
                {
                    devices.DeactivateAll();
                    device.IsActive = true;
                    device.DeviceName += " [ Active ]";
                    DeviceManager.GetManager().SetActiveDevice(device.IP);
                    UpdateMonitorStatus();
                    MainController.GetManager().DeviceProperies.ShowPropertyin(device.PropertiesIn);
                    MainController.GetManager().DeviceProperies.ShowPropertyout(device.PropertiesOut);
                }

                devices.AddNode(device);

            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        public bool Contains(string name, string IP)
        {
            return devices.Contains(name, IP);
        }
        [AddToLog]
        public bool Contains(string name)
        {
            return devices.Contains(name);
        }
        [AddToLog]
        void sfTreeView_ItemContextMenuOpening(object sender, ItemContextMenuOpeningEventArgs e)
        {
            try
            {
                // The menu entries are addressed by position. Entries 0 and 2 are hidden for the
                // active device, entry 1's header shows the connection state text, and entry 3
                // appears only while the device is connected.
                var item = (DeviceModel)e.MenuInfo.Node.Content;
                (e.ContextMenu.Items[0] as MenuItem).Visibility = item.IsActive ? Visibility.Collapsed : Visibility.Visible;
                (e.ContextMenu.Items[1] as MenuItem).Header = item.ConnectionState;
                (e.ContextMenu.Items[2] as MenuItem).IsEnabled = true;
                (e.ContextMenu.Items[2] as MenuItem).Visibility = item.IsActive ? Visibility.Collapsed : Visibility.Visible;
                (e.ContextMenu.Items[3] as MenuItem).Visibility = item.ConnectionStatus ? Visibility.Visible : Visibility.Collapsed;
                // Makes the right-clicked device the selected one, so the selection matches the
                // node the menu acts on.
                sfTreeView.SelectedItem = item;
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        void Activate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DeviceModel device;

                // Activation arrives either from the context menu, where the device is found
                // through the menu's DataContext, or directly with a node as sender, which is how
                // Delete_Click activates a replacement.
                if (sender is MenuItem)
                {
                    device = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as DeviceModel;
                }
                else
                {
                    device = sender as DeviceModel;
                }

                // Every device is deactivated first, so that at most one device carries the active
                // flag.
                devices.DeactivateAll();
                device.IsActive = true;
                device.DeviceName += " [ Active ]";
                DeviceManager.GetManager().SetActiveDevice(device.IP);
                UpdateMonitorStatus();
                MainController.GetManager().DeviceProperies.ShowPropertyin(device.PropertiesIn);
                MainController.GetManager().DeviceProperies.ShowPropertyout(device.PropertiesOut);
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            // Runs even when an exception was logged, so the routed event never bubbles further.
            e.Handled = true;
        }

        [AddToLog]
        void Info_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as DeviceModel;
                var devInfo = new BoardInfoView(item);
                devInfo.ShowDialog();
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
        [AddToLog]
        public void DisconnectActive()
        {
            Disconnect(devices.GetConnectedActiveDevice());
            UpdateMonitorStatus();
        }
        [AddToLog]
        public void Disconnect(DeviceModel device)
        {

            // Only this overload clears ConnectionStatus and resets the panels; the string
            // overload below only disconnects and refreshes the monitor status.
            DeviceManager.Disconnect(device.IP);
            device.ConnectionStatus = false;

            // After disconnecting, all four channel panels are reset to fixed defaults: disabled,
            // scale and amplitude 80, no mode, NRZ, zero taps, zero skew.
            for (int channel = 0; channel < 4; channel++)
            {
                MainController.GetManager().Tx[channel].SetChannelStatus(false, false);
                MainController.GetManager().Tx[channel].SetChannelScale(80, false);
                MainController.GetManager().Tx[channel].SetChannelMode(AWGMGR_MODE.AWGMGR_MODE_NONE, AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_DEFAULT, false);
                MainController.GetManager().Tx[channel].SetChannelModulation(AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ, false);
                MainController.GetManager().Tx[channel].SetLoadBtnStat(false);
                MainController.GetManager().Tx[channel].SetChannelTaps(new int[7]);
                MainController.GetManager().Tx[channel].SetNormalizedAmp(80);
                MainController.GetManager().Tx[channel].SetSkew(0);
            }
        }
        [AddToLog]
        async void Connect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same menu entry toggles the connection: a connected device is disconnected,
                // and any other device gets a connect attempt.
                var device = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as DeviceModel;
                if (device.ConnectionStatus)
                {
                    Disconnect(device);
                }
                else
                {
                    // Awaited, so execution resumes in this handler after the connection attempt
                    // finishes, and the result becomes the device's connection status.
                    var result = await DeviceManager.Connect(device.IP);
                    device.ConnectionStatus = result;
                    if (device.ConnectionStatus)
                    {
                        DeviceManager.GetBoardInfo(device.IP, ref device.BoardInfo);

                        // Panels are configured only on a successful connect; on failure only the
                        // monitor status is refreshed.
                        DeviceManager.GetManager().GetConfiguration(ref setting);
                        // lowFilterTaps is a flat list with 7 taps per channel, so channel i uses
                        // indexes i*7 to i*7+6. For example, channel 2, tap 3 is index 17.
                        var coeff = new int[4][] { new int[7], new int[7], new int[7], new int[7] };
                        for (int i = 0; i < 4; i++)
                        {
                            for (int j = 0; j < 7; j++)
                            {
                                coeff[i][j] = setting.lowFilterTaps[i * 7 + j];
                            }
                        }
                        for (int channel = 0; channel < 4; channel++)
                        {
                            MainController.GetManager().Tx[channel].SetChannelStatus(setting.isEnabled[channel], false);
                            MainController.GetManager().Tx[channel].SetChannelScale(setting.scalingLevel[channel], false);
                            MainController.GetManager().Tx[channel].SetChannelMode(setting.mode[channel], setting.pattern[channel], false);
                            MainController.GetManager().Tx[channel].SetChannelModulation(setting.modulation[channel], false);
                            MainController.GetManager().Tx[channel].SetChannelTaps(coeff[channel]);
                            MainController.GetManager().Tx[channel].SetNormalizedAmp(setting.filterAmplitude[channel]);
                            MainController.GetManager().Tx[channel].SetSkew(setting.laneSkew[channel]);
                        }

                        // The line rate and oversampling are device-wide values, so they are set
                        // once, after the per-channel loop.
                        MainController.DeviceProperies.SetConfig(setting.DAClineRate, setting.oversampling);
                    }
                }
                UpdateMonitorStatus();
                device = null;
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
        [AddToLog]
        public bool setEathernetsettings(string IP, ref NetworkConfiguration config)
        {
            // Passes the configuration by reference straight to the device manager and returns its
            // result.
            return this.DeviceManager.SetEthernetSettings(IP, ref config);
        }

        [AddToLog]
        public void Disconnect(string IP)
        {
            try
            {
                // Unlike the DeviceModel overload, this leaves the model's ConnectionStatus and
                // the channel panels unchanged, and it logs failures instead of throwing them.
                DeviceManager.Disconnect(IP);
                UpdateMonitorStatus();
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        void Delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DeviceModel device = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as DeviceModel;
                var msg = "Are you sure you want to delete this device?";

                // Choosing No returns at once, so nothing is removed and e.Handled is not set.
                if (MLMsgBox.Show("Delete Device", msg, MessageBoxButton.YesNo, ML.MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                // A connected device is disconnected before it is removed from the manager.
                if (device.ConnectionStatus)
                    DeviceManager.Disconnect(device.IP);

                // The properties panel is cleared before removal, so it does not keep showing the
                // deleted device.
                MainController.GetManager().DeviceProperies.ClearProperties();
                DeviceManager.RemoveDevice(device.IP);

                devices.RemoveNode(device);

                UpdateMonitorStatus();
                // If the deleted device was the active one, the first remaining node is activated;
                // an empty list leaves no active device.
                if (device.IsActive)
                {
                    var node = devices.GetFirstNode();
                    if (node != null)
                    {
                        Activate_Click(node, e);
                    }
                }
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }

        void sfTreeView_ItemEndEdit(object sender, TreeViewItemEndEditEventArgs e)
        {
            // Cancelling the end of the edit throws away a name that the text-changed check found
            // to be a duplicate.
            if (renameFailed)
            {
                e.Cancel = true;
            }
        }

        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is recomputed on every keystroke, so it reflects only the latest text.
            renameFailed = false;
            var name = (e.Source as TextBox).Text;
            // The check compares names only, against every device in the list, including the one
            // being renamed.
            if (Contains(name))
            {
                renameFailed = true;
            }

            e.Handled = true;
        }

        [AddToLog]
        public void UpdateMonitorStatus()
        {
            // The monitor tab's status comes from the view model's current devices, so callers
            // refresh it after any change to connections, the list or activation.
            MainController.GetManager().MonitorTab.MonitorStatus = devices.EnableMonitor();
        }

        [AddToLog]
        void TreeView_SelectionChanged(object sender, Syncfusion.UI.Xaml.TreeView.ItemSelectionChangedEventArgs e)
        {
            try
            {
                // If the selection is cleared, SelectedItem is null, the cast fails, and the
                // exception is logged rather than raised.
                MainController.DeviceProperies.ShowPropertyin(((sender as SfTreeView).SelectedItem as DeviceModel).PropertiesIn);
                MainController.DeviceProperies.ShowPropertyout(((sender as SfTreeView).SelectedItem as DeviceModel).PropertiesOut);
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        void LP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var device = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as DeviceModel;
                // Sends a power-saving request for the device's IP; the device model itself is not
                // changed.
                DeviceManager.SetPowerSaving(device.IP, true);
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
    }
}
