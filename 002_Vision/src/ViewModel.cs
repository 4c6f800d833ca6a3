/*
 * Exposes tab and docking settings for Syncfusion controls as bindable properties. Each setter
 * stores the value and raises a change notification under the property's name.
 * IsTDIDragDropEnabled and CloseTabOnMiddleClick start as true, while SwitchMode,
 * DocumentCloseButtonType and IsVS2010DraggingEnabled start at the default values of their types.
 */
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;

namespace Vision
{
    public class ViewModel : NotificationObject
    {
        /// <summary>
        /// Backing field of IsTDIDragDropEnabled, which is declared further down.
        /// </summary>
        private bool isTDIDragDropEnabled = true;

        private SwitchMode switchMode;
        public SwitchMode SwitchMode
        {
            get { return switchMode; }
            set
            {
                switchMode = value;
                // The notification is raised even when the new value equals the old one, because
                // no comparison is made first.
                RaisePropertyChanged("SwitchMode");
            }
        }

        private CloseButtonType documentCloseButtonType;
        public CloseButtonType DocumentCloseButtonType
        {
            get { return documentCloseButtonType; }
            set
            {
                documentCloseButtonType = value;
                RaisePropertyChanged("DocumentCloseButtonType");
            }
        }

        private bool closeTabOnMiddleClick = true;
        public bool CloseTabOnMiddleClick
        {
            get { return closeTabOnMiddleClick; }
            set
            {
                closeTabOnMiddleClick = value;
                RaisePropertyChanged("CloseTabOnMiddleClick");
            }
        }

        public bool IsTDIDragDropEnabled
        {
            get { return isTDIDragDropEnabled; }
            set
            {
                isTDIDragDropEnabled = value;
                RaisePropertyChanged("IsTDIDragDropEnabled");
            }
        }
        private bool isVS2010DraggingEnabled;
        public bool IsVS2010DraggingEnabled
        {
            get
            {
                return isVS2010DraggingEnabled;
            }
            set
            {
                isVS2010DraggingEnabled = value;
                RaisePropertyChanged("IsVS2010DraggingEnabled");
            }
        }
    }
}
