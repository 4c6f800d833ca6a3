using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vision.UserControls {
	/// <summary>
	/// Interaction logic for LorentzRepetitionGenerator.xaml
	/// </summary>
	public partial class LorentzRepetitionGenerator : UserControl {
		public delegate void PropertyChangedEventHandler(Waveform lorentz, FrequencyUnit unit);

		private LorentzRepetition LorentzRepetition;

		[AddToLog]
		public LorentzRepetitionGenerator() {
			LorentzRepetition = new LorentzRepetition();


			InitializeComponent();
			Loaded += new RoutedEventHandler(UserControl_Initialized);
			// The DataContext is the same LorentzRepetition instance that getwaveform returns and
			// that every change event passes, so bindings and listeners share one object.
			this.DataContext = LorentzRepetition;
		}

		/// <summary>
		/// Gets the Unit of Frequency
		/// </summary>
		public FrequencyUnit Unit => UC_Fin.Unit;

		/// <summary>
		/// Event handler for when the Lorentz waveform changes
		/// </summary>
		public event PropertyChangedEventHandler OnWaveformChanged;

		/// <summary>
		/// Sets tthe DAC line rate at the input of the digital interpolator (Used to calculate maximum symbol rate)
		/// </summary>
		/// <param name="val">The DAC line rate at the input of the digital interpolator</param>
		[AddToLog]
		public void SetDACLineRateIn(double val) {
			LorentzRepetition.DAClineRateIn = val;
			// The line rate changes the allowed frequency range, so UC_Fin's bounds are recomputed
			// before listeners are notified.
			UC_Fin.UpdateMinMax();
			OnWaveformChanged?.Invoke(LorentzRepetition, UC_Fin.Unit);
		}

		/// <summary>
		/// Sets the Oversampling Ratio of the AWG (Affects Maximum Symbol Slew Rate)
		/// </summary>
		/// <param name="val">Oversampling Ratio of the AWG</param>
		[AddToLog]
		public void SetOSR(ML_AWG_Manager.AWGMGR_OSR val) {
			LorentzRepetition.OSR = val;
			// The oversampling ratio also feeds the allowed range, so the bounds are refreshed
			// before notifying.
			UC_Fin.UpdateMinMax();
			OnWaveformChanged?.Invoke(LorentzRepetition, UC_Fin.Unit);
		}

		/// <summary>
		/// Gets the Lorentz Waveform
		/// </summary>
		/// <returns>The Lorentz Waveform</returns>
		[AddToLog]
		public Waveform getwaveform() {
			return LorentzRepetition;
		}


		[AddToLog]
		private void UC_Fin_OnWaveformChanged(double value) {
			try {
				LorentzRepetition.FrequencyIn = value;
				OnWaveformChanged?.Invoke(LorentzRepetition, UC_Fin.Unit);
			} catch (Exception e) {
				App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, e);
			}
		}

		[AddToLog]
		private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			try {
				LorentzRepetition.FrequencyIn = UC_Fin.Values;
				OnWaveformChanged?.Invoke(LorentzRepetition, UC_Fin.Unit);
			} catch (Exception ex) {
				App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
			}
		}
		[AddToLog]
		private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			// Both the phase and full-width boxes route here. A phase or width edit re-reads the
			// frequency from UC_Fin and raises OnWaveformChanged, so listeners rebuild the
			// waveform with the current values.
			ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
		}

		[AddToLog]
		private void UserControl_Initialized(object sender, RoutedEventArgs e) {
			UC_Fin.Values = 0.002805203;

			// The handler unsubscribes itself, so the initial frequency is applied only on the
			// first Loaded. Re-parenting the control later does not reset a value the user has
			// edited.
			Loaded -= new RoutedEventHandler(UserControl_Initialized);
			e.Handled = true;
		}

		[AddToLog]
		private void UserControl_MouseDown(object sender, MouseButtonEventArgs e) {
			// We always want the top-level parent of this hierarchy
			// to be focusable
			FrameworkElement parent = sender as StackPanel;

			// The loop walks up the logical tree until it reaches a focusable element or runs out
			// of parents. If none is found, parent is null and the focused element in UC_Fin's
			// scope is set to null.
			while (parent != null && !parent.Focusable) {
				parent = parent.Parent as FrameworkElement;
			}

			FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin),
					parent);
		}

	}
}
