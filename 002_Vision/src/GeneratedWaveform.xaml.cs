/*
 * Hosts the tree of generated waveforms and the context-menu actions on its nodes: editing, saving
 * generator settings as XML, exporting samples, deleting, checking renames and sending to the AWG
 * channels. The tree's items come from a WaveformInfoViewModel created in the constructor, and
 * other parts of the program add or replace nodes through AddWaveform and ReplaceNode. Actions
 * reach the rest of the program through the MainController from MainController.GetManager().
 * Channel views are refreshed or cleared by matching waveform names, the properties panel follows
 * the selection, and sends go through MainController.Tx. Most handlers catch any exception and
 * pass it to App.LogError, so a failure leaves the control running and shows only in the log,
 * unless it is a disk write error or a failed device check, which also show a message box.
 */
using Microsoft.Win32;
using System;
using System.Windows.Controls;
using System.Windows;
using ML;
using ML_AWG_Manager;
using System.Linq;
using MLFrameWork;
using System.Xml.Serialization;
using Syncfusion.UI.Xaml.TreeView;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;

namespace Vision
{
    /// <summary>
    /// Interaction logic for GeneratedWaveform.xaml
    /// </summary>
    public partial class GeneratedWaveform : UserControl
    {
        /// <summary>
        /// Controller obtained in the constructor. The channel views, properties panel, AWG view,
        /// waveform editor and Tx channels used by the handlers all come from it, so it must be set
        /// before any handler runs.
        /// </summary>
        MainController MainController;
        /// <summary>
        /// Backs the tree through its DataContext. AddWaveform, ReplaceNode and Contains forward to
        /// it, while Delete_Click removes from its TreeViewCollection directly.
        /// </summary>
        WaveformInfoViewModel waveForms;
        /// <summary>
        /// One save dialog shared by Save_Click and Export_Click. Each handler sets Filter and
        /// FileName right before showing it, so neither depends on the filter the other left
        /// behind.
        /// </summary>
        System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();

        /// <summary>
        /// Set by TextBox_TextChanged when the typed name is already in the tree, and read by
        /// sfTreeView_ItemEndEdit to cancel the rename. It reflects only the most recent text
        /// change.
        /// </summary>
        bool renameFailed = false;

        [AddToLog]
        public GeneratedWaveform()
        {
            
            // Must run first, because it creates sfTreeView and the other named elements that the
            // following lines use.
            InitializeComponent();
            
            // The handlers below read channel views, the properties panel and Tx channels from
            // this controller, so it is fetched before any event can fire.
            MainController = MainController.GetManager();
            // The tree shows no items until this view model is assigned as its DataContext a few
            // lines below.
            waveForms = new WaveformInfoViewModel();
           
            // Selecting a node shows it in the properties panel and hands it to the first channel
            // view; see TreeView_SelectionChanged.
            sfTreeView.SelectionChanged += TreeView_SelectionChanged;
            // The tree binds TreeViewCollection from this view model. The XAML ItemsSource binding resolves
            // against this DataContext.
            sfTreeView.DataContext = waveForms;
            
        }

        [AddToLog()]
        public void AddWaveform(Waveform WaveForm)
        {
            try
            {
                // Insertion, ordering and duplicate handling are left to the view model. An
                // exception is only logged, so the caller gets no sign that the node was not
                // added.
                waveForms.AddNode(WaveForm);

            }
            catch (Exception e)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
        }
        [AddToLog()]
        public bool Contains(string name)
        {
            // Name lookup is done by the view model. TextBox_TextChanged uses it to reject a
            // rename to a name that is already present. Unlike most members here it has no
            // try/catch, so an exception reaches the caller.
            return waveForms.Contains(name);
        }

        [AddToLog()]
        public void ReplaceNode(Waveform waveform)
        {
            try
            {
                // The tree is updated first. Then every channel view whose current waveform has
                // the same WaveFormName is redrawn with the new object. Matching is by name, not
                // reference, so a view that holds an older instance with that name is still
                // refreshed.
                waveForms.ReplaceNode(waveform);

                for (int i = 0; i < MainController.ChannelView.Length; i++)
                {
                    // Channel views with no waveform are skipped, which also keeps the name
                    // comparison below from dereferencing null.
                    if (MainController.ChannelView[i].GetWaveform() != null)
                    {
                        if (waveform.WaveFormName == MainController.ChannelView[i].GetWaveform().WaveFormName)
                        {
                            MainController.ChannelView[i].UpdateGraph(waveform);
                        }
                    }
                }
               
            }
            catch (Exception e)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
        }

