/*
 * Shows the single-sided magnitude spectrum of a waveform in graph4. The input is either a
 * Waveform that Generator.Generate first renders into samples, or a sample array passed in
 * directly. Both constructors set up one graph named "FFT" and then call the matching plot method.
 * Both plot methods fill the shared complices buffer with real samples, run MLAWG_Manager.Forward
 * on it, and plot the first half of the bins as magnitude over frequency. Each plot clears the
 * previous curve first, and any exception is logged rather than thrown.
 */
using ML.GraphManager;
using System;
using System.Linq;
using System.Numerics;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Vision
{
    /// <summary>
    /// Interaction logic for FFT.xaml
    /// </summary>
    public partial class FFT : UserControl
    {
        /// <summary>
        /// Scratch buffer shared by both plot methods; it is replaced on every plot and holds the
        /// transformed values after Forward returns.
        /// </summary>
        private Complex[] complices;

        [AddToLog]
        public FFT(Waveform waveform)
        {
            InitializeComponent();
            graph4.ClearGraphList();
            // Adds the only graph this control uses; every later call refers to it by the name
            // "FFT".
            graph4.AddGraph("FFT", "Frequency (GHz)", "Amplitude", null, 1, false, false, false, Double.NaN, true);
            graph4.EnableZoomXY();
            graph4.ChangeOverviewVisibility("FFT", false);
            showgraph(waveform);
        }

        [AddToLog]
        public FFT(double[] xpattern, double[] yvalue, double linerate, double osr, int index)
        {
            InitializeComponent();
            graph4.ClearGraphList();
            graph4.AddGraph("FFT", "Frequency (GHz)", "Amplitude", null, 1, false, false, false, Double.NaN, true);
            graph4.EnableZoomXY();
            graph4.ChangeOverviewVisibility("FFT", false);
            showFFT(xpattern,yvalue,linerate,osr,index);
        }

        [AddToLog]
        public void showgraph(Waveform wave)
        {
            try
            {
                graph4.ClearCurve("FFT", "FFT");

                // Generate receives wave by ref and may rewrite it; on any status other than
                // NOERROR the graph is left cleared and nothing is plotted.
                if (Generator.Generate(ref wave) != ML_AWG_Manager.AWGMGR_STATUS.NOERROR)
                {
                    graph4.ClearCurve("FFT", "FFT");
                    return;
                }

                // For Generate Ponit
                double[] generatepoint = wave.data.Select(i => (double)i).ToArray();

                // Samples are real, so each imaginary part starts at zero.
                complices = new Complex[wave.dataLength];
                for (int i = 0; i < wave.dataLength; i++)
                {
                    complices[i] = new Complex(generatepoint[i], 0);
                }

                // The magnitudes below are read back from complices, so this code relies on
                // Forward transforming the array in place.
                ML_AWG_Manager.MLAWG_Manager.Forward(complices);

                // Only the first N/2 bins are kept, because for real input the upper half mirrors
                // the lower. For example, N = 8 gives 4 points, an odd N drops its middle bin, and
                // N below 2 yields an empty curve.
                double[] yvalue = new double[generatepoint.Length / 2];
                double[] xpattern = new double[generatepoint.Length / 2];

                for (int i = 0; i < xpattern.Length; i++)
                {
                    // Bin i lies at i times the output line rate times the converted OSR, divided
                    // by N. For example, rate 10, OSR factor 1.5 and N = 8 put bin 1 at 1.875 and
                    // bin 3 at 5.625; each magnitude is divided by N as well.
                    xpattern[i] = i * wave.DAClineRateOut * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR) / generatepoint.Length;
                    yvalue[i] = complices[i].Magnitude / generatepoint.Length;

                }

                graph4.ClearCurve("FFT", "FFT");
                // The curve is named after wave.Type, and ShowAnnotation below must be passed the
                // same name.
                graph4.AddAnnotation("FFT", wave.Type, AnnotationType.Lines, Colors.LightSkyBlue, false, xpattern, yvalue);
                graph4.ShowAnnotation("FFT", wave.Type, true, false);
                graph4.EnableZoomXY();
                graph4.ApplyAutoScale();
            }
            catch (Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }

        [AddToLog]
        public void showFFT(double[] xpattern, double[] yvalue, double linerate, double osr, int index)
        {
            try 
            {
                graph4.ClearCurve("FFT", "FFT");

                // For Generate Ponit
                double[] generatepoint = yvalue;

                // Same pipeline as showgraph, but on the caller's yvalue; xpattern is never read,
                // and line rate and OSR arrive as plain numbers.
                complices = new Complex[generatepoint.Length];
                for (int i = 0; i < generatepoint.Length; i++)
                {
                    complices[i] = new Complex(generatepoint[i], 0);
                }

                ML_AWG_Manager.MLAWG_Manager.Forward(complices);

                double[] Y = new double[generatepoint.Length / 2];
                double[] X = new double[generatepoint.Length / 2];

                for (int i = 0; i < X.Length; i++)
                {
                    X[i] = i * linerate * osr / generatepoint.Length;
                    Y[i] = complices[i].Magnitude / generatepoint.Length;
                }
                graph4.ClearCurve("FFT", "FFT");

                // index only picks the curve colour for values 1 to 4; any other value adds no
                // curve, though the show, zoom and autoscale calls still run.
                switch (index)
                {
                    case 1:
                        graph4.AddAnnotation("FFT", "FFT", AnnotationType.MarkerLine, Color.FromRgb(152, 178, 230), false, X, Y);
                        break;
                    case 2:
                        graph4.AddAnnotation("FFT", "FFT", AnnotationType.MarkerLine, Color.FromRgb(255, 223, 128), false, X, Y);
                        break;
                    case 3:
                        graph4.AddAnnotation("FFT", "FFT", AnnotationType.MarkerLine, Color.FromRgb(119, 221, 119), false, X, Y);
                        break;
                    case 4:
                        graph4.AddAnnotation("FFT", "FFT", AnnotationType.MarkerLine, Color.FromRgb(224, 133, 163), false, X, Y);
                        break;
                }
                graph4.ShowAnnotation("FFT", "FFT", true, false);
                graph4.EnableZoomXY();
                graph4.ApplyAutoScale();
            }
            catch (Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }

        [AddToLog]
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AutoScale();

            // Marking the event handled stops the mouse-down from routing further up the tree.
            e.Handled = true;
        }

        [AddToLog]
        public void AutoScale()
        {
            try
            {
                graph4.ApplyAutoScale();                
            }
            catch (Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }
    }
}
