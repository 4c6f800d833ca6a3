/*
 * Turns a waveform description into sample data through MLAWG_Manager and copies the result back
 * onto the waveform. Generate copies the shared settings into a WaveformConfiguration and
 * preallocates a WaveformData buffer. It then picks one library call by comparing the waveform's
 * Type string, casting the object to the matching subclass to read that shape's extra parameters.
 * Only when the call reports AWGMGR_NOERROR does it write back the samples, trimmed to the
 * reported length, along with the output rate and frequency. ExportData and ImportData pass a
 * WaveformData to or from a file, each through a new manager instance.
 */
using ML_AWG_Manager;
using System.Linq;

namespace Vision
{
    public sealed class Generator
    {
        /// <summary>
        /// Returns the library status and changes the caller's waveform only on success, so after a
        /// failure the waveform keeps its previous data.
        /// </summary>
        [AddToLog]
        public static AWGMGR_STATUS Generate(ref Waveform WaveForm)
        {
            var mlAwgMgr = new MLAWG_Manager();
            // Starts as an error, so a Type string that matches none of the branches below falls
            // through and this status is returned without touching WaveForm.
            var mlAwgMgrStatus = AWGMGR_STATUS.AWGMGR_ERROR;

            // Fields shared by all shapes are copied once here. The Custom branch passes its rate
            // and OSR directly instead, and the MultiTone branch overrides frequencyIn.
            var mlWaveConfig = new WaveformConfiguration();

            mlWaveConfig.frequencyIn = WaveForm.FrequencyIn;
            mlWaveConfig.amplitude = WaveForm.Amplitude;
            mlWaveConfig.phase = WaveForm.Phase;
            mlWaveConfig.OSR = WaveForm.OSR;
            mlWaveConfig.DAClineRateIn = WaveForm.DAClineRateIn;
            mlWaveConfig.waveformMode = WaveForm.waveformMode;
            WaveformData Data = new WaveformData();
            // Fixed-size buffer handed to the library by ref. The code after the call reads
            // dataLength as the number of valid entries, and the zeroed fields below are only
            // starting values.
            Data.data = new short[33600];
            Data.dataLength = 0;
            Data.DACLineRateOut = 0;
            Data.frequencyOut = 0;
            Data.OSR = 0;

            // Type must agree with the object's runtime class, because each as-cast below yields
            // null otherwise and reading the subclass fields then throws a NullReferenceException.
            if (WaveForm.Type == "Chirp Function")
            {
                var wave = WaveForm as ChirpFunction;

                mlAwgMgrStatus = mlAwgMgr.Chirp(
                                                mlWaveConfig,
                                                wave.fStart,
                                                wave.fEnd,
                                                wave.chirptype,
                                                ref Data);
            }
            else if (WaveForm.Type == "Custom Waveform")
            {
                var wave = WaveForm as Custom;

                // The library takes doubles, so each custom sample is widened into a new array of
                // the same length, and the waveform's own array is left as it is.
                var inputDaScale = new double[wave.data.Length];
                for (int i = 0; i < wave.data.Length; i++)
                {
                    inputDaScale[i] = wave.data[i];
                }

                // Unlike the other branches this call does not take mlWaveConfig, and the stored
                // length is cast to int before it is passed.
                mlAwgMgrStatus = mlAwgMgr.CustomData(
                                                    wave.DAClineRateIn,
                                                    wave.OSR,
                                                    inputDaScale,
                                                    (int)wave.dataLength, ref Data);
            }
            else if (WaveForm.Type == "Damped Oscillation")
            {
                var wave = WaveForm as DampedRepetition;

                mlAwgMgrStatus = mlAwgMgr.DampedOscillation(
                                                            mlWaveConfig,
                                                            wave.zeroCrossing,
                                                            wave.dampFactor,
                                                            ref Data);
            }

            else if (WaveForm.Type == "Distorted Sine")
            {
                var wave = WaveForm as DistortedRepetition;

                mlAwgMgrStatus = mlAwgMgr.DistortedSine(
                                                        mlWaveConfig,
                                                        wave.distortionFactorPercentage,
                                                        ref Data);
            }

            else if (WaveForm.Type == "Exponential Fall")
            {
                var wave = WaveForm as ExponentialFall;

                mlAwgMgrStatus = mlAwgMgr.ExponentialFall(
                                                            mlWaveConfig,
                                                            wave.timeConstant,
                                                            ref Data);
            }

            else if (WaveForm.Type == "Exponential Rise")
            {
                var wave = WaveForm as ExponentialRise;

                mlAwgMgrStatus = mlAwgMgr.ExponentialRise(
                                                            mlWaveConfig,
                                                            wave.timeConstant,
                                                            ref Data);
            }

            else if (WaveForm.Type == "Gaussian")
            {
                var wave = WaveForm as GaussianDistribution;

                mlAwgMgrStatus = mlAwgMgr.Gaussian(
                                                    mlWaveConfig,
                                                    wave.fullWidthPercentage,
                                                    ref Data);
            }
            else if (WaveForm.Type == "Half Sine")
            {
                // Half sine, haversine, logarithmic, sine and triangle need nothing beyond the
                // shared configuration, so these branches skip the cast.
                mlAwgMgrStatus = mlAwgMgr.HalfSine(mlWaveConfig, ref Data);
            }
            else if (WaveForm.Type == "Haversine")
            {
                mlAwgMgrStatus = mlAwgMgr.HaverSine(mlWaveConfig, ref Data);
            }
            else if (WaveForm.Type == "Logarithmic")
            {
                mlAwgMgrStatus = mlAwgMgr.Logarithmic(mlWaveConfig, ref Data);
            }

            else if (WaveForm.Type == "Lorentz")
            {
                var wave = WaveForm as LorentzRepetition;

                mlAwgMgrStatus = mlAwgMgr.Lorentz(mlWaveConfig, wave.fullWidthPercentage, ref Data);
            }
            else if (WaveForm.Type == "MultiTone")
            {
                var wave = WaveForm as MultiTone;
                // Replaces the input frequency copied earlier with half the tone spacing; for
                // example a spacing of 2000000 gives a frequencyIn of 1000000. The waveform's own
                // FrequencyIn is therefore not used for this shape.
                mlWaveConfig.frequencyIn = wave.spacing / 2;
                mlAwgMgrStatus = mlAwgMgr.Multitone(mlWaveConfig, wave.numberOfTones, wave.fStart, wave.PhaseDist, wave.Phase, ref Data);
            }

            else if (WaveForm.Type == "PRBS")
            {
                var wave = WaveForm as PRBS;

                // Mode and PatternType are cast straight to the library enums, so their stored
                // numeric values must line up with the members of AWGMGR_SIGMODULATION and
                // AWGMGR_PATTERNTYPE.
                mlAwgMgrStatus = mlAwgMgr.PRBSWithJitter(
                                                        mlWaveConfig,
                                                        (AWGMGR_SIGMODULATION)wave.Mode,
                                                        (AWGMGR_PATTERNTYPE)wave.PatternType,
                                                        wave.isGrayCoded,
                                                        wave.additionalInputs,
                                                        ref Data);
            }

            else if (WaveForm.Type == "Serial Data")
            {
                var wave = WaveForm as SerialData;
                mlAwgMgrStatus = mlAwgMgr.SerialData(
                                                        mlWaveConfig,
                                                        wave.binaryData,
                                                        wave.size,
                                                        ref Data);
            }
            else if (WaveForm.Type == "Sinc")
            {
                var wave = WaveForm as SincRepetition;

                mlAwgMgrStatus = mlAwgMgr.Sinc(
                                                mlWaveConfig,
                                                wave.zeroCrossing,
                                                ref Data);
            }
            else if (WaveForm.Type == "Sine")
            {

                mlAwgMgrStatus = mlAwgMgr.Sine(
                                                mlWaveConfig,
                                                ref Data);
            }

            else if (WaveForm.Type == "Square")
            {
                var wave = WaveForm as SquareFunction;

                mlAwgMgrStatus = mlAwgMgr.Square(
                                                mlWaveConfig,
                                                wave.dutyCyclePercentage,
                                                ref Data);
            }
            else if (WaveForm.Type == "Stairs")
            {
                var wave = WaveForm as StairsFunction;

                mlAwgMgrStatus = mlAwgMgr.Stairs(
                                                mlWaveConfig,
                                                wave.stepCount,
                                                ref Data);
            }
            else if (WaveForm.Type == "Surge Pulse")
            {
                var wave = WaveForm as SurgePulse;

                mlAwgMgrStatus = mlAwgMgr.SurgePulse(
                                                    mlWaveConfig,
                                                    wave.riseFactor,
                                                    wave.fallFactor,
                                                    wave.surgeFactorPercentage,
                                                    ref Data);
            }
            else if (WaveForm.Type == "Trapezoid")
            {
                var wave = WaveForm as TrapezoidalFunction;

                mlAwgMgrStatus = mlAwgMgr.Trapezoid(
                                                    mlWaveConfig,
                                                    wave.delayTimePercentage,
                                                    wave.holdTimePercentage,
                                                    wave.riseTimePercentage,
                                                    wave.fallTimePercentage,
                                                    ref Data);
            }
            else if (WaveForm.Type == "Triangle")
            {
                mlAwgMgrStatus = mlAwgMgr.Triangle(mlWaveConfig, ref Data);
            }

            // On any status other than success, the waveform is left as it was and the status is
            // passed back.
            if (mlAwgMgrStatus != AWGMGR_STATUS.AWGMGR_NOERROR)
                return mlAwgMgrStatus;

            // Keeps only the first dataLength samples from the preallocated buffer; for example, a
            // reported length of 1200 yields a 1200-element array. Convert.ToInt32 throws an
            // OverflowException if the length does not fit in an int.
            WaveForm.data = Data.data.Take(System.Convert.ToInt32(Data.dataLength)).ToArray<short>();
            WaveForm.dataLength = Data.dataLength;
            // The output rate and frequency are taken from the library's result, not from the
            // input settings.
            WaveForm.DAClineRateOut = Data.DACLineRateOut;
            WaveForm.frequencyOut = Data.frequencyOut;

            // Always AWGMGR_NOERROR here, because every other status returned earlier.
            return mlAwgMgrStatus;
        }


        [AddToLog]
        public static AWGMGR_STATUS ExportData(string filepath, WaveformData data)
        {
            var mlAwgMgr = new MLAWG_Manager();

            // The library's export takes an array, so the single record is wrapped in a
            // one-element array.
            return mlAwgMgr.ExportData(filepath, new[] { data });
        }

        [AddToLog]
        public static AWGMGR_STATUS ImportData(string filepath, ref WaveformData data)
        {
            var mlAwgMgr = new MLAWG_Manager();

            // The record is passed by ref, so whatever the library writes into it reaches the
            // caller together with the returned status.
            return mlAwgMgr.ImportData(filepath, ref data);
        }

    }
}
