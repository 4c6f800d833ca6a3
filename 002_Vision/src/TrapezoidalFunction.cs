/*
 * Defines a trapezoid waveform tagged "Trapezoid" described by four percentages for delay, hold,
 * rise and fall time, each shown read-only under "Settings" in a property grid. Clone copies all
 * four plus the base settings. Unlike the square and surge types, OSR is not overridden here, so
 * it stays visible in the grid.
 */
using System;
using System.Numerics;
using System.ComponentModel;
using ML_AWG_Manager;

namespace Vision {
    public class TrapezoidalFunction : Waveform {
        [Category("Settings")]
        [DisplayName("Delay Time %")]
        [ReadOnly(true)]
        public double delayTimePercentage { get; set; } = 10;

        [Category("Settings")]
        [DisplayName("Hold Time %")]
        [ReadOnly(true)]
        public double holdTimePercentage { get; set; } = 30;

        [Category("Settings")]
        [DisplayName("Rise Time %")]
        [ReadOnly(true)]
        public double riseTimePercentage { get; set; } = 15;

        [Category("Settings")]
        [DisplayName("Fall Time %")]
        [ReadOnly(true)]
        public double fallTimePercentage { get; set; } = 20;

        [AddToLog]
        public TrapezoidalFunction() {
            Type = "Trapezoid";
        }

        [AddToLog]
        public override Waveform Clone() {
            // Each of the four time percentages is copied explicitly; one left out would silently
            // reset to its default in the clone.
            return new TrapezoidalFunction() {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                delayTimePercentage = this.delayTimePercentage,
                holdTimePercentage = this.holdTimePercentage,
                riseTimePercentage = this.riseTimePercentage,
                fallTimePercentage = this.fallTimePercentage,

                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }


    }
}
