using System.Windows;
using System.Windows.Controls;

namespace Vision
{
    /// <summary>
    /// Interaction logic for ChannelSettings.xaml
    /// </summary>
    public partial class ChannelSettings : UserControl
    {
        /// <summary>
        /// All three events pass this control's Name as the channel, so the host tells channels
        /// apart only if each instance is given a distinct Name.
        /// </summary>
        public delegate void OnChannelSettingsChanged(bool status, string ch, RoutedEventArgs e);
        public event OnChannelSettingsChanged OnChSettingsChanged;

        public delegate void OnChannelVMChanged(bool status, string ch, RoutedEventArgs e);
        public event OnChannelVMChanged OnChVMChanged;

        public delegate void OnChannelHMChanged(bool status, string ch, RoutedEventArgs e);
        public event OnChannelHMChanged OnChHMChanged;

        [AddToLog]
        public ChannelSettings()
        {
            // This wires the Checked and Unchecked handlers declared in the markup, so no event is
            // raised before it runs.
            InitializeComponent();
        }

        #region CheckBox ON/OFF Events

        /// <summary>
        /// Checked event that emits the control which has been traced.
        /// </summary>
        [AddToLog]
        private void MLCheckBox_OnCheck(object sender, RoutedEventArgs e)
        {
            // The visibility event reports the inverse of the box state, so checking sends false
            // and unchecking sends true; the marker events below send the box state unchanged.
            OnChSettingsChanged?.Invoke(false, Name, e);
        }

        /// <summary>
        /// Uncheck event that emits the control which has been traced.
        /// </summary>
        [AddToLog]
        private void MLCheckBox_OnUnCheck(object sender, RoutedEventArgs e)
        {
            OnChSettingsChanged?.Invoke(true, Name, e);
        }

        /// <summary>
        /// Checked event that emits the control which has been traced.
        /// </summary>
        [AddToLog]
        private void cb_VMarker_OnCheck(object sender, RoutedEventArgs e)
        {
            // The null-conditional call means a change made while no handler is subscribed is not
            // reported.
            OnChVMChanged?.Invoke(true, Name, e);
        }

        /// <summary>
        /// Uncheck event that emits the control which has been traced.
        /// </summary>
        [AddToLog]
        private void cb_VMarker_OnUnCheck(object sender, RoutedEventArgs e)
        {
            OnChVMChanged?.Invoke(false, Name, e);
        }

        /// <summary>
        /// HMarker check event that emits the control which has been traced.
        /// </summary>
        [AddToLog]
        private void cb_HMarker_OnCheck(object sender, RoutedEventArgs e)
        {
            OnChHMChanged?.Invoke(true, Name, e);
        }

        /// <summary>
        /// HMarker uncheck event that emits the control which has been traced.
        /// </summary>
        [AddToLog]
        private void cb_HMarker_OnUnCheck(object sender, RoutedEventArgs e)
        {
            OnChHMChanged?.Invoke(false, Name, e);
        }
        #endregion
    }
}
