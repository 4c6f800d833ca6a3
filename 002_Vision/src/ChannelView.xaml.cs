using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Win32;
using ML;
using ML_AWG_Manager;
using MLFrameWork;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Grid = System.Windows.Controls.Grid;
using ML.GraphManager;
using MethodDecorator.Fody.Interfaces;

namespace Vision
{
    /// <summary>
    /// Interaction logic for ChannelView.xaml
    /// </summary>
    public partial class ChannelView : UserControl
    {
        #region Class Variables 

        /// <summary>
        /// Public and replaced in UserControl_Loaded, so references taken before Loaded point to a
        /// discarded instance.
        /// </summary>
        public ChannelControlModel ChannelControlModel;

        private MainController MainController;

        /// <summary>
        /// Waveform to be loaded.
        /// </summary>
        private Waveform waveform;

        /// <summary>
        /// Graph graphColor.
        /// </summary>
        private Color graphColor;

        /// <summary>
        /// Name to reference this Channel.
        /// </summary>
        private string name;

        /// <summary>
        /// Current channel mode.
        /// </summary>
        private ChannelControlModel.chmode currentMode;

        /// <summary>
        /// FFT Object.
        /// </summary>
        private FFT fft;

        /// <summary>
        /// Local fft waveform object.
        /// </summary>
        private Waveform localFFT;

        /// <summary>
        /// type of waveform.
        /// </summary>
        private string type;

        /// <summary>
        /// Yunit of waveform.
        /// </summary>
        private string yUnit;

        /// <summary>
        /// Save DSO file.
        /// </summary>
        private SaveDSOFile saveDSOFile;

        /// <summary>
        /// Values of x in DSO File.
        /// </summary>
        private double[] xValues;

        /// <summary>
        /// Values of y in DSO File.
        /// </summary>
        private double[] yValue;

        /// <summary>
        /// Depedency Property. Changing channel index changes all channel props in this.
        /// </summary>
        private static readonly DependencyProperty ChannelIndexProperty =
        DependencyProperty.Register("ChannelIndex", typeof(int), typeof(ChannelView),
        new PropertyMetadata(0, OndependencyChanged));
        #endregion

        #region Events

        /// <summary>
        /// GetMarker Function Declaration.
        /// </summary>
        /// <param name="x">X location</param>
        /// <param name="y">Y location</param>
        public delegate void GetMarkers(double x, double y, int index);

        public event GetMarkers getMarkers;

        public delegate void ModeChangedEventHandler(int channelindex, string mode);

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to intialize ChannelView.
        /// </summary>
        [AddToLog]
        public ChannelView()
        {
            InitializeComponent();
            graphColor = Colors.LightSkyBlue;
            InitializeGraphs();
            MainController = MainController.GetManager();
            saveDSOFile = new SaveDSOFile();
            ChannelControlModel = new ChannelControlModel();
        }
        #endregion

        #region Functions of Graphs
        /// <summary>
        /// Function to initialize graphs.
        /// </summary>
        [AddToLog]
        public void InitializeGraphs()
        {
            // Remove existing graph, if any.
            waveform = null;
            // An empty name matches the placeholder graph added below, which lets later ClearCurve
            // and RemoveMarkers calls target it.
            name = "";
            graph.ClearGraphList();

            // Add graph and formatting.
            graph.AddGraph("", "Time (ns)", "Amplitude");
            // The overview pane is hidden for every graph this control creates.
            graph.ChangeOverviewVisibility("", false);
            graph.EnableZoomXY();
            // Called from the constructor, so the handler is attached once per construction. Each
            // direct call adds another subscription.
            Loaded += UserControl_Loaded;
        }

