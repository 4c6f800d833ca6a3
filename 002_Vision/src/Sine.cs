/*
 * Defines the sine waveform, which only tags itself with the type "Sine" and can copy its settings
 * through Clone; every signal parameter lives in the Waveform base.
 */
using System;
using System.Numerics;
using ML_AWG_Manager;

namespace Vision {
    public class Sine : Waveform {
        [AddToLog]
        public Sine() {
            Type = "Sine";
        }

        [AddToLog]
        public override Waveform Clone() {
            // Copies each base setting one by one, so a setting not listed here keeps its default
            // in the copy.
            return new Sine() {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,

                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };

        }

    }
}
