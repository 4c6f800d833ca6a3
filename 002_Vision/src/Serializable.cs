/*
 * A flat record with one public field for every setting of any waveform type, so a single XML
 * shape can store any waveform. Type tells which waveform the record holds; fields that this type
 * lacks keep their default values.
 */
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// The XML record of a .wfm file: the settings of any waveform type, each type filling the
    /// fields it has.
    /// </summary>
    public class Serializable
    {
        /// <summary>
        /// Holds the waveform's Type string, such as the "Chirp Function" that ChirpFunction sets,
        /// and decides which of the following fields apply.
        /// </summary>
        public string Type;
        public string WaveFormName;
        public double Phase;
        public int Amplitude;
        public double FrequencyIn;
        public double samplingfreqin;
        public double samplingfreqout;
        public double DAClineRateIn;
        public AWGMGR_WVFRMMODE waveformMode;
        public AWGMGR_OSR OSR;

        /// <summary>
        /// The fields from here on belong to particular waveform types; ChirpFunction, for example,
        /// fills only chirptype, fStart and fEnd among them.
        /// </summary>
        public Chirptype chirptype;
        public double fStart;
        public double fEnd;
        public int zeroCrossing;
        public double dampFactor;
        public double distortionFactorPercentage;
        public double timeConstant;
        public double fullWidthPercentage;
        public double spacing;
        public int numberOfTones;
        public MultiTone.MULTITONEPHASEDIST phaseDist;
        public PRBSAdvSettings additionalInputs;
        public bool isGrayCoded;
        public AWGMGR_PATTERNTYPE patternType;
        public AWGMGR_SIGMODULATION mode;
        public int[] binaryData;
        public double dutyCyclePercentage;
        public int stepCount;
        public double riseFactor;
        public double fallFactor;
        public double surgeFactorPercentage;
        public double delayTimePercentage;
        public double holdTimePercentage;
        public double riseTimePercentage;
        public double fallTimePercentage;
    }
}
