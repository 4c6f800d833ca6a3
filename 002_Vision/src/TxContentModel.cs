/*
 * Holds the bindable view state of one output channel and switches it between waveform output and
 * PRBS output. Each property setter raises a change notification. Changemode sets the mode and
 * then the visibility, enabled flag, text brush and icon for that mode, and then sends either the
 * waveform samples or the stored PRBS pattern to the device. SetPattern sends only the stored
 * pattern.
 */
using ML_AWG_Manager;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Vision
{
    public class TxContentModel : NotificationObject
    {
        #region Members

        /// <summary>
        /// This default icon is the one Changemode sets for waveform mode, so the view shows
        /// waveform mode until the first switch.
        /// </summary>
        private ImageSource _source = new BitmapImage(new Uri(@"pack://application:,,,/Images/AWG-On.png"));
        /// <summary>
        /// The view binds an int, and the value is cast to and from the pattern enum. The stored
        /// value is the pattern that Changemode and SetPattern send.
        /// </summary>
        public int PatternType
        {
            get { return (int)_Patterntype; }
            set { _Patterntype = (AWGMGR_PATTERNTYPE)value; RaisePropertyChanged("PatternType"); }
        }
        private AWGMGR_PATTERNTYPE _Patterntype;

        /// <summary>
        /// Image resource of the current channel mode
        /// </summary>
        public ImageSource Source
        {
            get { return _source; }
            set { _source = value; RaisePropertyChanged("Source"); }
        }

        private AWGMGR_MODE _AWGMode;
        public AWGMGR_MODE AWGMode 
        {
            get { return _AWGMode; }
            set { _AWGMode = value; RaisePropertyChanged("AWGMode"); }

        }
        private Visibility _AWGVisibility;
        public Visibility AWGVisibility
        {
            get {  return _AWGVisibility; }
            set { _AWGVisibility = value; RaisePropertyChanged("AWGVisibility"); }
        }

        /// <summary>
        /// Visibility.Visible is the enum default, so AWGVisibility starts visible and this one
        /// starts collapsed, which matches the waveform-mode layout.
        /// </summary>
        private Visibility _PRBSVisibility= Visibility.Collapsed;
        public Visibility PRBSVisibility
        {
            get { return _PRBSVisibility; }
            set { _PRBSVisibility = value; RaisePropertyChanged("PRBSVisibility"); }
        }
        private bool _isPRBSEnabled ;
        public bool IsPRBSEnabled
        {
            get { return _isPRBSEnabled; }
            set { _isPRBSEnabled = value; RaisePropertyChanged("IsPRBSEnabled"); }
        }
        /// <summary>
        /// The grey here is the same brush Changemode applies in waveform mode. PRBS mode replaces
        /// it with white.
        /// </summary>
        private Brush _foreground = new BrushConverter().ConvertFromString("#5c5c5c") as Brush;

        public Brush Foreground
        {
            get { return _foreground; }
            set { _foreground = value; RaisePropertyChanged("Foreground"); }
        }
        private int _OptimizedAmplitude = 80;
        public int OptimizedAmplitude
        {
            get { return _OptimizedAmplitude; }
            set { _OptimizedAmplitude = value; RaisePropertyChanged("OptimizedAmplitude"); }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Change mode of AWG between 0 and 1. mode = 0 means AWG mode is used.
        /// </summary>
        [AddToLog()]
        public async void Changemode(AWGMGR_MODE hwMode,Waveform waveform,int ChannelIndex)
        {
            try
            {
                // The property is set first so its notification goes out before the branch. The
                // branch then reads the backing field, which now holds hwMode.
                AWGMode = hwMode;

                BrushConverter bc = new BrushConverter();

                // Every mode other than MODE_WAVEFORM takes the PRBS branch below.
                if (_AWGMode == AWGMGR_MODE.MODE_WAVEFORM)
                {
                    AWGVisibility = Visibility.Visible;
                    PRBSVisibility = Visibility.Collapsed;
                    IsPRBSEnabled = false;
                    Foreground = bc.ConvertFromString("#5c5c5c") as Brush;
                    Source = new BitmapImage(new Uri(@"pack://application:,,,/Images/AWG-On.png"));

                    // With a null waveform only the view state changes and nothing is sent to the
                    // device.
                    if (waveform!=null)
                {
                    WaveformData wavedata = new WaveformData();
                        // The device buffer has a fixed size of 33600 samples, so waveform.data
                        // must fit inside it. Samples after dataLength stay zero.
                        wavedata.data = new short[33600];
                        if(waveform!=null)
                    {
                        waveform.data.CopyTo(wavedata.data, 0);
                        wavedata.dataLength = waveform.dataLength;
                        wavedata.frequencyOut = waveform.frequencyOut;
                        wavedata.DACLineRateOut = waveform.DAClineRateIn;
                        wavedata.OSR = waveform.OSR;
                    }
                    // The busy overlay is cleared after SetWaveform, or by the catch below if it throws.
                    MainController.GetManager().EnterBusyState(true, "Sending data...");
                    // Channel indexes here count from zero and device channels count from one, so
                    // index 0 is sent as channel 1. This method is async void, so callers get
                    // control back at this await and cannot wait for the transfer to finish.
                    await DeviceManager.GetManager().SetWaveform(ChannelIndex + 1,wavedata);
                    MainController.GetManager().EnterBusyState(false, "");
                }
                   
                }
                else
                {
                    AWGVisibility = Visibility.Collapsed;
                    PRBSVisibility = Visibility.Visible;
                    IsPRBSEnabled = true;
                    Foreground = Brushes.White;
                    Source = new BitmapImage(new Uri(@"pack://application:,,,/Images/PRBS-On.png"));

                // The pattern sent is whatever PatternType last stored. Set PatternType before
                // switching modes.
                await DeviceManager.GetManager().SetPRBS(ChannelIndex + 1, _Patterntype);
                       
                }
            }
            catch (Exception ex)
            {
                // The busy overlay is cleared in either branch, even when the failure came before
                // the overlay was shown.
                MainController.GetManager().EnterBusyState(false, "");
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set PRBS pattern
        /// </summary>
        [AddToLog()]
        public async void SetPattern(int ChannelIndex)
        {
            // Sends the stored pattern again without touching the mode or the view state. The same
            // 0-to-1 channel offset as in Changemode applies.
            await DeviceManager.GetManager().SetPRBS(ChannelIndex + 1, _Patterntype);
            
        }

        #endregion
    }
}