        [AddToLog()]
        void TreeView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            try
            {
                // The properties panel and the first channel view receive the same selected item.
                // One click therefore shows the item's properties and also loads it into channel
                // view 1, through the same UserControl_Drop entry point a drag-and-drop would use.
                MainController.WaveFormProperties.ShowProperty((sender as SfTreeView).SelectedItem);
                MainController.AWG.channel_view_1.UserControl_Drop(sender, (sender as SfTreeView).SelectedItem);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void sfTreeView_ItemDragStarting(object sender, TreeViewItemDragStartingEventArgs e)
        {
            try
            {
                
                // Only the first dragged node goes into the payload, under the custom format name
                // "ML-WaveForm". A drop target must ask for that exact format string to read it.
                DataObject dragData = new DataObject("ML-WaveForm", e.DraggingNodes[0]);
                
                // DoDragDrop blocks until the drop finishes or is abandoned. e.Cancel is set
                // afterwards so the tree's own drag handling does not also move or reorder the
                // node.
                DragDrop.DoDragDrop(sender as DependencyObject, dragData, DragDropEffects.Copy);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        protected void Dispose(bool disposing)
        {
            try
            {
                // The null check, together with the reset to null, makes a second call do nothing
                // instead of disposing the tree twice.
                if (sfTreeView != null)
                {
                    sfTreeView.Dispose();
                    sfTreeView = null;
                }
            }
            catch (Exception e)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
        }

        [AddToLog()]
        void Edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's DataContext is the context-menu info for the right-clicked node,
                // so Node.Content gives that node's Waveform. A null anywhere in this chain throws
                // and ends in the catch below.
                Waveform waveform = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as Waveform;
                // A new window is built for each edit, and the single AddWaveform view owned by
                // MainController becomes its content. Every edit therefore reuses that same editor
                // instance.
                MLChromelessWindow window = new MLChromelessWindow();
                window.Title = "WaveForm Generator";
                window.ResizeMode = System.Windows.ResizeMode.NoResize;
                // Fixed at 700 by 1015 because ResizeMode below forbids the user from resizing it.
                window.Height = 700;
                window.Width = 1015;
                window.ShowInTaskbar = true;
                window.ShowMinimiseButton = false;
                window.ShowMaximiseButton = false;
                window.Content = MainController.AddWaveform;
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                // The editor receives waveform.Clone() rather than the tree's own object, along
                // with the flag true. This must come before ShowDialog, because ShowDialog blocks
                // until the window closes.
                MainController.AddWaveform.ShowWaveform(waveform.Clone(), true);
                window.ShowDialog();
                
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            // Set after the catch so the click counts as handled even when opening the editor
            // failed.
            e.Handled = true;
        }

        [AddToLog()]
        private void SfTreeView_ItemContextMenuOpening(object sender, ItemContextMenuOpeningEventArgs e)
        {
            try
            {
                Waveform waveform = e.MenuInfo.Node.Content as Waveform;
                // The right-clicked node becomes the selected item, so the selection matches the
                // node the menu acts on. If Content is not a Waveform, reading waveform.Type below
                // throws and the menu is left as it was.
                sfTreeView.SelectedItem = waveform;

                (e.ContextMenu.Items[0] as MenuItem).IsEnabled = true;
                (e.ContextMenu.Items[4] as MenuItem).IsEnabled = true;

                // Menu items are addressed by position, so reordering them in XAML changes which
                // items this code enables or hides. Items 1 and 2 are collapsed only for "Custom
                // Waveform" and set to Visible for every other type, so both branches decide their
                // state on each opening.
                if (waveform.Type == "Custom Waveform")
                {
                    (e.ContextMenu.Items[1] as MenuItem).Visibility = Visibility.Collapsed;
                    (e.ContextMenu.Items[2] as MenuItem).Visibility = Visibility.Collapsed;

                }
                else
                {
                    (e.ContextMenu.Items[1] as MenuItem).Visibility = Visibility.Visible;
                    (e.ContextMenu.Items[2] as MenuItem).Visibility = Visibility.Visible;

                }

                sfTreeView.SelectedItem = waveform;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void sfTreeView_ItemContextMenuOpening(object sender, ItemContextMenuOpeningEventArgs e)
        {
        }

        [AddToLog()]
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            // Same node lookup as Edit_Click. If the conversion threw, ConvertToSerializable
            // returned null, reading WaveFormName on the next lines throws, and the outer catch
            // logs it without telling the user.
            Waveform waveform = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as Waveform;
            Serializable serializable = ConvertToSerializable(waveform);


            sfd.Filter = "WFM (*.wfm)|*.wfm";
            // The suggested file name is the waveform name plus the .wfm extension, for example
            // "Sine1.wfm".
            sfd.FileName = serializable.WaveFormName + ".wfm";

            // Nothing is written unless the user confirms the dialog with OK.
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // A StreamWriter created from a path replaces any existing file with that
                    // name. The using block closes the file even if serialization throws.
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(sfd.FileName))
                    {
                        // FromTypes returns one serializer for each type passed. Only the runtime
                        // type of serializable is passed, so index 0 is the only entry.
                        XmlSerializer[] serializers = XmlSerializer.FromTypes(new Type[] { serializable.GetType() });
                        serializers[0].Serialize(writer, serializable);
                        writer.Flush();

                        writer.Close();
                    }
                }
                catch (System.IO.IOException ex)
                {
                    // Only an IOException gets a message box. Any other error, such as a
                    // serialization failure, goes to the outer catch and is only logged.
                    MLMsgBox.Show("It wasn't possible to write the data to the disk." + ex.Message, MessageBoxType.Error);
                    App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
            }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            // Set whether or not the save succeeded or the dialog was cancelled.
            e.Handled = true;
        }

        /// <summary>
        /// Copies a generated waveform into one flat Serializable record for XML output. The Type
        /// string picks the branch, and each branch casts to the matching class. It copies the
        /// shared fields (type, name, phase, amplitude, input frequency, both sampling frequencies,
        /// DAC line rate, waveform mode and OSR) plus the parameters that only that shape has. A
        /// Type that matches no branch, such as "Custom Waveform", returns a record holding only
        /// default values.
        /// </summary>
        [AddToLog()]
        private Serializable ConvertToSerializable(Waveform waveform)
        {
            try
            {
                Serializable serializable = new Serializable();

                // These literals must equal the waveform classes' Type values exactly. A spelling
                // or case difference falls through every branch and produces an all-default
                // record. If the cast yields null, the first field read throws and the catch
                // returns null.
                if (waveform.Type == "Chirp Function")
                {
                    ChirpFunction chirpfuction = waveform as ChirpFunction;

                    serializable.Type = chirpfuction.Type;
                    serializable.WaveFormName = chirpfuction.WaveFormName;
                    serializable.Phase = chirpfuction.Phase;
                    serializable.Amplitude = chirpfuction.Amplitude;
                    serializable.FrequencyIn = chirpfuction.FrequencyIn;
                    // Chirp keeps its chirp type and its start and end frequencies. fStart is the
                    // same field the MultiTone branch writes.
                    serializable.chirptype = chirpfuction.chirptype;
                    serializable.fStart = chirpfuction.fStart;
                    serializable.fEnd = chirpfuction.fEnd;
                    serializable.samplingfreqin = chirpfuction.samplingfreqin;
                    serializable.DAClineRateIn = chirpfuction.DAClineRateIn;
                    serializable.waveformMode = chirpfuction.waveformMode;
                    serializable.samplingfreqout = chirpfuction.samplingfreqout;
                    serializable.OSR = chirpfuction.OSR;

                    
                }                
                else if (waveform.Type == "Damped Oscillation")
                {
                    DampedRepetition dampedfunction = waveform as DampedRepetition;

                    serializable.Type = dampedfunction.Type;
                    serializable.WaveFormName = dampedfunction.WaveFormName;
                    serializable.Phase = dampedfunction.Phase;
                    serializable.Amplitude = dampedfunction.Amplitude;
                    serializable.FrequencyIn = dampedfunction.FrequencyIn;
                    // zeroCrossing is the same field the Sinc branch writes, and dampFactor is
                    // used only here. Any field a branch does not set keeps its default in the
                    // saved file.
                    serializable.zeroCrossing = dampedfunction.zeroCrossing;
                    serializable.dampFactor = dampedfunction.dampFactor;
                    serializable.samplingfreqin = dampedfunction.samplingfreqin;
                    serializable.samplingfreqout = dampedfunction.samplingfreqout;
                    serializable.DAClineRateIn = dampedfunction.DAClineRateIn;
                    serializable.waveformMode = dampedfunction.waveformMode;
                    serializable.OSR = dampedfunction.OSR;
                }
                else if (waveform.Type == "Distorted Sine")
                {
                    DistortedRepetition distortedsine = waveform as DistortedRepetition;

                    serializable.Type = distortedsine.Type;
                    serializable.WaveFormName = distortedsine.WaveFormName;
                    serializable.Phase = distortedsine.Phase;
                    serializable.Amplitude = distortedsine.Amplitude;
                    serializable.FrequencyIn = distortedsine.FrequencyIn;
                    // The distortion factor is the only shape-specific value for this type.
                    serializable.distortionFactorPercentage = distortedsine.distortionFactorPercentage;
                    serializable.samplingfreqin = distortedsine.samplingfreqin;
                    serializable.samplingfreqout = distortedsine.samplingfreqout;
                    serializable.DAClineRateIn = distortedsine.DAClineRateIn;
                    serializable.waveformMode = distortedsine.waveformMode;
                    serializable.OSR = distortedsine.OSR;
                }
                else if (waveform.Type == "Exponential Fall")
                {
                    ExponentialFall exponentialfall = waveform as ExponentialFall;

                    serializable.Type = exponentialfall.Type;
                    serializable.WaveFormName = exponentialfall.WaveFormName;
                    serializable.Phase = exponentialfall.Phase;
                    serializable.Amplitude = exponentialfall.Amplitude;
                    serializable.FrequencyIn = exponentialfall.FrequencyIn;
                    // timeConstant is written by both exponential branches, so rise and fall files
                    // differ only in Type and the values stored.
                    serializable.timeConstant = exponentialfall.timeConstant;
                    serializable.samplingfreqin = exponentialfall.samplingfreqin;
                    serializable.samplingfreqout = exponentialfall.samplingfreqout;
                    serializable.DAClineRateIn = exponentialfall.DAClineRateIn;
                    serializable.waveformMode = exponentialfall.waveformMode;
                    serializable.OSR = exponentialfall.OSR;
                }
                else if (waveform.Type == "Exponential Rise")
                {
                    ExponentialRise exponentialrise = waveform as ExponentialRise;

                    serializable.Type = exponentialrise.Type;
                    serializable.WaveFormName = exponentialrise.WaveFormName;
                    serializable.Phase = exponentialrise.Phase;
                    serializable.Amplitude = exponentialrise.Amplitude;
                    serializable.FrequencyIn = exponentialrise.FrequencyIn;
                    serializable.timeConstant = exponentialrise.timeConstant;
                    serializable.samplingfreqin = exponentialrise.samplingfreqin;
                    serializable.samplingfreqout = exponentialrise.samplingfreqout;
                    serializable.DAClineRateIn = exponentialrise.DAClineRateIn;
                    serializable.waveformMode = exponentialrise.waveformMode;
                    serializable.OSR = exponentialrise.OSR;
                }
                else if (waveform.Type == "Gaussian")
                {
                    GaussianDistribution gaussiandistribution = waveform as GaussianDistribution;

                    serializable.Type = gaussiandistribution.Type;
                    serializable.WaveFormName = gaussiandistribution.WaveFormName;
                    serializable.Phase = gaussiandistribution.Phase;
                    serializable.Amplitude = gaussiandistribution.Amplitude;
                    serializable.FrequencyIn = gaussiandistribution.FrequencyIn;
                    // fullWidthPercentage is also used by the Lorentz branch, so both shapes store
                    // their width in the same XML field.
                    serializable.fullWidthPercentage = gaussiandistribution.fullWidthPercentage;
                    serializable.samplingfreqin = gaussiandistribution.samplingfreqin;
                    serializable.samplingfreqout = gaussiandistribution.samplingfreqout;
                    serializable.DAClineRateIn = gaussiandistribution.DAClineRateIn;
                    serializable.waveformMode = gaussiandistribution.waveformMode;
                    serializable.OSR = gaussiandistribution.OSR;
                }
                else if (waveform.Type == "Half Sine")
                {
                    // Half Sine, Haversine, Logarithmic, Sine and Triangle copy only the shared
                    // fields; they have no shape-specific values here.
                    HalfSinePositive halfsine = waveform as HalfSinePositive;

                    serializable.Type = halfsine.Type;
                    serializable.WaveFormName = halfsine.WaveFormName;
                    serializable.Phase = halfsine.Phase;
                    serializable.Amplitude = halfsine.Amplitude;
                    serializable.FrequencyIn = halfsine.FrequencyIn;
                    serializable.samplingfreqin = halfsine.samplingfreqin;
                    serializable.samplingfreqout = halfsine.samplingfreqout;
                    serializable.DAClineRateIn = halfsine.DAClineRateIn;
                    serializable.waveformMode = halfsine.waveformMode;
                    serializable.OSR = halfsine.OSR;
                }
                else if (waveform.Type == "Haversine")
                {
                    HaversinesFunction haversine = waveform as HaversinesFunction;

                    serializable.Type = haversine.Type;
                    serializable.WaveFormName = haversine.WaveFormName;
                    serializable.Phase = haversine.Phase;
                    serializable.Amplitude = haversine.Amplitude;
                    serializable.FrequencyIn = haversine.FrequencyIn;
                    serializable.samplingfreqin = haversine.samplingfreqin;
                    serializable.samplingfreqout = haversine.samplingfreqout;
                    serializable.DAClineRateIn = haversine.DAClineRateIn;
                    serializable.waveformMode = haversine.waveformMode;
                    serializable.OSR = haversine.OSR;
                }
                else if (waveform.Type == "Logarithmic")
                {
                    LogarithmicFunction logfunction = waveform as LogarithmicFunction;

                    serializable.Type = logfunction.Type;
                    serializable.WaveFormName = logfunction.WaveFormName;
                    serializable.Phase = logfunction.Phase;
                    serializable.Amplitude = logfunction.Amplitude;
                    serializable.FrequencyIn = logfunction.FrequencyIn;
                    serializable.samplingfreqin = logfunction.samplingfreqin;
                    serializable.samplingfreqout = logfunction.samplingfreqout;
                    serializable.DAClineRateIn = logfunction.DAClineRateIn;
                    serializable.waveformMode = logfunction.waveformMode;
                    serializable.OSR = logfunction.OSR;
                }
                else if (waveform.Type == "Lorentz")
                {
                    LorentzRepetition lorentz = waveform as LorentzRepetition;

                    serializable.Type = lorentz.Type;
                    serializable.WaveFormName = lorentz.WaveFormName;
                    serializable.Phase = lorentz.Phase;
                    serializable.Amplitude = lorentz.Amplitude;
                    serializable.FrequencyIn = lorentz.FrequencyIn;
                    serializable.fullWidthPercentage = lorentz.fullWidthPercentage;
                    serializable.samplingfreqin = lorentz.samplingfreqin;
                    serializable.samplingfreqout = lorentz.samplingfreqout;
                    serializable.DAClineRateIn = lorentz.DAClineRateIn;
                    serializable.waveformMode = lorentz.waveformMode;
                    serializable.OSR = lorentz.OSR;
                }
                else if (waveform.Type == "MultiTone")
                {
                    MultiTone multitone = waveform as MultiTone;

                    serializable.Type = multitone.Type;
                    serializable.WaveFormName = multitone.WaveFormName;
                    serializable.Phase = multitone.Phase;
                    serializable.Amplitude = multitone.Amplitude;
                    serializable.FrequencyIn = multitone.FrequencyIn;
                    // MultiTone adds spacing, tone count, phase distribution and start frequency.
                    // The phase distribution comes from the PhaseDist property, which is cased
                    // differently from the target field phaseDist.
                    serializable.spacing = multitone.spacing;
                    serializable.numberOfTones = multitone.numberOfTones;
                    serializable.phaseDist = multitone.PhaseDist;
                    serializable.fStart = multitone.fStart;
                    serializable.samplingfreqin = multitone.samplingfreqin;
                    serializable.samplingfreqout = multitone.samplingfreqout;
                    serializable.DAClineRateIn = multitone.DAClineRateIn;
                    serializable.waveformMode = multitone.waveformMode;
                    serializable.OSR = multitone.OSR;
                }
                else if (waveform.Type == "PRBS")
                {
                    PRBS prbs = waveform as PRBS;

                    serializable.Type = prbs.Type;
                    serializable.WaveFormName = prbs.WaveFormName;
                    serializable.Phase = prbs.Phase;
                    serializable.additionalInputs = prbs.additionalInputs;
                    serializable.Amplitude = prbs.Amplitude;
                    // PRBS writes its line rate into FrequencyIn. PatternType and Mode are
                    // converted with explicit casts to the AWGMGR enums, which keep the underlying
                    // numeric value, so the source values and those enums must share the same
                    // numbering.
                    serializable.FrequencyIn = prbs.linerate;
                    serializable.isGrayCoded = prbs.isGrayCoded;
                    serializable.patternType = (AWGMGR_PATTERNTYPE)prbs.PatternType;
                    serializable.mode = (AWGMGR_SIGMODULATION)prbs.Mode;
                    serializable.samplingfreqin = prbs.samplingfreqin;
                    serializable.samplingfreqout = prbs.samplingfreqout;
                    serializable.DAClineRateIn = prbs.DAClineRateIn;
                    serializable.waveformMode = prbs.waveformMode;
                    serializable.OSR = prbs.OSR;
                }
                else if (waveform.Type == "Serial Data")
                {
                    SerialData serialdata= waveform as SerialData;

                    serializable.Type = serialdata.Type;
                    serializable.WaveFormName = serialdata.WaveFormName;
                    serializable.Phase = serialdata.Phase;
                    serializable.Amplitude = serialdata.Amplitude;
                    serializable.FrequencyIn = serialdata.FrequencyIn;
                    // Serial Data adds its binary data to the shared fields.
                    serializable.binaryData = serialdata.binaryData;
                    serializable.samplingfreqin = serialdata.samplingfreqin;
                    serializable.samplingfreqout = serialdata.samplingfreqout;
                    serializable.DAClineRateIn = serialdata.DAClineRateIn;
                    serializable.waveformMode = serialdata.waveformMode;
                    serializable.OSR = serialdata.OSR;
                }
                else if (waveform.Type == "Sinc")
                {
                    SincRepetition sinc= waveform as SincRepetition;

                    serializable.Type = sinc.Type;
                    serializable.WaveFormName = sinc.WaveFormName;
                    serializable.Phase = sinc.Phase;
                    serializable.Amplitude = sinc.Amplitude;
                    serializable.FrequencyIn = sinc.FrequencyIn;
                    // Sinc stores its zero-crossing count in the same field the Damped Oscillation
                    // branch uses.
                    serializable.zeroCrossing = sinc.zeroCrossing;
                    serializable.samplingfreqin = sinc.samplingfreqin;
                    serializable.samplingfreqout = sinc.samplingfreqout;
                    serializable.DAClineRateIn = sinc.DAClineRateIn;
                    serializable.waveformMode = sinc.waveformMode;
                    serializable.OSR = sinc.OSR;
                }
                else if (waveform.Type == "Sine")
                {
                    Sine sine = waveform as Sine;

                    serializable.Type = sine.Type;
                    serializable.WaveFormName = sine.WaveFormName;
                    serializable.Phase = sine.Phase;
                    serializable.Amplitude = sine.Amplitude;
                    serializable.FrequencyIn = sine.FrequencyIn;
                    serializable.samplingfreqin = sine.samplingfreqin;
                    serializable.samplingfreqout = sine.samplingfreqout;
                    serializable.DAClineRateIn = sine.DAClineRateIn;
                    serializable.waveformMode = sine.waveformMode;
                    serializable.OSR = sine.OSR;
                }
                else if (waveform.Type == "Square")
                {
                    SquareFunction square = waveform as SquareFunction;

                    serializable.Type = square.Type;
                    serializable.WaveFormName = square.WaveFormName;
                    serializable.Phase = square.Phase;
                    serializable.Amplitude = square.Amplitude;
                    serializable.FrequencyIn = square.FrequencyIn;
                    // Square adds only its duty cycle percentage.
                    serializable.dutyCyclePercentage = square.dutyCyclePercentage;
                    serializable.samplingfreqin = square.samplingfreqin;
                    serializable.samplingfreqout = square.samplingfreqout;
                    serializable.DAClineRateIn = square.DAClineRateIn;
                    serializable.waveformMode = square.waveformMode;
                    serializable.OSR = square.OSR;
                }
                else if (waveform.Type == "Stairs")
                {
                    StairsFunction stairs = waveform as StairsFunction;

                    serializable.Type = stairs.Type;
                    serializable.WaveFormName = stairs.WaveFormName;
                    serializable.Phase = stairs.Phase;
                    serializable.Amplitude = stairs.Amplitude;
                    serializable.FrequencyIn = stairs.FrequencyIn;
                    // Stairs adds only its step count.
                    serializable.stepCount = stairs.stepCount;
                    serializable.samplingfreqin = stairs.samplingfreqin;
                    serializable.samplingfreqout = stairs.samplingfreqout;
                    serializable.DAClineRateIn = stairs.DAClineRateIn;
                    serializable.waveformMode = stairs.waveformMode;
                    serializable.OSR = stairs.OSR;
                }
                else if (waveform.Type == "Surge Pulse")
                {
                    SurgePulse surgepulse = waveform as SurgePulse;

                    serializable.Type = surgepulse.Type;
                    serializable.WaveFormName = surgepulse.WaveFormName;
                    serializable.Phase = surgepulse.Phase;
                    serializable.Amplitude = surgepulse.Amplitude;
                    serializable.FrequencyIn = surgepulse.FrequencyIn;
                    // Surge Pulse stores three values: rise factor, fall factor and surge
                    // percentage.
                    serializable.riseFactor = surgepulse.riseFactor;
                    serializable.fallFactor = surgepulse.fallFactor;
                    serializable.surgeFactorPercentage = surgepulse.surgeFactorPercentage;
                    serializable.samplingfreqin = surgepulse.samplingfreqin;
                    serializable.samplingfreqout = surgepulse.samplingfreqout;
                    serializable.DAClineRateIn = surgepulse.DAClineRateIn;
                    serializable.waveformMode = surgepulse.waveformMode;
                    serializable.OSR = surgepulse.OSR;
                }
                else if (waveform.Type == "Trapezoid")
                {
                    TrapezoidalFunction trapezoid = waveform as TrapezoidalFunction;

                    serializable.Type = trapezoid.Type;
                    serializable.WaveFormName = trapezoid.WaveFormName;
                    serializable.Phase = trapezoid.Phase;
                    serializable.Amplitude = trapezoid.Amplitude;
                    serializable.FrequencyIn = trapezoid.FrequencyIn;
                    // Trapezoid stores its four timing percentages: delay, hold, rise and fall.
                    serializable.delayTimePercentage = trapezoid.delayTimePercentage;
                    serializable.holdTimePercentage = trapezoid.holdTimePercentage;
                    serializable.riseTimePercentage = trapezoid.riseTimePercentage;
                    serializable.fallTimePercentage = trapezoid.fallTimePercentage;
                    serializable.samplingfreqin = trapezoid.samplingfreqin;
                    serializable.samplingfreqout = trapezoid.samplingfreqout;
                    serializable.DAClineRateIn = trapezoid.DAClineRateIn;
                    serializable.waveformMode = trapezoid.waveformMode;
                    serializable.OSR = trapezoid.OSR;
                }
                else if (waveform.Type == "Triangle")
                {
                    TriangleFunction triangle = waveform as TriangleFunction;

                    serializable.Type = triangle.Type;
                    serializable.WaveFormName = triangle.WaveFormName;
                    serializable.Phase = triangle.Phase;
                    serializable.Amplitude = triangle.Amplitude;
                    serializable.FrequencyIn = triangle.FrequencyIn;
                    serializable.samplingfreqin = triangle.samplingfreqin;
                    serializable.samplingfreqout = triangle.samplingfreqout;
                    serializable.DAClineRateIn = triangle.DAClineRateIn;
                    serializable.waveformMode = triangle.waveformMode;
                    serializable.OSR = triangle.OSR;
                }
                // Reached for every Type, whether or not it matched a branch. Only an exception
                // gives null.
                return serializable;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        [AddToLog()]
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            // Unlike Save_Click, this writes the generated samples and output settings rather than
            // the generator parameters, and it suggests a .cwfm file name.
            Waveform waveform = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as Waveform;


            sfd.Filter = "Custom Waveform (*.cwfm)|*.cwfm";
            sfd.FileName = waveform.WaveFormName + ".cwfm";

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    ML_AWG_Manager.WaveformData data = new ML_AWG_Manager.WaveformData();

                    // The buffer is always 33600 samples long. waveform.data fills its start and
                    // the rest stays zero, while dataLength is copied separately. Data longer than
                    // 33600 makes Array.Copy throw an ArgumentException. That is not an
                    // IOException, so it skips the message box and is only logged by the outer
                    // catch.
                    data.data = new short[33600];
                    Array.Copy(waveform.data, data.data, waveform.data.Length);
                    data.dataLength = waveform.dataLength;
                    // The output-side values DAClineRateOut, OSR and frequencyOut go with the
                    // samples, instead of the input-side values that Save_Click writes.
                    data.DACLineRateOut = waveform.DAClineRateOut;
                    data.OSR = waveform.OSR;
                    data.frequencyOut = waveform.frequencyOut;

                    // Receives the chosen path and the filled record. An IOException from here is
                    // shown to the user by the catch below.
                    Generator.ExportData(sfd.FileName, data);
                }
                catch (System.IO.IOException ex)
                {
                    MLMsgBox.Show("It wasn't possible to write the data to the disk." + ex.Message, MessageBoxType.Error);
                    App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);

                }
            }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }

