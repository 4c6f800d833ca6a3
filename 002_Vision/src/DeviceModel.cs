using ML_AWG_Manager;
using Syncfusion.Windows.Shared;

namespace Vision
{
    /// <summary>
    /// A device in the device list: its name, address, state and properties.
    /// </summary>
    public class DeviceModel : NotificationObject
    {
        private string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string IP { get; set; }

        public bool ConnectionStatus { get; set; }

        /// <summary>
        /// The connect menu item's text: the action that the current status allows.
        /// </summary>
        public string ConnectionState
        {
            get { return ConnectionStatus ? "Disconnect" : "Connect"; }
        }

        public bool IsActive { get; set; }

        public DevicePropertieIn PropertiesIn { get; set; }

        public DevicePropertieOut PropertiesOut { get; set; }

        /// <summary>
        /// A field, as it is filled by ref.
        /// </summary>
        public BoardInfo BoardInfo;
    }
}
