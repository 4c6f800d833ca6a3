/*
 * Hosts four analyzer channel views for a four-channel ADC capture. Each view sits in a Syncfusion
 * DockingManager pane and has a toggle button whose popup shows that channel's ChannelSettings.
 * The constructor registers the views in MainController's ChannelView table under keys 1 to 4, and
 * both capture handlers read that table to push data. A capture reads the sample count from the
 * text box, reads x values and a 4×n block of y values from DeviceManager, splits the block into
 * rows, and gives row i-1 to channel i when that view is in Analyzer mode. Button selection is
 * kept in step with pane visibility on load, on dock state changes and on changes from the
 * settings popups.
 */
using MethodDecorator.Fody.Interfaces;
using ML;
using MLFrameWork;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Vision
{
    /// <summary>
    /// Interaction logic for Rx.xaml
    /// </summary>
    public partial class Rx : UserControl
    {
        /// <summary>
        /// The constructor replaces this first instance with the docking manager's own container.
        /// That container's Loaded event runs the first sync between button selection and pane
        /// visibility.
        /// </summary>
        public DocumentContainer DC2 = new DocumentContainer();
        int count = 1;
        ChannelControl channelControl = new ChannelControl();
        /// <summary>
        /// These four are replaced by InitializePopup, so the instances created here are never
        /// shown.
        /// </summary>
        MLPopup ch1 = new MLPopup();
        MLPopup ch2 = new MLPopup();
        MLPopup ch3 = new MLPopup();
        MLPopup ch4 = new MLPopup();
        /// <summary>
        /// Read from the toggle buttons' resources in the constructor. They serve as popup content,
        /// and their visibility checkboxes are cleared when a pane is hidden.
        /// </summary>
        ChannelSettings channel1, channel2, channel3, channel4;
        /// <summary>
        /// Set from the text box at the start of each capture; it is still null until the first
        /// capture runs.
        /// </summary>
        int? nbSamples;
        /// <summary>
        /// Shared x axis for the last capture, passed unchanged to every analyzer view.
        /// </summary>
        double[] xPattern;
        /// <summary>
        /// One row per channel, where row 0 belongs to channel 1, so channel i reads row i-1.
        /// </summary>
        double[][] yValue;

        [AddToLog]
        public Rx()
        {
            // Must run first, because FindResource and every named element used below come from
            // the loaded XAML.
            InitializeComponent();
            // The ChannelSettings are resources, for which the XAML makes no fields.
            channel1 = (ChannelSettings)btn_ch1.FindResource("channel1Settings");
            channel2 = (ChannelSettings)btn_ch2.FindResource("channel2Settings");
            channel3 = (ChannelSettings)btn_ch3.FindResource("channel3Settings");
            channel4 = (ChannelSettings)btn_ch4.FindResource("channel4Settings");
            // Runs after the four settings are fetched because each popup takes one as its
            // content. Called earlier, the popups would get null content.
            InitializePopup();
            DC2 = dockingmanager2.DocContainer as DocumentContainer;
            DC2.Loaded += MLWindow_Loaded;
            // Registers the views under keys 1 to 4. The capture loops then find each view by this
            // 1-based number instead of through the named fields.
            MainController.GetManager().ChannelView[1] = channel_view_1;
            MainController.GetManager().ChannelView[2] = channel_view_2;
            MainController.GetManager().ChannelView[3] = channel_view_3;
            MainController.GetManager().ChannelView[4] = channel_view_4;
            MainController.GetManager().ChannelView[1].ChangeMode(ChannelControlModel.chmode.Analyzer);
            MainController.GetManager().ChannelView[2].ChangeMode(ChannelControlModel.chmode.Analyzer);
            MainController.GetManager().ChannelView[3].ChangeMode(ChannelControlModel.chmode.Analyzer);
            MainController.GetManager().ChannelView[4].ChangeMode(ChannelControlModel.chmode.Analyzer);
            channel_view_4.ChangeMode(ChannelControlModel.chmode.Analyzer);
            channel_view_3.ChangeMode(ChannelControlModel.chmode.Analyzer);
            channel_view_2.ChangeMode(ChannelControlModel.chmode.Analyzer);
            channel_view_1.ChangeMode(ChannelControlModel.chmode.Analyzer);
            // Each channel gets a fixed trace colour so a channel can be matched across its
            // button, pane and graph.
            channel_view_1.SetGraphColor(Color.FromRgb(152, 178, 230));
            channel_view_2.SetGraphColor(Color.FromRgb(255, 223, 128));
            channel_view_3.SetGraphColor(Color.FromRgb(119, 221, 119));
            channel_view_4.SetGraphColor(Color.FromRgb(224, 133, 163));
            // Both Text and Value are set because the two readers differ: the capture handlers
            // parse Text, while the text change handler copies Value into MainController.
            tb_nbSamples.Text = "1800";
            tb_nbSamples.Value = 1800;
            lbl_nbSamples.Content = $"Samples{Environment.NewLine}Number";
        }

        [AddToLog]
        public void InitializePopup()
        {
            // This is only a starting container. Each button click resets it to the window that
            // actually hosts this control.
            MLPopupManager.getManager().SetContainer(Application.Current.MainWindow as MainWindow);
            // The four popups are identical, 200 by 120, movable and not pinnable, and differ only
            // in name and in the ChannelSettings they show.
            ch1 = new MLPopup()
            {
                IsMovable = true,
                IsPinnable = false,
                Name = "Config_Ch1",
                PopupAlignment = PopupAlignment.Bottom,
                PopupProperties = new PopupProperties()
                {
                    width = 200,
                    height = 120
                },
                PopupContent = channel1,
            };
            ch2 = new MLPopup()
            {
                IsMovable = true,
                IsPinnable = false,
                Name = "Config_Ch2",
                PopupAlignment = PopupAlignment.Bottom,
                PopupProperties = new PopupProperties()
                {
                    width = 200,
                    height = 120
                },
                PopupContent = channel2,
            };
            ch3 = new MLPopup()
            {
                IsMovable = true,
                IsPinnable = false,
                Name = "Config_Ch3",
                PopupAlignment = PopupAlignment.Bottom,
                PopupProperties = new PopupProperties()
                {
                    width = 200,
                    height = 120
                },
                PopupContent = channel3,
            };
            ch4 = new MLPopup()
            {
                IsMovable = true,
                IsPinnable = false,
                Name = "Config_Ch4",
                PopupAlignment = PopupAlignment.Bottom,
                PopupProperties = new PopupProperties()
                {
                    width = 200,
                    height = 120
                },
                PopupContent = channel4,
            };
        }

        [AddToLog]
        private async void btn_capture_OnActionTriggered(object sender, EventArgs e)
        {
            try
            {
                // A non-numeric entry makes Convert.ToInt32 throw, and a negative count makes the
                // array allocation throw. Both are caught below and logged, and no view is
                // touched. The arrays are allocated before the connection check.
                nbSamples = Convert.ToInt32(tb_nbSamples.Text);
                xPattern = new double[nbSamples.Value];
                yValue = new double[4][];
                // Rectangular block with one row per channel and one column per sample, for
                // example 4 × 1800 with the default count.
                var yArray = new double[4, nbSamples.Value];

                // On a lost connection the user sees an error box and the method returns, so views
                // keep their previous data.
                if (!DeviceManager.GetManager().GetConnectionStatus())
                {
                    var message = "Device not connected! ";
                    MLMsgBox.Show("Connection Failure", message, MessageBoxType.Error);
                    Logger.Exception($"<{this.GetType().Name}::{System.Reflection.MethodBase.GetCurrentMethod().Name}> Connection Failure");
                    return;
                }

                // Both preallocated arrays are passed in, and the loop below feeds the views from
                // those same arrays. Unlike the click handler, this path does not enter the busy
                // state.
                await DeviceManager.GetManager().ReadADCData(nbSamples.Value, xPattern, yArray);
                yValue = ToJaggedArray<double>(yArray);

                // Runs i from 1 to 4 to match the ChannelView keys. Views in any other mode are
                // skipped and keep their old trace.
                for (int i = 1; i < 5; i++)
                {
                    if (MainController.GetManager().ChannelView[i].GetChannelMode() == ChannelControlModel.chmode.Analyzer)
                    { 
                        MainController.GetManager().ChannelView[i].SetData(xPattern, yValue[i - 1]);
                    }
                }
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        [AddToLog]
        private void MLButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Dispatches on the button's XAML name. A sender that is not an MLButton makes the
            // cast throw, and unknown names fall through to default with no popup.
            switch (((MLButton)sender).Name)
            {
                case "btn_ch1":
                    // The container is set on every click to the window holding this control. Cast
                    // as a chromeless window, it becomes null if the host is some other window
                    // type.
                    MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as MLChromelessWindow);
                    // closeIfAlreadyOpened lets a second click on the same button close the popup
                    // it opened.
                    MLPopupManager.getManager().ShowPopup(ch1, sender, stick: false, closeIfAlreadyOpened: true);
                    break;
                case "btn_ch2":
                    MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as MLChromelessWindow);
                    MLPopupManager.getManager().ShowPopup(ch2, sender, stick: false, closeIfAlreadyOpened: true);
                    break;
                case "btn_ch3":
                    MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as MLChromelessWindow);
                    MLPopupManager.getManager().ShowPopup(ch3, sender, stick: false, closeIfAlreadyOpened: true);
                    break;
                case "btn_ch4":
                    MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as MLChromelessWindow);
                    MLPopupManager.getManager().ShowPopup(ch4, sender, stick: false, closeIfAlreadyOpened: true);
                    break;
                default:
                    break;
            }
            e.Handled = true;
        }

        [AddToLog]
        void ChangeChannelState(int channel, DockState state)
        {
            switch (channel)
            {
                case 1:
                    DockingManager.SetState(this.Channel1, state);
                    break;
                case 2:
                    DockingManager.SetState(this.Channel2, state);
                    break;
                case 3:
                    DockingManager.SetState(this.Channel3, state);
                    break;
                case 4:
                    DockingManager.SetState(this.Channel4, state);
                    break;
                default:
                    break;
            }
        }

        [AddToLog]
        public void SetState(int channel, bool state)
        {
            switch (channel)
            {
                case 1:
                    btn_ch1.Selected = state;
                    break;
                case 2:
                    btn_ch2.Selected = state;
                    break;
                case 3:
                    btn_ch3.Selected = state;
                    break;
                case 4:
                    btn_ch4.Selected = state;
                    break;
                default:
                    break;
            }
        }

        [AddToLog]
        private void MLWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A button is selected exactly when its pane is not Hidden; every other dock state
            // counts as shown. The four calls are independent, so their order has no effect.
            SetState(4, (!(DockingManager.GetState(this.Channel4) == DockState.Hidden)));
            SetState(3, (!(DockingManager.GetState(this.Channel3) == DockState.Hidden)));
            SetState(2, (!(DockingManager.GetState(this.Channel2) == DockState.Hidden)));
            SetState(1, (!(DockingManager.GetState(this.Channel1) == DockState.Hidden)));
            e.Handled = true;
        }

        //update the open/close state of the channel when the DockControl could be open/close
        [AddToLog]
        private void dockingmanager_DockStateChanged(FrameworkElement sender, Syncfusion.Windows.Tools.Controls.DockStateEventArgs e)
        {
            // Only panes whose name contains "Channel" are handled; dock changes on any other
            // element are ignored.
            if (sender.Name.Contains("Channel"))
            {
                // The channel number is the last character of the pane name, so "Channel3" gives
                // 3. A name ending in a non-digit throws here, and this handler has no catch.
                int channel = Convert.ToInt32(sender.Name.Substring(sender.Name.Length - 1));

                // When a pane is hidden, its settings checkbox is cleared so the popup shows the
                // same state as the docking area.
                if (DockingManager.GetState(sender) == DockState.Hidden)
                {
                    switch (sender.Name)
                    {
                        case "Channel1":
                            channel1.cb_visibility.IsChecked = false;
                            break;
                        case "Channel2":
                            channel2.cb_visibility.IsChecked = false;
                            break;
                        case "Channel3":
                            channel3.cb_visibility.IsChecked = false;
                            break;
                        case "Channel4":
                            channel4.cb_visibility.IsChecked = false;
                            break;
                        default:
                            break;
                    }
                }
               
                // Runs for every dock state, not only Hidden, so docking or floating a pane marks
                // its button selected again.
                UpdateChannelView(channel, DockingManager.GetState(sender));
            }
        }

        // handle DockState actions, default: Open/Close
        [AddToLog]
        void UpdateChannelView(int channel, DockState state)
        {
            // Starts as not visible, so states not listed below leave the button unselected.
            bool newstate = false;
            // Document, Float and a docked side count as visible, as when the window loads; any
            // other state leaves newstate false, the same as Hidden.
            if ((state == DockState.Document) || (state == DockState.Float) || (state == DockState.Dock))//it is visible
            {
                newstate = true;
            }
            else if (state == DockState.Hidden)
            {
                newstate = false;
            }
            // Only the button is updated here; the pane has already reached this state.
            SetState(channel, newstate);
        }

        [AddToLog]
        private void channel_Setting_OnChSettingsChanged(bool status, string ch, RoutedEventArgs e)
        {
            // A false status shows the channel as a document pane, and a true status hides it. For
            // example, a false status with a name ending in "2" selects btn_ch2 and docks Channel2
            // as a Document.
            if (status == false)
            {
                // As with the pane names, the channel number is the last character of ch, and a
                // non-digit there throws.
                int channel = Convert.ToInt32(ch.Substring(ch.Length - 1));
                DockState state = DockState.Document;
                switch (channel)//icon update
                {
                    case 1:
                        btn_ch1.Selected = true;
                        break;
                    case 2:
                        btn_ch2.Selected = true;
                        break;
                    case 3:
                        btn_ch3.Selected = true;
                        break;
                    case 4:
                        btn_ch4.Selected = true;
                        break;
                    default:
                        break;
                }
                // The button is set first, then the pane. The dock change this starts may also
                // pass through dockingmanager_DockStateChanged, which sets the same button state
                // again.
                ChangeChannelState(channel, state);
            }
            else
            {
                // The hide branch mirrors the show branch: it clears the button, then hides the
                // pane.
                int channel = Convert.ToInt32(ch.Substring(ch.Length - 1));
                DockState state = DockState.Hidden;
                switch (channel)//icon update
                {
                    case 1:
                        btn_ch1.Selected = false;
                        break;
                    case 2:
                        btn_ch2.Selected = false;
                        break;
                    case 3:
                        btn_ch3.Selected = false;
                        break;
                    case 4:
                        btn_ch4.Selected = false;
                        break;
                    default:
                        break;
                }
                ChangeChannelState(channel, state);
            }
            // Marked handled so the settings change does not bubble further.
            e.Handled = true;
        }

        [AddToLog]
        void channel_view_getMarkers(double x, double y, int index)
        {
            // The index selects the label pair for that channel; any index outside 1 to 4 updates
            // nothing.
            switch (index)
            {
                case 1:
                    // Both values are rounded to two decimals before display, so x = 12.3456
                    // appears as "X value: 12.35 ms".
                    lbl_ch1_x.Content = "X value: " + Math.Round(x, 2).ToString() + " ms";
                    lbl_ch1_y.Content = "Y value: " + Math.Round(y, 2).ToString() + " mV";
                    Console.WriteLine(x);
                    Console.WriteLine(y);
                    break;
                case 2:
                    lbl_ch2_x.Content = "X value: " + Math.Round(x, 2).ToString() + " ms";
                    lbl_ch2_y.Content = "Y value: " + Math.Round(y, 2).ToString() + " mV";
                    break;
                case 3:
                    lbl_ch3_x.Content = "X value: " + Math.Round(x, 2).ToString() + " ms";
                    lbl_ch3_y.Content = "Y value: " + Math.Round(y, 2).ToString() + " mV";
                    break;
                case 4:
                    lbl_ch4_x.Content = "X value: " + Math.Round(x, 2).ToString() + " ms";
                    lbl_ch4_y.Content = "Y value: " + Math.Round(y, 2).ToString() + " mV";
                    break;
                default:
                    break;
            }
        }

        [AddToLog]
        private void channel_OnChHMChanged(bool status, string ch, RoutedEventArgs e)
        {
            // Both branches pass status straight to the view, so the horizontal marker follows
            // status directly. The channel number is again taken from the last character of ch.
            if (status == false)
            {
                int channel = Convert.ToInt32(ch.Substring(ch.Length - 1));
                switch (channel)
                {
                    case 1:
                        channel_view_1.ChangeHorizontalMarkerState(status);
                        break;
                    case 2:
                        channel_view_2.ChangeHorizontalMarkerState(status);
                        break;
                    case 3:
                        channel_view_3.ChangeHorizontalMarkerState(status);
                        break;
                    case 4:
                        channel_view_4.ChangeHorizontalMarkerState(status);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                int channel = Convert.ToInt32(ch.Substring(ch.Length - 1));
                switch (channel)
                {
                    case 1:
                        channel_view_1.ChangeHorizontalMarkerState(status);
                        break;
                    case 2:
                        channel_view_2.ChangeHorizontalMarkerState(status);
                        break;
                    case 3:
                        channel_view_3.ChangeHorizontalMarkerState(status);
                        break;
                    case 4:
                        channel_view_4.ChangeHorizontalMarkerState(status);
                        break;
                    default:
                        break;
                }
            }
            e.Handled = true;
        }

        [AddToLog]
        private void channel_OnChVMChanged(bool status, string ch, RoutedEventArgs e)
        {
            // Same pattern as the horizontal markers: status is forwarded unchanged to the chosen
            // view's vertical marker.
            if (status == false)
            {
                int channel = Convert.ToInt32(ch.Substring(ch.Length - 1));
                switch (channel)
                {
                    case 1:
                        channel_view_1.ChangeVerticalMarkerState(status);
                        break;
                    case 2:
                        channel_view_2.ChangeVerticalMarkerState(status);
                        break;
                    case 3:
                        channel_view_3.ChangeVerticalMarkerState(status);
                        break;
                    case 4:
                        channel_view_4.ChangeVerticalMarkerState(status);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                int channel = Convert.ToInt32(ch.Substring(ch.Length - 1));
                switch (channel)
                {
                    case 1:
                        channel_view_1.ChangeVerticalMarkerState(status);
                        break;
                    case 2:
                        channel_view_2.ChangeVerticalMarkerState(status);
                        break;
                    case 3:
                        channel_view_3.ChangeVerticalMarkerState(status);
                        break;
                    case 4:
                        channel_view_4.ChangeVerticalMarkerState(status);
                        break;
                    default:
                        break;
                }
            }
            e.Handled = true;
        }

        [AddToLog]
        private void tb_nbSamples_OnTextChange(object sender, TextChangedEventArgs e)
        {
            // Publishes the count from Value to MainController on every text change. The local
            // captures still parse Text when they run, which is why the constructor sets both.
            MainController.GetManager().NbSamples = Convert.ToInt32(tb_nbSamples.Value);
            e.Handled = true;
        }

        /// <summary>
        /// Capture Asynchronous
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [AddToLog]
        private async void btn_capture_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same parsing and allocation as the action-trigger capture. Bad input throws into
                // the catch below, which clears the busy state and logs.
                nbSamples = Convert.ToInt32(tb_nbSamples.Text);
                xPattern = new double[nbSamples.Value];
                yValue = new double[4][];
                var yArray = new double[4, nbSamples.Value];

                if (!DeviceManager.GetManager().GetConnectionStatus())
                {
                    var message = "Device not connected! ";
                    MLMsgBox.Show("Connection Failure", message, MessageBoxType.Error);
                    Logger.Exception($"<{this.GetType().Name}::{System.Reflection.MethodBase.GetCurrentMethod().Name}> Connection Failure");
                    return;
                }

                // The busy state is entered only after the connection check, so the early return
                // above has nothing to clear.
                MainController.GetManager().EnterBusyState(true, "Capturing data...");
                await DeviceManager.GetManager().ReadADCData(nbSamples.Value, xPattern, yArray);//sample count for a channel
                yValue = ToJaggedArray<double>(yArray);

                // Feeds only views in Analyzer mode; row i-1 goes to channel i.
                for (int i = 1; i < 5; i++)
                {
                    if (MainController.GetManager().ChannelView[i].GetChannelMode() == ChannelControlModel.chmode.Analyzer)
                    {
                        MainController.GetManager().ChannelView[i].SetData(xPattern, yValue[i - 1]);
                    }
                }

                // If the read or SetData throws, this line is skipped and the catch clears the
                // busy state.
                MainController.GetManager().EnterBusyState(false, "");
            }
            catch (Exception ex)
            {
                // Clears the busy indicator on failure so the UI does not stay blocked after an
                // exception.
                MainController.GetManager().EnterBusyState(false, "");
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            // Reached after success or a caught exception, but the disconnected early return skips
            // it.
            e.Handled = true;
        }

        [AddToLog]
        private static T[][] ToJaggedArray<T>(T[,] array)
        {
            // One inner array per row of dimension 0, each as long as dimension 1. For example, a
            // 4 × 1800 block gives 4 arrays of 1800.
            var jagged = new T[array.GetLength(0)][];
            for (int i = 0; i < jagged.Length; i++)
            {
                jagged[i] = new T[array.GetLength(1)];
                for (int j = 0; j < jagged[i].Length; j++)
                {
                    // Copies element by element, so the rows are new arrays and do not share
                    // storage with the source block.
                    jagged[i][j] = array[i, j];
                }
            }
            // A block with zero columns gives the right number of empty rows, and a block with
            // zero rows gives an empty outer array.
            return jagged;
        }
    }
}
