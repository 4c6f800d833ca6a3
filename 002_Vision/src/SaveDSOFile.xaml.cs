/*
 * Exports captured samples to a simulation data file that the user chooses. setData stores the x
 * and y arrays. The OK handler reads the line rate and pattern length from two numeric boxes and
 * folds each x value into its fraction of one pattern period. It then asks for a path and writes
 * fixed bracketed header sections followed by a [SAMPLES] list of "phase,y" lines. The
 * controller's NbSamples sets how many samples are used, so setData must first be given arrays at
 * least that long.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Windows.Threading;
using ML;

namespace Vision
{
    /// <summary>
    /// Interaction logic for SaveDSOFile.xaml
    /// </summary>
    public partial class SaveDSOFile : UserControl
    {
        /// <summary>
        /// Shared controller taken in the constructor; only its NbSamples is read, on each OK
        /// click.
        /// </summary>
        private MainController MainController;
        /// <summary>
        /// Created once and reused, with its filter and default file name set again on every OK
        /// click.
        /// </summary>
        System.Windows.Forms.SaveFileDialog sfd;
        /// <summary>
        /// Filled through the ref call on each OK click; only DACSamplingFrequency is written to
        /// the file.
        /// </summary>
        ML_AWG_Manager.ConfigurationSettings setting;
        /// <summary>
        /// Null until setData stores the caller's arrays.
        /// </summary>
        double[] xValues, yValue;
        [AddToLog]
        public SaveDSOFile()
        {
            sfd = new System.Windows.Forms.SaveFileDialog();
            InitializeComponent();
            MainController = Vision.MainController.GetManager();
        }
        [AddToLog]
        void Close()
        {
            // If the control is not inside an MLChromelessWindow, the as cast yields null and the
            // call throws; the catch logs this instead of passing it to the caller.
            try
            {
                (Window.GetWindow(Parent) as MLChromelessWindow).Close();
            }
            catch (Exception e)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
        }
        [AddToLog]
        public int setData(double[] xvalues, double[] yvalue)
        {
            string Message;
            // Only the x array is checked, so a null y array is stored and fails later when the
            // samples are written.
            if (xvalues == null)
            {
                Message = "No data available you should capture data first";
                ML.MLMsgBox.Show("Connection Failure", Message, ML.MessageBoxType.Error);
                MLFrameWork.Logger.Exception("<" + this.GetType().Name+"::" + MethodBase.GetCurrentMethod().Name + "> " + "Connection Failure");
                // Returns -1 after the message box and log, and 1 once both arrays are stored.
                return -1;
            }
            try
            {
                // Arrays are reference types, so later changes made by the caller show up in the
                // export.
                xValues = xvalues;
                yValue = yvalue;
            }
            catch (Exception e)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
            return 1;
        }
        [AddToLog]
        void CalculateXPattern(int nbSamples, double lineRate, int patternLength, double[] xValues,double[] xPattern)
        {
            // The int is divided by a double, so Period is fractional. For example, pattern length
            // 10 and line rate 5 give a period of 2.
            double Period = patternLength / lineRate;
            for (int i = 0; i < nbSamples; i++)
            {
                // This keeps the fractional number of periods. With period 2, x = 5 gives 2.5 % 1
                // = 0.5. A negative x gives a negative result, because % keeps the sign of the
                // dividend.
                xPattern[i] = (xValues[i] / Period) % 1;
            }
        }
        [AddToLog]
        private void btn_ok_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sample count comes from the controller, not from the arrays passed to
                // setData. If it exceeds their length, the indexing below throws and the outer
                // catch reports it.
                int Samples = this.MainController.NbSamples;
                double linerate = (double)ntb_lineratein.Value;
                int PatternLength = (int)ntb_patternlegth.Value;
               
                // Sized by the controller's count, which may differ from the stored arrays.
                double[] xPattern = new double[Samples];
                sfd.Filter = "ML-DSO Simulation Data (*.dsim,*.dso)|*.dsim;*.dso";
                sfd.FileName = "ML-DSO-A-Pattern.dsim";
                DeviceManager.GetManager().GetConfiguration(ref setting);
                // The pattern is computed before the dialog opens, so a cancel throws this work
                // away.
                CalculateXPattern(Samples, linerate, PatternLength, xValues, xPattern);

                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        using StreamWriter sw = new StreamWriter(sfd.FileName);
                        // Write the Calibration Factor to the file
                        sw.WriteLine("[ACALIBRATIONFACTOR]");
                        // The calibration, mode and threshold sections hold fixed values and do
                        // not depend on the capture.
                        sw.WriteLine("1");

                        sw.WriteLine("[BCALIBRATIONFACTOR]");
                        sw.WriteLine("0.1");

                        sw.WriteLine("[AOPHIGHACALIBRATIONFACTOR]");
                        sw.WriteLine("1");

                        sw.WriteLine("[AOPHIGHBCALIBRATIONFACTOR]");
                        sw.WriteLine("0.1");

                        sw.WriteLine("[AOPLOWACALIBRATIONFACTOR]");
                        sw.WriteLine("1");

                        sw.WriteLine("[AOPLOWBCALIBRATIONFACTOR]");
                        sw.WriteLine("0.1");

                        sw.WriteLine("[CALIBRATIONVERSION]");
                        sw.WriteLine("0");

                        sw.WriteLine("[SHIFTINGFACTOR]");
                        sw.WriteLine("0");

                        sw.WriteLine("[LINERATE]");
                        // The numeric headers are written in the invariant number format, with a
                        // dot as decimal separator, as are the sample values below.
                        sw.WriteLine(linerate.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("[MODE]");
                        sw.WriteLine("NRZ");
                        sw.WriteLine("[INPUTFREQUENCY]");
                        sw.WriteLine("156.25");
                        sw.WriteLine("[SAMPLINGFREQUENCY]");
                        sw.WriteLine(setting.DACSamplingFrequency.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("[REFERENCECLOCK]");
                        sw.WriteLine("0");
                        sw.WriteLine("[NUMBEROFPACKET]");
                        // Written as a double, so 1000 samples give 1.953125 rather than a whole
                        // number.
                        sw.WriteLine(((double)Samples / 512).ToString(CultureInfo.InvariantCulture));

                        sw.WriteLine("[PATTERNLENGTH]");
                        sw.WriteLine(PatternLength);


                        sw.WriteLine("[WANDERFREQUENCY]");
                        sw.WriteLine("-1");
                        sw.WriteLine("[NRZTHRESHOLDSHIGH]");
                        sw.WriteLine("0.8");
                        sw.WriteLine("[NRZTHRESHOLDSLOW]");
                        sw.WriteLine("0.2");

                        sw.WriteLine("[BYPASSMODECONTROL]");
                        sw.WriteLine("1");
                        
                        sw.WriteLine("[CALIBRATIONTIME]");
                        sw.WriteLine("000");

                        sw.WriteLine("[DIFFERENTIAL]");
                        sw.WriteLine("1");

                        sw.WriteLine("[CORRECTION]");
                        sw.WriteLine("0.00048");

                       
                                sw.WriteLine("[SAMPLES]");
                                for (int i = 0; i < Samples; i++)
                                {                                   
                                // Each line pairs the period fraction with the raw y value at the
                                // same index.
                                sw.WriteLine(xPattern[i].ToString(CultureInfo.InvariantCulture)+","+yValue[i].ToString(CultureInfo.InvariantCulture));
                                
                                }

                        // If a write throws, the using declaration still closes the writer.
                        sw.Close();
                    }
                    catch (IOException LException)
                    {
                        // The I/O error is reported here and execution continues, so the window
                        // still closes. Other exceptions reach the outer catch and leave it open.
                        MLMsgBox.Show("It wasn't possible to write the data to the disk." + LException.Message, MessageBoxType.Error);
                        App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, LException);
                        
                    }
                }
                else 
                {
                    // A cancelled dialog also closes the window afterward.
                    ML.MLMsgBox.Show("No Record To Export !!!",  ML.MessageBoxType.Error);
                } 
       
                Close();
            }
            catch (Exception LException)
            {
                MLMsgBox.Show("It wasn't possible to export the data. " + LException.Message, MessageBoxType.Error);
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, LException);
            }
            // Set on every path, because neither catch rethrows.
            e.Handled = true;
        }
        
        [AddToLog]
        private void btn_cancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything, even if setData stored data.
            Close();
            e.Handled = true;
        }
    }
}
