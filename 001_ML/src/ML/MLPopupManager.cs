using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ML
{
    /// <summary>
    /// a popup manager
    /// </summary>
    public sealed class MLPopupManager
    {
        /// <summary>
        /// Registry of popups by name, shared by every caller because both the map and the single
        /// instance are static. A duplicate name keeps the first popup registered.
        /// </summary>
        static Dictionary<string, IMLPopup> popupMap = new Dictionary<string, IMLPopup>();
        static MLPopupManager inst = new MLPopupManager();
        IMLPopupContainer container = null;
        public enum POPUPPOLICY { SINGLEPOPUP, SINGLEPOPUPWITHPINNING, MULTIPOPUP };
        /// <summary>
        /// Registers every MLPopup already in the container's visual tree and closes all unpinned
        /// popups whenever the container loses focus. Calling this twice subscribes the handler
        /// twice.
        /// </summary>
        public void SetContainer(IMLPopupContainer popupContainer)
        {
            container = popupContainer;
            if (null != container)
            {
                container.OnDeFocus += Container_OnDeFocus;
                var popups = Helpers.FindVisualChildren<MLPopup>(container as UIElement);
                if (null != popups)
                {
                    foreach (var popup in popups)
                    {
                        container.AddPopup(popup);
                        if (!popupMap.ContainsKey(popup.Name))
                        {
                            popupMap.Add(popup.Name, popup);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the one shared instance; there is no public constructor call elsewhere in this
        /// file.
        /// </summary>
        public static MLPopupManager getManager() { return inst; }
        /// <summary>
        /// gets or sets the popup policy
        /// </summary>
        public POPUPPOLICY PopupPolicy { get; set; }
        /// <summary>
        /// gets popups in this manager
        /// </summary>
        /// <returns>popups</returns>
        public IEnumerable<IMLPopup> GetPopups()
        {
            // Returns an empty list rather than null when nothing is registered, so callers can
            // always enumerate.
            if (popupMap.Count <= 0)
            {
                return new List<IMLPopup>();
            }
            // This is a lazy query over the live map, so closing popups while enumerating it can
            // throw.
            return popupMap.Select(p => p.Value);
        }
        public IMLPopup GetPopup(string name = "")
        {
            if (popupMap.Count <= 0)
            {
                return null;
            }
            // An unknown name, including the default empty string, yields null.
            return popupMap.Where(p => p.Key == name).Select(p => p.Value).FirstOrDefault();
        }
        /// <summary>
        /// shows a popup
        /// </summary>
        /// <param name="popup">the popup</param>
        /// <param name="sender">sender of the popup message</param>
        /// <param name="stick">pins the popup, so closing the others leaves it open</param>
        /// <param name="closeIfAlreadyOpened">a popup already shown is closed instead</param>
        public void ShowPopup(IMLPopup popup, object sender, bool stick = false, bool closeIfAlreadyOpened = false)
        {
            bool alreadyOpened = (popup as UIElement).IsVisible;
            // Closes every unpinned popup first, so only pinned popups survive alongside the new
            // one.
            CloseAll();
            if (!(closeIfAlreadyOpened && alreadyOpened))
            {
                (popup as MLPopup).IsPinned = stick;
                // The container takes the popup into its popup layer (a popup already there
                // stays); the map may still hold an earlier popup under the same name.
                container.AddPopup(popup);
                if (!popupMap.ContainsKey(popup.Name))
                {
                    popupMap.Add(popup.Name, popup);
                }
                popup.Show(sender, container, new System.Drawing.Point(), true);
            }
            else
            {
                ClosePopup(popup, true);
            }
        }
        private void Container_OnDeFocus()
        {
            CloseAll();
        }

        /// <summary>
        /// closes a popup
        /// </summary>
        /// <param name="popup">the popup</param>
        public void ClosePopup(IMLPopup popup)
        {
            // Popups not in the map are ignored, and pinned popups are never closed by this
            // overload.
            if (popupMap.ContainsKey(popup.Name))
            {
                if (!popup.IsPinned)
                {
                    container.RemovePopup(popup);
                    popupMap.Remove(popup.Name);
                    popup.Close();
                }
            }
        }
        /// <summary>
        /// closes a popup
        /// </summary>
        /// <param name="popup">the popup</param>
        public void ClosePopup(IMLPopup popup, bool force = false)
        {
            if (popupMap.ContainsKey(popup.Name))
            {
                // With force set, a pinned popup is closed too.
                if (force)
                {
                    container.RemovePopup(popup);
                    popupMap.Remove(popup.Name);
                    popup.Close();
                }
                else if (!popup.IsPinned)
                {
                    container.RemovePopup(popup);
                    popupMap.Remove(popup.Name);
                    popup.Close();
                }
            }
        }
        /// <summary>
        /// closes a popup
        /// </summary>
        /// <param name="name">name of the popup</param>
        public void ClosePopup(string name)
        {
            if (popupMap.ContainsKey(name))
            {
                var popup = popupMap[name];
                // Pinned popups stay open here as well.
                if (null != popup && !popup.IsPinned)
                {
                    container.RemovePopup(popup);
                    popupMap.Remove(popup.Name);
                    popup.Close();
                }
            }
        }
        /// <summary>
        /// closes all popups
        /// </summary>
        public void CloseAll(bool force = false)
        {
            // Copies the keys first because entries are removed from the dictionary inside the
            // loop.
            foreach (var key in popupMap.Keys.ToArray())
            {
                IMLPopup popup = popupMap[key];
                if (!force)
                {
                    if (!popup.IsPinned)
                    {
                        container.RemovePopup(popup);                        
                        popupMap.Remove(key);
                        popup.Close();
                    }
                }
                else
                {
                    // When forced, pinning is ignored and only popups flagged ClosedOnWindowClose
                    // are removed; others stay registered. The cast assumes every registered popup
                    // is an MLPopup.
                    if ((popup as MLPopup).ClosedOnWindowClose)
                    {
                        container.RemovePopup(popup);
                        popupMap.Remove(key);
                        popup.Close();
                    }
                }
            }
            // Second pass closes popups in the visual tree that may not be in the map; these are
            // closed but not removed from the container.
            var popups = Helpers.FindVisualChildren<MLPopup>(container as UIElement);
            if (null != popups)
            {
                foreach (var popup in popups)
                {                    
                    if(force)
                    {
                        popup.Close();
                    }
                    else if (!popup.IsPinned)
                    {                        
                        popup.Close();
                    }                    
                }
            }
        }
        /// <summary>
        /// updates the popup registered under the given name
        /// </summary>
        /// <param name="name">name of the popup</param>
        /// <param name="updater">update expression</param>
        public void UpdatePopup(string name, Action<IMLPopup> updater)
        {
            // Unknown names do nothing, so the updater is only called for registered popups.
            if (popupMap.Count > 0 && popupMap.ContainsKey(name))
            {
                var popup = popupMap[name];
                if (null != popup)
                {
                    updater(popup);
                }
            }
        }
        /// <summary>
        /// updates the given popup
        /// </summary>
        /// <param name="popup">the popup</param>
        /// <param name="updater">update expression</param>
        public void UpdatePopup(IMLPopup popup, Action<IMLPopup> updater)
        {
            // Runs the updater even when the popup is not registered.
            updater(popup);
        }
    }
}
