/*
 * Defines a surge pulse waveform tagged "Surge Pulse" with three own settings, a rise factor, a
 * fall factor and a surge percentage, all shown read-only under "Settings" in a property grid.
 * Clone copies all three plus the base settings, and OSR is kept out of the grid for this type.
 */
using System;
using System.Numerics;
using System.ComponentModel;
using ML_AWG_Manager;

namespace Vision {
    public class SurgePulse : Waveform {
        [Category("Settings")]
        [DisplayName("Rise Factor")]
        [ReadOnly(true)]
        public double riseFactor { get; set; } = -10;

        [Category("Settings")]
        [DisplayName("Fall Factor")]
        [ReadOnly(true)]
        public double fallFactor { get; set; } = -10;

        [Category("Settings")]
        [DisplayName("Surge Factor %")]
        [ReadOnly(true)]
        public double surgeFactorPercentage { get; set; } = 40;

        [Browsable(false)]
        public override AWGMGR_OSR OSR { get => base.OSR; set => base.OSR = value; }

        [AddToLog]
        public SurgePulse() {
            Type = "Surge Pulse";
        }

        [AddToLog]
        public override Waveform Clone() {
            // All three pulse factors must be copied here, or a clone would come back with -10,
            // -10 and 40.
            return new SurgePulse() {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                riseFactor = this.riseFactor,
                fallFactor = this.fallFactor,
                surgeFactorPercentage = this.surgeFactorPercentage,

                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }

    }
}
