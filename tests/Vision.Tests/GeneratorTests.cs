/*
 * Writes a waveform to a temporary .cwfm file with Generator.ExportData, reads it back with
 * ImportData, and checks that the samples, OSR and DAC line rate survive the round trip; both
 * calls must return 0.
 */
using System.IO;
using ML_AWG_Manager;
using Vision;
using Xunit;

namespace Vision.Tests
{
    public class GeneratorTests
    {
        [Fact]
        public void ExportedWaveformImportsUnchanged()
        {
            var data = new WaveformData();
            data.data = new short[] { 0, 1000, -1000, 32767, -32768 };
            data.dataLength = 5;
            data.DACLineRateOut = 60;
            data.frequencyOut = 1.25;
            data.OSR = AWGMGR_OSR.HIGH;
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cwfm");

            Assert.Equal(0, (int)Generator.ExportData(path, data));
            var back = new WaveformData();
            Assert.Equal(0, (int)Generator.ImportData(path, ref back));
            File.Delete(path);

            // The imported buffer may be longer than the samples, so only its first dataLength
            // entries are compared.
            Assert.Equal(data.data, back.data[..(int)back.dataLength]);
            Assert.Equal(data.OSR, back.OSR);
            Assert.Equal(data.DACLineRateOut, back.DACLineRateOut);
        }
    }
}
