/*
 * Shows a themed, chromeless WPF dialog in place of the standard message box. Each static Show
 * overload builds a new instance and fills its templated text, title, buttons and icon. It then
 * applies the current theme and blocks in ShowDialog until a button click stores the choice in a
 * static result and closes the box. The constructor merges the MessageBoxStyle dictionary and
 * applies the template at once, so parts such as txtMsg and the buttons exist before Show uses
 * them. Title-bar code handles dragging, restoring a maximized box by dragging, a native system
 * menu, and DPI-dependent margins for the layout root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace ML
{
  public class MLMsgBox : Window, IMLVisual
  {
    #region Private Fields

    /// <summary>
    /// Captured in OnSourceInitialized once the native window exists.
    /// </summary>
    private HwndSource _hwndSource;
    /// <summary>
    /// Cleared by the button-up handler that also receives handled events.
    /// </summary>
    private bool isMouseButtonDown;
    private bool isManualDrag;
    /// <summary>
    /// Set only when the header is pressed while maximized; OnMouseMove divides it by the
    /// pre-restore size to keep the cursor at the same relative spot.
    /// </summary>
    private Point mouseDownPosition;
    /// <summary>
    /// Stored just before a normal-state DragMove; OnStateChanged compares it with Left/Top to pick
    /// the from-minimized margin.
    /// </summary>
    private Point positionBeforeDrag;
    /// <summary>
    /// Working-area width and height (X = width, Y = height) of the screen last seen, so a
    /// resolution change while maximized can be detected in OnSizeChanged.
    /// </summary>
    private Point previousScreenBounds;
    /// <summary>
    /// The box currently shown by Show. It is static, so Button_Click on any instance closes
    /// whichever box this points at.
    /// </summary>
    private static MLMsgBox _messageBox;
    /// <summary>
    /// Shared by every box; Show resets it to None before showing, so closing without a dialog
    /// button returns None.
    /// </summary>
    private static MessageBoxResult _result = MessageBoxResult.No;
    public static readonly DependencyProperty CloseImageProperty;
    public static readonly DependencyProperty MaximizeImageProperty;
    public static readonly DependencyProperty RestoreImageProperty;
    public static readonly DependencyProperty MinimizeImageProperty;
    public static readonly DependencyProperty ShowMinimiseButtonProperty;
    public static readonly DependencyProperty ShowMaximiseButtonProperty;
    public static readonly DependencyProperty ShowTitleBarProperty;
    private bool dragIsIn = false;
    Point m_lastTitlebarPoint;
    static double m_lastTitlebarPointXTemp = 0.0;
    #endregion Private Fields

    #region Public Constructors
    /// <summary>
    /// Sizes the box to 300x150 and centres it on screen. It then merges the message box style into
    /// the application resources and applies the template right away, so callers can reach template
    /// parts before the window is shown. A dictionary is added to the application-wide merged
    /// dictionaries each time a box is constructed.
    /// </summary>
    public MLMsgBox()
    {
      double dpiscale = SystemHelper.GetCurrentDPIScaleFactor();

      var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);

      this.SizeChanged += OnSizeChanged;
      this.StateChanged += OnStateChanged;
      this.Loaded += OnLoaded;
      this.Closed += MLMsgBox_Closed;
      System.Drawing.Rectangle rect = screen.WorkingArea;

      // The height cap is the working-area pixel height plus 16, turned into device-independent
      // units. For example, 1040 px at scale 1.25 gives 1056 / 1.25 = 844.8; OnLoaded later
      // replaces it with 200.
      this.MaxHeight = (rect.Height + 16) / dpiscale;
      // Static system event; MLMsgBox_Closed removes this handler so the closed box is no longer
      // kept referenced by it.
      Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

      // standard Window events handling (mouse up/down to catch manual drag end)
      this.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseButtonUp), true);
      // Registered with handledEventsToo, so OnDeFocus fires even when a child control has already
      // handled the press.
      this.AddHandler(MouseDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
      this.Width = 300;
      this.Height = 150;

      this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      ResourceDictionary rd = new ResourceDictionary();
      rd.Source = new Uri("pack://application:,,,/ML-Framework;component/Themes/MessageBoxStyle.xaml", UriKind.RelativeOrAbsolute);
      Application.Current.Resources.MergedDictionaries.Add(rd);
      this.Style = rd["MLMessageBoxStyle"] as Style;

      // Forces OnApplyTemplate now instead of at first layout, because Show writes to txtMsg and
      // the buttons before ShowDialog.
      this.ApplyTemplate();
    }
    /// <summary>
    /// When the box closes, popups go back to the main window as their container. A main window of
    /// another type is passed as null. The display-settings handler from the constructor is removed.
    /// </summary>
    private void MLMsgBox_Closed(object sender, EventArgs e)
    {
      Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
      if (Application.Current.MainWindow != null)
      {
        MLPopupManager.getManager().SetContainer(Application.Current.MainWindow as MLChromelessWindow);
      }
    }
    #endregion Public Constructors

    #region Protected Methods

    /// <summary>
    /// Margin for LayoutRoot when maximized, chosen by exact DPI match. NoResize windows get zero,
    /// and after OnLoaded every box is NoResize. A DPI of 144 yields 7,7,3,1; a DPI not listed,
    /// such as 96, keeps the 8-pixel default on all sides.
    /// </summary>
    protected virtual Thickness GetDefaultMarginForDpi()
    {
      Thickness WSMargin;
      int actualdpi = SystemHelper.GetCurrentDPI();

      if (this.ResizeMode == System.Windows.ResizeMode.NoResize)
      {
        return new Thickness(0d);
      }

      //New margins to display managed properly in Maximized mode.
      WSMargin = new Thickness(8, 8, 8, 8);
      if (actualdpi == 120)
      {
        WSMargin = new Thickness(7, 7, 4, 5);
      }
      else if (actualdpi == 144)
      {
        WSMargin = new Thickness(7, 7, 3, 1);
      }
      else if (actualdpi == 168)
      {
        WSMargin = new Thickness(6, 6, 2, 0);
      }
      else if (actualdpi == 192)
      {
        WSMargin = new Thickness(6, 6, 0, 0);
      }
      else if (actualdpi == 240)
      {
        WSMargin = new Thickness(6, 6, 0, 0);
      }

      return WSMargin;
    }

    /// <summary>
    /// Same scheme as GetDefaultMarginForDpi but with the table used when maximizing from a
    /// minimized state or without having moved. For example, 120 DPI gives 6,6,4,6 and an unlisted
    /// DPI gives 7,7,5,7.
    /// </summary>
    protected virtual Thickness GetFromMinimizedMarginForDpi()
    {
      Thickness WSMargin;
      int actualdpi = SystemHelper.GetCurrentDPI();

      if (this.ResizeMode == System.Windows.ResizeMode.NoResize)
      {
        return new Thickness(0d);
      }

      //New margins to display managed properly in Maximized mode.
      WSMargin = new Thickness(7, 7, 5, 7);
      if (actualdpi == 120)
      {
        WSMargin = new Thickness(6, 6, 4, 6);
      }
      else if (actualdpi == 144)
      {
        WSMargin = new Thickness(7, 7, 4, 4);
      }
      else if (actualdpi == 168)
      {
        WSMargin = new Thickness(6, 6, 2, 2);
      }
      else if (actualdpi == 192)
      {
        WSMargin = new Thickness(6, 6, 2, 2);
      }
      else if (actualdpi == 240)
      {
        WSMargin = new Thickness(6, 6, 0, 0);
      }

      return WSMargin;
    }
    #endregion Protected Methods

    #region event handlers
    /// <summary>
    /// Records the current working area and then locks the box to the 200..400 by 100..200 size
    /// range. It hides minimize and maximize and disables resizing, overriding what the constructor
    /// set. The theme is applied here only for owned boxes; Show applies it itself before showing.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // get handle to working area by getting handle to form housing current WPF window
      var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);

      double width = screen.WorkingArea.Width;
      var height = screen.WorkingArea.Height;

      this.previousScreenBounds = new Point(width, height);
      this.MinHeight = 100;
      this.MaxHeight = 200;
      this.MinWidth = 200;
      this.MaxWidth = 400;
      ShowMaximiseButton = false;
      ShowMinimiseButton = false;
      ResizeMode = ResizeMode.NoResize;
      WindowStartupLocation = WindowStartupLocation.CenterScreen;
      if (this.Owner != null)
        ChangeVisual(Common.CurrentTheme);
    }

    /// <summary>
    /// Refreshes the stored working-area size whenever display settings change, so OnSizeChanged
    /// compares against the new bounds.
    /// </summary>
    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
      var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
      double width = screen.WorkingArea.Width;
      var height = screen.WorkingArea.Height;

      this.previousScreenBounds = new Point(width, height);

      this.RefreshWindowState();
    }

    /// <summary>
    /// In the normal state it remembers the actual size; when maximized it detects a working-area
    /// change that the window was not told about.
    /// </summary>
    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (this.WindowState == System.Windows.WindowState.Normal)
      {
        this.HeightBeforeMaximize = this.ActualHeight;
        this.WidthBeforeMaximize = this.ActualWidth;
      }
      else if (this.WindowState == System.Windows.WindowState.Maximized)
      {
        // this is a workaround for the case where the window is maximized, and the screen resolution suddenly
        // changes.  In this case the window position and size has changed, but there is no indication given to
        // the window procedure that told us this.  Thus, the window frame didn't update as a result.  This gives
        // us a chance to do it ourselves.
        var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);

        // previousScreenBounds holds width in X and height in Y; any difference in either counts
        // as a change.
        if (this.previousScreenBounds.X != screen.WorkingArea.Width || this.previousScreenBounds.Y != screen.WorkingArea.Height)
        {
          double width = screen.WorkingArea.Width;
          var height = screen.WorkingArea.Height;

          this.previousScreenBounds = new Point(width, height);
          this.RefreshWindowState();
        }
      }
    }
    public bool ShowMinimiseButton
    {
      get { return (bool)this.GetValue(ShowMinimiseButtonProperty); }
      set { this.SetValue(ShowMinimiseButtonProperty, value); }
    }
    public bool ShowMaximiseButton
    {
      get { return (bool)this.GetValue(ShowMaximiseButtonProperty); }
      set { this.SetValue(ShowMaximiseButtonProperty, value); }
    }
    /// <summary>
    /// Static callback required by PropertyMetadata; it forwards to the instance that owns the
    /// changed value.
    /// </summary>
    private static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as MLMsgBox).OnDependencyChanged(e);
    }
    /// <summary>
    /// Only ShowMaximiseButton is handled. When maximize is shown, the restore button stays hidden;
    /// when it is not, restore appears only while the window is maximized. Nothing happens before
    /// the template supplies RestoreButton.
    /// </summary>
    private void OnDependencyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (e.Property.Name == "ShowMaximiseButton")
      {
        if (RestoreButton != null)
        {
          if ((bool)e.NewValue == true)
          {
            RestoreButton.Visibility = System.Windows.Visibility.Hidden;
          }
          else
          {
            if (WindowState == System.Windows.WindowState.Maximized)
            {
              RestoreButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
              RestoreButton.Visibility = System.Windows.Visibility.Hidden;
            }
          }
        }
      }
    }
    public bool ShowTitleBar
    {
      get { return (bool)this.GetValue(ShowTitleBarProperty); }
      set { this.SetValue(ShowTitleBarProperty, value); }
    }

    /// <summary>
    /// Swaps the maximize and restore buttons and resets the LayoutRoot margin on every state
    /// change. It assumes the template provided MaximizeButton, RestoreButton and LayoutRoot.
    /// </summary>
    private void OnStateChanged(object sender, EventArgs e)
    {
      var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
      Thickness WSMargin = new Thickness(0d);
      // Leaving the maximized state lifts the width cap and recomputes the height cap from the
      // working area in the same way as the constructor.
      if (this.WindowState != WindowState.Maximized)
      {
        double dpiscale = SystemHelper.GetCurrentDPIScaleFactor();
        System.Drawing.Rectangle rect = screen.WorkingArea;
        this.MaxHeight = (rect.Height + 16) / dpiscale;
        this.MaxWidth = double.PositiveInfinity;
        this.MaximizeButton.Visibility = Visibility.Visible;
        this.RestoreButton.Visibility = Visibility.Hidden;
      }
      else
      {
        WSMargin = GetDefaultMarginForDpi();
        // If the window was minimized before, or is still where it was before the last drag, the
        // from-minimized margin table is used instead of the default one.
        if (this.PreviousState == WindowState.Minimized
            || (this.Left == this.positionBeforeDrag.X && this.Top == this.positionBeforeDrag.Y))
        {
          WSMargin = GetFromMinimizedMarginForDpi();
        }

        this.MaximizeButton.Visibility = Visibility.Hidden;
        this.RestoreButton.Visibility = Visibility.Visible;
      }
      LayoutRoot.Margin = WSMargin;
      // Stored after handling, so the next state change can tell whether it came from Minimized.
      PreviousState = WindowState;
    }

    protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);
      // Ends the maximized-drag sequence armed in OnMouseDown.
      dragIsIn = false;
    }


    /// <summary>
    /// A left press over the header that no child has handled starts a native drag. DragMove
    /// returns only after the button is released. If the box is maximized at that point, dragIsIn
    /// is set so a following move can restore it.
    /// </summary>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);
      if (HeaderBar is Grid && !e.Handled && e.ChangedButton == MouseButton.Left && HeaderBar.IsMouseOver)
      {
        m_lastTitlebarPoint = e.GetPosition(this);
        DragMove();
        if (WindowState == System.Windows.WindowState.Maximized)
        {
          dragIsIn = true;
        }

      }
    }

    /// <summary>
    /// While the left button is held over the header of a maximized box with dragIsIn set, the box
    /// restores to normal and continues the drag. The cursor keeps the same fractional position
    /// across the new size: a press at X 200 on a 400-wide box is fraction 0.5, so Left becomes 200
    /// minus half the width after restoring.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // EnsureHandle creates the native window if needed so the monitor lookup has a real handle.
      var handle = new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
      var currentMonitor = MLChromelessWindowInterop.MonitorFromWindow(handle, MONITOR_DEFAULTTONEAREST);
      var primaryMonitor = MLChromelessWindowInterop.MonitorFromWindow(IntPtr.Zero, MONITOR_DEFAULTTOPRIMARY);
      bool isPrimary = (currentMonitor == primaryMonitor);
      if (e.LeftButton == MouseButtonState.Pressed && HeaderBar is Grid && HeaderBar.IsMouseOver && WindowState == System.Windows.WindowState.Maximized && dragIsIn)
      {
        // Cleared first so the restore runs only once per press.
        dragIsIn = false;
        double widthBefore = this.Width;
        double heightBefore = this.Height;

        double posXFraction = mouseDownPosition.X / widthBefore; //Width before changing
        double posYFraction = mouseDownPosition.Y / heightBefore; //Height before changing

        // The branch condition requires Maximized, so wasNormal is false here and the new position
        // is taken from the press point alone.
        bool wasNormal = WindowState == System.Windows.WindowState.Normal;
        WindowState = System.Windows.WindowState.Normal;
        double offsetX = posXFraction * this.Width; //Width after changing
        double offsetY = posYFraction * this.Height;//Height after changing
        Left = mouseDownPosition.X + (wasNormal ? Left : 0) - offsetX;
        Top = mouseDownPosition.Y + (wasNormal ? Top : 0) - offsetY;
        // On a secondary monitor the previous width is added to Left.
        if (!isPrimary)
        {
          Left = Left + widthBefore;
        }


        OnLocationChanged(EventArgs.Empty);

        // Hands the rest of the movement to the native drag loop at the new position.
        DragMove();
      }
    }

    /// <summary>
    /// Raised on every mouse press anywhere in the window, handled or not.
    /// </summary>
    public event System.Action OnDeFocus;
    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      OnDeFocus?.Invoke();
    }

    /// <summary>
    /// Runs for every left-button release, handled or not, and clears the manual-drag flags and any
    /// mouse capture.
    /// </summary>
    private void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
    {
      this.isMouseButtonDown = false;
      this.isManualDrag = false;
      this.ReleaseMouseCapture();
    }

    #endregion event handlers

    #region private methods
    private void RefreshWindowState()
    {
    }
    #endregion private methods

    #region protected methods

    /// <summary>
    /// Template parts looked up by name in OnApplyTemplate; each is null if the template has no
    /// part of that name.
    /// </summary>
    private Button btnCancel { get; set; }
    private Button btnNo { get; set; }
    private Button btnYes { get; set; }
    private Button btnOk { get; set; }
    /// <summary>
    /// Static, so each new box overwrites them in OnApplyTemplate and SetImage acts on the most
    /// recently templated box.
    /// </summary>
    private static Image img { get; set; }
    private static Image imgTitle { get; set; }
    private Grid WindowRoot { get; set; }
    private Grid LayoutRoot { get; set; }
    private Button MinimizeButton { get; set; }
    private Button MaximizeButton { get; set; }
    private Button RestoreButton { get; set; }
    private Button CloseButton { get; set; }
    public string CloseImage
    {
      get { return (string)GetValue(CloseImageProperty); }
      set { SetValue(CloseImageProperty, value); }
    }
    public string MaximizeImage
    {
      get { return (string)GetValue(MaximizeImageProperty); }
      set { SetValue(MaximizeImageProperty, value); }
    }
    public string RestoreImage
    {
      get { return (string)GetValue(RestoreImageProperty); }
      set { SetValue(RestoreImageProperty, value); }
    }
    public string MinimizeImage
    {
      get { return (string)GetValue(MinimizeImageProperty); }
      set { SetValue(MinimizeImageProperty, value); }
    }
    private Grid HeaderBar { get; set; }
    private TextBlock txtMsg { get; set; }
    /// <summary>
    /// Last normal-state actual size, refreshed in OnSizeChanged.
    /// </summary>
    private double HeightBeforeMaximize { get; set; }
    private double WidthBeforeMaximize { get; set; }
    private WindowState PreviousState { get; set; }

    /// <summary>
    /// Registers the image paths and visibility flags with their defaults. It also points the
    /// default style key at this type, which the constructor then overrides with an explicit Style.
    /// </summary>
    static MLMsgBox()
    {
      CloseImageProperty = DependencyProperty.Register("CloseImage", typeof(string), typeof(MLMsgBox), new PropertyMetadata("pack://application:,,,/ML-Framework;component/Images/chlw_close.png"));
      MaximizeImageProperty = DependencyProperty.Register("MaximizeImage", typeof(string), typeof(MLMsgBox), new PropertyMetadata("pack://application:,,,/ML-Framework;component/Images/chlw_maximize.png"));
      RestoreImageProperty = DependencyProperty.Register("RestoreImage", typeof(string), typeof(MLMsgBox), new PropertyMetadata("pack://application:,,,/ML-Framework;component/Images/chlw_restore.png"));
      MinimizeImageProperty = DependencyProperty.Register("MinimizeImage", typeof(string), typeof(MLMsgBox), new PropertyMetadata("pack://application:,,,/ML-Framework;component/Images/chlw_minimize.png"));
      ShowMinimiseButtonProperty = DependencyProperty.Register("ShowMinimiseButton", typeof(bool), typeof(MLMsgBox), new PropertyMetadata(true));
      // Only ShowMaximiseButton has a change callback; the other flags reach the UI through the
      // bindings made in OnApplyTemplate.
      ShowMaximiseButtonProperty = DependencyProperty.Register("ShowMaximiseButton", typeof(bool), typeof(MLMsgBox), new PropertyMetadata(true, OnDependencyChangeWrapper));
      ShowTitleBarProperty = DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(MLMsgBox), new PropertyMetadata(true));
      DefaultStyleKeyProperty.OverrideMetadata(typeof(MLMsgBox), new FrameworkPropertyMetadata(typeof(MLMsgBox)));
    }

    public const int MONITOR_DEFAULTTOPRIMARY = 0x00000001;
    public const int MONITOR_DEFAULTTONEAREST = 0x00000002;
    [DllImport("user32.dll")]
    public static extern IntPtr MonitorFromWindow(IntPtr handle, Int32 flags);
    /// <summary>
    /// Casts whatever GetTemplateChild returns. A missing part stays null and a part of the wrong
    /// type throws InvalidCastException.
    /// </summary>
    public T GetRequiredTemplateChild<T>(string childName) where T : DependencyObject
    {
      return (T)GetTemplateChild(childName);
    }

    /// <summary>
    /// Caches template parts, wires the result buttons and window buttons, and binds button and
    /// header visibility to their bool properties. Each part is checked for presence before use, so
    /// a template without some part still loads.
    /// </summary>
    public override void OnApplyTemplate()
    {
      WindowRoot = this.GetRequiredTemplateChild<Grid>("WindowRoot");
      LayoutRoot = this.GetRequiredTemplateChild<Grid>("LayoutRoot");
      MinimizeButton = GetRequiredTemplateChild<Button>("MinimizeButton");
      MaximizeButton = GetRequiredTemplateChild<Button>("MaximizeButton");
      RestoreButton = GetRequiredTemplateChild<Button>("RestoreButton");
      CloseButton = GetRequiredTemplateChild<Button>("CloseButton");
      HeaderBar = GetRequiredTemplateChild<Grid>("PART_HeaderBar");
      txtMsg = GetRequiredTemplateChild<TextBlock>("txtMsg");
      btnCancel = GetRequiredTemplateChild<Button>("btnCancel");
      btnNo = GetRequiredTemplateChild<Button>("btnNo");
      btnOk = GetRequiredTemplateChild<Button>("btnOk");
      btnYes = GetRequiredTemplateChild<Button>("btnYes");
      img = GetRequiredTemplateChild<Image>("img");
      imgTitle = GetRequiredTemplateChild<Image>("imgTitle");
      // All four result buttons share Button_Click, which tells them apart by sender.
      if (btnCancel is Button)
        btnCancel.Click += Button_Click;
      if (btnNo is Button)
        btnNo.Click += Button_Click;
      if (btnOk is Button)
        btnOk.Click += Button_Click;
      if (btnYes is Button)
        btnYes.Click += Button_Click;
      if (LayoutRoot is Grid && WindowState == WindowState.Maximized)
      {
        LayoutRoot.Margin = GetDefaultMarginForDpi();
      }

      if (CloseButton is Button)
      {
        CloseButton.Click += this.CloseButton_Click;
      }

      if (MinimizeButton is Button)
      {
        MinimizeButton.Click += this.MinimizeButton_Click;
        MinimizeButton.SetBinding(Button.VisibilityProperty, SetVisibilityBinding("ShowMinimiseButton"));
      }

      // Restore starts hidden unless maximize is turned off and the window is already maximized,
      // matching OnDependencyChanged.
      if (RestoreButton is Button)
      {
        RestoreButton.Click += this.RestoreButton_Click;
        if (this.ShowMaximiseButton)
        {
          RestoreButton.Visibility = Visibility.Hidden;
        }
        else if (this.WindowState != System.Windows.WindowState.Maximized)
          RestoreButton.Visibility = Visibility.Hidden;
        else
          RestoreButton.Visibility = Visibility.Visible;
      }

      if (MaximizeButton is Button)
      {
        MaximizeButton.Click += this.MaximizeButton_Click;
        MaximizeButton.SetBinding(Button.VisibilityProperty, SetVisibilityBinding("ShowMaximiseButton"));
      }

      if (HeaderBar is Grid)
      {
        // AddHandler without handledEventsToo, so these run only for presses the header's children
        // have not handled.
        HeaderBar.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnHeaderBarMouseLeftButtonDown));
        HeaderBar.AddHandler(MouseRightButtonUpEvent, new MouseButtonEventHandler(OnHeaderBarMouseRightButtonUp));
        HeaderBar.SetBinding(Grid.VisibilityProperty, this.SetVisibilityBinding("ShowTitleBar"));
      }
      if (MaxHeight != double.PositiveInfinity) iscustommaxhghtused = true;
      if (MaxWidth != double.PositiveInfinity) iscustommaxwidthused = true;
      base.OnApplyTemplate();
    }

    /// <summary>
    /// Two-way binding from this window's named bool property through BoolToVisibility, so a
    /// converter that maps back can also update the property.
    /// </summary>
    private Binding SetVisibilityBinding(string propertyName)
    {
      var visibilityBinding = new Binding()
      {
        Converter = new ML.Converters.BoolToVisibility(),
        Source = this,
        Path = new PropertyPath(propertyName),
        Mode = BindingMode.TwoWay
      };

      return visibilityBinding;
    }

    /// <summary>
    /// Hooks SourceInitialized before the base call so the handler is in place when the native
    /// window is created.
    /// </summary>
    protected override void OnInitialized(EventArgs e)
    {
      SourceInitialized += this.OnSourceInitialized;
      base.OnInitialized(e);
    }

    /// <summary>
    /// Shows the native system menu at the cursor on a right-button release over the header and
    /// lets the chosen command run. Move and Size are grayed in both states. Maximize is grayed
    /// while maximized and Restore otherwise.
    /// </summary>
    protected virtual void OnHeaderBarMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      var helper = new WindowInteropHelper(this);
      var ihandle = helper.Handle.ToInt32();

      System.Windows.Point pointToScreen = this.PointToScreen(System.Windows.Input.Mouse.GetPosition(this));

      var systemMenu = GetSystemMenu(helper.Handle, false);

      if (this.WindowState.Equals(System.Windows.WindowState.Maximized))
      {
        EnableMenuItem(systemMenu, SC_MAXIMIZE, MF_GRAYED);
        EnableMenuItem(systemMenu, SC_MOVE, MF_GRAYED);
        EnableMenuItem(systemMenu, SC_SIZE, MF_GRAYED);
        EnableMenuItem(systemMenu, SC_RESTORE, MF_BYCOMMAND);
      }
      else
      {
        EnableMenuItem(systemMenu, SC_RESTORE, MF_GRAYED);
        EnableMenuItem(systemMenu, SC_MAXIMIZE, MF_BYCOMMAND);
        EnableMenuItem(systemMenu, SC_MOVE, MF_GRAYED);
        EnableMenuItem(systemMenu, SC_SIZE, MF_GRAYED);
      }

      RECT rect = default(RECT);

      // TPM_RETURNCMD makes the call return the chosen command id instead of sending it, or 0 if
      // the menu was dismissed.
      var result = TrackPopupMenu(systemMenu.ToInt32(), TPM_RIGHTBUTTON | TPM_RETURNCMD, (int)pointToScreen.X, (int)pointToScreen.Y, 0, ihandle, ref rect);
      if (result != 0)
        PostMessage(ihandle, WM_SYSCOMMAND, result, 0);
    }

    /// <summary>
    /// Splits header presses into four cases. A press in the top-left 50x36 area (measured from the
    /// layout margin) opens the system menu on a single click and closes the box on a double click.
    /// A double click elsewhere toggles maximize if the window can resize. When maximized it only
    /// records the press point; otherwise it starts a drag.
    /// </summary>
    protected virtual void OnHeaderBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (this.isManualDrag)
      {
        return;
      }

      var position = e.GetPosition(this);
      var headerHeight = 36;
      var closeRightMarginToTitleBar = 50;

      // For example, with a left margin of 7 a click at X 40, Y 20 gives 33, which is within 50,
      // so it counts as the icon area.
      if ((position.X - this.LayoutRoot.Margin.Left) <= closeRightMarginToTitleBar && position.Y <= headerHeight)
      {
        if (e.ClickCount != 2)
        {
          this.OpenSystemContextMenu(e);
        }
        else
        {
          this.Close();
        }

        // Marked handled so the press does not also reach the drag logic in OnMouseDown.
        e.Handled = true;
      }
      else if (e.ClickCount == 2 && this.ResizeMode == System.Windows.ResizeMode.CanResize)
      {
        this.ToggleWindowState();
      }
      else if (this.WindowState == System.Windows.WindowState.Maximized)
      {
        this.isMouseButtonDown = true;
        this.mouseDownPosition = position;
      }
      else
      {
        // DragMove throws when the left button is no longer down; that exception is ignored here.
        try
        {
          this.positionBeforeDrag = new Point(this.Left, this.Top);
          this.DragMove();
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Flips between Maximized and Normal; a minimized window becomes Maximized.
    /// </summary>
    protected void ToggleWindowState()
    {
      if (this.WindowState != System.Windows.WindowState.Maximized)
      {
        this.WindowState = System.Windows.WindowState.Maximized;
      }
      else
      {
        this.WindowState = System.Windows.WindowState.Normal;
      }
    }

    private void MaximizeButton_Click(object sender, RoutedEventArgs e)
    {
      this.ToggleWindowState();
    }

    private void RestoreButton_Click(object sender, RoutedEventArgs e)
    {
      this.ToggleWindowState();
    }

    private void MinimizeButton_Click(object sender, RoutedEventArgs e)
    {
      this.WindowState = System.Windows.WindowState.Minimized;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void OnSourceInitialized(object sender, EventArgs e)
    {
      // Captures the native source once the window handle exists.
      this._hwndSource = (HwndSource)HwndSource.FromVisual(this);
    }

    #endregion protected methods

    #region Internal properties

    public int DpiX => GetDeviceCaps(GetDC(System.IntPtr.Zero), 88);
    public int DpiY => GetDeviceCaps(GetDC(System.IntPtr.Zero), 90);
    /// <summary>
    /// Ratio of the vertical DPI to 96; for example, 144 DPI gives 1 + 48/96 = 1.5.
    /// </summary>
    double DPIOffset
    {
      get
      {
        double o = 1.0;
        Point DPI = MLChromelessWindowInterop.GetDpi(this);
        if (DPI.Y != 96) o = o + ((DPI.Y - 96) / 96);
        return o;
      }
    }
    #endregion Internal properties
    public bool iscustommaxwidthused = false;
    public bool iscustommaxhghtused = false;
    /// <summary>
    /// Shrinks a rectangle by the resize-frame borders: X moves right by one border, Width loses
    /// two borders and Height loses one. At a DPI ratio of 1.5 or more the borders are scaled by 1
    /// minus the excess, so 1.5 halves them and 2.0 (192 DPI) reduces them to zero.
    /// </summary>
    public Rect CalculateClientRectangle(Rect rect)
    {
      double offsetX = SystemParameters.ResizeFrameVerticalBorderWidth;
      double offsetY = SystemParameters.ResizeFrameHorizontalBorderHeight;
      double dpiadj = DPIOffset;
      if (dpiadj >= 1.5)
      {
        dpiadj = 1 - Math.Abs(dpiadj - 1);
        offsetX = dpiadj * offsetX;
        offsetY = dpiadj * offsetY;
      }
      rect.X += offsetX;
      rect.Width -= (offsetX * 2);
      rect.Height -= (offsetY);
      return rect;
    }

    #region Internal methods
    public void UpdateWindowRegion(bool bRedraw)
    {
      IntPtr window = new WindowInteropHelper(this).Handle;
      if (window != IntPtr.Zero)
      {
        MLChromelessWindowInterop.RECT r = new MLChromelessWindowInterop.RECT();
        if (WindowState == WindowState.Maximized)
        {
          IntPtr nearestMonitor = MLChromelessWindowInterop.MonitorFromWindow(window, MONITOR_DEFAULTTONEAREST);
          MLChromelessWindowInterop.MONITORINFO monitorInfo = new MLChromelessWindowInterop.MONITORINFO();
          MLChromelessWindowInterop.GetMonitorInfo(nearestMonitor, monitorInfo);
          r = monitorInfo.rcWork;

        }
        else
        {
          MLChromelessWindowInterop.GetWindowRect(window, ref r);
        }
        // With SizeToContent on both axes, a maximized or normal window re-measures so its content
        // size is recomputed.
        if (SizeToContent == System.Windows.SizeToContent.WidthAndHeight)
        {
          if (WindowState == WindowState.Maximized) this.InvalidateMeasure();
          if (WindowState == WindowState.Normal) this.InvalidateMeasure();
        }
      }
    }

    private void DefineWindowRegion(bool bRedraw, int width, int height)
    {
      if (WindowState != WindowState.Minimized)
      {
        int radius = 0;
        IntPtr window = new WindowInteropHelper(this).Handle;
        IntPtr r = IntPtr.Zero;
        if (WindowState != WindowState.Maximized)
          r = MLChromelessWindowInterop.CreateRoundRectRgn(0, 0, width, height, radius, radius);
        MLChromelessWindowInterop.SetWindowRgn(window, r, bRedraw);
      }
    }
    #endregion Internal methods

    #region Private methods
    private void SetMaximizeButtonsVisibility(Visibility maximizeButtonVisibility, Visibility reverseMaximizeButtonVisiility)
    {
      if (MaximizeButton is Button)
      {
        MaximizeButton.Visibility = maximizeButtonVisibility;
      }

      if (RestoreButton is Button)
      {
        RestoreButton.Visibility = reverseMaximizeButtonVisiility;
      }
    }
    /// <summary>
    /// Opens the system menu two pixels below and right of the cursor when the press is inside the
    /// 36-pixel header band, graying Maximize while maximized. A chosen command is posted back as
    /// WM_SYSCOMMAND; a dismissed menu returns 0 and nothing is posted.
    /// </summary>
    private void OpenSystemContextMenu(MouseButtonEventArgs e)
    {
      IntPtr window = new WindowInteropHelper(this).Handle;

      var position = e.GetPosition(this);
      var cpoint = this.PointToScreen(position);
      var headerHeight = 36;
      if (position.Y < headerHeight)
      {
        IntPtr hMenu = NativeMethods.GetSystemMenu(window, false);
        if (this.WindowState != System.Windows.WindowState.Maximized)
        {
          NativeMethods.EnableMenuItem(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
        }
        else
        {
          NativeMethods.EnableMenuItem(hMenu, SC_MAXIMIZE, MF_GRAYED);
        }

        int cmd = NativeMethods.TrackPopupMenuEx(hMenu,
                           NativeMethods.TPM_LEFTALIGN | NativeMethods.TPM_RETURNCMD,
                           Convert.ToInt32(cpoint.X + 2), Convert.ToInt32(cpoint.Y + 2),
                           window, IntPtr.Zero);

        if (cmd == 0)
        {
          return;
        }

        NativeMethods.PostMessage(window, NativeMethods.WM_SYSCOMMAND, new IntPtr(cmd), IntPtr.Zero);
      }
    }
    #endregion Private methods
    #region IMLVisual Methods

    /// <summary>
    /// Switches the caption-button images to the light set or the darker set for any other theme.
    /// The restore button gets a freshly built 22x22 image because its content is set directly.
    /// Every IMLVisual in the logical and visual trees is then themed, and finally the box itself.
    /// </summary>
    public void ChangeVisual(MLThemes.Themes visualStyle)
    {
      switch (visualStyle)
      {
        case MLThemes.Themes.Light:
          CloseImage = "pack://application:,,,/ML-Framework;component/Images/chlw_close.png";
          MinimizeImage = "pack://application:,,,/ML-Framework;component/Images/chlw_minimize.png";
          MaximizeImage = "pack://application:,,,/ML-Framework;component/Images/chlw_maximize.png";
          RestoreImage = "pack://application:,,,/ML-Framework;component/Images/chlw_restore.png";
          if (RestoreButton is Button)
            RestoreButton.Content = new Image() { Width = 22, Height = 22, ToolTip = "Restore", Source = new BitmapImage(new Uri(RestoreImage)) };
          break;
        default:
          RestoreImage = "pack://application:,,,/ML-Framework;component/Images/restoreb.png";
          if (RestoreButton is Button)
            RestoreButton.Content = new Image() { Width = 22, Height = 22, ToolTip = "Restore", Source = new BitmapImage(new Uri(RestoreImage)) };
          CloseImage = "pack://application:,,,/ML-Framework;component/Images/closeb.png";
          MinimizeImage = "pack://application:,,,/ML-Framework;component/Images/minimizeb.png";
          MaximizeImage = "pack://application:,,,/ML-Framework;component/Images/maximizeb.png";
          break;
      }
      this.UpdateLayout();
      this.InvalidateVisual();
      List<DependencyObject> results = new List<DependencyObject>();
      List<DependencyObject> logicalChildren = Helpers.FindLogicalChildren(this, results);

      // The box itself is skipped for ChangeVisual to avoid recursing into this method, but it
      // still gets SetTheme. A child found in both trees is processed twice.
      foreach (DependencyObject ct in logicalChildren.Where(ct => (ct is IMLVisual)))
      {
        if (ct != this)
          (ct as IMLVisual).ChangeVisual(visualStyle);
        MLThemes.MLThemeManager.SetTheme(ct, visualStyle);
      }
      results.Clear();
      List<DependencyObject> visualChildren = Helpers.FindVisualChildren(this, results);
      foreach (DependencyObject ct in visualChildren.Where(ct => (ct is IMLVisual)))
      {
        if (ct != this)
          (ct as IMLVisual).ChangeVisual(visualStyle);
        MLThemes.MLThemeManager.SetTheme(ct, visualStyle);
      }
      results.Clear();
      MLThemes.MLThemeManager.SetTheme(this, visualStyle);
    }

    public void ChangeVisual(DependencyObject obj, string resourcePath)
    {
      MLThemes.MLThemeManager.SetTheme(obj, resourcePath);
    }
    #endregion IMLVisual Methods
    /// <summary>
    /// Windows message and menu constants used by the system-menu code: TPM flags shape the popup,
    /// MF flags enable or gray items, and SC values identify the system commands.
    /// </summary>
    const int WM_SYSCOMMAND = 0x0112;
    const int TPM_RIGHTBUTTON = 0x0002;
    const int TPM_RETURNCMD = 0x0100;
    private const uint MF_BYCOMMAND = 0x00000000;
    private const uint MF_GRAYED = 0x00000001;

    private const uint SC_CLOSE = 0xF060;
    private const uint SC_MAXIMIZE = 0xF030;
    private const uint SC_MINIMIZE = 0xF020;
    private const uint SC_MOVE = 0xF010;
    private const uint SC_SIZE = 0xF000;
    private const uint SC_RESTORE = 0xF120;

    [DllImport("user32.dll")]
    public static extern int TrackPopupMenu(int hMenu, int wFlags, int x, int y, int nReserved, int hwnd, ref RECT lprc);

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
      public int Left, Top, Right, Bottom;
    }
    [DllImport("User32.dll")]
    public static extern int PostMessage(int hWnd, int Msg, int wParam, int lParam);
    [DllImport("user32.dll")]
    private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    [DllImport("User32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("Gdi32.dll")]
    private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
    #region static methods
    /// <summary>
    /// Maps a MessageBoxType to a button set and icon and shows the box. ConfirmationWithYesNo and
    /// YesNo give the same dialog, as do Error and Failed. A type not listed returns No without
    /// showing anything.
    /// </summary>
    public static MessageBoxResult Show(string caption, string msg, MessageBoxType type)
    {
      _result = MessageBoxResult.None;
      switch (type)
      {
        case MessageBoxType.ConfirmationWithYesNo:
          return Show(caption, msg, MessageBoxButton.YesNo, MessageBoxImage.Question);

        case MessageBoxType.ConfirmationWithYesNoCancel:
          return Show(caption, msg, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

        case MessageBoxType.Information:
          return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Information);

        case MessageBoxType.Error:
          return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Error);

        case MessageBoxType.Warning:
          return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Warning);

        case MessageBoxType.YesNo:
          return Show(caption, msg, MessageBoxButton.YesNo, MessageBoxImage.Question);

        case MessageBoxType.Failed:
          return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Error);

        default:
          return MessageBoxResult.No;
      }
    }

    public static MessageBoxResult Show(string msg, MessageBoxType type)
    {
      return Show(string.Empty, msg, type);
    }

    public static MessageBoxResult Show(string msg)
    {
      return Show(string.Empty, msg, MessageBoxButton.OK, MessageBoxImage.None);
    }
    public static MessageBoxResult Show(string caption, string text)
    {
      return Show(caption, text, MessageBoxButton.OK, MessageBoxImage.None);
    }

    public static MessageBoxResult Show(string caption, string text, MessageBoxButton button)
    {
      return Show(caption, text, button, MessageBoxImage.None);
    }

    /// <summary>
    /// Blocks until the dialog closes. The order matters: the new instance already has its template
    /// parts, buttons and icon must be set before ChangeVisual themes them, and _result is read
    /// only after ShowDialog returns.
    /// </summary>
    public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image)
    {
      _result = MessageBoxResult.None;
      _messageBox = new MLMsgBox();
      _messageBox.txtMsg.Text = text;
      _messageBox.Title = caption;

      SetVisibilityOfButtons(button);
      SetImage(image);
      _messageBox.ChangeVisual(Common.CurrentTheme);
      _messageBox.ShowDialog();
      return _result;
    }

    /// <summary>
    /// Hides the buttons that the requested set does not use and focuses the one that Enter would
    /// most safely confirm. YesNo focuses No and both cancelable sets focus Cancel. A value not
    /// listed leaves all four buttons visible.
    /// </summary>
    private static void SetVisibilityOfButtons(MessageBoxButton button)
    {
      switch (button)
      {
        case MessageBoxButton.OK:
          _messageBox.btnCancel.Visibility = Visibility.Hidden;
          _messageBox.btnNo.Visibility = Visibility.Hidden;
          _messageBox.btnYes.Visibility = Visibility.Hidden;
          _messageBox.btnOk.Focus();
          break;

        case MessageBoxButton.OKCancel:
          _messageBox.btnNo.Visibility = Visibility.Hidden;
          _messageBox.btnYes.Visibility = Visibility.Hidden;
          _messageBox.btnCancel.Focus();
          break;

        case MessageBoxButton.YesNo:
          _messageBox.btnOk.Visibility = Visibility.Hidden;
          _messageBox.btnCancel.Visibility = Visibility.Hidden;
          _messageBox.btnNo.Focus();
          break;

        case MessageBoxButton.YesNoCancel:
          _messageBox.btnOk.Visibility = Visibility.Hidden;
          _messageBox.btnCancel.Focus();
          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Maps the clicked button to a result. Closing the box makes ShowDialog in Show return, and
    /// Show then returns this value.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      if (sender == this.btnOk)
        _result = MessageBoxResult.OK;
      else if (sender == this.btnYes)
        _result = MessageBoxResult.Yes;
      else if (sender == this.btnNo)
        _result = MessageBoxResult.No;
      else if (sender == this.btnCancel)
        _result = MessageBoxResult.Cancel;
      else
        _result = MessageBoxResult.None;
      _messageBox.Close();
      _messageBox = null;
    }

    /// <summary>
    /// Uses the matching system icon for both the body image and the title image.
    /// MessageBoxImage.None, or any value not listed, hides both images.
    /// </summary>
    private static void SetImage(MessageBoxImage image)
    {
      switch (image)
      {
        case MessageBoxImage.Warning:
          img.Source = imgTitle.Source = ToImageSource(System.Drawing.SystemIcons.Warning);
          break;

        case MessageBoxImage.Question:
          img.Source = imgTitle.Source = ToImageSource(System.Drawing.SystemIcons.Question);
          break;

        case MessageBoxImage.Information:
          img.Source = imgTitle.Source = ToImageSource(System.Drawing.SystemIcons.Information);
          break;

        case MessageBoxImage.Error:
          img.Source = imgTitle.Source = ToImageSource(System.Drawing.SystemIcons.Error);
          break;

        case MessageBoxImage.Exclamation:
          img.Source = imgTitle.Source = ToImageSource(System.Drawing.SystemIcons.Exclamation);
          break;

        default:
          img.Visibility = imgTitle.Visibility = Visibility.Hidden;
          break;
      }
    }

    /// <summary>
    /// Converts a GDI icon handle to a WPF bitmap at full size; Int32Rect.Empty means the whole
    /// icon.
    /// </summary>
    private static ImageSource ToImageSource(System.Drawing.Icon icon)
    {
      ImageSource imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
         icon.Handle,
         Int32Rect.Empty,
         System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
      );

      return imageSource;
    }
    #endregion static methods
  }
}
