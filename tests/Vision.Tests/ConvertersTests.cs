/*
 * Checks two unit conversions: the OSR converter's mapping between oversampling enum values and
 * their numeric factors in both directions, and the view model's rescaling of a frequency from one
 * unit to another, including refusal of an undefined unit.
 */
using System;
using ML_AWG_Manager;
using Vision;
using Xunit;

namespace Vision.Tests
{
    public class ConvertersTests
    {
        [Fact]
        public void OsrMapsToItsFactorAndBack()
        {
            var convert = new OSRToDouble();
            // OSR_2X maps to a factor of 1, not 2, and ConvertBack must reverse that same pairing.
            Assert.Equal(1, convert.Convert(AWGMGR_OSR.OSR_2X));
            Assert.Equal(1.5, convert.Convert(AWGMGR_OSR.OSR_1P5));
            Assert.Equal(AWGMGR_OSR.OSR_1P5, convert.ConvertBack(1.5));
            Assert.Equal(AWGMGR_OSR.OSR_2X, convert.ConvertBack(1));
        }

        [Fact]
        public void FrequencyConvertsBetweenUnits()
        {
            var model = new NumericUnitViewModel();
            model.ConvertFrequency(2.5, FrequencyUnit.GHz, FrequencyUnit.MHz);
            Assert.Equal(2500, model.Value);
            model.ConvertFrequency(1500, FrequencyUnit.Hz, FrequencyUnit.KHz);
            Assert.Equal(1.5, model.Value);
        }

        [Fact]
        public void UnknownFrequencyUnitIsRefused()
        {
            var model = new NumericUnitViewModel();
            Assert.Throws<ArgumentOutOfRangeException>(() => model.ConvertFrequency(1, (FrequencyUnit)9, FrequencyUnit.Hz));
        }
    }
}
