/*
 * Shows a preview plot of a generated waveform. The constructor sets up a single zoomable graph
 * named Preview, then showgraph fills in the waveform's settings from the main controller, asks
 * the generator for samples and plots them against a time axis. Errors from any step are logged
 * rather than thrown, and clicking the image re-applies autoscale.
 */
using ML.GraphManager;
using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Vision
{
    /// <summary>
    /// Interaction logic for Preview.xaml
    /// </summary>
    public partial class Preview : UserControl
    {
        private Complex[] complices;

        #region Constructors
        [AddToLog]
        public Preview(Waveform waveform)
        {
            InitializeComponent();
            // Builds the one graph named Preview before drawing, because showgraph and ClearGraph
            // both address it by that name.
            graph4.ClearGraphList();
            graph4.AddGraph("Preview", "Time (ns)", "Amplitude", null, 1.0, false, false, false, double.NaN, true);
            graph4.ShowAnnotation("Preview", waveform.Type, true, false);
            graph4.EnableZoomXY();
            graph4.ChangeOverviewVisibility("Preview", false);
            showgraph(waveform);
        }
        #endregion
        #region USER FUNCTION
        [AddToLog]
        public void showgraph(Waveform wave)
        {
            try
            {
                // With no waveform settings nothing is generated or cleared, and the graph keeps
                // what it showed before.
                if (MainController.GetManager().waveformSettings != null)
                {
                    // These three values are copied into the waveform before Generate, so the
                    // preview follows the settings view model rather than whatever the caller set.
                    wave.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                    wave.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                    wave.waveformMode = MainController.GetManager().WaveformSettingsViewModel.GetWFM;
                    // NOERROR means success; any other result leaves an empty graph.
                    if (Generator.Generate(ref wave) == ML_AWG_Manager.AWGMGR_STATUS.NOERROR)
                    {
                        var data = wave.data.Select(i => (double)i).ToArray();
                        var x = new double[data.Length];
                        for (int i = 0; i < x.Length; i++)
                        {
                            // X is the sample index divided by samplingfreqin; with samplingfreqin
                            // 2, sample 3 sits at 1.5.
                            x[i] = i / wave.samplingfreqin;
                        }

                        // Clears first, then adds the curve under the waveform's type name and
                        // autoscales so the axes fit the new data.
                        ClearGraph();
                        graph4.AddAnnotation("Preview", wave.Type, AnnotationType.DContinuosData, Colors.LightSkyBlue, false, x, data, 0);
                        graph4.ShowAnnotation("Preview", wave.Type, true, false);
                        graph4.SetGraphTitle("Preview", wave.Type);
                        graph4.ApplyAutoScale();
                    }
                    else
                    {
                        ClearGraph();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from settings, generation or the graph are logged and swallowed, leaving
                // the graph as it was when the throw happened.
                App.LogError(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }



        }
        #endregion
        #region EVENT
        [AddToLog]
        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            AutoScale();
            // Marking it handled stops the click from routing further up the element tree.
            e.Handled = true;
        }
        #endregion
        #region USER FUNCTION
        [AddToLog]
        public void AutoScale()
        {
            try
            {
                graph4.ApplyAutoScale();
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        private void ClearGraph()
        {
            try
            {
                // Clears the curve named Preview on graph Preview; a failure is only logged.
                graph4.ClearCurve("Preview", "Preview");
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion
    }
}
