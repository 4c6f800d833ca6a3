using System.ComponentModel;
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// The values derived from the device settings, shown read-only in the device properties grid.
    /// </summary>
    public class DevicePropertieOut
    {
        [Category("Output"), DisplayName("Sampling Frequency (GS/s)"), ReadOnly(true)]
        public double Samplingfreq { get; set; }

        [Category("Output"), DisplayName("Baud Rate (GBd)"), ReadOnly(true)]
        public double Bauderate { get; set; }

        [Category("Output"), DisplayName("Clock Out (GHz)"), ReadOnly(true)]
        public double ClockOut { get; set; }

        [Category("Output"), DisplayName("Taps Mode"), ReadOnly(true)]
        public AWGMGR_OSR tapsMode { get; set; }
    }
}
