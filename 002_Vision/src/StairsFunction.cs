/*
 * Defines a staircase waveform tagged "Stairs" with one extra setting, the step count, shown
 * read-only in a property grid; Clone copies that count together with the base settings.
 */
using System;
using System.Numerics;
using System.ComponentModel;
using ML_AWG_Manager;

namespace Vision {
    public class StairsFunction : Waveform {
        [Category("Settings")]
        [DisplayName("Step Count")]
        [ReadOnly(true)]
        public int stepCount { get; set; } = 10;

        [AddToLog]
        public StairsFunction() {
            Type = "Stairs";

        }

        [AddToLog]
        public override Waveform Clone() {
            // stepCount has to be copied explicitly, otherwise the copy reverts to 10 steps.
            return new StairsFunction() {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                stepCount = this.stepCount,

                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };

        }


    }
}
