/*
 * Wraps a WPF list in a user control whose look, items, selection and visibility are dependency
 * properties, and turns the list's mouse and drag events into drag-and-drop between such controls.
 * A press records the point, and a far enough move with the button held raises OnDragStarted and
 * starts a drag that carries the selected item. A drop raises OnDragCompleted only when the item
 * is not already in this control's collection. The shown code never adds or removes items itself;
 * it hands the collections to subscribers of the two events.
 */
using ML.MLThemes;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ML
{
	public partial class MLListBox : System.Windows.Controls.UserControl, INotifyPropertyChanged
	{
		#region DEPENDENCY PROPERTIES

		/// <summary>
		/// The appearance properties are registered under the wrapper names below, so bindings and
		/// styles reach them by name even though the fields are private; each default holds until a
		/// value is set.
		/// </summary>
		private static readonly DependencyProperty ItemBorderThicknessProperty = DependencyProperty.Register("ItemBorderThickness", typeof(Thickness), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = new Thickness(0) });
		private static readonly DependencyProperty ItemBrushColorProperty = DependencyProperty.Register("ItemBrushColor", typeof(Brush), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = Brushes.Transparent });
		private static DependencyProperty ItemBackgroundColorProperty = DependencyProperty.Register("ItemBackgroundColor", typeof(Color), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = Colors.Transparent });
		private static DependencyProperty ItemForegroundColorProperty = DependencyProperty.Register("ItemForegroundColor", typeof(Brush), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = Brushes.White });
		private static DependencyProperty ItemFontSizeProperty = DependencyProperty.Register("ItemFontSize", typeof(double), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = 9.0 });
		
		private static DependencyProperty ListBoxBackgroundColorProperty = DependencyProperty.Register("ListBoxBackgroundColor", typeof(Color), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = Colors.Transparent });
		private static readonly DependencyProperty ListBoxBorderThicknessProperty = DependencyProperty.Register("ListBoxBorderThickness", typeof(Thickness), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = new Thickness(0) });
		private static readonly DependencyProperty ListBoxBorderBrushColorProperty = DependencyProperty.Register("ListBoxBorderBrushColor", typeof(Brush), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = Brushes.Transparent });
		private static DependencyProperty ListBoxCornerRadiusProperty = DependencyProperty.Register("ListBoxCornerRadius", typeof(double), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = 0.0});
		
		/// <summary>
		/// Registered with no default, so the value stays null until the constructor assigns a
		/// collection.
		/// </summary>
		public static readonly DependencyProperty ListBoxSourceProperty = DependencyProperty.Register("ListBoxSource", typeof(ObservableCollection<object>), typeof(MLListBox));
		public static readonly DependencyProperty ListBoxSelectedItemProperty = DependencyProperty.Register("ListBoxSelectedItem", typeof(object), typeof(MLListBox));
		public static readonly DependencyProperty AllowDropInListBoxProperty = DependencyProperty.Register("AllowDropInListBox", typeof(bool), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = false });
		public static readonly DependencyProperty IsListBoxVisibleProperty = DependencyProperty.Register("IsListBoxVisible", typeof(bool), typeof(MLListBox),
			new PropertyMetadata { DefaultValue = true });

		#endregion

		#region PROPERTIES

		public Thickness ItemBorderThickness		{ get => (Thickness)		GetValue(ItemBorderThicknessProperty);		set => SetValue(ItemBorderThicknessProperty, value); }
		public Brush ItemBrushColor			{ get => (Brush)			GetValue(ItemBrushColorProperty);			set => SetValue(ItemBrushColorProperty, value); }
		public Color ItemBackgroundColor			{ get => (Color)			GetValue(ItemBackgroundColorProperty);		set => SetValue(ItemBackgroundColorProperty, value); }
		public Brush ItemForegroundColor			{ get => (Brush)			GetValue(ItemForegroundColorProperty);		set => SetValue(ItemForegroundColorProperty, value); }
		public double ItemFontSize				{ get => (double)			GetValue(ItemFontSizeProperty);				set => SetValue(ItemFontSizeProperty, value); }
		
		public Color ListBoxBackgroundColor		{ get => (Color)			GetValue(ListBoxBackgroundColorProperty);	set => SetValue(ListBoxBackgroundColorProperty, value); }
		public Thickness ListBoxBorderThickness		{ get => (Thickness)		GetValue(ListBoxBorderThicknessProperty);	set => SetValue(ListBoxBorderThicknessProperty, value); }
		public Brush ListBoxBorderBrushColor		{ get => (Brush)			GetValue(ListBoxBorderBrushColorProperty);	set => SetValue(ListBoxBorderBrushColorProperty, value); }
		public double ListBoxCornerRadius			{ get => (double)			GetValue(ListBoxCornerRadiusProperty);		set => SetValue(ListBoxCornerRadiusProperty, value); }
		
		public ObservableCollection<object> ListBoxSource	{ get => (ObservableCollection<object>)	GetValue(ListBoxSourceProperty);	set => SetValue(ListBoxSourceProperty, value); }
		public object ListBoxSelectedItem				{ get =>								GetValue(ListBoxSelectedItemProperty);				set => SetValue(ListBoxSelectedItemProperty, value); }
		public bool AllowDropInListBox						{ get => (bool)							GetValue(AllowDropInListBoxProperty);				set => SetValue(AllowDropInListBoxProperty, value); }
		public bool IsListBoxVisible							{ get => (bool)							GetValue(IsListBoxVisibleProperty);					set => SetValue(IsListBoxVisibleProperty, value); }
		#endregion

		public MLListBox()
		{
			this.InitializeComponent();
			// With the control as its own data context, bindings in its markup that name no source
			// resolve against these properties.
			this.DataContext = this;
			// Each instance gets its own empty collection; Drop calls Contains on it and both drag
			// events pass it to subscribers, so it must exist before any drag.
			this.ListBoxSource = new ObservableCollection<object>();
			// Drags are measured from the press point, in the window coordinates MouseMove reads.
			listBox.PreviewMouseLeftButtonDown += (s, e) => dragStartPoint = e.GetPosition(null);
		}

		/// <summary>
		/// This is the window-relative point of the last left-button press, and it stays at its
		/// default until the first press.
		/// </summary>
		private Point dragStartPoint;

		/// <summary>
		/// Handlers receive the collection of the list dropped on and the dropped object; this
		/// control does not insert it.
		/// </summary>
		public delegate void DragCompletedEventHandler(ObservableCollection<object> destinationCollection, object selectedItem);
		public event DragCompletedEventHandler OnDragCompleted;

		private void listBox_Drop(object sender, DragEventArgs e)
		{
			// Copy is reported back to the dragging side's DoDragDrop whether or not the event
			// below is raised.
			e.Effects = DragDropEffects.Copy;
			// Only the data of the first offered format is read; for a drag begun by another of
			// these controls, that is its selected item.
			object item = e.Data.GetData(e.Data.GetFormats()[0]);
			// Dropping an item back onto the list it came from, or onto one that already holds an
			// equal item, matches Contains and raises nothing; a null item is ignored as well.
			if (item != null && !ListBoxSource.Contains(item))
			{
				OnDragCompleted?.Invoke(ListBoxSource, item);
			}
		}

		/// <summary>
		/// Example: after a press at (100,50), a move to (103,58) with the button held gives
		/// offsets 3 and 8, and the drag starts if 8 exceeds the vertical minimum even when 3 does
		/// not pass the horizontal one.
		/// </summary>
		private void listBox_MouseMove(object sender, MouseEventArgs e)
		{
			//pomoću e.GetPosition saznajemo u odnosu na šta se pozicioniranje vrši, tj. šta joj je početak koordinatnog sistema
			//ukoliko želimo da se pozicioniranje unutar datog elementa vrši u odnosu na taj element, u zagradu treba staviti 
			//element_u_odnosu_na_koji_se_orijentišemo
			Point pos = e.GetPosition(null);

			// The offsets are taken from where the press began. The drag starts on a move with the
			// left button held once either offset exceeds its system minimum.
			if (e.LeftButton == MouseButtonState.Pressed
				&& (Math.Abs(pos.X - dragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance
				|| Math.Abs(pos.Y - dragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
			{
				// DoDragDrop blocks until the drop ends, so OnDragStarted handlers run before any
				// target's OnDragCompleted.
				try
				{
					// Raised on the list dragged from, with its collection and selection.
					OnDragStarted?.Invoke(ListBoxSource, ListBoxSelectedItem);
					// The selected item object itself is the drag data, and targets may take it as
					// Copy or Move.
					DragDrop.DoDragDrop(listBox, ListBoxSelectedItem, DragDropEffects.Copy | DragDropEffects.Move);
				}
				catch (Exception ex)
				{
					// Failures during the drag are only written to the console; no event reports
					// them.
					Console.WriteLine(ex.Message);
				}
			}
		}

		/// <summary>
		/// The event carries no target, so a handler that needs to know where the item landed has
		/// to wait for OnDragCompleted on the destination control.
		/// </summary>
		public delegate void DragStartedEventHandler(ObservableCollection<object> sourceCollection, object selectedItem);
		public event DragStartedEventHandler OnDragStarted;

		private void listBox_DragEnter(object sender, DragEventArgs e)
		{
			// This fires on the list being entered. Drop later overrides the effect with Copy.
			e.Effects = DragDropEffects.Move;
		}

		public event SelectionChangedEventHandler OnSelectionChange;

		private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The list's selection changes are passed on unchanged, so the sender is the inner
			// list rather than this control.
			OnSelectionChange?.Invoke(sender, e);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
		}
	}
}
