/*
 * Defines the triangle waveform, which only tags itself with the type "Triangle" and offers Clone;
 * it has no settings of its own and leaves OSR visible.
 */
using System;
using System.Numerics;
using ML_AWG_Manager;

namespace Vision {
    public class TriangleFunction : Waveform {
        [AddToLog]
        public TriangleFunction() {
            Type = "Triangle";
        }

        [AddToLog]
        public override Waveform Clone() {
            // Copies the base settings one by one, so a setting missing from this list keeps its
            // default in the copy.
            return new TriangleFunction() {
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
