/*
 * Holds a serial bit pattern as an int array and keeps two text views of it: a string of bit
 * digits and a hexadecimal string. Setting either text view rebuilds the array through
 * convtoarray, sets size to the bit count and raises change notifications for the four related
 * properties. Assigning binaryData directly replaces only the array. Clone copies the array, so
 * the new object does not share it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Vision
{
    public class SerialData : Waveform
    {
        /// <summary>
        /// Starts as a single zero bit. Before any text is set, BinaryData therefore reads "0",
        /// while size stays 0 and the hex text is null.
        /// </summary>
        private int[] _binarydata = new int[1];
        public int[] binaryData {
            get
            {
                return this._binarydata;
            }
            // Only the array changes here. The hex text and size are not recomputed, and no
            // notification is raised.
            set
            {
                this._binarydata = value;
            }
            }
        private string _hexdata;
        [Category("Settings"), DisplayName("Binary Data"), ReadOnly(true), Browsable(false)]
        public string BinaryData
        {
            get
            {
                
                // Joins the digits with no separator, so {1,0,1,1} reads as "1011".
                return string.Join("", this._binarydata);
            }
            set
            {
               
                // An empty string gives a zero-length array, size 0 and empty hex.
                _binarydata = convtoarray(value);
                // A null value makes convtoarray log an error and return null. binaryData then
                // becomes null, and the early return below leaves the hex text, size and
                // notifications unchanged.
                string bits = value;
                if (bits == null)
                {
                    return;
                }

                StringBuilder output = new StringBuilder(bits.Length / 8 + 1);
                // Pads on the left to a whole number of bytes. For example, the 10 bits
                // "1100000001" become the 16 bits "0000001100000001", which give hex "0301", while
                // the array keeps the unpadded 10 bits.
                if (bits.Length % 8 != 0)
                {
                    bits = bits.PadLeft ( (bits.Length / 8 + 1) * 8 , '0');
                }
                for (int i = 0; i < bits.Length; i += 8)
                {
                    // Characters other than 0 and 1 make Convert.ToByte throw here, after
                    // binaryData has already been replaced.
                    string block = bits.Substring(i, 8); output.AppendFormat("{0:X2}", Convert.ToByte(block, 2));
                }
                this._hexdata = output.ToString();
                // size counts the unpadded bits, 10 in the example above.
                this.size = _binarydata.Length;
                this.RaisePropertyChanged("BinaryData");
                this.RaisePropertyChanged("hexData");
                this.RaisePropertyChanged("binaryData");
                this.RaisePropertyChanged("size");
            }
        }

        [AddToLog]
        private int[] convtoarray(string bitText)
        {
            try
            {
                // Maps each character to its code minus '0' without checking it, so '1' gives 1
                // and 'A' gives 17.
                int[] bitValues = new int[bitText.Length];
                for (int i = 0; i < bitText.Length; i++)
                {
                    bitValues[i] = bitText[i] - '0';
                }
                return bitValues;
            }
            catch (Exception ex)
            {
                // A null bitText fails when its Length is read and lands here. The error is logged
                // under this type and method name, and null is returned.
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        [Category("Settings"), DisplayName("Binary Data"), ReadOnly(true), Browsable(false)]
        public string hexData
        {
            get
            {
                return _hexdata;
            }
            set
            {
                _hexdata = value;
               
                // Each hex digit expands to four bits, so "0B" gives "00001011". Feeding back hex
                // that BinaryData produced from "1011" therefore yields 8 bits, not the original
                // 4.
                if (_hexdata != "")
                {
                    string bin = string.Join(String.Empty,
                    _hexdata.Select(
                        c => Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0')
                    ));
                    _binarydata = convtoarray(bin);
                }
                else
                {
                    // Empty hex leaves a single zero bit, which makes size 1.
                    _binarydata = convtoarray("0");
                }
               this.size = _binarydata.Length;
                this.RaisePropertyChanged("BinaryData");
                this.RaisePropertyChanged("hexData");
                this.RaisePropertyChanged("binaryData");
                this.RaisePropertyChanged("size");
            }
        }

        /// <summary>
        /// Holds the bit count written by the two text setters. It is not updated when binaryData
        /// is assigned directly.
        /// </summary>
        [Category("Settings"), DisplayName("Size"), ReadOnly(true)]
        public int size { get; set; }

        /// <summary>
        /// Hides the base OSR from the property grid. The value itself is still stored in Waveform.
        /// </summary>
        [Browsable(false)]
        public override ML_AWG_Manager.AWGMGR_OSR OSR
        {
            get { return base.OSR; }
            set
            {
                base.OSR = value;
            }
        }

        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public SerialData() : base()
        {
            Type = "Serial Data";
        }

        /// <summary>
        /// Clone method for copying Serial Data
        /// </summary>
        /// <returns>Returns cloned object for Serial Data</returns>
        [AddToLog]
        public override Waveform Clone()
        {

            // The clone gets its own copy of the bits and the source's hex text.
            return new SerialData()
            {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                binaryData = (int[])this.binaryData?.Clone(),
                _hexdata = this._hexdata,
                size = this.size,
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
