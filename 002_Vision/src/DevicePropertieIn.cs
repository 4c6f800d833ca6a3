/*
 * Editable device settings, grouped under Settings in the property grid. The two line rates are
 * nullable, so they can be left unset, while the sample count and the pattern length always hold a
 * number.
 */
using System.ComponentModel;
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// The device settings shown in the device properties grid.
    /// </summary>
    public class DevicePropertieIn
    {
        [Category("Settings"), DisplayName("Linerate")]
        public double? Linerate { get; set; }

        [Category("Settings"), DisplayName("OSR")]
        public AWGMGR_OSR osr { get; set; }

        [Category("Settings"), DisplayName("Waveform Mode")]
        public AWGMGR_WVFRMMODE mode { get; set; }

        [Category("Settings"), DisplayName("Number Of Samples")]
        public int NbSamples { get; set; }

        [Category("Settings"), DisplayName("Signal Linerate")]
        public double? sigLinerate { get; set; }

        [Category("Settings"), DisplayName("Pattern Length")]
        public int Patternlength { get; set; }
    }
}
