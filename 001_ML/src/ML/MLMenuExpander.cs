/*
 * Wraps an expander in a user control that exposes its header, content, arrow direction, expanded
 * state and flow direction as dependency properties, and makes the control its own data context
 * for bindings. The constructor applies the current shared theme to the inner expander. The two
 * ChangeVisual overloads let callers switch that expander to another theme, or apply a resource
 * path to any object passed in.
 */
using ML.MLThemes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ML
{
	public partial class MLMenuExpander : UserControl, INotifyPropertyChanged, IMLVisual
	{
		private static readonly DependencyProperty ExpanderContentProperty = DependencyProperty.Register("ExpanderContent", typeof(object), typeof(MLMenuExpander));
		private static readonly DependencyProperty ExpanderHeaderProperty = DependencyProperty.Register("ExpanderHeader", typeof(object), typeof(MLMenuExpander));
		private static readonly DependencyProperty ArrowsDirectionProperty = DependencyProperty.Register("ArrowsDirection", typeof(ExpandDirection), typeof(MLMenuExpander),
			new PropertyMetadata { DefaultValue = ExpandDirection.Left });
		private static readonly DependencyProperty ExpandedProperty = DependencyProperty.Register("Expanded", typeof(bool), typeof(MLMenuExpander),
			new PropertyMetadata { DefaultValue = false });
		private static readonly DependencyProperty ExpanderFlowDirectionProperty = DependencyProperty.Register("ExpanderFlowDirection", typeof(FlowDirection), typeof(MLMenuExpander),
			new PropertyMetadata { DefaultValue = FlowDirection.RightToLeft });

		public object ExpanderContent { get { return GetValue(ExpanderContentProperty); } set { SetValue(ExpanderContentProperty, value); } }
		public object ExpanderHeader { get { return GetValue(ExpanderHeaderProperty); } set { SetValue(ExpanderHeaderProperty, value); } }
		public ExpandDirection ArrowsDirection { get { return (ExpandDirection)GetValue(ArrowsDirectionProperty); } set { SetValue(ArrowsDirectionProperty, value); } }
		public bool Expanded { get { return (bool)GetValue(ExpandedProperty); } set { SetValue(ExpandedProperty, value); } }
		public FlowDirection ExpanderFlowDirection { get { return (FlowDirection)GetValue(ExpanderFlowDirectionProperty); } set { SetValue(ExpanderFlowDirectionProperty, value); } }

		public MLMenuExpander()
		{
			this.InitializeComponent();
			this.DataContext = this;
			// This must follow InitializeComponent, which creates the named expander; the theme
			// applied is whatever Common.CurrentTheme holds at construction, so a later change to
			// it reaches this control only through ChangeVisual.
			MLThemeManager.SetTheme(expander, Common.CurrentTheme);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
		}

		public void ChangeVisual(Themes visualStyle)
		{
			MLThemeManager.SetTheme(expander, visualStyle);
		}

		/// <summary>
		/// Unlike the overload above, this styles the object given, which need not be this
		/// control's expander.
		/// </summary>
		public void ChangeVisual(DependencyObject obj, string resourcePath)
		{
			MLThemeManager.SetTheme(obj, resourcePath);
		}
	}
}
