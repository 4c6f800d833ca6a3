/*
 * A WPF message box built as a UserControl. It is marked obsolete with the error flag, so any code
 * that references it fails to compile. A caller instance's Show builds a fresh MLMessageBox with
 * the text, title and button labels, and places it in a borderless transparent Window shown
 * modally. The new control and the window are kept in the static fields msg and window. The button
 * and close handlers read those fields to hide the control and close the window, and they record
 * State and Result for the caller to read after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ML
{
    [Obsolete("MLMessageBox is deprecated, please use MLMsgBox instead.", true)]
    public partial class MLMessageBox : UserControl, INotifyPropertyChanged
    {
        #region Declaration
        /// <summary>
        /// Raised only for DialogMessage and CloseImage. The other properties are dependency
        /// properties, and WPF bindings observe those without this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Records which button closed the dialog. UNSTATE is the lone button of the Cancel layout,
        /// STATE1 is the first of two buttons, and STATE2 is the second button or the close button.
        /// </summary>
        public enum BUTTONSTATE
        {
            UNSTATE = -1,
            STATE1 = 0,
            STATE2 = 1
        };
        /// <summary>
        /// Selects the button layout: Cancel shows one button across both grid columns, while
        /// OkCancel and YesNo show two buttons.
        /// </summary>
        public enum MESSAGEBUTTONS
        {
            Cancel = 0,
            OkCancel = 1,
            YesNo = 2
        }

        public delegate void ShowMessageBoxEventHandler();
        public event ShowMessageBoxEventHandler OnShowMessageBox;

        /// <summary>
        /// Static and shared by every instance: each Show call overwrites both fields, so the
        /// handlers only reach the most recently opened dialog.
        /// </summary>
        private static Window window;
        private static MLMessageBox msg;

        /// <summary>
        /// Show copies this path into each new dialog, so a CloseImage set on the calling instance
        /// carries over to the popup.
        /// </summary>
        private string closeImage_ = @"pack://application:,,,/ML-FrameWork;component/Images/close.png";

        private static readonly DependencyProperty StateDependancy =
            DependencyProperty.Register("State", typeof(BUTTONSTATE), typeof(MLMessageBox));

        /// <summary>
        /// Registered without metadata, so its default is MessageBoxResult.None. The close button
        /// never sets it, so closing that way leaves None as the result.
        /// </summary>
        private static readonly DependencyProperty ResultDependancy =
            DependencyProperty.Register("Result", typeof(MessageBoxResult), typeof(MLMessageBox));


        private static readonly DependencyProperty StateMessageDependancy =
            DependencyProperty.Register("StateMessage", typeof(MESSAGEBUTTONS), typeof(MLMessageBox));

        private static readonly DependencyProperty DialogMessageDependancy =
            DependencyProperty.Register("DialogMessage", typeof(string), typeof(MLMessageBox));

        private static readonly DependencyProperty DialogButton1Dependancy =
          DependencyProperty.Register("DialogButton1", typeof(string), typeof(MLMessageBox));

        private static readonly DependencyProperty DialogButton2Dependancy =
          DependencyProperty.Register("DialogButton2", typeof(string), typeof(MLMessageBox));

        private static readonly DependencyProperty IconDependancy =
          DependencyProperty.Register("Icon", typeof(System.Windows.Media.ImageSource), typeof(MLMessageBox));
        public static readonly DependencyProperty BackGroundImageProperty =
         DependencyProperty.Register("BackGroundImage", typeof(string), typeof(MLMessageBox),
             new PropertyMetadata(@"/ML-Framework;component/Images/msgbx-bckgrd.PNG"));

        /// <summary>
        /// Read from the calling instance to size the popup window. The defaults of 250 by 150 lie
        /// inside the window's limits of 200–400 wide and 100–200 high.
        /// </summary>
        private static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(MLMessageBox), new PropertyMetadata(250.0));
        private static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(MLMessageBox), new PropertyMetadata(150.0));

        private static readonly DependencyProperty IconVisibleProperty =
            DependencyProperty.Register("IconVisible", typeof(bool), typeof(MLMessageBox), new PropertyMetadata(false));

        #endregion

        public BUTTONSTATE State
        {
            get { return (BUTTONSTATE)GetValue(StateDependancy); }
            set { SetValue(StateDependancy, value); }
        }
        public MessageBoxResult Result
        {
            get { return (MessageBoxResult)GetValue(ResultDependancy); }
            set { SetValue(ResultDependancy, value); }
        }

        public MESSAGEBUTTONS StateMessage
        {
            get { return (MESSAGEBUTTONS)GetValue(StateMessageDependancy); }
            set { SetValue(StateMessageDependancy, value); }
        }

        public string DialogMessage
        {
            get { return (string)GetValue(DialogMessageDependancy); }
            // Sets the dependency property and also raises PropertyChanged. Bindings and SetValue
            // calls skip this CLR wrapper, so the extra notification only fires when code assigns
            // DialogMessage directly.
            set
            {
                SetValue(DialogMessageDependancy, value);
                OnPropertyChanged("DialogMessage");
            }
        }
        public string DialogButton1
        {
            get { return (string)GetValue(DialogButton1Dependancy); }
            // Pushes the label straight onto the Button1 control as well. A value set through
            // SetValue or a binding reaches only the dependency property, not the button.
            set
            {
                SetValue(DialogButton1Dependancy, value);
                Button1.ButtonContent = value;
            }
        }
        public string DialogButton2
        {
            get { return (string)GetValue(DialogButton2Dependancy); }
            set
            {
                SetValue(DialogButton2Dependancy, value);
                Button2.ButtonContent = value;
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get { return (System.Windows.Media.ImageSource)GetValue(IconDependancy); }
            set { SetValue(IconDependancy, value); }
        }

        public System.Windows.Media.ImageSource Image
        {
            get
            {
                // Builds a new BitmapImage from the relative pack URI on every read. Nothing is
                // cached.
                return new BitmapImage(new Uri(@"/ML-FrameWork;component/Images/msgbx-bckgrd.PNG", UriKind.Relative));
            }
        }
        public string BackGroundImage
        {
            get { return (string)this.GetValue(BackGroundImageProperty); }
            set { this.SetValue(BackGroundImageProperty, value); }
        }

        public string CloseImage
        {
            get { return closeImage_; }
            // A plain field rather than a dependency property, so change notification has to go
            // through PropertyChanged.
            set
            {
                this.closeImage_ = value;
                OnPropertyChanged("CloseImage");
            }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        public Boolean IconVisible
        {
            get { return (Boolean)GetValue(IconVisibleProperty); }
            set { SetValue(IconVisibleProperty, value); }
        }

        /// <summary>
        /// DataContext is set to the control itself, so the XAML bindings resolve against its own
        /// properties. The control starts Hidden, and Show makes the copy it displays Visible.
        /// </summary>
        public MLMessageBox()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Visibility = Visibility.Hidden;
        }
        private void Button1_OnClick(object sender, RoutedEventArgs e)
        {
            // The control is hidden and the window closed before State and Result are assigned.
            // Both assignments happen in the same handler, so they are in place by the time
            // ShowDialog returns to Show.
            msg.Visibility = Visibility.Hidden;
            window.Close();
            // StateMessage == MESSAGEBUTTONS.Cancel is the Cancel-only layout, where this lone button reports UNSTATE
            // and Cancel. Otherwise it is the first of two buttons and reports STATE1 with OK or
            // Yes.
            State = StateMessage == MESSAGEBUTTONS.Cancel ? BUTTONSTATE.UNSTATE : BUTTONSTATE.STATE1;
            Result = StateMessage == MESSAGEBUTTONS.Cancel ? MessageBoxResult.Cancel : (StateMessage == MESSAGEBUTTONS.OkCancel ? MessageBoxResult.OK : MessageBoxResult.Yes);
        }

        /// <summary>
        /// The second button appears only in the OkCancel and YesNo layouts. It reports Cancel for
        /// OkCancel and No for YesNo.
        /// </summary>
        private void Button2_OnClick(object sender, RoutedEventArgs e)
        {
            msg.Visibility = Visibility.Hidden;
            window.Close();
            State = BUTTONSTATE.STATE2;
            Result = ((StateMessage == MESSAGEBUTTONS.Cancel || StateMessage == MESSAGEBUTTONS.OkCancel) ? MessageBoxResult.Cancel : MessageBoxResult.No);
        }

        /// <summary>
        /// Modal, with no icon. It returns the window after ShowDialog has come back, so the window
        /// is already closed. Any exception while building or showing the dialog returns null
        /// instead.
        /// </summary>
        public Window Show(string message, MESSAGEBUTTONS btns = MESSAGEBUTTONS.Cancel, string title = "", string[] btnMessage = null)
        {
            try
            {
                msg = new MLMessageBox {DialogMessage = message};
                msg.lblTitle.Content = title;
                msg.StateMessage = btns;
                // A value outside the three enum members falls to default, which leaves both
                // button labels unset.
                switch (btns)
                {
                    case MESSAGEBUTTONS.Cancel:
                        msg.Button1.SetValue(Grid.ColumnSpanProperty, 2);
                        // One custom label is enough here. For example, new[] { "Close" } labels
                        // the lone button "Close".
                        msg.DialogButton1 = btnMessage == null || btnMessage.Length < 1 ? "Cancel" : btnMessage[0];
                        msg.Button2.Visibility = Visibility.Hidden;
                        break;
                    case MESSAGEBUTTONS.OkCancel:
                        // The two-button layouts take custom labels only when at least two are
                        // given. A one-element array is ignored, and both defaults are used.
                        if (btnMessage == null || btnMessage.Length < 2)
                        {
                            msg.DialogButton1 = "Ok";
                            msg.DialogButton2 = "Cancel";
                        }
                        else
                        {
                            msg.DialogButton1 = btnMessage[0];
                            msg.DialogButton2 = btnMessage[1];
                        }
                        break;
                    case MESSAGEBUTTONS.YesNo:
                        if (btnMessage == null || btnMessage.Length < 2)
                        {
                            msg.DialogButton1 = "Yes";
                            msg.DialogButton2 = "No";
                        }
                        else
                        {
                            msg.DialogButton1 = btnMessage[0];
                            msg.DialogButton2 = btnMessage[1];
                        }
                        break;
                    default:
                        break;
                }
                // IconVisible is false here, so only the icon overload shows an icon.
                msg.CloseImage = this.closeImage_;
                msg.Visibility = Visibility.Visible;
                msg.IconVisible = false;
                // Width and Height come from the calling instance and are clamped by the Min and
                // Max limits. A Width of 500 would show as 400, and a Height of 50 would show as
                // 100.
                window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,                    
                    ResizeMode = ResizeMode.NoResize,
                    Background = System.Windows.Media.Brushes.Transparent,
                    AllowsTransparency = true,
                    MinHeight = 100,
                    MaxHeight = 200,
                    MinWidth = 200,
                    MaxWidth = 400,
                    Width = this.Width,
                    Height = this.Height,
                    Title = title,
                    Content = msg
                };
                // Window_MouseDown belongs to the calling instance but drags the static window.
                // Removing the handler before adding it leaves at most one subscription from this
                // instance.
                window.MouseDown -= Window_MouseDown;
                window.MouseDown += Window_MouseDown;
                window.ShowDialog();
                return window;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Same flow as the other Show, plus an icon chosen from messageBoxImage. It returns
        /// msg.Result, which the clicked button's handler set: OK, Cancel, Yes or No. If the close
        /// button was used it returns None, and any exception also returns None.
        /// </summary>
        public MessageBoxResult Show(string message, MessageBoxImage messageBoxImage, MESSAGEBUTTONS btns = MESSAGEBUTTONS.Cancel, string title = "", string[] btnMessage = null)
        {
            try
            {
                msg = new MLMessageBox {DialogMessage = message};
                msg.lblTitle.Content = title;
                msg.StateMessage = btns;
                switch (btns)
                {
                    case MESSAGEBUTTONS.Cancel:
                        msg.Button1.SetValue(Grid.ColumnSpanProperty, 2);
                        msg.DialogButton1 = btnMessage == null || btnMessage.Length < 1 ? "Cancel" : btnMessage[0];
                        msg.Button2.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case MESSAGEBUTTONS.OkCancel:

                        if (btnMessage == null || btnMessage.Length < 2)
                        {
                            msg.DialogButton1 = "Ok";
                            msg.DialogButton2 = "Cancel";
                        }
                        else
                        {
                            msg.DialogButton1 = btnMessage[0];
                            msg.DialogButton2 = btnMessage[1];
                        }
                        break;
                    case MESSAGEBUTTONS.YesNo:
                        if (btnMessage == null || btnMessage.Length < 2)
                        {
                            msg.DialogButton1 = "Yes";
                            msg.DialogButton2 = "No";
                        }
                        else
                        {
                            msg.DialogButton1 = btnMessage[0];
                            msg.DialogButton2 = btnMessage[1];
                        }
                        break;
                    default:
                        break;
                }

                // The icon is converted once, before the dialog is shown, and set on msg.
                // IconVisible is then switched on.
                msg.Icon = this.DisplayImage(messageBoxImage);
                msg.CloseImage = this.closeImage_;
                msg.Visibility = Visibility.Visible;
                msg.IconVisible = true;
                window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,                    
                    ResizeMode = ResizeMode.NoResize,
                    Background = System.Windows.Media.Brushes.Transparent,
                    AllowsTransparency = true,
                    MinHeight = 100,
                    MaxHeight = 200,
                    MinWidth = 200,
                    MaxWidth = 400,
                    Width = this.Width,
                    Height = this.Height,
                    Title = title,
                    Content = msg
                };
                window.MouseDown -= Window_MouseDown;
                window.MouseDown += Window_MouseDown;                               
                window.ShowDialog();

                return msg.Result;
            }
            catch (Exception)
            {
                return MessageBoxResult.None;
            }
        }

        /// <summary>
        /// Maps a MessageBoxImage to a System.Drawing system icon. Warning shares the Exclamation
        /// case. None and anything unlisted fall back to Information.
        /// </summary>
        private ImageSource DisplayImage(MessageBoxImage image)
        {
            // Warning and Exclamation share one value in MessageBoxImage, as do Error and Hand,
            // and Information and Asterisk. That is why one label per icon covers the aliases.
            System.Drawing.Icon myicon;
            switch (image)
            {
                case MessageBoxImage.Warning:
                case MessageBoxImage.Exclamation:
                    myicon = System.Drawing.SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Error:
                    myicon = System.Drawing.SystemIcons.Hand;
                    break;
                case MessageBoxImage.Information:
                    myicon = System.Drawing.SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    myicon = System.Drawing.SystemIcons.Question;
                    break;
                default:
                    myicon = System.Drawing.SystemIcons.Information;
                    break;
            }
            return this.ToImageSource(myicon);
        }
        private System.Windows.Media.ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            // Creates a WPF bitmap from the native icon handle. Int32Rect.Empty takes the whole
            // icon, and the empty size options keep its native size.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down. Limiting the drag to left-button presses
            // keeps other buttons from starting a move.
            if (e.ChangedButton == MouseButton.Left)
            {
                window.DragMove();
            }
        }

        /// <summary>
        /// Closes the dialog as STATE2 but leaves Result at its prior value. On a fresh dialog that
        /// value is None.
        /// </summary>
        private void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {
            msg.Visibility = Visibility.Hidden;
            window.Close();
            State = BUTTONSTATE.STATE2;
        }

        /// <summary>
        /// Gives the control focus as soon as it loads inside the popup window.
        /// </summary>
        private void msgBoxUC_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }
    }
}