        /// <summary>
        /// Dependency Propery Change Handler.
        /// </summary>
        /// <param name="d">Object dependent.</param>
        /// <param name="e">Actual value of property changed arguments.</param>
        [AddToLog]
        private static void OndependencyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Exceptions from a property-changed callback are logged here rather than propagated
            // into the dependency property system.
            try
            {
                (d as ChannelView)?.DependencyValueChanged(e);
            }
            catch (Exception ex)
            {
                App.LogError("OndependencyChanged", MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// On Dependency Changed this occurs
        /// </summary>
        /// <param name="e">Actual values that is changed</param>
        [AddToLog]
        private void DependencyValueChanged(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // based on property changed do what is required in each channel.
                switch (e.Property.Name)
                {
                    // when the tab is changed
                    case "ChannelIndex":
                        // No channel-specific work is done yet when the index changes.
                        break;
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        public int ChannelIndex
        {
            get { return (int)GetValue(ChannelIndexProperty); }
            set { SetValue(ChannelIndexProperty, value); }
        }
        #endregion

        #region Used Functions

        /// <summary>
        /// Function to plot Graph.
        /// </summary>
        [AddToLog]
        private void ShowWaveForm()
        {
            try
            {
                OSRToDouble osrToDouble = new OSRToDouble();
                // The existing graph list is dropped before the new graph is added, so only one
                // named graph exists at a time.
                graph.ClearGraphList();
                graph.RemoveMarkers(name);
                // Called with null sender and args, so Delete_MouseDown must never touch its
                // parameters.
                Delete_MouseDown(null, null);

                // Plot data.
                double[] y;
                double[] x;
                // Mode is read from the save icon's visibility, not from currentMode: ChangeMode shows
                // img_save only in Analyzer mode, so the captured xValues/yValue arrays are
                // plotted instead of the dropped waveform.
                if (img_save.Visibility == Visibility.Visible)
                {
                    x = xValues;
                    y = yValue;
                    type = "Analyzer";
                    name = "Analyzer";
                    yUnit = "Amplitude (mV)";
                }
                else
                {
                    // In generator mode there is nothing to plot until a waveform has been dropped
                    // or set, so the graph stays cleared.
                    if (waveform == null)
                        return;
                    type = waveform.Type;
                    name = waveform.WaveFormName;
                    yUnit = "Amplitude";
                    // Waveform samples are widened to double because the graph annotation takes
                    // double arrays.
                    y = waveform.data.Select(i => (double)i).ToArray();
                    x = new double[y.Length];
                    for (int index = 0; index < x.Length; index++)
                    {
                        // Sample index divided by the effective sample rate (line rate times the
                        // converted oversampling factor) gives the time axis. For example, with a
                        // product of 2, index 10 plots at x = 5.
                        x[index] = index / (waveform.DAClineRateIn * osrToDouble.Convert(waveform.OSR));
                    }
                }
                graph.AddGraph(name, "Time (ns)", yUnit); // Add Graph to UI
                graph.ChangeOverviewVisibility(name, false);
                graph.AddAnnotation(name, type, AnnotationType.Curve, graphColor, false, x, y); // Set waveform value to graph
                // The marker starts at the midpoint of each axis range. For example, x from 0 to
                // 100 and y from -50 to 150 place it at (50, 50). Max and Min throw on an empty
                // array, and that exception lands in the catch below.
                graph.AddMarkers(name, 0, (x.Max() + x.Min()) / 2, 0, (y.Max() + y.Min()) / 2, 0);
                graph.EnableZoomXY();
                // Markers are added by AddMarkers above but start hidden. They are shown only when
                // ChangeVerticalMarkerState or ChangeHorizontalMarkerState is called with true.
                ChangeVerticalMarkerState(false);
                ChangeHorizontalMarkerState(false);
                // UpdateAppearance clears and re-adds the same curve, then applies auto-scale so
                // the new data fits the view.
                UpdateAppearance();
                // For Waveform Info update
                MainController.GetManager().WaveFormProperties.ShowProperty(waveform);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to Get Waveform.
        /// </summary>
        /// <returns>the waveform loaded currently.</returns>
        [AddToLog]
        public Waveform GetWaveform()
        {
            return waveform;
        }

        /// <summary>
        /// Function to Change Load Check Box.
        /// </summary>
        [AddToLog]
        public bool GetChannelStatus()
        {
            return ChannelControlModel.ChannelEnable;
        }

        /// <summary>
        /// Function to Get Channel Control.
        /// </summary>
        /// <returns>Control</returns>
        [AddToLog]
        public ChannelControlModel GetChannelControl()
        {
            return ChannelControlModel;
        }

        /// <summary>
        /// Function to Get Mode.
        /// </summary>
        /// <returns>The current mode the channel is in.</returns>
        [AddToLog]
        public ChannelControlModel.chmode GetChannelMode()
        {
            return currentMode;
        }

        /// <summary>
        /// Function to Evaluate channel graph in graph area.
        /// </summary>
        [AddToLog]
        public void UpdateAppearance()
        {
            try
            {
                OSRToDouble osrToDouble = new OSRToDouble();
                if (waveform != null)
                {
                    // Only redraws when a waveform exists, so in Analyzer mode a colour change
                    // does nothing until a waveform has also been loaded.
                    graph.ClearCurve(name, type);
                    // The same visibility test as ShowWaveForm decides whether captured data or
                    // waveform samples are redrawn.
                    if (img_save.Visibility == Visibility.Visible)
                    {
                        graph.AddAnnotation(name, type, AnnotationType.Curve, graphColor, false, xValues, yValue);
                    }
                    else
                    {
                        double[] y = waveform.data.Select(i => (double)i).ToArray();
                        double[] x = new double[y.Length];
                        for (int index = 0; index < x.Length; index++)
                        {
                            // The same time scale as ShowWaveForm: index / (DAClineRateIn ×
                            // oversampling factor).
                            x[index] = index / (waveform.DAClineRateIn * osrToDouble.Convert(waveform.OSR));
                        }
                        graph.AddAnnotation(name, type, AnnotationType.Curve, graphColor, false, x, y);
                    }
                    graph.ShowAnnotation(name, type, true, false);
                    graph.EnableZoomXY();
                    // Rescales after every redraw, including colour changes, which overrides any
                    // manual zoom.
                    graph.ApplyAutoScale();
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to Get Set Color of current Graph.
        /// </summary>
        [AddToLog]
        public void SetGraphColor(Color color)
        {
            try
            {
                graphColor = color;
                UpdateAppearance();
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to drop waveform to graph panel.
        /// </summary>
        [AddToLog]
        public void UserControl_Drop(object sender, object e)
        {
            try
            {
                // e is a Waveform, or the drop of a generated waveform's tree node. Anything else sets
                // waveform to null and leaves the graph unchanged.
                waveform = e as Waveform ?? ((e as DragEventArgs)?.Data.GetData("ML-WaveForm") as Syncfusion.UI.Xaml.TreeView.TreeViewNode)?.Content as Waveform;
                if (waveform == null)
                    return;
                ShowWaveForm();
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to Update Graph with new waveform.
        /// </summary>
        /// <param name="Waveform"></param>
        [AddToLog]
        public void UpdateGraph(Waveform Waveform)
        {
            // A null waveform here makes ShowWaveForm clear the graph and return in generator
            // mode.
            waveform = Waveform;
            ShowWaveForm();
        }

        /// <summary>
        /// Function to Change State of Vertical Marker.
        /// </summary>
        /// <param name="state">True-Marker Enabled | False-Marker Disabled.</param>
        [AddToLog]
        public void ChangeVerticalMarkerState(bool state)
        {
            try
            {
                // Enabled
                if (state)
                {
                    // The annotation name must match the name the graph gives to markers created
                    // by AddMarkers.
                    graph.ShowAnnotation(name, "VerticalMarker1", true, false);
                    Console.WriteLine("V : Entered show state");
                }
                else
                {
                    graph.HideAnnotation(name, "VerticalMarker1");
                    Console.WriteLine("V : Entered hide state");
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to Change State of Horizontal Marker.
        /// </summary>
        /// <param name="state">True-Marker Enabled | False-Marker Disabled.</param>
        [AddToLog]
        public void ChangeHorizontalMarkerState(bool state)
        {
            try
            {
                if (state)
                {
                    graph.ShowAnnotation(name, "HorizontalMarker1", true, false);
                    Console.WriteLine("H : Entered show state");
                }
                else
                {
                    graph.HideAnnotation(name, "HorizontalMarker1");
                    Console.WriteLine("H : Entered hide state");
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to Auto Scale the graph.
        /// </summary>
        [AddToLog]
        public void AutoScale()
        {
            try
            {
                // Fits both axes to the current curve.
                graph.ApplyAutoScale();
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Function to Change the Mode.
        /// </summary>
        /// <param name="chmode">AWG/Analyser Mode</param>
        [AddToLog]
        public void ChangeMode(ChannelControlModel.chmode chmode)
        {
            // currentMode is stored before the UI changes so that GetChannelMode reflects the new mode
            // even if a mode-changed handler reads it.
            currentMode = chmode;
            if (chmode == ChannelControlModel.chmode.Gen) // If AWG Mode Selected
            {
                // Generator mode hides the capture tools and accepts dropped waveforms. Analyzer
                // mode does the opposite.
                img_save.Visibility = Visibility.Collapsed;
                img_clear.Visibility = Visibility.Collapsed;
                btn_fft.Visibility = Visibility.Collapsed;
                grid.AllowDrop = true;
                graph.AllowDrop = true;
                // Subscribers receive the mode as the string "AWG" or "Analyzer", together with
                // the channel index.
                OnModeChanged?.Invoke(ChannelIndex, "AWG");
            }
            else // If Analyzer Mode Selected
            {
                img_save.Visibility = Visibility.Visible;
                img_clear.Visibility = Visibility.Visible;
                btn_fft.Visibility = Visibility.Visible;
                grid.AllowDrop = false;
                graph.AllowDrop = false;
                OnModeChanged?.Invoke(ChannelIndex, "Analyzer");
            }

            // The plot from the previous mode is cleared whenever the mode changes.
            Delete_MouseDown(null, null);
        }

        public event ModeChangedEventHandler OnModeChanged;
        #endregion

        #region User Controlled Dependencies

        /// <summary>
        /// Fuction when UserControl is Loaded, Basically Default values on Opening.
        /// </summary>
        /// <param name="sender">Object calling.</param>
        /// <param name="e">RoutedEventArgs</param>
        [AddToLog]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces the model created in the constructor. Values set on ChannelControlModel
            // before Loaded are lost.
            ChannelControlModel = new ChannelControlModel
            {
                Channel = ChannelIndex,
                Brush = new SolidColorBrush(graphColor),
                Amplitude = 55, // Setting to 0.55 because of multiplication of 100.
                HorizontalMarker = false,
                VerticalMarker = false,
                ChannelEnable = false,
            };

            // Marks the Loaded event handled so it does not keep routing.
            e.Handled = true;
        }

        /// <summary>
        /// Function to Autoscale, when Auto Scale Button is Pressed.
        /// </summary>
        /// <param name="sender">Object Calling.</param>
        /// <param name="e">MouseButtonEventArgs</param>
        [AddToLog]
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AutoScale();
            // Stops the click from bubbling to parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// Function to Clear Graph, When Clear Button is Pressed.
        /// </summary>
        /// <param name="sender">Object Calling.</param>
        /// <param name="e">MouseButtonEventArgs</param>
        [AddToLog]
        private void Delete_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Returns early only when there is no waveform and the last plot was not Analyzer
            // data. Otherwise both the waveform curve and the Analyzer curve are removed.
            if (waveform == null && type != "Analyzer")
                return;
            graph.ClearCurve(name, type);
            // The Analyzer curve is cleared explicitly because type may already name the waveform
            // curve instead.
            graph.ClearCurve(name, "Analyzer");
            graph.SetGraphTitle(name, "");
            graph.ApplyAutoScale();
        }

        /// <summary>
        /// Function to save DSO.
        /// </summary>
        /// <param name="xpattern">Value of x.</param>
        /// <param name="yvalue">Value of y.</param>
        [AddToLog]
        public void SetData(double[] xpattern, double[] yvalue)
        {
            try
            {
                // A null x array means no capture has been taken. yvalue is not checked.
                if (xpattern == null)
                {
                    String error = "No data available you should capture data first";
                    // This message is shown instead of plotting, and the previous plot is kept.
                    MLMsgBox.Show("Connection Failure", error, MessageBoxType.Error);
                    Logger.Exception("<" + GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name + "> Connection Failure");
                }
                else
                {
                    // The arrays are kept by reference and are later used by the save dialog and
                    // the FFT.
                    xValues = xpattern;
                    yValue = yvalue;
                    ShowWaveForm();
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fuction to Run Fft Window, Window show mainly FFT'ed Graph of current graph.
        /// </summary>
        /// <param name="sender">Object Calling.</param>
        /// <param name="e">RoutedEventsArgs</param>
        [AddToLog]
        private void btn_fft_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new window is built on each click, but the FFT instance is stored in a field
                // and replaced each time.
                MLChromelessWindow childWindow = new MLChromelessWindow();

                // statically assign values of dialog window

                // title of the dialog window
                childWindow.Title = "FFT";

                // resize mode of the dialog window
                childWindow.ResizeMode = ResizeMode.CanResize;

                // height of the dialog window
                childWindow.Height = 300;

                // width of the dialog window
                childWindow.Width = 500;

                // set bool if the window should be present in taskbar or not
                childWindow.ShowInTaskbar = true;

                childWindow.ShowMinimiseButton = true;
                childWindow.ShowMaximiseButton = true;

                // define the owner of the dialog window
                childWindow.Owner = Parent as Window;

                // The FFT uses the device's current line rate and oversampling, not the values
                // stored in the loaded waveform.
                ConfigurationSettings configSettings = default(ConfigurationSettings);
                DeviceManager.GetManager().GetConfiguration(ref configSettings);

                // Built from the last captured arrays, which are null if SetData has never
                // succeeded.
                fft = new FFT(xValues, yValue, configSettings.DAClineRate, MainController.OSRToDoubleObj.Convert(configSettings.oversampling), ChannelIndex);

                childWindow.Content = fft;

                // window startup location
                childWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // show dialog
                childWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
            // Reached even when building the FFT window throws.
            e.Handled = true;
        }

        /// <summary>
        /// Fuction to Save DSO, Window lets the captured data be saved to a file.
        /// </summary>
        /// <param name="sender">Object Calling.</param>
        /// <param name="e">MouseButtonEventArgs</param>
        [AddToLog]
        private void Save_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The dialog opens only when setData returns 1. Any other result returns before
                // e.Handled is set.
                if (saveDSOFile.setData(xValues, yValue) == 1)
                {
                    MLChromelessWindow childWindow = new MLChromelessWindow();

                    // statically assign values of dialog window

                    // title of the dialog window
                    childWindow.Title = "Save DSO File";

                    // resize mode of the dialog window
                    childWindow.ResizeMode = ResizeMode.NoResize;

                    // set bool if the window should be present in taskbar or not
                    childWindow.ShowInTaskbar = true;

                    childWindow.ShowMinimiseButton = false;
                    childWindow.ShowMaximiseButton = false;

                    // define the owner of the dialog window
                    childWindow.Owner = Parent as Window;

                    // height of the dialog window
                    childWindow.Height = 180;

                    // width of the dialog window
                    childWindow.Width = 350;

                    // The same SaveDSOFile instance is reused as content every time the dialog
                    // opens.
                    childWindow.Content = saveDSOFile;

                    // window startup location
                    childWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    // show dialog
                    childWindow.ShowDialog();
                }
                else
                {
                    // Skips e.Handled = true below, so the mouse event keeps routing.
                    return;
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// Helper function to pass graph_getMarkerValue
        /// </summary>
        /// <param name="x">X location on graph marker</param>
        /// <param name="y">Y location on graph marker</param>
        [AddToLog]
        private void graph_getMarkerValue(double x, double y)
        {
            // Adds the channel index so listeners can tell which channel's marker moved.
            getMarkers?.Invoke(x, y, ChannelIndex);
        }
    }
}
