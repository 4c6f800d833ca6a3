/*
 * Holds one shared MainController, reached through GetManager, that acts as a central registry for
 * models, views and helper objects used across the UI. Most members simply store objects that
 * other code assigns. A few are created up front: the OSR converter, the DSO file saver, the
 * waveform settings view model, and fixed-size arrays for four transmit slots and five channel
 * views. The methods forward busy-state, header text and Rx panel visibility to the application's
 * main window, and one method maps each channel to its paired channel.
 */
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Vision;

namespace Vision
{
    public  sealed class MainController : Syncfusion.Windows.Shared.NotificationObject
    {
        public string Version = "v" + VersionAndRevision;

        #region Variables
        /// <summary>
        /// Created during static initialization, so GetManager returns this same object on every
        /// call without any lazy setup.
        /// </summary>
        private static MainController inst = new MainController(); 
        private DockingManager dockingManagerObj_;

        public DockingManager DockingManagerObj
        {
            get { return dockingManagerObj_; }
            set { dockingManagerObj_ = value; }
        }

        private static string VersionAndRevision
        {
            get
            {
                AssemblyName assemblyInfo = Assembly.GetExecutingAssembly().GetName();
                return assemblyInfo.Version.ToString().Remove(assemblyInfo.Version.ToString().Length - 2);
            }
        }
       
        OSRToDouble osrToDouble_ = new OSRToDouble();
        public OSRToDouble OSRToDoubleObj
        {
            get { return osrToDouble_; }
            set { osrToDouble_ = value; }
        }

        /// <summary>
        /// Explicit values 0 and 1 let these modes be stored or compared as integers.
        /// </summary>
        public enum TapsMode
        {
            Low_Filter = 0,
            High_Filter =1,
        }

        public enum DeviceOSR
        {
            Low_OSR = 0,
            High_OSR = 1,
        }


        #endregion

        #region Properties

        private Devices _Devices;
        public Devices Devices
        {
            get { return _Devices; }
            set { _Devices = value; }
        }

        private GeneratedWaveform _GeneratedWaveform;
        public GeneratedWaveform GeneratedWaveform
        {
            get { return _GeneratedWaveform; }
            set { _GeneratedWaveform = value; }
        }

        Syncfusion.Windows.PropertyGrid.CustomEditorCollection _customEditorCollection = new Syncfusion.Windows.PropertyGrid.CustomEditorCollection();

        public Syncfusion.Windows.PropertyGrid.CustomEditorCollection CustomEditorsCollection
        {
            get { return _customEditorCollection; }
            set
            {
                _customEditorCollection = value;
                // Only this setter raises a change notification, so bindings see a replaced editor
                // collection; replacing any other member here notifies no one.
                this.RaisePropertyChanged(() => CustomEditorsCollection);
            }
        }
        
        /// <summary>
        /// Four slots, all null until other code fills them; index range is 0 to 3.
        /// </summary>
        public TxContentModel[] TxContentModel { get; set; } = new TxContentModel[4];

        private DeviceProperies _DeviceProperies;
        public DeviceProperies DeviceProperies
        {
            get { return _DeviceProperies; }
            set { _DeviceProperies = value; }
        }


        private WaveFormProperties _WaveFormProperties;
        public WaveFormProperties WaveFormProperties
        {
            get { return _WaveFormProperties; }
            set { _WaveFormProperties = value; }
        }

        private ChannelControl _ChannelControl;
        public ChannelControl ChannelControl
        {
            get { return _ChannelControl; }
            set { _ChannelControl = value; }
        }

        /// <summary>
        /// Five entries, unlike the four-entry Tx, TxContent and TxContentModel arrays; each entry
        /// stays null until assigned.
        /// </summary>
        ChannelView[] _ChannelView = new ChannelView[5];

        public ChannelView[] ChannelView
        {
            get { return _ChannelView; }
            set { _ChannelView = value; }
        }

        TxContent[] _txContent = new TxContent[4];

        public TxContent[] TxContent
        {
            get { return _txContent; }
            set { _txContent = value; }
        }

        Tx[] _tx = new Tx[4];

        public Tx[] Tx
        {
            get { return _tx; }
            set { _tx = value; }
        }

        /// <summary>
        /// Defaults to 1800 samples; the setter accepts any value, including zero or negatives,
        /// without checks.
        /// </summary>
        private int _nbsamples = 1800;
        public int NbSamples 
        { 
            get
            {
                return _nbsamples;

            } 
            set
            {
                _nbsamples = value;
            }
        }

        private SaveDSOFile _SaveDSOFile = new SaveDSOFile();
        public SaveDSOFile SaveDSOFile
        {
            get { return _SaveDSOFile; }
            set { _SaveDSOFile = value; }
        }

        #endregion

        #region Views Instances
        private Monitor _MonitorTab;
        public Monitor MonitorTab
        {
            get { return _MonitorTab; }
            set { _MonitorTab = value; }
        }

        private AWG _AWG;
        public AWG AWG
        {
            get { return _AWG; }
            set { _AWG = value; }
        }

        private AddWaveform _AddWaveform;

        public AddWaveform AddWaveform
        {
            get { return _AddWaveform; }
            set { _AddWaveform = value; }
        }
        #endregion

        private WaveformSettings _waveformSettings;
        public WaveformSettings waveformSettings
        {
            get { return _waveformSettings; }
            set { _waveformSettings = value; }
        }

        WaveformSettingsViewModel waveformSettingsViewModel = new WaveformSettingsViewModel();
        public WaveformSettingsViewModel WaveformSettingsViewModel
        {
            get { return waveformSettingsViewModel; }
            set { waveformSettingsViewModel = value; }
        }




        #region Methods
        /// <summary>
        /// Sets the busy state before the header text, and both calls cast
        /// Application.Current.MainWindow to MainWindow, so they throw if the main window is
        /// another type or not yet set.
        /// </summary>
        [AddToLog]
        public void EnterBusyState(Boolean state, String msg)
        {
            ((MainWindow)Application.Current.MainWindow).ChangeBusyState(state);
            ((MainWindow)Application.Current.MainWindow).ChangeHeader(msg);
        }


        /// <summary>
        /// Forwards to the main window; it depends on the same MainWindow cast as EnterBusyState.
        /// </summary>
        [AddToLog]
        public void ShowRx()
        {
            ((MainWindow)Application.Current.MainWindow).ShowRx();
        }

        [AddToLog]
        public void HideRx()
        {
            ((MainWindow)Application.Current.MainWindow).HideRx();
        }

        [AddToLog]
        public int GetOtherChannel(int index)
        {
            // Pairs channels 0 with 2 and 1 with 3 in both directions; any other index, such as 4
            // or -1, falls to the default and yields 1.
            int otherChannel;
            switch (index)
            {
                case 0:
                    otherChannel = 2;
                    break;
                case 1:
                    otherChannel = 3;
                    break;
                case 2:
                    otherChannel = 0;
                    break;
                case 3:
                    otherChannel = 1;
                    break;
                default:
                    otherChannel = 1;
                    break;
            }
            return otherChannel;
        }

        /// <summary>
        /// Returns the instance stored in inst, giving every caller the same shared controller
        /// state.
        /// </summary>
        [AddToLog]
        public static MainController GetManager()
        {
            return inst;
        }
        #endregion
    }
}
