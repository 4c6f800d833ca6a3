/*
 * Splash window that shows the assembly version and a busy indicator bound to a
 * BusyIndicatorViewModel, whose Busy flag callers switch through ChangeBusyState.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Reflection;
using ML.GraphManager;
using ML;

namespace Vision
{
    public partial class SplashScreenn : MLChromelessWindow
    {
        #region Members

        public BusyIndicatorViewModel bind;
        public static string VersionAndRevision
        {
            get
            {
                System.Reflection.AssemblyName assemblyInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                return assemblyInfo.Version.ToString().Remove(assemblyInfo.Version.ToString().Length - 2); //first 3 digits of version number
            }
        }
        #endregion
        #region Constructor

        [AddToLog]
        public SplashScreenn()
        {
            // Created before InitializeComponent and bound to BusyBee afterwards, starting as not
            // busy.
            bind = new BusyIndicatorViewModel();
     
            InitializeComponent();
            bind.Busy = false;
            this.BusyBee.DataContext = bind;
            this.lbl_version.Content = "v" + VersionAndRevision;
        }

        #endregion

        #region Methods

        #region USER FUNCTION

        [AddToLog]
        public void ChangeBusyState(bool state)
        {
            // Both branches assign the same value, so Busy simply takes state.
            if (state)
            {
                bind.Busy = state;
            }

            else
            {
                bind.Busy = state;
            }
        }


        #endregion

        #endregion
    }
}
