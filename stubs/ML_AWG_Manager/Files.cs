// Stands in for the board's SDK (ML_AWG_Manager): waveform files (.cwfm) and the FFT.
using System.IO;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace ML_AWG_Manager
{
    public partial class MLAWG_Manager
    {
        private const string FileTag = "CWFM1";

        /// <summary>
        /// Writes the waveforms to a binary file: the tag, their count, then for each the OSR, line
        /// rate, frequency, data length and the whole sample array (its length first, -1 for none).
        /// </summary>
        public AWGMGR_STATUS ExportData(string path, WaveformData[] data)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(FileTag);
                writer.Write(data.Length);
                foreach (WaveformData wave in data)
                {
                    writer.Write((int)wave.OSR);
                    writer.Write(wave.DACLineRateOut);
                    writer.Write(wave.frequencyOut);
                    writer.Write(wave.dataLength);
                    writer.Write(wave.data == null ? -1 : wave.data.Length);
                    foreach (short sample in wave.data ?? new short[0])
                    {
                        writer.Write(sample);
                    }
                }
            }
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        /// <summary>
        /// Reads the first waveform of a file written by ExportData.
        /// </summary>
        public AWGMGR_STATUS ImportData(string path, ref WaveformData data)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.ReadString() != FileTag || reader.ReadInt32() < 1)
                {
                    return AWGMGR_STATUS.AWGMGR_ERROR;
                }
                data.OSR = (AWGMGR_OSR)reader.ReadInt32();
                data.DACLineRateOut = reader.ReadDouble();
                data.frequencyOut = reader.ReadDouble();
                data.dataLength = reader.ReadUInt32();
                int length = reader.ReadInt32();
                data.data = length < 0 ? null : new short[length];
                for (int i = 0; i < length; i++)
                {
                    data.data[i] = reader.ReadInt16();
                }
            }
            return AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
        }

        /// <summary>
        /// Forward FFT in place, unscaled.
        /// </summary>
        public static void Forward(Complex[] samples)
        {
            Fourier.Forward(samples, FourierOptions.Matlab);
        }
    }
}
