using ML_AWG_Manager;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Shell;
using Syncfusion.Windows.Shared;
using Vision;
using Vision.UserControls;
using Vision.UserControls.WaveFormGenerator;


namespace Vision.UserControls {
    /// <summary>
    /// DampedRepetitionGenerator
    /// </summary>
    public class DampedRepetitionGenerator : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private DampedRepetition Damped;


        public event DampedRepetitionGenerator.PropertyChangedEventHandler OnWaveformChanged;


        public delegate void PropertyChangedEventHandler(Waveform damped, FrequencyUnit unit);


        internal Vision.UserControls.WaveFormGenerator.NumericUnitTextbox UC_Fin;

        
        internal Syncfusion.Windows.Shared.DoubleTextBox ntb_phase;

        
        internal Syncfusion.Windows.Shared.DoubleTextBox ntb_zerocrossing;

        
        internal Syncfusion.Windows.Shared.DoubleTextBox ntb_dampfactor;

        private bool _contentLoaded;

        /// <summary>
        /// DampedRepetitionGenerator
        /// </summary>
        [AddToLog()]
        public DampedRepetitionGenerator() {
            Damped = new DampedRepetition();
            this.InitializeComponent();
            
            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Initialized);
            
            this.DataContext = this.Damped;
        }
        
        [AddToLog()]
        public void SetDACLineRateIn(double val) {
            this.Damped.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);
        }

        [AddToLog()]
        public void SetOSR(ML_AWG_Manager.AWGMGR_OSR val) {
            this.Damped.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);
        }

        [AddToLog()]
        public Waveform getwaveform() {
            return this.Damped;
        }
        
        
        [AddToLog()]
        private void UC_Fin_OnWaveformChanged(double value) {
            try {
                Damped.FrequencyIn = value;
                OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);

            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void ntb_fin_ValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e) {
            try {
                if (this.IsLoaded == true) {
                    Damped.FrequencyIn = UC_Fin.Values;
                    OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);
                }
            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void ntb_phase_OnValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e) {
            ntb_fin_ValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
        }

        [AddToLog()]
        private void UserControl_Initialized(object sender, System.Windows.RoutedEventArgs e) {
            UC_Fin.Values = 0.25;
            this.Loaded -= UserControl_Initialized;
            ntb_fin_ValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
            e.Handled = true;
        }


        [AddToLog()]
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Windows.FrameworkElement el = (System.Windows.FrameworkElement)sender as System.Windows.Controls.StackPanel;
            while (el != null && el != null && !(el as IInputElement).Focusable) el = el.Parent as System.Windows.FrameworkElement;
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.UC_Fin), el as IInputElement);
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Vision;component/usercontrols/waveformgenerator/dampedrepeti" +
                    "tiongenerator.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((DampedRepetitionGenerator)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.UserControl_MouseDown);
            return;
            case 2:
            this.UC_Fin = ((Vision.UserControls.WaveFormGenerator.NumericUnitTextbox)(target));
            return;
            case 3:
            this.ntb_phase = ((Syncfusion.Windows.Shared.DoubleTextBox)(target));
            
            this.ntb_phase.ValueChanged += new System.Windows.PropertyChangedCallback(this.ntb_phase_OnValueChanged);
            return;
            case 4:
            this.ntb_zerocrossing = ((Syncfusion.Windows.Shared.DoubleTextBox)(target));
            
            this.ntb_zerocrossing.ValueChanged += new System.Windows.PropertyChangedCallback(this.ntb_phase_OnValueChanged);
            return;
            case 5:
            this.ntb_dampfactor = ((Syncfusion.Windows.Shared.DoubleTextBox)(target));
            
            this.ntb_dampfactor.ValueChanged += new System.Windows.PropertyChangedCallback(this.ntb_phase_OnValueChanged);
            return;
            }
            this._contentLoaded = true;
        }
    }
}