        [AddToLog()]
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            // Same node lookup as the other menu handlers. Everything that shows this waveform is
            // cleared before the node leaves the tree.
            Waveform waveform = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as Waveform;

            for (int i = 0; i < MainController.ChannelView.Length; i++)
            {
                if (MainController.ChannelView[i].GetWaveform() != null)
                {
                    // Compared by WaveFormName, so any channel view showing a waveform with this
                    // name is reset, even if it holds a different instance.
                    if (waveform.WaveFormName == MainController.ChannelView[i].GetWaveform().WaveFormName)
                    {
                        MainController.ChannelView[i].InitializeGraphs();
                    }
                }
            }
            // GetProperty() is null when the panel shows nothing, and that case is skipped.
            // Otherwise the panel is cleared only when it shows a waveform with the same name.
            if (MainController.WaveFormProperties.GetProperty() != null)
            {
                if (waveform.WaveFormName == MainController.WaveFormProperties.GetProperty().WaveFormName)
                {
                    MainController.WaveFormProperties.ClearProperties();
                }
            }
            // Removal happens last, through the view model's collection that the tree is bound to.
            waveForms.TreeViewCollection.Remove(waveform);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }

        [AddToLog()]
        private void sfTreeView_ItemEndEdit(object sender, TreeViewItemEndEditEventArgs e)
        {
            // Cancelling the end of the edit keeps the old name when the last typed text matched
            // an existing waveform.
            if (renameFailed)
                e.Cancel = true;
        }

        [AddToLog()]
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is cleared on every change and set again only if Contains finds the current
            // text. Correcting the text therefore clears an earlier failure. For example, if
            // "Sine1" exists, typing "Sine1" sets the flag, and extending it to "Sine12" clears it
            // when no waveform has that name.
            renameFailed = false;
            // e.Source must be a TextBox. Any other source throws here, and this handler has no
            // try/catch.
            string name = (e.Source as System.Windows.Controls.TextBox).Text;
            if (Contains(name))
                renameFailed = true;
            
            e.Handled = true;
        }

        /// <summary>
        /// Gera os dados e envia para os quatro canais
        /// </summary>
        [AddToLog()]
        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The device is queried only after it reports connected. Otherwise the user sees
                // an error and nothing is sent.
                if (!DeviceManager.GetManager().GetConnectionStatus())
                {
                    string content = "Device not connected ";
                    MLMsgBox.Show("Data error", content, MessageBoxType.Error);
                    Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                    return;

                }

                var enabledtxboolarr = new[] { true, true, true, true };
                bool osrmatch = true, dataratematch = true;

                ML_AWG_Manager.ConfigurationSettings deviceConfiguration = new ML_AWG_Manager.ConfigurationSettings();
                // The configuration record is filled through the ref argument; only its line rate
                // and oversampling are used below.
                DeviceManager.GetManager().GetConfiguration(ref deviceConfiguration);
                // The device rate and the waveform rate are both rounded to 9 decimals, then
                // compared with exact equality, so small floating-point noise does not count as a
                // difference.
                double deviceLineRate = System.Math.Round(deviceConfiguration.DAClineRate,9);
                AWGMGR_OSR deviceOversampling = deviceConfiguration.oversampling;

                // All four channels receive this one node's waveform.
                Waveform waveformInfo = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as Waveform;

                // Each pass builds its comparison copy from the same waveformInfo, so all four
                // passes reach the same result. The flags end exactly as they would after a single
                // check.
                for (int i = 0; i < 4; i++)
                {
                    Waveform waveform = waveformInfo;
                    var waveformdata = new ML_AWG_Manager.WaveformData[1];
                    waveformdata[0].data = new short[33600];
                    if (waveform != null)
                    {
                        waveform.data.CopyTo(waveformdata[0].data, 0);
                        waveformdata[0].dataLength = waveform.dataLength;
                        waveformdata[0].frequencyOut = waveform.frequencyOut;
                        // For example, a device rate of 2.0000000001 and a waveform rate of
                        // 1.9999999999 both round to 2.0, so the line-rate check passes.
                        waveformdata[0].DACLineRateOut = System.Math.Round(waveform.DAClineRateOut, 9);
                        waveformdata[0].OSR = waveform.OSR;
                        enabledtxboolarr[i] = true;
                    }
                    // A rate of 0 skips the line-rate check. That includes a null waveformInfo,
                    // where nothing was copied. OSR is still compared in every case.
                    if (waveformdata[0].DACLineRateOut != 0)
                    {
                        if (waveformdata[0].DACLineRateOut != deviceLineRate)
                            dataratematch = false;
                    }
                    if (waveformdata[0].OSR != deviceOversampling)
                        osrmatch = false;
                }

                // Any answer but Yes to these questions stops the send below.
                MessageBoxResult answer = MessageBoxResult.Yes;
                // When both values differ, one combined question is asked instead of two. At most
                // one dialog appears per send.
                if (dataratematch == false && osrmatch == false)
                {
                    string content = "Generated waveform Linerate and oversamling differs from device. Do you want to proceed? ";
                    answer = MLMsgBox.Show("Data error", content, MessageBoxType.YesNo);
                    Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                }
                else if (dataratematch == false)
                {
                    string content = "Generated waveform Linerate differs from device. Do you want to proceed? ";
                    answer = MLMsgBox.Show("Data error", content, MessageBoxType.YesNo);
                    Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                }
                else if (osrmatch == false)
                {
                    string content = "Generated waveform oversampling differs from device. Do you want to proceed?";
                    answer = MLMsgBox.Show("Data error", content, MessageBoxType.YesNo);
                    Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                }
                if (answer != MessageBoxResult.Yes)
                    return;
                for (int i = 0; i < 4; i++)
                {
                    // Sending uses waveformInfo itself; the comparison copies built above are not
                    // passed on. For each channel index 0 to 3, the Tx view gets the waveform, its
                    // preview button tooltip is set, and awg_sendData is called with that index.
                    MainController.Tx[i].TxContent0.SetWaveform(waveformInfo);
                    MainController.Tx[i].TxContent0.btn_preview.ToolTip = ("WaveformGenerator");
                    MainController.Tx[i].awg_sendData(waveformInfo, i);
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            // Set after the catch, so the click counts as handled even when the send was refused
            // or failed.
            e.Handled = true;

        }

        /// <summary>
        /// Gera os dados no canal clicado e envia os dados
        /// </summary>
        [AddToLog()]
        private void Send_SingleChannel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            if (!DeviceManager.GetManager().GetConnectionStatus())
            {
                string content = "Device not connected ";
                MLMsgBox.Show("Data error", content, MessageBoxType.Error);
                Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
                return;

            }

            // Starts at index 0, so a header that matches none of the cases sends to the first
            // channel.
            int channel = 0;

            var header = (sender as MenuItem).Header as string;

            // The menu header text decides the index. For example, "Channel 3" gives 2, one less
            // than the number in the label. Any other header text in XAML matches no case and
            // falls back to index 0.
            switch (header)
            {
                case "Channel 1":
                    channel = 0;
                    break;
                case "Channel 2":
                    channel = 1;
                    break;
                case "Channel 3":
                    channel = 2;
                    break;
                case "Channel 4":
                    channel = 3;
                    break;
            }



            var enabledtxboolarr = new[] { true, true, true, true };
                bool osrmatch = true, dataratematch = true;

                ML_AWG_Manager.ConfigurationSettings deviceConfiguration = new ML_AWG_Manager.ConfigurationSettings();
                DeviceManager.GetManager().GetConfiguration(ref deviceConfiguration);
                double deviceLineRate = System.Math.Round(deviceConfiguration.DAClineRate, 9);
                AWGMGR_OSR deviceOversampling = deviceConfiguration.oversampling;

                // Same node lookup as the other menu handlers.
                Waveform waveformInfo = ((sender as MenuItem).DataContext as TreeViewItemContextMenuInfo).Node.Content as Waveform;


                // The checks here mirror Send_Click for the one chosen channel. Any answer but Yes
                // to the questions below stops the send.
                Waveform waveform = waveformInfo;
                var waveformdata = new ML_AWG_Manager.WaveformData[1];
                waveformdata[0].data = new short[33600];
                if (waveform != null)
                {
                    waveform.data.CopyTo(waveformdata[0].data, 0);
                    waveformdata[0].dataLength = waveform.dataLength;
                    waveformdata[0].frequencyOut = waveform.frequencyOut;
                    waveformdata[0].DACLineRateOut = System.Math.Round(waveform.DAClineRateOut, 9);
                    waveformdata[0].OSR = waveform.OSR;
                    enabledtxboolarr[channel] = true;
                }
                // As in Send_Click, a rate of 0 skips the line-rate comparison, while OSR is
                // always compared.
                if (waveformdata[0].DACLineRateOut != 0)
                {
                    if (waveformdata[0].DACLineRateOut != deviceLineRate)
                        dataratematch = false;
                }
                if (waveformdata[0].OSR != deviceOversampling)
                    osrmatch = false;


            // Same question logic as Send_Click: Yes by default when nothing differs, otherwise
            // one dialog chosen by which values differ.
            MessageBoxResult answer = MessageBoxResult.Yes;
            if (dataratematch == false && osrmatch == false)
            {
                string content = "Generated waveform Linerate and oversamling differs from device. Do you want to proceed? ";
                answer = MLMsgBox.Show("Data error", content, MessageBoxType.YesNo);
                Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
            }
            else if (dataratematch == false)
            {
                string content = "Generated waveform Linerate differs from device. Do you want to proceed? ";
                answer = MLMsgBox.Show("Data error", content, MessageBoxType.YesNo);
                Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
            }
            else if (osrmatch == false)
            {
                string content = "Generated waveform oversampling differs from device. Do you want to proceed?";
                answer = MLMsgBox.Show("Data error", content, MessageBoxType.YesNo);
                Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Connection Failure");
            }
            if (answer != MessageBoxResult.Yes)
                return;
            
                // Only Tx[channel] is changed; the other three channels keep whatever they held
                // before.
                MainController.Tx[channel].TxContent0.SetWaveform(waveformInfo);
                MainController.Tx[channel].TxContent0.btn_preview.ToolTip = ("WaveformGenerator");
                MainController.Tx[channel].awg_sendData(waveformInfo, channel);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
           
        }
    }
}
