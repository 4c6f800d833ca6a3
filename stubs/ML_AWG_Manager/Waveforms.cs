// Stands in for the board's SDK (ML_AWG_Manager): the waveform library, computing the samples.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace ML_AWG_Manager
{
    /// <summary>
    /// Each function makes whole periods of its shape at the sampling rate DAClineRateIn x OSR factor
    /// (GS/s, frequencies in GHz). A shape is a function of the time within one period, t in [0, 1).
    /// On input from which no waveform can be made it returns AWGMGR_ERROR and leaves data alone.
    /// </summary>
    public partial class MLAWG_Manager
    {
        private const int MaxSamples = 33600;

        #region Shapes

        public AWGMGR_STATUS Sine(WaveformConfiguration cfg, ref WaveformData data)
        {
            return Periodic(cfg, t => Math.Sin(2 * Math.PI * t), false, ref data);
        }

        public AWGMGR_STATUS Square(WaveformConfiguration cfg, double dutyCyclePercentage, ref WaveformData data)
        {
            return Periodic(cfg, t => t < dutyCyclePercentage / 100 ? 1 : -1, false, ref data);
        }

        public AWGMGR_STATUS Triangle(WaveformConfiguration cfg, ref WaveformData data)
        {
            return Periodic(cfg, t => t < 0.25 ? 4 * t : t < 0.75 ? 2 - 4 * t : 4 * t - 4, false, ref data);
        }

        /// <summary>
        /// The positive half of a sine, zero for the other half.
        /// </summary>
        public AWGMGR_STATUS HalfSine(WaveformConfiguration cfg, ref WaveformData data)
        {
            return Periodic(cfg, t => Math.Max(Math.Sin(2 * Math.PI * t), 0), false, ref data);
        }

        public AWGMGR_STATUS HaverSine(WaveformConfiguration cfg, ref WaveformData data)
        {
            return Periodic(cfg, t => (1 - Math.Cos(2 * Math.PI * t)) / 2, false, ref data);
        }

        public AWGMGR_STATUS Logarithmic(WaveformConfiguration cfg, ref WaveformData data)
        {
            return Periodic(cfg, t => Math.Log10(1 + 9 * t), false, ref data);
        }

        /// <summary>
        /// timeConstant is the exponent rate over one period (its sign is ignored): the shape falls
        /// from 1 to 0 as exp(-|timeConstant| t).
        /// </summary>
        public AWGMGR_STATUS ExponentialFall(WaveformConfiguration cfg, double timeConstant, ref WaveformData data)
        {
            return Periodic(cfg, t => 1 - ExpRise(Math.Abs(timeConstant), t), false, ref data);
        }

        public AWGMGR_STATUS ExponentialRise(WaveformConfiguration cfg, double timeConstant, ref WaveformData data)
        {
            return Periodic(cfg, t => ExpRise(Math.Abs(timeConstant), t), false, ref data);
        }

        /// <summary>
        /// A pulse centred in the period whose full width at half maximum is the given part of it.
        /// </summary>
        public AWGMGR_STATUS Gaussian(WaveformConfiguration cfg, double fullWidthPercentage, ref WaveformData data)
        {
            if (!(fullWidthPercentage > 0))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            double sigma = fullWidthPercentage / 100 / (2 * Math.Sqrt(2 * Math.Log(2)));
            return Periodic(cfg, t => Math.Exp(-(t - 0.5) * (t - 0.5) / (2 * sigma * sigma)), false, ref data);
        }

        public AWGMGR_STATUS Lorentz(WaveformConfiguration cfg, double fullWidthPercentage, ref WaveformData data)
        {
            if (!(fullWidthPercentage > 0))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            double halfWidth = fullWidthPercentage / 200;
            return Periodic(cfg, t => 1 / (1 + (t - 0.5) * (t - 0.5) / (halfWidth * halfWidth)), false, ref data);
        }

        /// <summary>
        /// sin(pi x)/(pi x) over zeroCrossing units of x, centred in the period.
        /// </summary>
        public AWGMGR_STATUS Sinc(WaveformConfiguration cfg, int zeroCrossing, ref WaveformData data)
        {
            if (zeroCrossing <= 0)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            return Periodic(cfg, t =>
            {
                double x = Math.PI * (t - 0.5) * zeroCrossing;
                return x == 0 ? 1 : Math.Sin(x) / x;
            }, false, ref data);
        }

        /// <summary>
        /// A sine with zeroCrossing zero crossings in the period, decaying as exp(-dampFactor t).
        /// </summary>
        public AWGMGR_STATUS DampedOscillation(WaveformConfiguration cfg, int zeroCrossing, double dampFactor, ref WaveformData data)
        {
            if (zeroCrossing <= 0)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            return Periodic(cfg, t => Math.Sin(Math.PI * zeroCrossing * t) * Math.Exp(-dampFactor * t), false, ref data);
        }

        /// <summary>
        /// A sine plus its third harmonic at the given percentage, scaled to full scale.
        /// </summary>
        public AWGMGR_STATUS DistortedSine(WaveformConfiguration cfg, double distortionFactorPercentage, ref WaveformData data)
        {
            return Periodic(cfg, t => Math.Sin(2 * Math.PI * t) + distortionFactorPercentage / 100 * Math.Sin(6 * Math.PI * t), true, ref data);
        }

        /// <summary>
        /// stepCount equal steps rising from the bottom to the top of the scale.
        /// </summary>
        public AWGMGR_STATUS Stairs(WaveformConfiguration cfg, int stepCount, ref WaveformData data)
        {
            if (stepCount <= 0)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            return Periodic(cfg, t => -1 + 2.0 * Math.Floor(t * stepCount) / Math.Max(stepCount - 1, 1), false, ref data);
        }

        /// <summary>
        /// Low for the delay, rising, high for the hold, falling, then low to the end; each part is a
        /// percentage of the period.
        /// </summary>
        public AWGMGR_STATUS Trapezoid(WaveformConfiguration cfg, double delayTimePercentage, double holdTimePercentage, double riseTimePercentage, double fallTimePercentage, ref WaveformData data)
        {
            double delay = delayTimePercentage / 100, hold = holdTimePercentage / 100, rise = riseTimePercentage / 100, fall = fallTimePercentage / 100;
            if (delay < 0 || hold < 0 || rise < 0 || fall < 0 || delay + hold + rise + fall > 1)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            return Periodic(cfg, t =>
            {
                if (t < delay)
                {
                    return -1;
                }
                if (t < delay + rise)
                {
                    return -1 + 2 * (t - delay) / rise;
                }
                if (t < delay + rise + hold)
                {
                    return 1;
                }
                if (t < delay + rise + hold + fall)
                {
                    return 1 - 2 * (t - delay - rise - hold) / fall;
                }
                return -1;
            }, false, ref data);
        }

        /// <summary>
        /// A pulse in the first surgeFactorPercentage of the period, (1 - exp(-|rise| u)) exp(-|fall| u)
        /// with u running from 0 to 1 over it, scaled to full scale; zero after it.
        /// </summary>
        public AWGMGR_STATUS SurgePulse(WaveformConfiguration cfg, double riseFactor, double fallFactor, double surgeFactorPercentage, ref WaveformData data)
        {
            double width = surgeFactorPercentage / 100;
            if (!(width > 0) || width > 1)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            return Periodic(cfg, t =>
            {
                double u = t / width;
                return u < 1 ? (1 - Math.Exp(-Math.Abs(riseFactor) * u)) * Math.Exp(-Math.Abs(fallFactor) * u) : 0;
            }, true, ref data);
        }

        /// <summary>
        /// A sine whose frequency sweeps from fStart to fEnd over each period, linearly or exponentially.
        /// </summary>
        public AWGMGR_STATUS Chirp(WaveformConfiguration cfg, double fStart, double fEnd, Chirptype chirptype, ref WaveformData data)
        {
            double nyquist = SampleRate(cfg) / 2;
            bool exponential = chirptype == Chirptype.Exponential;
            if (fStart < 0 || fEnd < 0 || (exponential && (fStart == 0 || fEnd == 0)) || fStart > nyquist || fEnd > nyquist)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            double periodTime = 1 / cfg.frequencyIn;
            double ratio = fEnd / fStart;
            return Periodic(cfg, t =>
            {
                double cycles = exponential && ratio != 1
                    ? fStart * periodTime * (Math.Pow(ratio, t) - 1) / Math.Log(ratio)
                    : fStart * periodTime * t + (fEnd - fStart) * periodTime * t * t / 2;
                return Math.Sin(2 * Math.PI * cycles);
            }, false, ref data);
        }

        /// <summary>
        /// The bits, one after the other over the period: 1 high, 0 low.
        /// </summary>
        public AWGMGR_STATUS SerialData(WaveformConfiguration cfg, int[] binaryData, int size, ref WaveformData data)
        {
            if (binaryData == null || size <= 0 || size > binaryData.Length || size > SampleRate(cfg) / cfg.frequencyIn)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            return Periodic(cfg, t => binaryData[(int)(t * size)] != 0 ? 1 : -1, false, ref data);
        }

        /// <summary>
        /// numberOfTones cosines from fStart, spaced by twice cfg.frequencyIn (the period's frequency),
        /// scaled to full scale. The phases follow phaseDist by name: FIXED gives each tone the phase
        /// given (degrees), NEWMAN pi k^2/N, SCHROEDER pi k(k+1)/N, RANDOM a random one; the last three
        /// are shifted by cfg.phase.
        /// </summary>
        public AWGMGR_STATUS Multitone(WaveformConfiguration cfg, int numberOfTones, double fStart, Enum phaseDist, double phase, ref WaveformData data)
        {
            double baseFrequency = cfg.frequencyIn;
            if (numberOfTones <= 0 || !(baseFrequency > 0) || fStart < 0
                || fStart + (numberOfTones - 1) * 2 * baseFrequency > SampleRate(cfg) / 2
                || !Plan(cfg, baseFrequency, out double rate, out int length, out int periods))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            int first = (int)Math.Round(fStart / baseFrequency);
            string dist = phaseDist.ToString();
            var phases = new double[numberOfTones];
            for (int k = 0; k < numberOfTones; k++)
            {
                phases[k] = dist == "FIXED" ? phase * Math.PI / 180
                    : cfg.phase * Math.PI / 180 + (dist == "NEWMAN" ? Math.PI * k * k / numberOfTones
                    : dist == "SCHROEDER" ? Math.PI * k * (k + 1) / numberOfTones
                    : 2 * Math.PI * Random.Shared.NextDouble());
            }
            var y = new double[length];
            for (int i = 0; i < length; i++)
            {
                double t = (double)i * periods / length;
                for (int k = 0; k < numberOfTones; k++)
                {
                    y[i] += Math.Cos(2 * Math.PI * (first + 2 * k) * t + phases[k]);
                }
            }
            Normalize(y);
            return Fill(cfg.DAClineRateIn, cfg.OSR, Scale(y, cfg.amplitude), periods * rate / length, ref data);
        }

        #endregion

        #region PRBS

        /// <summary>
        /// The pattern's sequence at cfg.frequencyIn symbols per ns (GBaud), whole patterns where they
        /// fit (else as many symbols as fit): NRZ two levels, PAM4 four (two bits a symbol, optionally
        /// Gray coded), then the enabled taps, jitter, filter and noise.
        /// </summary>
        public AWGMGR_STATUS PRBSWithJitter(WaveformConfiguration cfg, AWGMGR_SIGMODULATION modulation, AWGMGR_PATTERNTYPE pattern, bool isGrayCoded, PRBSAdvSettings adv, ref WaveformData data)
        {
            double baud = cfg.frequencyIn;
            double rate = SampleRate(cfg);
            if (!PrbsTaps.TryGetValue(pattern, out int[] poly) || !(baud > 0) || !(rate > 0) || baud > rate)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            int symbols = (int)Math.Min((1L << poly[0]) - 1, (long)(MaxSamples * baud / rate));
            if (symbols < 2 || !Plan(cfg, baud / symbols, out rate, out int length, out int periods))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            bool pam4 = modulation == AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_PAM4;
            double[] levels = Levels(Prbs(poly, symbols * (pam4 ? 2 : 1)), pam4, isGrayCoded);
            if (adv.useTaps && adv.taps != null)
            {
                levels = Fir(levels, adv.taps);
            }
            double[] y = Jittered(levels, length, cfg.phase / 360, Jitter(adv, symbols * periods, symbols));
            if (adv.filterBandwidth > 0)
            {
                GaussianFilter(y, adv.filterBandwidth / rate);
            }
            if (adv.addRN)
            {
                for (int i = 0; i < length; i++)
                {
                    y[i] += adv.RNStdDev / 100 * Gauss();
                }
            }
            return Fill(cfg.DAClineRateIn, cfg.OSR, Scale(y, cfg.amplitude), periods * rate / length * symbols, ref data);
        }

        /// <summary>
        /// Order and feedback tap of the standard polynomials x^n + x^m + 1.
        /// </summary>
        private static readonly Dictionary<AWGMGR_PATTERNTYPE, int[]> PrbsTaps = new Dictionary<AWGMGR_PATTERNTYPE, int[]>
        {
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS7, new[] { 7, 6 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS9, new[] { 9, 5 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS11, new[] { 11, 9 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS15, new[] { 15, 14 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS20, new[] { 20, 3 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS23, new[] { 23, 18 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS29, new[] { 29, 27 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS31, new[] { 31, 28 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS35, new[] { 35, 33 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS39, new[] { 39, 35 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS41, new[] { 41, 38 } },
            { AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS47, new[] { 47, 42 } },
        };

        /// <summary>
        /// count bits of the linear feedback shift register, started with all ones.
        /// </summary>
        private static int[] Prbs(int[] poly, int count)
        {
            ulong state = (1UL << poly[0]) - 1;
            var bits = new int[count];
            for (int i = 0; i < count; i++)
            {
                bits[i] = (int)(((state >> (poly[0] - 1)) ^ (state >> (poly[1] - 1))) & 1);
                state = ((state << 1) | (uint)bits[i]) & ((1UL << poly[0]) - 1);
            }
            return bits;
        }

        /// <summary>
        /// NRZ: -1 and 1. PAM4: two bits a symbol (first the most significant) to -1, -1/3, 1/3, 1;
        /// Gray coded, the bits 00, 01, 11, 10 name the levels from the bottom.
        /// </summary>
        private static double[] Levels(int[] bits, bool pam4, bool grayCoded)
        {
            if (!pam4)
            {
                return bits.Select(b => b == 1 ? 1.0 : -1.0).ToArray();
            }
            var levels = new double[bits.Length / 2];
            for (int k = 0; k < levels.Length; k++)
            {
                int code = 2 * bits[2 * k] + bits[2 * k + 1];
                int level = grayCoded ? code ^ (code >> 1) : code;
                levels[k] = -1 + 2 * level / 3.0;
            }
            return levels;
        }

        /// <summary>
        /// Symbol-spaced FIR over the repeating pattern: the middle tap is the main cursor, those before
        /// it weigh later symbols, those after it earlier ones; scaled by the sum of the tap sizes.
        /// </summary>
        private static double[] Fir(double[] levels, int[] taps)
        {
            double sum = taps.Sum(t => Math.Abs((double)t));
            if (sum == 0)
            {
                return levels;
            }
            int n = levels.Length, main = taps.Length / 2;
            var output = new double[n];
            for (int k = 0; k < n; k++)
            {
                for (int j = 0; j < taps.Length; j++)
                {
                    output[k] += taps[j] * levels[((k + main - j) % n + n) % n] / sum;
                }
            }
            return output;
        }

        /// <summary>
        /// Shift in UI of each symbol's start edge: random (RJ, standard deviation) and sinusoidal (SJ,
        /// peak to peak, a whole number of cycles per pattern), all given in mUI.
        /// </summary>
        private static double[] Jitter(PRBSAdvSettings adv, int count, int symbolsPerPattern)
        {
            var shift = new double[count];
            for (int m = 0; m < count; m++)
            {
                double phase = 2 * Math.PI * m / symbolsPerPattern;
                double d = (adv.addRJ ? adv.RJStdDev * Gauss() : 0)
                    + (adv.addSJ1 ? adv.SJ1pp / 2 * Math.Sin(adv.SJ1FreqMult * phase) : 0)
                    + (adv.addSJ2 ? adv.SJ2pp / 2 * Math.Sin(adv.SJ2FreqMult * phase) : 0);
                shift[m] = Math.Max(-0.49, Math.Min(0.49, d / 1000));
            }
            return shift;
        }

        /// <summary>
        /// Samples the repeating symbol levels (as many symbols as shifts) in length samples, each symbol
        /// starting at its shifted edge; offset is a part of the pattern.
        /// </summary>
        private static double[] Jittered(double[] levels, int length, double offset, double[] shift)
        {
            int count = shift.Length;
            var y = new double[length];
            for (int i = 0; i < length; i++)
            {
                double u = (double)i * count / length + offset * levels.Length;
                u -= Math.Floor(u / count) * count;
                int m = (int)u;
                if (u < m + shift[m % count])
                {
                    m--;
                }
                else if (u >= m + 1 + shift[(m + 1) % count])
                {
                    m++;
                }
                y[i] = levels[((m % count + count) % count) % levels.Length];
            }
            return y;
        }

        /// <summary>
        /// Gaussian low pass over the repeating buffer, -3 dB at the given part of the sampling rate.
        /// </summary>
        private static void GaussianFilter(double[] y, double bandwidth)
        {
            int n = y.Length;
            var spectrum = y.Select(v => new Complex(v, 0)).ToArray();
            Fourier.Forward(spectrum, FourierOptions.Matlab);
            for (int k = 0; k < n; k++)
            {
                double f = Math.Min(k, n - k) / (double)n;
                spectrum[k] *= Math.Exp(-Math.Log(2) / 2 * (f / bandwidth) * (f / bandwidth));
            }
            Fourier.Inverse(spectrum, FourierOptions.Matlab);
            for (int k = 0; k < n; k++)
            {
                y[k] = spectrum[k].Real;
            }
        }

        #endregion

        #region Custom data

        /// <summary>
        /// The samples, taken as given at the line rate, resampled (linearly, as a repeating waveform)
        /// to the sampling rate DAClineRateIn x OSR factor.
        /// </summary>
        public AWGMGR_STATUS CustomData(double DAClineRateIn, AWGMGR_OSR OSR, double[] samples, int length, ref WaveformData data)
        {
            int count = (int)Math.Round(length * OsrFactor(OSR));
            if (!(DAClineRateIn > 0) || samples == null || length <= 0 || length > samples.Length || count > MaxSamples)
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            var y = new double[count];
            for (int i = 0; i < count; i++)
            {
                double u = (double)i * length / count;
                int j = (int)u;
                y[i] = samples[j] + (u - j) * (samples[(j + 1) % length] - samples[j]);
            }
            return Fill(DAClineRateIn, OSR, y.Select(ToShort).ToArray(), DAClineRateIn * OsrFactor(OSR) / count, ref data);
        }

        #endregion

        #region Helpers

        private static double SampleRate(WaveformConfiguration cfg)
        {
            return cfg.DAClineRateIn * OsrFactor(cfg.OSR);
        }

        /// <summary>
        /// Chooses the buffer: length samples holding a whole number of periods. Fixed frequency takes
        /// the length and number of periods that come nearest the asked frequency; any other mode one
        /// period at the nearest whole number of samples. False when no waveform can be made.
        /// </summary>
        private static bool Plan(WaveformConfiguration cfg, double frequency, out double rate, out int length, out int periods)
        {
            rate = SampleRate(cfg);
            length = 0;
            periods = 1;
            if (!(rate > 0) || !(frequency > 0) || frequency > rate / 2 || Math.Round(rate / frequency) > MaxSamples)
            {
                return false;
            }
            double samplesPerPeriod = rate / frequency;
            length = (int)Math.Round(samplesPerPeriod);
            if (cfg.waveformMode != AWGMGR_WVFRMMODE.FIXEDFREQ)
            {
                return true;
            }
            double best = Math.Abs(rate / length - frequency);
            for (int n = 2; n <= MaxSamples && best > 1e-12 * frequency; n++)
            {
                int p = (int)Math.Round(n / samplesPerPeriod);
                double error = Math.Abs(p * rate / n - frequency);
                if (p >= 1 && error < best - 1e-12 * frequency)
                {
                    best = error;
                    length = n;
                    periods = p;
                }
            }
            return true;
        }

        private AWGMGR_STATUS Periodic(WaveformConfiguration cfg, Func<double, double> shape, bool normalize, ref WaveformData data)
        {
            if (!Plan(cfg, cfg.frequencyIn, out double rate, out int length, out int periods))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            var y = new double[length];
            for (int i = 0; i < length; i++)
            {
                double t = (double)i * periods / length + cfg.phase / 360;
                y[i] = shape(t - Math.Floor(t));
            }
            if (normalize)
            {
                Normalize(y);
            }
            return Fill(cfg.DAClineRateIn, cfg.OSR, Scale(y, cfg.amplitude), periods * rate / length, ref data);
        }

        private static AWGMGR_STATUS Fill(double lineRate, AWGMGR_OSR osr, short[] samples, double frequency, ref WaveformData data)
        {
            if (data.data == null || data.data.Length < samples.Length)
            {
                data.data = new short[MaxSamples];
            }
            samples.CopyTo(data.data, 0);
            data.dataLength = (uint)samples.Length;
            data.frequencyOut = frequency;
            data.DACLineRateOut = lineRate;
            data.OSR = osr;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        /// <summary>
        /// From -1..1 to 16-bit samples, amplitude 127 being full scale.
        /// </summary>
        private static short[] Scale(double[] y, int amplitude)
        {
            return y.Select(v => ToShort(v * short.MaxValue * amplitude / 127)).ToArray();
        }

        private static short ToShort(double v)
        {
            return (short)Math.Round(Math.Max(short.MinValue, Math.Min(short.MaxValue, v)));
        }

        private static void Normalize(double[] y)
        {
            double peak = y.Max(v => Math.Abs(v));
            for (int i = 0; peak > 0 && i < y.Length; i++)
            {
                y[i] /= peak;
            }
        }

        /// <summary>
        /// 0 to 1 over t in [0, 1] as 1 - exp(-rate t), scaled to end at 1 (a ramp for rate 0).
        /// </summary>
        private static double ExpRise(double rate, double t)
        {
            return rate == 0 ? t : (1 - Math.Exp(-rate * t)) / (1 - Math.Exp(-rate));
        }

        private static double Gauss()
        {
            return Math.Sqrt(-2 * Math.Log(1 - Random.Shared.NextDouble())) * Math.Cos(2 * Math.PI * Random.Shared.NextDouble());
        }

        #endregion
    }
}
