// Stands in for the board's SDK (ML_AWG_Manager): the types and enums the program uses.
namespace ML_AWG_Manager
{
    public enum AWGMGR_STATUS
    {
        AWGMGR_STATUS_SUCCESS = 0,
        AWGMGR_NOERROR = 0,
        AWGMGR_OK = 0,
        NOERROR = 0,
        AWGMGR_SUCCESS = 0,
        AWGMGR_ERROR = 1,
        AWGMGR_STATUS_INVALID_HANDLE = 2,
        AWGMGR_STATUS_CALIBRATIONFAILURE = 3
    }

    /// <summary>
    /// Oversampling: LOW has factor 1, HIGH factor 1.5.
    /// </summary>
    public enum AWGMGR_OSR
    {
        LOW = 0,
        OSR_LOW = 0,
        AWGMGR_OSR_0_ = 0,
        OSR_2X = 0,
        _2X = 0,
        AWGMGR_OSR_1 = 0,
        AWGMGR_OSR_1_1 = 0,
        HIGH = 1,
        OSR_HIGH = 1,
        AWGMGR_OSR_1_5 = 1,
        OSR_1P5 = 1
    }

    public enum AWGMGR_WVFRMMODE
    {
        FIXEDFREQ = 0,
        AWGMGR_WVFRMMODE_FIXED_FREQUENCY = 0,
        CONST_FREQ = 0,
        FIXEDSR = 1,
        AWGMGR_WVFRMMODE_PLAY_ONCE = 2
    }

    public enum AWGMGR_PATTERNTYPE
    {
        AWGMGR_PATTERNTYPE_PRBS7 = 0,
        AWGMGR_PATTERNTYPE_PRBS9 = 1,
        AWGMGR_PATTERNTYPE_PRBS11 = 2,
        AWGMGR_PATTERNTYPE_PRBS15 = 3,
        AWGMGR_PATTERNTYPE_PRBS20 = 4,
        AWGMGR_PATTERNTYPE_PRBS23 = 5,
        AWGMGR_PATTERNTYPE_PRBS29 = 6,
        AWGMGR_PATTERNTYPE_PRBS31 = 7,
        AWGMGR_PATTERNTYPE_PRBS35 = 8,
        AWGMGR_PATTERNTYPE_PRBS39 = 9,
        AWGMGR_PATTERNTYPE_PRBS41 = 10,
        AWGMGR_PATTERNTYPE_PRBS47 = 11,
        AWGMGR_PATTERNTYPE_DEFAULT = 12
    }

    public enum AWGMGR_SIGMODULATION
    {
        AWGMGR_SIGMODULATION_PAM4 = 0,
        AWGMGR_SIGMODULATION_NRZ = 1
    }

    // Waveform 0 and regular (PRBS) 1: the program casts these to its own mode { AWG, PRBS }, and its
    // mode button toggles a channel between REGULAR and EYE, the waveform mode.
    public enum AWGMGR_MODE
    {
        MODE_WAVEFORM,
        AWGMGR_MODE_REGULAR,
        AWGMGR_MODE_EYE = MODE_WAVEFORM,
        AWGMGR_MODE_NONE = 2
    }

    public enum AWGMGR_CLOCKSOURCE
    {
        AWGMGR_CLKSOURCE_INTERNAL
    }

    public enum AWGMGR_CLOCKMODE
    {
        AWGMGR_CLKMODE_MASTER,
        AWGMGR_CLKMODE_MASTER_DUALRATE
    }

    public enum AWGMGR_AMPLITUDESCALE
    {
        AMPLITUDE_125mVp_50Ohm
    }

    public enum AWGMGR_FILTERTYPE
    {
        GAUSSIAN
    }

    public enum AWGMGR_ROLLOFF
    {
    }

    public enum AWGMGR_PULSESHAPING
    {
    }

    public enum Chirptype
    {
        Linear,
        Exponential
    }

    /// <summary>
    /// Samples of one waveform as the board plays them.
    /// </summary>
    public struct WaveformData
    {
        public short[] data;
        public uint dataLength;
        public double DACLineRateOut;
        public double frequencyOut;
        public AWGMGR_OSR OSR;
    }

    /// <summary>
    /// What a waveform function is asked for: frequency and line rate in GHz, phase in degrees,
    /// amplitude 127 for full scale.
    /// </summary>
    public class WaveformConfiguration
    {
        public double frequencyIn;
        public int amplitude = 127;
        public double phase;
        public AWGMGR_OSR OSR;
        public double DAClineRateIn = 60;
        public AWGMGR_WVFRMMODE waveformMode;
    }

    /// <summary>
    /// PRBS extras: jitter in mUI (RJ standard deviation, SJ peak to peak, SJ frequency as a multiple
    /// of the pattern rate), noise in percent of full scale, 15 symbol-spaced FIR taps (the middle one
    /// is the main cursor), and the filter bandwidth in GHz.
    /// </summary>
    public struct PRBSAdvSettings
    {
        public bool addRJ;
        public bool addRN;
        public bool addSJ1;
        public bool addSJ2;
        public bool useTaps;
        public double RJStdDev;
        public int SJ1FreqMult;
        public int SJ2FreqMult;
        public double SJ1pp;
        public double SJ2pp;
        public double RNStdDev;
        public double filterBandwidth;
        public AWGMGR_FILTERTYPE filtertype;
        public int[] taps;
    }

    public struct BoardInfo
    {
        public int boardID;
        public string serialNumber;
        public string firmwareRevision;
        public string hardwareRevision;
        public string IPAddress;
        public string MACAddress;
        public string mask;
        public string gateway;
    }

    public struct NetworkConfiguration
    {
        public string gateway;
        public string IPAddress;
        public string mask;
    }

    /// <summary>
    /// The board's settings; the arrays hold channels 1 to 4 at indexes 0 to 3, and lowFilterTaps
    /// seven taps per channel in a row.
    /// </summary>
    public struct ConfigurationSettings
    {
        public double DAClineRate;
        public double DACSamplingFrequency;
        public AWGMGR_OSR oversampling;
        public bool[] isEnabled;
        public int[] scalingLevel;
        public AWGMGR_MODE[] mode;
        public AWGMGR_PATTERNTYPE[] pattern;
        public AWGMGR_SIGMODULATION[] modulation;
        public double[] filterAmplitude;
        public double[] laneSkew;
        public int[] lowFilterTaps;
    }
}
