// Stands in for the board's SDK (ML_AWG_Manager): the board, kept in memory, no network.
using System;
using System.Globalization;
using System.Linq;

namespace ML_AWG_Manager
{
    /// <summary>
    /// One board. It keeps the settings it is sent and answers with them. Channels are 1 to 4.
    /// </summary>
    public partial class MLAWG_Manager
    {
        private const int Channels = 4;
        private const int LowTapsPerChannel = 7;

        private bool connected;
        private string ip = "";
        private string mask = "255.255.255.0";
        private string gateway = "";
        private string mac = "";
        private bool powerSaving;
        private double lineRate = 60;
        private AWGMGR_OSR osr = AWGMGR_OSR.LOW;
        private readonly bool[] enabled = new bool[Channels];
        private readonly int[] scaling = { 100, 100, 100, 100 };
        private readonly double[] filterAmplitude = { 100, 100, 100, 100 };
        private readonly double[] skew = new double[Channels];
        private readonly AWGMGR_MODE[] mode = { AWGMGR_MODE.MODE_WAVEFORM, AWGMGR_MODE.MODE_WAVEFORM, AWGMGR_MODE.MODE_WAVEFORM, AWGMGR_MODE.MODE_WAVEFORM };
        private readonly AWGMGR_PATTERNTYPE[] pattern = new AWGMGR_PATTERNTYPE[Channels];
        private readonly AWGMGR_SIGMODULATION[] modulation = { AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ, AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ, AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ, AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ };
        private readonly int[] lowTaps = new int[Channels * LowTapsPerChannel];
        private readonly WaveformData[] waveforms = new WaveformData[Channels];

        public MLAWG_Manager()
        {
        }

        #region Connection

        public AWGMGR_STATUS Connect(string ip)
        {
            if (!IsIPv4(ip))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            this.ip = ip;
            if (gateway == "")
            {
                gateway = ip.Substring(0, ip.LastIndexOf('.')) + ".1";
            }
            if (mac == "")
            {
                mac = "02:00:" + string.Join(":", ip.Split('.').Select(b => byte.Parse(b).ToString("X2")));
            }
            connected = true;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        public AWGMGR_STATUS Disconnect()
        {
            connected = false;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        public AWGMGR_STATUS GetInfo(ref BoardInfo info)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            info.boardID = 4100;
            info.serialNumber = "SN" + mac.Replace(":", "").Substring(4);
            info.firmwareRevision = "1.0";
            info.hardwareRevision = "A";
            info.IPAddress = ip;
            info.MACAddress = mac;
            info.mask = mask;
            info.gateway = gateway;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        public AWGMGR_STATUS SetNetworkConfiguration(ref NetworkConfiguration config)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            if (!IsIPv4(config.IPAddress) || !IsIPv4(config.mask) || !IsIPv4(config.gateway))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            ip = config.IPAddress;
            mask = config.mask;
            gateway = config.gateway;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        public AWGMGR_STATUS SetPowerSavingMode(bool enable)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            powerSaving = enable;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        #endregion

        #region Clock and rate

        public AWGMGR_STATUS SetClockSource(AWGMGR_CLOCKSOURCE source)
        {
            return connected ? AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS : AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
        }

        public AWGMGR_STATUS SetClockMode(AWGMGR_CLOCKMODE mode)
        {
            return connected ? AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS : AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
        }

        public AWGMGR_STATUS SetRate(double rate, AWGMGR_OSR osr, bool forceUpdate)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            if (!(rate > 0))
            {
                return AWGMGR_STATUS.AWGMGR_ERROR;
            }
            lineRate = rate;
            this.osr = osr;
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        public AWGMGR_STATUS WaitForSetRate(int timeout)
        {
            return connected ? AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS : AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
        }

        /// <summary>
        /// Clock out in GHz: the sampling rate divided by 16, or by 8 in dual-rate mode.
        /// </summary>
        public double GetClockOut(double lineRate, AWGMGR_OSR osr, AWGMGR_CLOCKMODE mode)
        {
            return lineRate * OsrFactor(osr) / (mode == AWGMGR_CLOCKMODE.AWGMGR_CLKMODE_MASTER_DUALRATE ? 8 : 16);
        }

        #endregion

        #region Channels

        public AWGMGR_STATUS EnableChannel(int channel, bool enable, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                enabled[channel - 1] = enable;
            }
            return status;
        }

        public AWGMGR_STATUS SetScalingLevel(int channel, int level, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                scaling[channel - 1] = level;
            }
            return status;
        }

        public AWGMGR_STATUS SetAmplitude(int channel, int amplitude)
        {
            return CheckChannel(channel);
        }

