/*
 * Runs the arbitrary waveform generator screen: a docking layout of channel views, a list of
 * generated waveforms, a properties panel and a channel control, with toolbar buttons that open
 * modal dialogs. The constructor gives these named controls to the object
 * MainController.GetManager() returns, and the other methods reach them through it. A saved .wfm
 * file is read as XML into a Serializable, copied field by field into the matching waveform class,
 * and passed to AddWaveform, which generates it and adds it to the list or, if the user agrees,
 * replaces one of the same name. A text file of 16-bit samples becomes a Custom waveform named in
 * a small dialog, and channel dock, focus and mode events are sent to the channel control or the
 * DeviceManager. Most handlers catch every exception and pass it to App.LogError instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using MethodDecorator.Fody.Interfaces;
using ML_AWG_Manager;
using ML;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using MessageBox = System.Windows.Forms.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace Vision
{
    public partial class AWG : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The object returned by MainController.GetManager(). The constructor stores the docking
        /// manager, waveform list, properties panel and channel views on it, so dialogs and other
        /// classes can reach this screen's controls through it.
        /// </summary>
        private MainController MainController;
        /// <summary>
        /// Set as the docking manager's DataContext in the constructor, so bindings inside the
        /// docking layout resolve against it.
        /// </summary>
        ViewModel viewModel = new ViewModel();
        /// <summary>
        /// One AddWaveform editor is created with this control and reused as the content of every
        /// add-waveform dialog, so whatever it holds stays in place from one opening to the next.
        /// </summary>
        AddWaveform waveFormGenerator = new AddWaveform();
        About about = new About();
        /// <summary>
        /// Holds the naming control of the most recent custom import. Each call to Addname replaces
        /// it.
        /// </summary>
        CustomGenerator customGenerator;
        /// <summary>
        /// Is null when the docking manager's DocContainer is not a DocumentContainer, because the
        /// constructor assigns it with an "as" cast.
        /// </summary>
        DocumentContainer DC;
        int? nbSamples=0;
        private double[] xPattern;
        private double[][] yValue;

        public AWG()
        {
            // Must come first: the named XAML elements used below (dockingManager, channel_view_1,
            // uc_ch_control and the rest) are only set once InitializeComponent has run.
            InitializeComponent();
            MainController = MainController.GetManager();
            DC = dockingManager.DocContainer as DocumentContainer;
            WaveformSettings waveformSettings = new WaveformSettings();
            // From here on, code that holds the manager object can reach this screen's docking
            // layout and panels through it. Those properties point at this instance's controls.
            MainController.DockingManagerObj = dockingManager;
            MainController.AddWaveform = waveFormGenerator;
            MainController.GeneratedWaveform = generatedWaveformsPanel;
            MainController.WaveFormProperties = wf_properties;
            MainController.ChannelControl = uc_ch_control;
            // Only the first channel view is stored in the constructor. Later code reaches channel
            // views by 1-based channel number minus one.
            MainController.ChannelView[0] = channel_view_1;
            // Puts channel 1 in Gen mode when the control is built.
            channel_view_1.ChangeMode(ChannelControlModel.chmode.Gen);
            MainController.waveformSettings = waveformSettings;
            dockingManager.DataContext = viewModel;
        }

        [AddToLog]
        void DockStateChanged(FrameworkElement sender, DockStateEventArgs e)
        {
            try
            {
                // Only elements whose Name contains "channel" are handled. Docking changes on any
                // other panel are ignored.
                if (sender.Name.Contains("channel"))
                {
                    // The channel number is the last character of the element name, so "channel3"
                    // gives 3. A name that ends in a non-digit throws FormatException, and the
                    // catch below logs it.
                    int channel = Convert.ToInt32(sender.Name.Substring(sender.Name.Length - 1));
                    UpdateChannelView(channel, DockingManager.GetState(sender));
                }
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        [AddToLog]
        void UpdateChannelView(int channel, DockState state)
        {
            try
            {
                if (state == DockState.Dock || state == DockState.Document) return;
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        [AddToLog]
        private void btn_addwaveform_OnActionTriggered(object sender, RoutedEventArgs e)
        {
            try
            {
                MLChromelessWindow addWaveformWindow = new MLChromelessWindow();
                // The clicked button's Label names the waveform form to show. A sender that is not
                // a ButtonAdv gives null here and a NullReferenceException on the next line, which
                // the catch logs.
                string WFForm = (sender as ButtonAdv).Label;
                // Called before the dialog opens so the shared editor already shows the requested
                // form when the window appears.
                MainController.AddWaveform.ShowWaveformString(WFForm);
                addWaveformWindow.Title = "WaveForm";
                addWaveformWindow.ResizeMode = ResizeMode.NoResize;
                addWaveformWindow.Height = 750;
                addWaveformWindow.Width = 1040;
                addWaveformWindow.ShowInTaskbar = true;
                addWaveformWindow.ShowMinimiseButton = false;
                addWaveformWindow.ShowMaximiseButton = false;
                // Owner is null when this control's Parent is not a Window, and the dialog then
                // has no owner.
                addWaveformWindow.Owner = this.Parent as Window;
                // The dialog displays the editor instance created with this control, not a new
                // one.
                addWaveformWindow.Content = waveFormGenerator;
                addWaveformWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // The handler is attached to this new window only, so handlers do not build up
                // across openings. Selection changes once the content has rendered.
                addWaveformWindow.ContentRendered += (se, ev) => MainController.AddWaveform.ChangeSelection();
                
                // ShowDialog blocks until the dialog closes, so this handler returns only after
                // the user is done.
                addWaveformWindow.ShowDialog();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        [AddToLog]
        private void ViewTab_OnChannel1StateChanged(object sender, int channel, DockState state, RoutedEventArgs e)
        {
            try
            {
                // Whatever the channel argument, the new dock state is applied to the channel1
                // element.
                DockingManager.SetState(channel1, state);
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
            // Set outside the try, so the routed event counts as handled even when SetState
            // throws.
            e.Handled = true;
        }

        [AddToLog]
        private async void channel_OnChannelStateChanged(int channelindex)
        {
            try
            {
                // channelindex is 1-based: channel 1 reads ChannelView[0]. The status read from
                // that view is sent to the device manager for that channel.
                await DeviceManager.GetManager().ChangeChannelsState(channelindex,
                    MainController.ChannelView[channelindex - 1].GetChannelStatus());
                // Waits until the device manager reports the configuration is done. Being async
                // void, this method relies on its own catch, since callers cannot observe its
                // exceptions.
                await DeviceManager.GetManager().WaitForConfiguration();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        #region Device

        [AddToLog]
        private void btn_adddevice_OnActionTriggered(object sender, EventArgs e)
        {
            try
            {
                // A new AddDevice window is created on each click and shown modally, owned by the
                // parent Window when there is one.
                AddDevice addDevice = new AddDevice();
                addDevice.Owner = Parent as Window;
                addDevice.ShowDialog();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        #endregion

        #region Waveform

        [AddToLog]
        private void btn_Loadwaveform_OnActionTriggered(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts as a fresh Serializable and is replaced by the deserialized object once a
                // file is read. Cancelling the dialog returns before it is used.
                Serializable data = new Serializable();
                OpenFileDialog opf = new OpenFileDialog
                {
                    InitialDirectory = "C:\\",
                    RestoreDirectory = true,
                    Multiselect = false,
                    Title = "Browse WFM File",
                    DefaultExt = "wfm",
                    Filter = "wfm files (*.wfm)|*.wfm",
                    FilterIndex = 2,
                    CheckFileExists = true,
                    CheckPathExists = true,
                };
                // Any result other than OK, such as Cancel, goes to the else branch and returns
                // without reading anything.
                if (opf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // The serializer is built for the runtime type of data, so the file's root
                        // element must match the Serializable type.
                        XmlSerializer serializer = new XmlSerializer(data.GetType());

                        // The using block disposes the reader even if Deserialize throws.
                        // Malformed XML raises an exception that is not an IOException, so it
                        // skips the catch below and reaches the outer catch, where it is only
                        // logged with no message box.
                        using (StreamReader sr = new StreamReader(opf.FileName))
                        {
                            lock (serializer)
                            {
                                data = (Serializable)serializer.Deserialize(sr);
                            }
                            sr.Close();
                        }
                    }
                    catch (IOException ex)
                    {
                        // Only I/O failures show a message box here. The method then returns, so
                        // nothing is added.
                        string msg = "It wasn't possible to write the data to the disk. " + ex.Message;
                        MLMsgBox.Show("Error", msg, MessageBoxType.Error);
                        App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                        return;
                    }
                }
                else
                {
                    // A cancelled dialog ends the method with no message.
                    return;
                }

                // Type must match one of these exact strings, case included; any other value adds
                // nothing, and the success message below is then not shown.
                if (data.Type == "Chirp Function")
                {
                    // Each branch below follows the same pattern: create the matching waveform
                    // class, copy Type, name, phase, amplitude, frequency, sampling rates, DAC
                    // line rate, mode and OSR, add that shape's own parameters, then call
                    // AddWaveform. A new field in the file format has to be copied in the branch
                    // of every type that uses it.
                    ChirpFunction waveform = new ChirpFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    // Chirp adds its chirp type and start and end frequencies to the common
                    // fields.
                    waveform.chirptype = data.chirptype;
                    waveform.fStart = data.fStart;
                    waveform.fEnd = data.fEnd;
                    waveform.OSR = data.OSR;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    // AddWaveform generates the samples and puts the waveform in the generated
                    // list, asking first if the name is already there.
                    AddWaveform(waveform);
                }

                else if (data.Type == "Damped Oscillation")
                {
                    DampedRepetition waveform = new DampedRepetition();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.OSR = data.OSR;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    // Damped oscillation also needs the zero-crossing count and damping factor
                    // from the file.
                    waveform.zeroCrossing = data.zeroCrossing;
                    waveform.dampFactor = data.dampFactor;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Distorted Sine")
                {
                    DistortedRepetition waveform = new DistortedRepetition();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.OSR = data.OSR;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.distortionFactorPercentage = data.distortionFactorPercentage;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Exponential Fall")
                {
                    ExponentialFall waveform = new ExponentialFall();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.timeConstant = data.timeConstant;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Exponential Rise")
                {
                    ExponentialRise waveform = new ExponentialRise();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.timeConstant = data.timeConstant;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Gaussian")
                {
                    GaussianDistribution waveform = new GaussianDistribution();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    // Gaussian and Lorentz both take fullWidthPercentage from the same field of
                    // the file.
                    waveform.fullWidthPercentage = data.fullWidthPercentage;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Half Sine")
                {
                    HalfSinePositive waveform = new HalfSinePositive();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Haversine")
                {
                    HaversinesFunction waveform = new HaversinesFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Logarithmic")
                {
                    LogarithmicFunction waveform = new LogarithmicFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Lorentz")
                {
                    LorentzRepetition waveform = new LorentzRepetition();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.fullWidthPercentage = data.fullWidthPercentage;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "PRBS")
                {
                    PRBS waveform = new PRBS();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.isGrayCoded = data.isGrayCoded;
                    // patternType and mode are cast to PRBS's own enum types. A stored number
                    // outside the enum's defined values still casts without error.
                    waveform.PatternType = (PRBS.PATTERNTYPE)data.patternType;
                    waveform.Mode = (PRBS.SIGMODULATION)data.mode;
                    waveform.additionalInputs = data.additionalInputs;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    // linerate is filled from FrequencyIn, the same value as the line above it,
                    // not from a separate field of the file.
                    waveform.linerate = data.FrequencyIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "MultiTone")
                {
                    MultiTone waveform = new MultiTone();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.spacing = data.spacing;
                    waveform.numberOfTones = data.numberOfTones;
                    // The file's phaseDist field is copied into the PhaseDist property.
                    waveform.PhaseDist = data.phaseDist;
                    waveform.fStart = data.fStart;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Serial Data")
                {
                    SerialData waveform = new SerialData();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.binaryData = data.binaryData;
                    // size is taken from the length of binaryData, so a file with no binary data
                    // gives null here. The resulting NullReferenceException is logged by the outer
                    // catch, and no waveform is added.
                    waveform.size = data.binaryData.Length;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Sinc")
                {
                    SincRepetition waveform = new SincRepetition();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.zeroCrossing = data.zeroCrossing;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Sine")
                {
                    Sine waveform = new Sine();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Square")
                {
                    SquareFunction waveform = new SquareFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.dutyCyclePercentage = data.dutyCyclePercentage;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Stairs")
                {
                    StairsFunction waveform = new StairsFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.stepCount = data.stepCount;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Surge Pulse")
                {
                    SurgePulse waveform = new SurgePulse();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.riseFactor = data.riseFactor;
                    waveform.fallFactor = data.fallFactor;
                    waveform.surgeFactorPercentage = data.surgeFactorPercentage;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Trapezoid")
                {
                    TrapezoidalFunction waveform = new TrapezoidalFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    // Trapezoid timing is four percentages: delay, hold, rise and fall. They are
                    // copied as stored and not checked against each other.
                    waveform.delayTimePercentage = data.delayTimePercentage;
                    waveform.holdTimePercentage = data.holdTimePercentage;
                    waveform.riseTimePercentage = data.riseTimePercentage;
                    waveform.fallTimePercentage = data.fallTimePercentage;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }

                else if (data.Type == "Triangle")
                {
                    TriangleFunction waveform = new TriangleFunction();
                    waveform.Type = data.Type;
                    waveform.WaveFormName = data.WaveFormName;
                    waveform.Phase = data.Phase;
                    waveform.Amplitude = data.Amplitude;
                    waveform.FrequencyIn = data.FrequencyIn;
                    waveform.samplingfreqin = data.samplingfreqin;
                    waveform.samplingfreqout = data.samplingfreqout;
                    waveform.DAClineRateIn = data.DAClineRateIn;
                    waveform.waveformMode = data.waveformMode;
                    waveform.OSR = data.OSR;
                    AddWaveform(waveform);
                }
                // This message shows only when the list holds a waveform of the file's name, so a
                // Type that matched no branch or a failed generate does not report success.
                if (MainController.GetManager().GeneratedWaveform.Contains(data.WaveFormName))
                    MLMsgBox.Show("Success", "File was read successfully.", MessageBoxType.Information);
            }
            catch (Exception exception)
            {
                // Any other failure in this handler, such as a bad cast or a null field, is only
                // logged here. The user then sees no success message.
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        [AddToLog]
        public void AddWaveform(Waveform waveform)
        {
            try
            {
                // Generate takes the waveform by ref, so the reference may be replaced. The name
                // check and the list use whatever reference comes back.
                AWGMGR_STATUS status = Generator.Generate(ref waveform);
                if (status != AWGMGR_STATUS.AWGMGR_SUCCESS)
                {
                    // A failed generation returns without showing anything and leaves the list as
                    // it was.
                    return;
                }
                // A name already in the generated list leads to a Yes/No prompt instead of a
                // second entry.
                if (MainController.GetManager().GeneratedWaveform.Contains(waveform.WaveFormName))
                {
                    string msg = "Waveform name already exists. Do you want to replace it?";
                    if (MLMsgBox.Show("Close Window", msg, MessageBoxType.YesNo) == MessageBoxResult.Yes)
                    {
                        // Yes swaps the existing entry for a clone of the new waveform. No leaves
                        // the list unchanged.
                        MainController.GetManager().GeneratedWaveform.ReplaceNode(waveform.Clone());
                    }

                    // Returns in both cases so a duplicate name is never added again below.
                    return;
                }

                // A new name is added as a clone of the generated waveform.
                MainController.GetManager().GeneratedWaveform.AddWaveform(waveform.Clone());
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        
        [AddToLog]
        private void btn_importwaveform_OnActionTriggered(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts empty. Savedata fills its samples and length before Addname shows it for
                // naming.
                Custom data = new Custom();
                OpenFileDialog opf = new OpenFileDialog
                {
                    InitialDirectory = "C:\\",
                    RestoreDirectory = true,
                    Multiselect = false,
                    Title = "Browse text File",
                    DefaultExt = "txt",
                    Filter = "Text (*.txt)|*.txt", // file types, that will be allowed to upload
                    FilterIndex = 2,
                    CheckFileExists = true,
                    CheckPathExists = true,
                };
                if (opf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // Reads the whole file at once. An empty file gives an empty array, and
                        // lines[0] below then throws IndexOutOfRangeException, which the inner
                        // catch shows as an exception message.
                        string[] lines = File.ReadAllLines(opf.FileName);

                        // A first line of exactly "[SOURCE]" is rejected with the corrupted-file
                        // message. Any other first line is read as the first sample.
                        if ((lines[0] != "[SOURCE]"))
                        {
                            // Starts at index 0, so every line of the file, the first included,
                            // must be a sample value.
                            Savedata(ref data, lines, 0);
                            // Runs only after Savedata returns normally, so a file with a bad line
                            // never opens the naming dialog.
                            Addname(ref data);
                        }
                        else
                            MLMsgBox.Show("Your file is corrupted", MessageBoxType.Error);

                    }
                    catch (Exception exception)
                    {
                        // Both the bad-line error rethrown by Savedata and the empty-file index
                        // error are shown to the user here and logged.
                        MLMsgBox.Show("Exception: " + exception.Message, MessageBoxType.Error);
                        App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
                    }
                }

            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        [AddToLog]
        public void Savedata(ref Custom waveform, string[] data, int index)
        {
            try
            {
                // Samples are collected in a list because the count is only known after the loop,
                // then turned into an array.
                var samples = new List<short>();
                var line = "";
                // Each line must parse as a 16-bit integer, e.g. "-32768" to "32767". A blank,
                // decimal or out-of-range line throws; the catch below logs it and passes it on,
                // so the import shows the error and the naming dialog does not open.
                for (int i = index; i < data.Length; i++)
                {
                    line = data[i];
                    samples.Add(Convert.ToInt16(line));
                }
                // Example: data {"100", "-5", "32767"} with index 0 gives data [100, -5, 32767]
                // and dataLength 3. An index at or past the end gives an empty array and a length
                // of 0.
                waveform.data = samples.ToArray();
                waveform.dataLength = (uint)waveform.data.Length;

            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
                // Rethrows after logging so the caller's catch can tell the user and stop the
                // import.
                throw;
            }
        }
        [AddToLog]
        public void Addname(ref Custom waveform)
        {
            try
            {
                MLChromelessWindow addWaveformWindow = new MLChromelessWindow();
                addWaveformWindow.Title = "Custom Waveform";
                addWaveformWindow.ResizeMode = ResizeMode.NoResize;
                addWaveformWindow.ShowInTaskbar = true;
                addWaveformWindow.ShowMinimiseButton = false;
                addWaveformWindow.ShowMaximiseButton = false;
                addWaveformWindow.Owner = this.Parent as Window;
                addWaveformWindow.Height = 200;
                addWaveformWindow.Width = 350;
                // A new CustomGenerator is built around the imported waveform for each import and
                // kept in the customGenerator field.
                customGenerator = new CustomGenerator(waveform);
                addWaveformWindow.Content = customGenerator;
                addWaveformWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Modal: this call returns only once the naming dialog closes. Errors are logged,
                // not rethrown.
                addWaveformWindow.ShowDialog();
            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        #endregion
        [AddToLog]
        public void Addtotreeview(Waveform wave)
        {
            try
            {
                // Same steps as AddWaveform: generate by ref, stop on a status other than success,
                // ask before replacing a name that already exists, and otherwise add a clone.
                AWGMGR_STATUS status = Generator.Generate(ref wave);
                if (status != AWGMGR_STATUS.AWGMGR_SUCCESS)
                { return; }
                if (MainController.GetManager().GeneratedWaveform.Contains(wave.WaveFormName))
                {
                    string msg = "Waveform name already exists. Do you want to replace it?";
                    MessageBoxResult result = MLMsgBox.Show("Close Window", msg, MessageBoxType.YesNo);
                    // Only a Yes answer goes on past this point. Any other answer returns and
                    // leaves the list unchanged.
                    if (result == MessageBoxResult.Yes)
                    { }
                    else
                    {
                        return;
                    }
                    if (result == MessageBoxResult.Yes)
                    {
                        // Reached only after a Yes, so the existing entry with this name is
                        // replaced by a clone of the new waveform.
                        MainController.GetManager().GeneratedWaveform.ReplaceNode(wave.Clone());
                    }
                    return;
                }
                // Reached only when no waveform with this name is in the list yet.
                MainController.GetManager().GeneratedWaveform.AddWaveform(wave.Clone());

            }
            catch (Exception exception)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        private void AddWaveformWindow_ContentRendered(object se, EventArgs ev)
        {
            // Does the same as the ContentRendered lambda in btn_addwaveform_OnActionTriggered:
            // refreshes the editor's selection once the window has rendered.
            MainController.AddWaveform.ChangeSelection();
        }

        [AddToLog]
        private void dockingManager_ActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change to no active window, or to an element that is not a ContentControl, gives
            // an empty name and falls through without action.
            string name = (e.NewValue as ContentControl)?.Name ?? "";
            // Exact matches only, so element names such as "channel10" or "Channel1" do nothing.
            if (name.Equals("channel1") || name.Equals("channel2") || name.Equals("channel3") || name.Equals("channel4"))
            {
                // Subtracting 48, the character code of '0', turns the last digit into a number:
                // '3' (51) gives 3, which selects ChannelView[2].
                int i=name.Last()-48;
                // The channel control is given the focused channel view's control to display its
                // properties.
                MainController.ChannelControl.ShowProperty(MainController.ChannelView[i - 1].GetChannelControl());
                return;
            }
        }

        [AddToLog]
        private void channel_view_OnModeChanged(int channelindex, string mode)
        {
            // Only channel 1 has its header updated. A mode change on any other channel index does
            // nothing here.
            if (channelindex == 1)
            {
                // The header joins the index and mode with a hyphen: index 1 with mode "A" gives
                // "Channel 1-A".
                DockingManager.SetHeader(channel1, "Channel " + channelindex + "-" + mode);
            }
        }
        
    }
}
