/*
 * Copies a BoardInfo's fields into get-only properties once, in the constructor, so later changes
 * to that BoardInfo do not reach the model. Several fields take display names here: IPAddress
 * becomes IP, MACAddress becomes MAC and mask becomes SubnetMask.
 */
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// A board's information as the board info window shows it.
    /// </summary>
    public class BoardInfoModel
    {
        public BoardInfoModel(BoardInfo info)
        {
            BoardID = info.boardID;
            SerialNumber = info.serialNumber;
            FirmwareRevision = info.firmwareRevision;
            HardwareRevision = info.hardwareRevision;
            IP = info.IPAddress;
            MAC = info.MACAddress;
            SubnetMask = info.mask;
            Gateway = info.gateway;
        }

        public int BoardID { get; }
        public string SerialNumber { get; }
        public string FirmwareRevision { get; }
        public string HardwareRevision { get; }
        public string IP { get; }
        public string MAC { get; }
        public string SubnetMask { get; }
        public string Gateway { get; }
    }
}