        public AWGMGR_STATUS SetFilterAmplitude(int channel, int amplitude)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                filterAmplitude[channel - 1] = amplitude;
            }
            return status;
        }

        public AWGMGR_STATUS SetLaneSkew(int channel, double skew, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                this.skew[channel - 1] = skew;
            }
            return status;
        }

        public AWGMGR_STATUS SetPRBS(int channel, AWGMGR_PATTERNTYPE pattern, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                this.pattern[channel - 1] = pattern;
                mode[channel - 1] = AWGMGR_MODE.AWGMGR_MODE_REGULAR;
            }
            return status;
        }

        public AWGMGR_STATUS SetEyeMode(int channel, AWGMGR_SIGMODULATION modulation, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                this.modulation[channel - 1] = modulation;
            }
            return status;
        }

        public AWGMGR_STATUS SetHighFilter_AutoGenerated(int channel, AWGMGR_ROLLOFF rolloff, AWGMGR_PULSESHAPING pulseShaping, bool applyConfig)
        {
            return CheckChannel(channel);
        }

        public AWGMGR_STATUS SetHighFilter_UserDefined(int channel, int[] taps, bool applyConfig)
        {
            return CheckChannel(channel);
        }

        public AWGMGR_STATUS SetLowFilter(int channel, int[] taps, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                Array.Copy(taps, 0, lowTaps, (channel - 1) * LowTapsPerChannel, Math.Min(taps.Length, LowTapsPerChannel));
            }
            return status;
        }

        public AWGMGR_STATUS SetWaveform(int channel, WaveformData data, bool applyConfig)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                data.data = (short[])data.data?.Clone();
                waveforms[channel - 1] = data;
                mode[channel - 1] = AWGMGR_MODE.MODE_WAVEFORM;
            }
            return status;
        }

        public AWGMGR_STATUS WaitForConfiguration(int timeout)
        {
            return connected ? AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS : AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
        }

        /// <summary>
        /// Amplitude limits in mV: up to 5 mV per percent of scaling level.
        /// </summary>
        public AWGMGR_STATUS GetAmplitudeLimits(int channel, ref double min, ref double max)
        {
            var status = CheckChannel(channel);
            if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
            {
                min = 0;
                max = 5.0 * scaling[channel - 1];
            }
            return status;
        }

        #endregion

        #region Readings

        public AWGMGR_STATUS GetActiveConfig(ref ConfigurationSettings settings)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            settings.DAClineRate = lineRate;
            settings.DACSamplingFrequency = lineRate * OsrFactor(osr);
            settings.oversampling = osr;
            settings.isEnabled = (bool[])enabled.Clone();
            settings.scalingLevel = (int[])scaling.Clone();
            settings.mode = (AWGMGR_MODE[])mode.Clone();
            settings.pattern = (AWGMGR_PATTERNTYPE[])pattern.Clone();
            settings.modulation = (AWGMGR_SIGMODULATION[])modulation.Clone();
            settings.filterAmplitude = (double[])filterAmplitude.Clone();
            settings.laneSkew = (double[])skew.Clone();
            settings.lowFilterTaps = (int[])lowTaps.Clone();
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        /// <summary>
        /// Temperature in °C: warmer with each enabled channel and with the sampling rate, cool in
        /// power saving.
        /// </summary>
        public AWGMGR_STATUS ReadTemperature(ref int temperature)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            temperature = powerSaving ? 28 : 30 + 12 * enabled.Count(e => e) + (int)(lineRate * OsrFactor(osr) / 10);
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        /// <summary>
        /// Captures nbSamples per channel: x is the time in ns at the board's sampling rate, row k of y
        /// repeats the waveform last sent to channel k+1 while that channel is enabled, else zeros.
        /// </summary>
        public AWGMGR_STATUS ReadADCData(int nbSamples, double[] x, double[,] y)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            double rate = lineRate * OsrFactor(osr);
            for (int i = 0; i < nbSamples; i++)
            {
                x[i] = i / rate;
            }
            for (int k = 0; k < Channels; k++)
            {
                short[] samples = waveforms[k].data;
                int length = samples == null ? 0 : (int)Math.Min(waveforms[k].dataLength, (uint)samples.Length);
                for (int i = 0; i < nbSamples; i++)
                {
                    y[k, i] = enabled[k] && length > 0 ? samples[i % length] : 0;
                }
            }
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        #endregion

        private AWGMGR_STATUS CheckChannel(int channel)
        {
            if (!connected)
            {
                return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
            }
            return channel >= 1 && channel <= Channels ? AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS : AWGMGR_STATUS.AWGMGR_ERROR;
        }

        private static bool IsIPv4(string text)
        {
            string[] parts = text?.Split('.');
            return parts != null && parts.Length == 4 && parts.All(p => p.Length > 0 && p.Length <= 3 && byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out _));
        }

        private static double OsrFactor(AWGMGR_OSR osr)
        {
            return osr == AWGMGR_OSR.HIGH ? 1.5 : 1;
        }
    }
}
