/*
 * Checks that the settings view model turns the display strings chosen for OSR and waveform mode
 * into the enum values read by GetOSR and GetWFM, raises PropertyChanged once per set with the
 * property's name, and falls back to the first choice when a string is unknown or null.
 */
using System.Collections.Generic;
using ML_AWG_Manager;
using Vision;
using Xunit;

namespace Vision.Tests
{
    public class WaveformSettingsViewModelTests
    {
        [Fact]
        public void ChoicesSetTheValuesThatGenerationReads()
        {
            var model = new WaveformSettingsViewModel();
            var raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            model.OSR_WFsettings = "HIGH (1.5)";
            model.WVFRMMODE = "FIXED SAMPLE RATE";
            model.DAClineRateIn = 32;

            Assert.Equal(AWGMGR_OSR.HIGH, model.GetOSR);
            Assert.Equal(AWGMGR_WVFRMMODE.FIXEDSR, model.GetWFM);
            Assert.Equal(32, model.DAClineRateIn);
            // The events must arrive in the same order as the properties were set.
            Assert.Equal(new[] { "OSR_WFsettings", "WVFRMMODE", "DAClineRateIn" }, raised);
        }

        [Fact]
        public void UnknownOrMissingChoiceFallsBackToTheFirst()
        {
            var model = new WaveformSettingsViewModel();
            model.OSR_WFsettings = "HIGH (1.5)";
            // A valid choice is set first, so the fallback is seen to replace it.
            model.OSR_WFsettings = "other";
            model.WVFRMMODE = "FIXED SAMPLE RATE";
            model.WVFRMMODE = null;

            Assert.Equal("LOW (1)", model.OSR_WFsettings);
            Assert.Equal(AWGMGR_OSR.LOW, model.GetOSR);
            Assert.Equal("FIXED FREQUENCY", model.WVFRMMODE);
            Assert.Equal(AWGMGR_WVFRMMODE.FIXEDFREQ, model.GetWFM);
        }
    }
}
