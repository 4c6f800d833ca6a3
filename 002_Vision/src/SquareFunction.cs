/*
 * Defines a square waveform tagged "Square" whose only own setting, the duty cycle, appears
 * read-only under "Settings" in a property grid; Clone carries that value along with the base
 * settings, and OSR is hidden from the grid for this type.
 */
using System;
using System.Numerics;
using System.ComponentModel;
using System.Windows;
using ML_AWG_Manager;

namespace Vision {
    public class SquareFunction : Waveform {
        [Category("Settings")]
        [DisplayName("Duty Cycle %")]
        [ReadOnly(true)]
        public double dutyCyclePercentage { get; set; } = 50; 

        [Browsable(false)]
        public override AWGMGR_OSR OSR { get => base.OSR; set => base.OSR = value; }

        [AddToLog]
        public SquareFunction() {
            Type = "Square";
        }

        [AddToLog]
        public override Waveform Clone() {
            // dutyCyclePercentage must be listed here as well, or the copy would fall back to 50.
            return new SquareFunction() {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                dutyCyclePercentage = this.dutyCyclePercentage,

                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }


    }
}
