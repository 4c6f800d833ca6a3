/*
 * Builds and plots one of three signal kinds: a standard shape from cb_waveform (tab 0), a PRBS
 * pattern (tab 1) or a multitone (tab 2). Each tab's generate handler copies line rate, OSR and
 * mode from the shared WaveformSettingsViewModel into the wave, runs Generator.Generate, and keeps
 * the result in a local field plus localFFT, setting one generated flag shared by all tabs.
 * Setting changes re-run the selected tab's handler. ShowWaveform loads a stored wave into the
 * inputs, and the save buttons add or replace it by name in GeneratedWaveform and close the host
 * window.
 */
namespace Vision
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ML_AWG_Manager;
    using ML;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for AddWaveform.xaml
    /// </summary>
    public partial class AddWaveform : UserControl
    {
        /// <summary>
        /// The 18 shape names listed in cb_waveform. The same literal strings are matched in
        /// ClearGraph, ShowWaveform, cb_osr_SelectionChanged, UC_lineratein_OnValueChanged and
        /// cb_waveform_SelectionChanged, so adding or renaming a shape means editing every one of
        /// those switches.
        /// </summary>
        List<string> WaveformTypes { get; set; }

        /// <summary>
        /// Labels for cb_osr. cb_osr_SelectionChanged matches these exact strings to pick the enum,
        /// and SetSettings relies on index 0 being the low setting and index 1 the high one.
        /// </summary>
        List<string> OSR { get; set; }

        /// <summary>
        /// Labels for cb_wvfrmmode. SetSettings relies on index 0 being fixed frequency and index 1
        /// being fixed sample rate.
        /// </summary>
        List<string> WFM { get; set; }

        /// <summary>
        /// Wave last generated on tab 0. It is the object handed to Waveform_OnWaveformChanged
        /// itself, not a clone. It is saved by btn_Save_Waveform_OnClick and cloned for the FFT
        /// view.
        /// </summary>
        Waveform localWaveform = null;
        /// <summary>
        /// Wave last generated on tab 1. prbs_OnPatternChanged stores a clone here, and the pattern
        /// save button and the FFT button read it.
        /// </summary>
        Waveform localPRBS = null;
        /// <summary>
        /// Wave last generated on tab 2. MTG_OnMTGChanged stores a clone here, and the multitone
        /// save button and the FFT button read it.
        /// </summary>
        Waveform localMTG = null;
        /// <summary>
        /// Snapshot for the FFT view. Every successful generation overwrites it, and
        /// btn_showfft_OnClick replaces it again from the current tab's stored wave.
        /// </summary>
        Waveform localFFT = null;

        /// <summary>
        /// The FFT view most recently opened by btn_showfft_OnClick.
        /// </summary>
        FFT fft = null;

        /// <summary>
        /// Set once in the constructor from the view model's DAClineRateIn.
        /// </summary>
        double Linerate;
        /// <summary>
        /// True only if the most recent Generate call, on any tab, returned AWGMGR_OK. All three
        /// save buttons refuse to save while it is false.
        /// </summary>
        bool generated = false;
        /// <summary>
        /// Set by ShowWaveform. While true, SetSettings copies a loaded wave's settings into the
        /// controls, and the save buttons replace an entry of the same name without asking.
        /// </summary>
        bool IsEditing;
        /// <summary>
        /// Lets ChangeSelection set the view model's selection to "Chirp Function" on its first
        /// call only.
        /// </summary>
        bool isFirstEntry = true;
        /// <summary>
        /// Frequency unit read from the shown shape's UC_Fin in ShowWaveform. The tab, line-rate
        /// and mode handlers reuse it so that tb_frequencyout keeps the same unit when they
        /// regenerate.
        /// </summary>
        FrequencyUnit unit;
        /// <summary>
        /// OSR chosen in cb_osr, starting at OSR_0_. It is pushed to the shown input control
        /// through SetOSR, and the save buttons use it to recompute samplingfreqin.
        /// </summary>
        AWGMGR_OSR osr;

        /// initialize the class
        [MLMethodTracer.AddToLog]
        public AddWaveform()
        {
            // Must run first because it creates graph, graph2, graph3, grd_input and the input
            // controls used below.
            InitializeComponent();
            graph.ClearGraphList();
            // Each graph gets one named graph ("WaveForm", "Pattern", "MultiTone"). ClearCurve and
            // AddAnnotation later address it by that exact name.
            graph.AddGraph("WaveForm", "Time (ns)", "Amplitude");
            graph.ChangeOverviewVisibility("WaveForm", false);
            graph.EnableZoomXY();
            // Empties grd_input so no shape input is shown until cb_waveform_SelectionChanged
            // inserts one.
            grd_input.Children.Clear();

            graph2.ClearGraphList();
            graph2.AddGraph("Pattern", "Time (ns)", "Amplitude");
            graph2.ChangeOverviewVisibility("Pattern", false);
            graph2.EnableZoomXY();
            grd_input.Children.Clear();

            graph3.ClearGraphList();
            graph3.AddGraph("MultiTone", "Time (ns)", "Amplitude");
            graph3.ChangeOverviewVisibility("MultiTone", false);
            graph3.EnableZoomXY();
            grd_input.Children.Clear();

            // Multitone defaults: phase distribution entry 1 and four tones.
            MTG.cb_phasedist.SelectedIndex = 1;

            // PRBS input starts in its first mode.
            input.cb_mode.SelectedIndex = 0;

            MTG.ntb_NOT.Value = 4;

            Linerate = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
            // Starts at the low OSR, matching cb_osr index 0.
            osr = AWGMGR_OSR.AWGMGR_OSR_0_;
            WaveformTypes = new List<string>()
            {
                "Chirp Function",
                "Damped Oscillation",
                "Distorted Sine",
                "Exponential Fall",
                "Exponential Rise",
                "Gaussian",
                "Half Sine",
                "Haversine",
                "Logarithmic",
                "Lorentz",
                "Serial Data",
                "Sinc",
                "Sine",
                "Square",
                "Stairs",
                "Surge Pulse",
                "Trapezoid",
                "Triangle"
            };

            // Labels only; cb_osr_SelectionChanged maps them to AWGMGR_OSR values.
            OSR = new List<string>()
            {
                "LOW (1)",
                "HIGH (1.5)"
            };

            WFM = new List<string>()
            {
                "FIXED FREQUENCY",
                "FIXED SAMPLE RATE"
            };

            // Item order follows the list, so a shape's combo index is its position in
            // WaveformTypes.
            cb_waveform.ItemsSource = WaveformTypes;
            cb_wvfrmmode.ItemsSource = WFM;
            cb_osr.ItemsSource = OSR;

            // Binds the control to the same view model whose DAClineRateIn, GetOSR and GetWFM the
            // generate handlers copy into each wave.
            DataContext = MainController.GetManager().WaveformSettingsViewModel;
        }

        /// Change selected waveform to chirp function(first)
        [MLMethodTracer.AddToLog]
        public void ChangeSelection()
        {
            // The tab index is saved here and restored at the end, so setting the view model's
            // Selected leaves the current tab selected.
            var index = signalTab.SelectedIndex;

            // Only the first call sets the selection. Later calls just rewrite the tab index with
            // its own value.
            if (isFirstEntry)
            {
                isFirstEntry = false;
                MainController.GetManager().WaveformSettingsViewModel.Selected = "Chirp Function";
            }

            signalTab.SelectedIndex = index;
        }

        /// <summary>
        /// Closes the window that hosts this control
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void Close()
        {
            // If the hosting window is not an MLChromelessWindow, the as cast yields null and the
            // resulting exception is logged instead of closing anything.
            try { (Window.GetWindow(this.Parent) as MLChromelessWindow).Close(); } catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Sets DA Line Rate Input, OSR setting and WFM settings of the waveform generator
        /// </summary>
        [MLMethodTracer.AddToLog]
        public void SetSettings(double rate, AWGMGR_OSR osr, AWGMGR_WVFRMMODE mode)
        {
            // Acts only while a wave is being edited, so ShowWaveform sets IsEditing before
            // calling this. The calls from its per-shape cases return here when not editing.
            if (!IsEditing)
                return;

            ntb_lineratein.Value = rate;

            // Any OSR other than OSR_0_ selects index 1, the high setting.
            if (osr == AWGMGR_OSR.AWGMGR_OSR_0_)
                cb_osr.SelectedIndex = 0;
            else
                cb_osr.SelectedIndex = 1;

            // Any mode other than fixed frequency selects index 1, fixed sample rate.
            if (mode == AWGMGR_WVFRMMODE.AWGMGR_WVFRMMODE_FIXED_FREQUENCY)
                cb_wvfrmmode.SelectedIndex = 0;
            else
                cb_wvfrmmode.SelectedIndex = 1;
        }

        /// <summary>
        /// cancel button onclick event handler
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void btn_cancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Close logs its own failures; this outer catch only covers the call itself.
            try { Close(); } catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
            e.Handled = true;
        }

        /// <summary>
        /// This method is triggered when the waveform changes and generates the waveform according to the settings
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void Waveform_OnWaveformChanged(Waveform wave, FrequencyUnit Unit)
        {
            try
            {
                // Returns without generating or touching the graph while the manager has no
                // waveformSettings.
                if (MainController.GetManager().waveformSettings == null)
                    return;

                // Settings are copied from the view model before Generate, so the generator always
                // sees the values currently chosen in the UI, not those stored in the wave.
                wave.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                wave.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                wave.waveformMode = MainController.GetManager().WaveformSettingsViewModel.GetWFM;
                // Input sampling frequency is line rate times the OSR factor from the manager's
                // converter. For example, if the converter gives 1.5 for the high OSR, a line rate
                // of 10 yields 15.
                wave.samplingfreqin = wave.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);

                // Generate takes the wave by ref and may change it. The output line rate it sets
                // is read on the next line to derive samplingfreqout.
                AWGMGR_STATUS status = Generator.Generate(ref wave);

                wave.samplingfreqout = wave.DAClineRateOut * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);

                // On failure the flag is cleared and the graph emptied, so a stale plot cannot be
                // saved from this tab.
                if (status != AWGMGR_STATUS.AWGMGR_OK)
                {
                    generated = false;
                    ClearGraph();
                    return;
                }

                // The result goes into the field for its kind: PRBS keeps the same object,
                // MultiTone a clone, and every other type the same object in localWaveform.
                // localFFT always gets a clone.
                if (wave.Type == "PRBS")
                {
                    generated = true;
                    localPRBS = wave;
                    localFFT = wave.Clone();
                }
                else if (wave.Type == "MultiTone")
                {
                    generated = true;
                    localMTG = wave.Clone();
                    localFFT = wave.Clone();
                }
                else
                {
                    generated = true;
                    localWaveform = wave;
                    localFFT = wave.Clone();
                }

                // Samples are converted to doubles for the plot. Sample i is placed at i /
                // samplingfreqin on the time axis; with samplingfreqin 15, sample 30 lands at 2.
                var s = wave.data.Select(i => (double)i).ToArray();
                var x = new double[s.Length];
                for (int i = 0; i < x.Length; ++i)
                    x[i] = i / wave.samplingfreqin;

                // ClearGraph removes the curves of every shape name first, so only the new curve,
                // keyed by wave.Type, remains on the graph.
                ClearGraph();
                graph.AddAnnotation("WaveForm", wave.Type, ML.GraphManager.AnnotationType.XY, Colors.LightSkyBlue, false, x, s, 0);
                graph.ShowAnnotation("WaveForm", wave.Type, true, false);
                graph.ApplyAutoScale();

                tb_datalenght.Text = wave.dataLength.ToString();
                tb_datalenght.Value = wave.dataLength;

                // frequencyOut is kept in GHz (the GHz branch shows it unscaled). Each branch
                // scales it to the chosen unit and rounds so the resolution stays 1 Hz: for
                // example, 0.0012345678 GHz shown in MHz is 1.2345678, rounded to 6 decimals,
                // giving 1.234568.
                if (Unit == FrequencyUnit.Hz)
                {
                    tb_frequencyout.Text = Math.Round(wave.frequencyOut * 1000000000, 0).ToString();
                    tb_frequencyout.Value = Math.Round(wave.frequencyOut * 1000000000, 0);
                    lbl_freqoutunit.Content = "Hz";
                }
                else if (Unit == FrequencyUnit.KHz)
                {
                    tb_frequencyout.Text = Math.Round(wave.frequencyOut * 1000000, 3).ToString();
                    tb_frequencyout.Value = Math.Round(wave.frequencyOut * 1000000, 3);
                    lbl_freqoutunit.Content = "KHz";
                }
                else if (Unit == FrequencyUnit.MHz)
                {
                    tb_frequencyout.Text = Math.Round(wave.frequencyOut * 1000, 6).ToString();
                    tb_frequencyout.Value = Math.Round(wave.frequencyOut * 1000, 6);
                    lbl_freqoutunit.Content = "MHz";
                }
                else
                {
                    tb_frequencyout.Text = Math.Round(wave.frequencyOut, 9).ToString();
                    tb_frequencyout.Value = Math.Round(wave.frequencyOut, 9);
                    lbl_freqoutunit.Content = "GHz";
                }

                // Sampling frequency is always shown rounded to 9 decimals, whatever unit is
                // chosen for the output frequency.
                tb_samplingfreq.Text = Math.Round(wave.samplingfreqout, 9).ToString();
                tb_samplingfreq.Value = Math.Round(wave.samplingfreqout, 9);
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Applies the changes made to the waveform
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void btn_Save_Waveform_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index -1 means no shape is selected in cb_waveform.
                if (cb_waveform.SelectedIndex == -1)
                {
                    MLMsgBox.Show("You have to choose a waveform before saving", MessageBoxType.Error);
                    return;
                }

                // This checks the flag shared by all tabs, so it reflects the most recent
                // generation on any tab.
                if (!generated)
                {
                    MLMsgBox.Show("you cannot save an ungenerated waveform", MessageBoxType.Error);
                    return;
                }

                // samplingfreqin is rebuilt from the generator's output line rate and the OSR
                // picked in cb_osr (this.osr), not from wave.OSR.
                localWaveform.samplingfreqin = localWaveform.DAClineRateOut * MainController.GetManager().OSRToDoubleObj.Convert(this.osr);
                // An empty name falls back to the shape's type string, which then serves as the
                // key in GeneratedWaveform.
                if (tb_waveformname.Text != "")
                    localWaveform.WaveFormName = tb_waveformname.Text;
                else
                    localWaveform.WaveFormName = localWaveform.Type;

                // Settings are copied from the view model again, so the saved wave matches the
                // controls at the moment of saving.
                localWaveform.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                localWaveform.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                localWaveform.waveformMode = MainController.GetManager().WaveformSettingsViewModel.GetWFM;

                localWaveform.samplingfreqin = localWaveform.DAClineRateOut * MainController.GetManager().OSRToDoubleObj.Convert(this.osr);

                // The name decides the action. An existing name while editing is replaced
                // silently. An existing name otherwise is replaced only after a Yes; No returns
                // and leaves the window open. A new name is added. A Clone is stored in every
                // case.
                if (MainController.GetManager().GeneratedWaveform.Contains(localWaveform.WaveFormName))
                {
                    if (IsEditing)
                    {
                        MainController.GetManager().GeneratedWaveform.ReplaceNode(localWaveform.Clone());
                    }
                    else
                    {
                        string question = "Waveform name already exists. Do you want to replace it?";
                        if (MLMsgBox.Show("Close Window", question, MessageBoxType.YesNo) == MessageBoxResult.Yes)
                            MainController.GetManager().GeneratedWaveform.ReplaceNode(localWaveform.Clone());
                        else
                            return;
                    }
                }
                else
                    MainController.GetManager().GeneratedWaveform.AddWaveform(localWaveform.Clone());

                // The name box is reset to the type before the host window closes.
                tb_waveformname.Text = localWaveform.Type;
                Close();
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
            e.Handled = true;
        }

        /// <summary>
        /// Clears the graph
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void ClearGraph()
        {
            try
            {
                // Curves are added under wave.Type, so clearing uses every shape name. A curve
                // whose name is not in this list stays on the graph.
                graph.ClearCurve("WaveForm", "Chirp Function");
                graph.ClearCurve("WaveForm", "Damped Oscillation");
                graph.ClearCurve("WaveForm", "Distorted Sine");
                graph.ClearCurve("WaveForm", "Exponential Fall");
                graph.ClearCurve("WaveForm", "Exponential Rise");
                graph.ClearCurve("WaveForm", "Gaussian");
                graph.ClearCurve("WaveForm", "Half Sine");
                graph.ClearCurve("WaveForm", "Haversine");
                graph.ClearCurve("WaveForm", "Logarithmic");
                graph.ClearCurve("WaveForm", "Lorentz");
                graph.ClearCurve("WaveForm", "Serial Data");
                graph.ClearCurve("WaveForm", "Sinc");
                graph.ClearCurve("WaveForm", "Sine");
                graph.ClearCurve("WaveForm", "Square");
                graph.ClearCurve("WaveForm", "Stairs");
                graph.ClearCurve("WaveForm", "Surge Pulse");
                graph.ClearCurve("WaveForm", "Trapezoid");
                graph.ClearCurve("WaveForm", "Triangle");
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Clears the graph
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void ClearPRBS()
        {
            // The PRBS curve is added under its Type, "PRBS", on the "Pattern" graph.
            try { graph2.ClearCurve("Pattern", "PRBS"); } catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Removes the multitone curve, added under its Type "MultiTone", from graph3.
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void ClearMT()
        {
            try { graph3.ClearCurve("MultiTone", "MultiTone"); } catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Selects the tab according to the widnowsentry selection
        /// </summary>
        [MLMethodTracer.AddToLog]
        public void ShowWaveform(Waveform waveform, bool isEditing = false)
        {
            try
            {
                // The flag is set before the null check, so even a null call resets the editing
                // state.
                IsEditing = isEditing;
                if (waveform == null)
                    return;

                // Copies the stored line rate, OSR and mode into the shared controls. This happens
                // only when editing, because SetSettings ignores calls otherwise.
                if (isEditing)
                    SetSettings(waveform.DAClineRateIn, waveform.OSR, waveform.waveformMode);

                // PRBS waves open tab 1. The name falls back to the type when it is empty or null.
                if (waveform.Type == "PRBS")
                {
                    signalTab.SelectedIndex = 1;
                    if (waveform.WaveFormName == "" || waveform.WaveFormName == null)
                        input.prbsname = waveform.Type;
                    else
                        input.prbsname = waveform.WaveFormName;

                    // The wave is cast to PRBS to reach its pattern fields and additional inputs.
                    PRBS tempWave = waveform as PRBS;

                    input.PRBS.PatternType = tempWave.PatternType;
                    input.PRBS.Mode = tempWave.Mode;

                    if (tempWave.WaveFormName != null)
                        input.tb_patternname.Text = tempWave.WaveFormName;

                    input.linerate = tempWave.linerate;

                    if (tempWave.isGrayCoded)
                        input.chb_graycoded.IsChecked = true;
                    else
                        input.chb_graycoded.IsChecked = false;

                    // The four cases put addSJ1 into the SJ checkbox and addSJ2 into the tone
                    // radio. For example, SJ1 only gives enabled and single tone, and SJ2 only
                    // gives disabled and dual tone.
                    if (tempWave.additionalInputs.addSJ1 && !tempWave.additionalInputs.addSJ2)
                    {
                        input.chb_Sjenabled.IsChecked = true;
                        input.rb_STone.IsChecked = true;
                    }
                    else if (tempWave.additionalInputs.addSJ1 && tempWave.additionalInputs.addSJ2)
                    {
                        input.chb_Sjenabled.IsChecked = true;
                        input.rb_DTone.IsChecked = true;
                    }
                    else if (!tempWave.additionalInputs.addSJ1 && tempWave.additionalInputs.addSJ2)
                    {
                        input.chb_Sjenabled.IsChecked = false;
                        input.rb_DTone.IsChecked = true;
                    }
                    else
                    {
                        input.chb_Sjenabled.IsChecked = false;
                        input.rb_STone.IsChecked = true;
                    }

                    if (tempWave.additionalInputs.addRN)
                        input.chb_RNenabled.IsChecked = true;
                    else
                        input.chb_RNenabled.IsChecked = false;

                    if (tempWave.additionalInputs.addRJ)
                        input.chb_Rjenabled.IsChecked = true;
                    else
                        input.chb_Rjenabled.IsChecked = false;

                    if (tempWave.additionalInputs.useTaps)
                        input.chb_Tapsenabled.IsChecked = true;
                    else
                        input.chb_Tapsenabled.IsChecked = false;

                    // taps must hold at least 15 entries; index 0 to 14 fill tap1 to tap15. The
                    // (long) casts below drop any fractional part of the noise and jitter values.
                    input.ntb_linerate.Value = tempWave.linerate;
                    input.ntb_filtreBw.Values = tempWave.additionalInputs.filterBandwidth;
                    input.ntb_tap1.Value = tempWave.additionalInputs.taps[0];
                    input.ntb_tap2.Value = tempWave.additionalInputs.taps[1];
                    input.ntb_tap3.Value = tempWave.additionalInputs.taps[2];
                    input.ntb_tap4.Value = tempWave.additionalInputs.taps[3];
                    input.ntb_tap5.Value = tempWave.additionalInputs.taps[4];
                    input.ntb_tap6.Value = tempWave.additionalInputs.taps[5];
                    input.ntb_tap7.Value = tempWave.additionalInputs.taps[6];
                    input.ntb_tap8.Value = tempWave.additionalInputs.taps[7];
                    input.ntb_tap9.Value = tempWave.additionalInputs.taps[8];
                    input.ntb_tap10.Value = tempWave.additionalInputs.taps[9];
                    input.ntb_tap11.Value = tempWave.additionalInputs.taps[10];
                    input.ntb_tap12.Value = tempWave.additionalInputs.taps[11];
                    input.ntb_tap13.Value = tempWave.additionalInputs.taps[12];
                    input.ntb_tap14.Value = tempWave.additionalInputs.taps[13];
                    input.ntb_tap15.Value = tempWave.additionalInputs.taps[14];
                    input.ntb_RN.Value = (long)tempWave.additionalInputs.RNStdDev;
                    input.ntb_sjpp.Value = (long)tempWave.additionalInputs.SJ1pp;
                    input.ntb_sjpp2.Value = (long)tempWave.additionalInputs.SJ2pp;
                    input.ntb_sjFrqMult.Value = tempWave.additionalInputs.SJ1FreqMult;
                    input.ntb_sjFrqMult2.Value = tempWave.additionalInputs.SJ2FreqMult;
                    // Regenerates from the loaded wave so the pattern graph and readouts match it.
                    prbs_OnPatternChanged(tempWave);
                }
                else if (waveform.Type == "MultiTone")
                {
                    // Multitone waves open tab 2, with the same name fallback as PRBS.
                    signalTab.SelectedIndex = 2;
                    if (waveform.WaveFormName == "" || waveform.WaveFormName == null)
                        MTG.MTGname = waveform.Type;
                    else
                        MTG.MTGname = waveform.WaveFormName;

                    MultiTone tempWave = waveform as MultiTone;

                    // The phase distribution is selected by value, so it only shows if PhaseDist
                    // equals one of the combo's items.
                    MTG.cb_phasedist.SelectedItem = tempWave.PhaseDist;

                    if (tempWave.WaveFormName != null)
                        MTG.tb_MTname.Text = tempWave.WaveFormName;

                    // Both Value and Text are set on the tone count and phase boxes.
                    MTG.ntb_NOT.Value = tempWave.numberOfTones;
                    MTG.ntb_NOT.Text = tempWave.numberOfTones.ToString();
                    MTG.ntb_phase.Value = (long)tempWave.initialPhase;
                    MTG.ntb_phase.Text = tempWave.initialPhase.ToString();
                    MTG.UC_Fstart.Values = tempWave.fStart;
                    MTG.UC_spacing.Values = tempWave.spacing;
                    // valid and loaded are both true, so MTG_OnMTGChanged enables the save button
                    // and hides the tooltip.
                    MTG_OnMTGChanged(tempWave, true, true);
                }
                else
                {
                    signalTab.SelectedIndex = 0;

                    // If this changes the selection, cb_waveform_SelectionChanged runs. It overwrites
                    // the name and calls ShowWaveform again with isEditing false, so the name and the
                    // editing flag are set after it.
                    cb_waveform.SelectedItem = waveform.Type;

                    if (waveform.WaveFormName == "" || waveform.WaveFormName == null)
                        tb_waveformname.Text = waveform.Type;
                    else
                        tb_waveformname.Text = waveform.WaveFormName;

                    IsEditing = isEditing;
                }

                // For the 18 standard shapes, each case casts the wave to its class, fills that
                // shape's input control, passes the stored settings to SetSettings, records the
                // control's unit and regenerates. PRBS and MultiTone fall through to default.
                switch (waveform.Type)
                {
                    case "Chirp Function":
                        // The type string and the class or control names differ for several shapes
                        // (for example "Damped Oscillation" uses DampedRepetition), so match them
                        // case by case.
                        var chirp = waveform as Vision.ChirpFunction;
                        chirpFunction.UC_Fin.Values = chirp.FrequencyIn;
                        chirpFunction.ntb_phase.Value = chirp.Phase;
                        chirpFunction.UC_Fend.Values = chirp.fEnd;
                        chirpFunction.UC_Fstart.Values = chirp.fStart;
                        SetSettings(chirp.DAClineRateIn, chirp.OSR, chirp.waveformMode);

                        if (chirp.chirptype == ML_AWG_Manager.Chirptype.Exponential)
                            chirpFunction.rb_exponential.IsChecked = true;
                        else
                            chirpFunction.rb_linear.IsChecked = true;

                        // The unit is read after the frequency values are assigned and kept in the
                        // field, so later regeneration from tab or setting changes formats output
                        // in this unit.
                        unit = chirpFunction.UC_Fin.Unit;
                        // The chirp case passes the cast variable, while the other cases pass
                        // waveform, which is the same object.
                        Waveform_OnWaveformChanged(chirp, unit);

                        break;

                    case "Damped Oscillation":
                        // Damping factor is truncated to long, and the zero-crossing count is
                        // assigned as is.
                        var doo = waveform as DampedRepetition;
                        dampedRepetition.UC_Fin.Values = doo.FrequencyIn;
                        dampedRepetition.ntb_phase.Value = (long)doo.Phase;
                        dampedRepetition.ntb_dampfactor.Value = (long)doo.dampFactor;
                        dampedRepetition.ntb_zerocrossing.Value = doo.zeroCrossing;
                        SetSettings(doo.DAClineRateIn, doo.OSR, doo.waveformMode);
                        unit = dampedRepetition.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Distorted Sine":
                        // Distortion is held as a percentage and truncated to long for the box.
                        var dis = waveform as DistortedRepetition;
                        distortedRepetition.UC_Fin.Values = dis.FrequencyIn;
                        distortedRepetition.ntb_phase.Value = (long)dis.Phase;
                        distortedRepetition.ntb_distortionfactor.Value = (long)dis.distortionFactorPercentage;
                        SetSettings(dis.DAClineRateIn, dis.OSR, dis.waveformMode);
                        unit = distortedRepetition.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Exponential Fall":
                        // Exponential fall and rise both fill a time-constant box, each on its own
                        // input control.
                        var ef = waveform as ExponentialFall;
                        exponentialFall.UC_Fin.Values = ef.FrequencyIn;
                        exponentialFall.ntb_phase.Value = (long)ef.Phase;
                        exponentialFall.ntb_timeconstant.Value = (long)ef.timeConstant;
                        SetSettings(ef.DAClineRateIn, ef.OSR, ef.waveformMode);
                        unit = exponentialFall.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Exponential Rise":
                        var er = waveform as ExponentialRise;
                        exponentialRise.UC_Fin.Values = er.FrequencyIn;
                        exponentialRise.ntb_phase.Value = (long)er.Phase;
                        exponentialRise.ntb_timeconstant.Value = (long)er.timeConstant;
                        SetSettings(er.DAClineRateIn, er.OSR, er.waveformMode);
                        unit = exponentialRise.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Gaussian":
                        // Gaussian and Lorentz both carry a full-width percentage, truncated to
                        // long.
                        var g = waveform as GaussianDistribution;
                        gaussianDistribution.UC_Fin.Values = g.FrequencyIn;
                        gaussianDistribution.ntb_phase.Value = (long)g.Phase;
                        gaussianDistribution.ntb_fullwidth.Value = (long)g.fullWidthPercentage;
                        SetSettings(g.DAClineRateIn, g.OSR, g.waveformMode);
                        unit = gaussianDistribution.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Half Sine":
                        var hs = waveform as HalfSinePositive;
                        halfSinePositive.UC_Fin.Values = hs.FrequencyIn;
                        halfSinePositive.ntb_phase.Value = (long)hs.Phase;
                        SetSettings(hs.DAClineRateIn, hs.OSR, hs.waveformMode);
                        unit = halfSinePositive.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Haversine":
                        var ha = waveform as HaversinesFunction;
                        haversines.UC_Fin.Values = ha.FrequencyIn;
                        haversines.ntb_phase.Value = (long)ha.Phase;
                        SetSettings(ha.DAClineRateIn, ha.OSR, ha.waveformMode);
                        unit = haversines.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Logarithmic":
                        var l = waveform as LogarithmicFunction;
                        logarithmic.UC_Fin.Values = l.FrequencyIn;
                        logarithmic.ntb_phase.Value = (long)l.Phase;
                        SetSettings(l.DAClineRateIn, l.OSR, l.waveformMode);
                        unit = logarithmic.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Lorentz":
                        var lo = waveform as LorentzRepetition;
                        lorentzRepetition.UC_Fin.Values = lo.FrequencyIn;
                        lorentzRepetition.ntb_fullwidth.Value = (long)lo.fullWidthPercentage;
                        lorentzRepetition.ntb_phase.Value = (long)lo.Phase;
                        SetSettings(lo.DAClineRateIn, lo.OSR, lo.waveformMode);
                        unit = lorentzRepetition.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Serial Data":
                        // Serial data also restores its binary text and size, which the other
                        // shapes lack.
                        var se = waveform as SerialData;
                        serialData.UC_Fin.Values = se.FrequencyIn;
                        serialData.ntb_phase.Value = (long)se.Phase;
                        serialData.tb_binarydata.Text = se.BinaryData;
                        serialData.ntb_size.Value = se.size;
                        SetSettings(se.DAClineRateIn, se.OSR, se.waveformMode);
                        unit = serialData.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Sinc":
                        // Sinc fills phase and zero crossings before frequency; the order differs
                        // from the other cases, but each value goes to its own control.
                        var si = waveform as SincRepetition;
                        sincRepetition.ntb_phase.Value = (long)si.Phase;
                        sincRepetition.ntb_zerocrossing.Value = si.zeroCrossing;
                        sincRepetition.UC_Fin.Values = si.FrequencyIn;
                        SetSettings(si.DAClineRateIn, si.OSR, si.waveformMode);
                        unit = sincRepetition.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Sine":
                        var sin = waveform as Sine;
                        sine.UC_Fin.Values = sin.FrequencyIn;
                        sine.ntb_phase.Value = (long)sin.Phase;
                        SetSettings(sin.DAClineRateIn, sin.OSR, sin.waveformMode);
                        unit = sine.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Square":
                        // Duty cycle is a percentage, truncated to long like the phase.
                        var squ = waveform as SquareFunction;
                        squareFunction.UC_Fin.Values = squ.FrequencyIn;
                        squareFunction.ntb_phase.Value = (long)squ.Phase;
                        squareFunction.ntb_dutycycle.Value = (long)squ.dutyCyclePercentage;
                        SetSettings(squ.DAClineRateIn, squ.OSR, squ.waveformMode);
                        unit = squareFunction.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Stairs":
                        // The step count is assigned without a cast.
                        var st = waveform as StairsFunction;
                        stairsFunction.UC_Fin.Values = st.FrequencyIn;
                        stairsFunction.ntb_phase.Value = (long)st.Phase;
                        stairsFunction.ntb_stepcount.Value = st.stepCount;
                        SetSettings(st.DAClineRateIn, st.OSR, st.waveformMode);
                        unit = stairsFunction.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Surge Pulse":
                        // Surge pulse fills fall, rise and surge factors before its frequency.
                        var sp = waveform as SurgePulse;
                        surgePulse.ntb_fallfactor.Value = (long)sp.fallFactor;
                        surgePulse.ntb_risefactor.Value = (long)sp.riseFactor;
                        surgePulse.ntb_surgefactor.Value = (long)sp.surgeFactorPercentage;
                        surgePulse.ntb_phase.Value = (long)sp.Phase;
                        surgePulse.UC_Fin.Values = sp.FrequencyIn;
                        SetSettings(sp.DAClineRateIn, sp.OSR, sp.waveformMode);
                        unit = surgePulse.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Trapezoid":
                        // The trapezoid's four timing percentages (delay, fall, hold, rise) are
                        // each truncated to long.
                        var tr = waveform as TrapezoidalFunction;
                        trapezoidal.UC_Fin.Values = tr.FrequencyIn;
                        trapezoidal.ntb_delaytime.Value = (long)tr.delayTimePercentage;
                        trapezoidal.ntb_falltime.Value = (long)tr.fallTimePercentage;
                        trapezoidal.ntb_holdtime.Value = (long)tr.holdTimePercentage;
                        trapezoidal.ntb_risetime.Value = (long)tr.riseTimePercentage;
                        trapezoidal.ntb_phase.Value = (long)tr.Phase;
                        SetSettings(tr.DAClineRateIn, tr.OSR, tr.waveformMode);
                        unit = trapezoidal.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    case "Triangle":
                        // The triangle case needs only frequency and phase, like Sine, Half Sine,
                        // Haversine and Logarithmic.
                        var tri = waveform as TriangleFunction;
                        triangle.UC_Fin.Values = tri.FrequencyIn;
                        triangle.ntb_phase.Value = (long)tri.Phase;
                        SetSettings(tri.DAClineRateIn, tri.OSR, tri.waveformMode);
                        unit = triangle.UC_Fin.Unit;
                        Waveform_OnWaveformChanged(waveform, unit);
                        break;

                    // PRBS, MultiTone and unknown types need nothing more here.
                    default:
                        break;
                }
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Selects the tab according to the widnowsentry selection
        /// </summary>
        [MLMethodTracer.AddToLog]
        public void ShowWaveformString(String waveform)
        {
            try
            {
                // Both "PRBS" and "Pattern" open tab 1, and "MultiTone" opens tab 2. Any other
                // string opens tab 0 and is tried as a shape name in cb_waveform.
                if (waveform == "PRBS" || waveform == "Pattern")
                    signalTab.SelectedIndex = 1;
                else if (waveform == "MultiTone")
                    signalTab.SelectedIndex = 2;
                else
                {
                    signalTab.SelectedIndex = 0;
                    cb_waveform.SelectedItem = waveform;

                    // "Waveform" re-shows the last tab-0 wave, which returns at once if none has
                    // been generated yet.
                    if (waveform == "Waveform")
                        ShowWaveform(localWaveform);
                }
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Handles the changed osr selection
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void cb_osr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps the combo label to the enum. An unmatched or null selection leaves osr
            // unchanged.
            switch (cb_osr.SelectedItem as string)
            {
                case "LOW (1)":
                    osr = AWGMGR_OSR.AWGMGR_OSR_0_;
                    break;

                case "HIGH (1.5)":
                    osr = AWGMGR_OSR.AWGMGR_OSR_1_5;
                    break;
            }

            // Only the input control of the selected shape receives the new OSR.
            switch (cb_waveform.SelectedItem as string)
            {
                case "Chirp Function":
                    chirpFunction.SetOSR(osr);
                    break;

                case "Damped Oscillation":
                    dampedRepetition.SetOSR(osr);
                    break;

                case "Distorted Sine":
                    distortedRepetition.SetOSR(osr);
                    break;

                case "Exponential Fall":
                    exponentialFall.SetOSR(osr);
                    break;

                case "Exponential Rise":
                    exponentialRise.SetOSR(osr);
                    break;

                case "Gaussian":
                    gaussianDistribution.SetOSR(osr);
                    break;

                case "Half Sine":
                    halfSinePositive.SetOSR(osr);
                    break;

                case "Haversine":
                    haversines.SetOSR(osr);
                    break;

                case "Logarithmic":
                    logarithmic.SetOSR(osr);
                    break;

                case "Lorentz":
                    lorentzRepetition.SetOSR(osr);
                    break;

                case "Serial Data":
                    serialData.SetOSR(osr);
                    break;

                case "Sinc":
                    sincRepetition.SetOSR(osr);
                    break;

                case "Sine":
                    sine.SetOSR(osr);
                    break;

                case "Square":
                    squareFunction.SetOSR(osr);
                    break;

                case "Stairs":
                    stairsFunction.SetOSR(osr);
                    break;

                case "Surge Pulse":
                    surgePulse.SetOSR(osr);
                    break;

                case "Trapezoid":
                    trapezoidal.SetOSR(osr);
                    break;

                case "Triangle":
                    triangle.SetOSR(osr);
                    break;
            }

            // PRBS and multitone tabs are regenerated directly from their stored waves, which the
            // generate handlers update with the view model's OSR.
            if (signalTab.SelectedIndex == 1)
                prbs_OnPatternChanged(localPRBS);

            if (signalTab.SelectedIndex == 2)
                MTG_OnMTGChanged(localMTG, true, true);
        }

        /// <summary>
        /// This method is triggered when the waveform changes and generates the waveform according to the settings
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void prbs_OnPatternChanged(Waveform wave)
        {
            try
            {
                // Returns without generating while the manager has no AddWaveform instance.
                if (MainController.GetManager().AddWaveform == null)
                    return;

                wave.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                wave.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                wave.waveformMode = MainController.GetManager().WaveformSettingsViewModel.GetWFM;
                // The old curve is removed before generating, so a failed generation leaves the
                // pattern graph empty.
                graph2.ClearCurve("Pattern", "PRBS");

                // A failed generation clears the shared flag, so none of the save buttons can
                // save.
                if (Generator.Generate(ref wave) != AWGMGR_STATUS.AWGMGR_OK)
                {
                    generated = false;
                    ClearPRBS();
                    return;
                }

                generated = true;

                // Here both sampling frequencies are derived after Generate, from its input and
                // output line rates times the OSR factor.
                wave.samplingfreqin = wave.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);
                wave.samplingfreqout = wave.DAClineRateOut * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);
                // Clones are stored, so later edits to wave do not reach the saved or FFT
                // snapshots.
                localPRBS = wave.Clone();
                localFFT = wave.Clone();

                // Same time axis as the waveform tab: sample i sits at i / samplingfreqin.
                var s = wave.data.Select(i => (double)i).ToArray();
                var x = new double[s.Length];
                for (int i = 0; i < x.Length; ++i)
                    x[i] = i / wave.samplingfreqin;

                ClearPRBS();
                graph2.AddAnnotation("Pattern", wave.Type, ML.GraphManager.AnnotationType.XY, Colors.LightSkyBlue, false, x, s, 0);
                graph2.ShowAnnotation("Pattern", wave.Type, true, false);
                graph2.ApplyAutoScale();

                tb_datalenght2.Text = wave.dataLength.ToString();
                tb_datalenght2.Value = wave.dataLength;

                // Baud rate and sampling frequency are shown as generated, without unit scaling or
                // rounding.
                tb_baudrateout.Text = wave.frequencyOut.ToString();
                tb_baudrateout.Value = wave.frequencyOut;

                tb_samplingfreq2.Text = wave.samplingfreqout.ToString();
                tb_samplingfreq2.Value = wave.samplingfreqout;
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Applies the changes made to the pattern
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void btn_Save_Pattern_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the shared flag is checked; there is no selection check here as on tab 0.
                if (!generated)
                {
                    MLMsgBox.Show("you cannot save an ungenerated waveform", MessageBoxType.Error);
                    return;
                }

                // An empty PRBS name falls back to the type "PRBS".
                if (input.prbsname != "")
                    localPRBS.WaveFormName = input.prbsname;
                else
                    localPRBS.WaveFormName = localPRBS.Type;

                // On this tab samplingfreqin uses the input line rate times the cb_osr factor; the
                // tab-0 save uses the output line rate.
                localPRBS.samplingfreqin = localPRBS.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(this.osr);

                // Same add, replace or ask rule as the waveform save, keyed by WaveFormName.
                if (MainController.GetManager().GeneratedWaveform.Contains(localPRBS.WaveFormName))
                {
                    if (IsEditing)
                    {
                        MainController.GetManager().GeneratedWaveform.ReplaceNode(localPRBS.Clone());
                    }
                    else
                    {
                        string question = "Waveform name already exists. Do you want to replace it?";
                        if (MLMsgBox.Show("Close Window", question, MessageBoxType.YesNo) == MessageBoxResult.Yes)
                            MainController.GetManager().GeneratedWaveform.ReplaceNode(localPRBS.Clone());
                        else
                            return;
                    }
                }
                else
                    MainController.GetManager().GeneratedWaveform.AddWaveform(localPRBS.Clone());

                Close();
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
            e.Handled = true;
        }

        /// <summary>
        /// Applies the changes made to the multitone
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void btn_Save_MTG_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks the flag shared by all tabs before saving localMTG.
                if (!generated)
                {
                    MLMsgBox.Show("You cannot save an ungenerated waveform", MessageBoxType.Error);
                    return;
                }

                // An empty multitone name falls back to the type "MultiTone".
                if (MTG.MTGname != "")
                    localMTG.WaveFormName = MTG.MTGname;
                else
                    localMTG.WaveFormName = localMTG.Type;

                // Recomputes samplingfreqin from the input line rate and the OSR chosen in cb_osr.
                localMTG.samplingfreqin = localMTG.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(this.osr);

                // Same add, replace or ask rule as the other save buttons.
                if (MainController.GetManager().GeneratedWaveform.Contains(localMTG.WaveFormName))
                {
                    if (IsEditing)
                    {
                        MainController.GetManager().GeneratedWaveform.ReplaceNode(localMTG.Clone());
                    }
                    else
                    {
                        string question = "Waveform name already exists. Do you want to replace it?";
                        if (MLMsgBox.Show("Close Window", question, MessageBoxType.YesNo) == MessageBoxResult.Yes)
                            MainController.GetManager().GeneratedWaveform.ReplaceNode(localMTG.Clone());
                        else
                            return;
                    }
                }
                else
                    MainController.GetManager().GeneratedWaveform.AddWaveform(localMTG.Clone());

                Close();
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
            e.Handled = true;
        }

        /// <summary>
        /// This method is triggered when the waveform changes and generates the waveform according to the settings
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void MTG_OnMTGChanged(Waveform wave, bool valid, bool loaded)
        {
            try
            {
                // Returns without touching the save button or graph while the manager has no
                // waveformSettings.
                if (MainController.GetManager().waveformSettings == null)
                    return;

                wave.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                wave.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                wave.waveformMode = MainController.GetManager().WaveformSettingsViewModel.GetWFM;

                // Save is disabled and the tooltip shown only when valid is false and loaded is
                // true. Every other combination enables Save; all calls in this control pass true,
                // true.
                if (valid == false && loaded != false)
                {
                    btn_Save_MTG.IsEnabled = false;
                    MTG.ShowToolTip(true);
                }
                else
                {
                    MTG.ShowToolTip(false);
                    btn_Save_MTG.IsEnabled = true;
                }

                // The curve is cleared before generating, so a failure leaves graph3 empty.
                graph3.ClearCurve("MultiTone", "MultiTone");

                if (Generator.Generate(ref wave) != AWGMGR_STATUS.AWGMGR_OK)
                {
                    generated = false;
                    ClearMT();
                    return;
                }

                generated = true;
                wave.samplingfreqin = wave.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);
                wave.samplingfreqout = wave.DAClineRateOut * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);
                // Clones go to the save snapshot and the FFT snapshot.
                localMTG = wave.Clone();
                localFFT = wave.Clone();

                // Same time axis as the other tabs: sample i sits at i / samplingfreqin.
                var s = wave.data.Select(i => (double)i).ToArray();
                var x = new double[s.Length];
                for (int i = 0; i < x.Length; ++i)
                    x[i] = i / wave.samplingfreqin;

                ClearMT();
                graph3.AddAnnotation("MultiTone", wave.Type, ML.GraphManager.AnnotationType.XY, Colors.LightSkyBlue, false, x, s, 0);
                graph3.ShowAnnotation("MultiTone", wave.Type, true, false);
                graph3.ApplyAutoScale();

                tb_datalenght3.Text = wave.dataLength.ToString();
                tb_datalenght3.Value = wave.dataLength;

                // The shown frequency is twice frequencyOut, scaled to the unit of the spacing
                // control. For example, 0.0005 GHz in kHz gives 0.0005 × 2 × 1,000,000 = 1000.
                if (MTG.UC_spacing.Unit == FrequencyUnit.Hz)
                {
                    tb_frequencyout3.Text = Math.Round(wave.frequencyOut * 2 * 1000000000, 0).ToString();
                    tb_frequencyout3.Value = Math.Round(wave.frequencyOut * 2 * 1000000000, 0);
                    lbl_freqoutunit3.Content = "Hz";
                }
                else if (MTG.UC_spacing.Unit == FrequencyUnit.KHz)
                {
                    tb_frequencyout3.Text = Math.Round(wave.frequencyOut * 2 * 1000000, 3).ToString();
                    tb_frequencyout3.Value = Math.Round(wave.frequencyOut * 2 * 1000000, 3);
                    lbl_freqoutunit3.Content = "KHz";
                }
                else if (MTG.UC_spacing.Unit == FrequencyUnit.MHz)
                {
                    tb_frequencyout3.Text = Math.Round(wave.frequencyOut * 2 * 1000, 6).ToString();
                    tb_frequencyout3.Value = Math.Round(wave.frequencyOut * 2 * 1000, 6);
                    lbl_freqoutunit3.Content = "MHz";
                }
                else
                {
                    tb_frequencyout3.Text = Math.Round(wave.frequencyOut * 2, 9).ToString();
                    tb_frequencyout3.Value = Math.Round(wave.frequencyOut * 2, 9);
                    lbl_freqoutunit3.Content = "GHz";
                }

                // Sampling frequency is shown without rounding on this tab.
                tb_samplingfreq3.Text = wave.samplingfreqout.ToString();
                tb_samplingfreq3.Value = wave.samplingfreqout;
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Handles the shoow fft click event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void btn_showfft_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // All popups are closed before the modal FFT window opens.
                MLPopupManager.getManager().CloseAll(true);

                MLChromelessWindow win = new MLChromelessWindow();

                win.Title = "FFT";
                win.ResizeMode = ResizeMode.CanResize;
                win.Height = 300;
                win.Width = 500;
                win.ShowInTaskbar = true;
                win.ShowMinimiseButton = false;
                win.ShowMaximiseButton = false;

                // Owner is null when the parent is not a Window.
                win.Owner = this.Parent as Window;

                // Index 0 clones localWaveform, 1 clones localPRBS, and any other index clones
                // localMTG, so the FFT shows the current tab's last generated wave.
                if (signalTab.SelectedIndex == 0)
                    localFFT = localWaveform.Clone();
                else if (signalTab.SelectedIndex == 1)
                    localFFT = localPRBS.Clone();
                else
                    localFFT = localMTG.Clone();

                fft = new FFT(localFFT);
                win.Content = fft;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // ShowDialog blocks until the FFT window closes.
                win.ShowDialog();
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
            e.Handled = true;
        }

        [MLMethodTracer.AddToLog]
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Rescales all three graphs, not only the visible one.
            AutoScale();
            e.Handled = true;
        }

        /// <summary>
        /// Autoscales the graphs
        /// </summary>
        [MLMethodTracer.AddToLog]
        public void AutoScale()
        {
            try
            {
                // Each graph rescales to its own data; empty graphs are included.
                graph.ApplyAutoScale();
                graph2.ApplyAutoScale();
                graph3.ApplyAutoScale();
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }

        /// <summary>
        /// Handles the dac line rate in changes event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void UC_lineratein_OnValueChanged(object sender, double value)
        {
            // Forwards the new line rate only to the selected shape's input control. PRBS and
            // multitone regenerate through ntb_lineratein_ValueChanged instead.
            switch (cb_waveform.SelectedItem as string)
            {
                case "Chirp Function":
                    chirpFunction.SetDACLineRateIn(value);
                    break;

                case "Damped Oscillation":
                    dampedRepetition.SetDACLineRateIn(value);
                    break;

                case "Distorted Sine":
                    distortedRepetition.SetDACLineRateIn(value);
                    break;

                case "Exponential Fall":
                    exponentialFall.SetDACLineRateIn(value);
                    break;

                case "Exponential Rise":
                    exponentialRise.SetDACLineRateIn(value);
                    break;

                case "Gaussian":
                    gaussianDistribution.SetDACLineRateIn(value);
                    break;

                case "Half Sine":
                    halfSinePositive.SetDACLineRateIn(value);
                    break;

                case "Haversine":
                    haversines.SetDACLineRateIn(value);
                    break;

                case "Logarithmic":
                    logarithmic.SetDACLineRateIn(value);
                    break;

                case "Lorentz":
                    lorentzRepetition.SetDACLineRateIn(value);
                    break;

                case "Serial Data":
                    serialData.SetDACLineRateIn(value);
                    break;

                case "Sinc":
                    sincRepetition.SetDACLineRateIn(value);
                    break;

                case "Sine":
                    sine.SetDACLineRateIn(value);
                    break;

                case "Square":
                    squareFunction.SetDACLineRateIn(value);
                    break;

                case "Stairs":
                    stairsFunction.SetDACLineRateIn(value);
                    break;

                case "Surge Pulse":
                    surgePulse.SetDACLineRateIn(value);
                    break;

                case "Trapezoid":
                    trapezoidal.SetDACLineRateIn(value);
                    break;

                case "Triangle":
                    triangle.SetDACLineRateIn(value);
                    break;
            }
        }

        /// <summary>
        /// Handles the change tab event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void signalTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from nested selectors. Events from any
            // MLTabControlExt other than signalTab are dropped, and events from other sources
            // still pass.
            if (e.OriginalSource is ML.MLTabControlExt && (e.OriginalSource as ML.MLTabControlExt).Name != "signalTab")
                return;

            // Each tab regenerates its own stored wave, and only when one exists, so a tab never
            // generated is left alone.
            if (signalTab.SelectedIndex == 0 && localWaveform != null)
                Waveform_OnWaveformChanged(localWaveform, unit);

            if (signalTab.SelectedIndex == 1 && localPRBS != null)
                prbs_OnPatternChanged(localPRBS);

            if (signalTab.SelectedIndex == 2 && localMTG != null)
                MTG_OnMTGChanged(localMTG, true, true);
        }

        /// <summary>
        /// Handles the line rate in changes event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void ntb_lineratein_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // signalTab can still be null while the control is being set up, for example during
            // InitializeComponent.
            if (signalTab == null)
                return;

            // The input control gets the new rate first, then the selected tab's stored wave is
            // regenerated with the view model's settings.
            UC_lineratein_OnValueChanged(d, (double)ntb_lineratein.Value);
            if (signalTab.SelectedIndex == 0)
                Waveform_OnWaveformChanged(localWaveform, unit);

            if (signalTab.SelectedIndex == 1)
                prbs_OnPatternChanged(localPRBS);

            if (signalTab.SelectedIndex == 2)
                MTG_OnMTGChanged(localMTG, true, true);
        }

        /// <summary>
        /// Handles the wiveform mode change event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void cb_wvfrmmode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Regenerates the selected tab's stored wave so the new mode, read from the view model
            // by each handler, takes effect.
            if (signalTab.SelectedIndex == 0)
                Waveform_OnWaveformChanged(localWaveform, unit);

            if (signalTab.SelectedIndex == 1)
                prbs_OnPatternChanged(localPRBS);

            if (signalTab.SelectedIndex == 2)
                MTG_OnMTGChanged(localMTG, true, true);
        }

        /// <summary>
        /// Handles the mouse down event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Gives this control logical focus in its focus scope, so clicking empty space takes
            // focus off whichever input held it.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this);
        }

        /// <summary>
        /// Handles the change waveform type event
        /// </summary>
        [MLMethodTracer.AddToLog]
        private void cb_waveform_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Each case swaps that shape's input control into grd_input, sets the name box to
                // the shape name and shows the control's current wave. A null or unknown selection
                // does nothing.
                switch (cb_waveform.SelectedItem as string)
                {
                    case "Chirp Function":
                        // Clear followed by Insert at 0 keeps exactly one input control in
                        // grd_input.
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, chirpFunction);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        // ShowWaveform is called with isEditing false, which resets IsEditing.
                        // When this handler was reached from ShowWaveform, that method sets the
                        // name and flag again afterwards.
                        ShowWaveform(chirpFunction.getwaveform());
                        break;

                    case "Damped Oscillation":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, dampedRepetition);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(dampedRepetition.getwaveform());
                        break;

                    // The same swap, rename and show steps repeat for every shape below; only the
                    // control differs.
                    case "Distorted Sine":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, distortedRepetition);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(distortedRepetition.getwaveform());
                        break;

                    case "Exponential Fall":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, exponentialFall);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(exponentialFall.getwaveform());
                        break;

                    case "Exponential Rise":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, exponentialRise);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(exponentialRise.getwaveform());
                        break;

                    case "Gaussian":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, gaussianDistribution);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(gaussianDistribution.getwaveform());
                        break;

                    case "Half Sine":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, halfSinePositive);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(halfSinePositive.getwaveform());
                        break;

                    case "Haversine":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, haversines);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(haversines.getwaveform());
                        break;

                    case "Logarithmic":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, logarithmic);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(logarithmic.getwaveform());
                        break;

                    case "Lorentz":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, lorentzRepetition);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(lorentzRepetition.getwaveform());
                        break;

                    case "Serial Data":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, serialData);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(serialData.getwaveform());
                        break;

                    case "Sinc":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, sincRepetition);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(sincRepetition.getwaveform());
                        break;

                    // Sine follows the same steps with the sine control.
                    case "Sine":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, sine);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(sine.getwaveform());
                        break;

                    case "Square":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, squareFunction);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(squareFunction.getwaveform());
                        break;

                    case "Stairs":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, stairsFunction);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(stairsFunction.getwaveform());
                        break;

                    case "Surge Pulse":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, surgePulse);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(surgePulse.getwaveform());
                        break;

                    case "Trapezoid":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, trapezoidal);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(trapezoidal.getwaveform());
                        break;

                    // Last case: the triangle control.
                    case "Triangle":
                        grd_input.Children.Clear();
                        grd_input.Children.Insert(0, triangle);
                        tb_waveformname.Text = cb_waveform.SelectedItem.ToString();
                        ShowWaveform(triangle.getwaveform());
                        break;
                }
            }
            catch (Exception er) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, er); }
        }
    }
}
