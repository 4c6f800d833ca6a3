/*
 * Keeps an observable list of device models that a view can bind to, with add, remove, replace and
 * lookup helpers. Lookups count a device as a match when its name equals the given name or the
 * name followed by the " [ Active ]" suffix, and some of them also match on the given IP.
 * DeactivateAll clears the active flag and strips that suffix. The connected-and-active queries
 * pick the first device that has both flags set.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Vision
{
    public class DeviceViewModel
    {
        /// <summary>
        /// Backing list used by every method here, whether through the field or the property. The
        /// public setter can swap in a different collection, and all methods then work on that one.
        /// </summary>
        private ObservableCollection<DeviceModel> _deviceCollection = null;
        public ObservableCollection<DeviceModel> DeviceCollection
        {
            get { return _deviceCollection; }
            set { _deviceCollection = value; }
        }

        [AddToLog]
        public DeviceViewModel()
        {
            _deviceCollection = new ObservableCollection<DeviceModel>();
        }

        [AddToLog]
        public void AddNode(DeviceModel device)
        {
            _deviceCollection.Add(device);
        }

        [AddToLog]
        public void RemoveNode(DeviceModel device)
        {
            // ObservableCollection.Remove returns false when the device is absent, and that result
            // is dropped, so removing an unknown device does nothing.
            _deviceCollection.Remove(device);
        }

        [AddToLog]
        public DeviceModel GetFirstNode()
        {
            // Returns null on an empty list instead of letting the indexer throw.
            return this._deviceCollection.Count == 0 ? null : this._deviceCollection[0];
        }

        [AddToLog]
        public int CountNode()
        {
            return DeviceCollection.Count;
        }

        [AddToLog]
        public void DeactivateAll()
        {
            for (int i = 0; i < DeviceCollection.Count; i++)
            {
                DeviceCollection[i].IsActive = false;
                // Strips the same suffix that the Contains lookups accept, so for example "Scope [
                // Active ]" becomes "Scope" and still matches Contains("Scope").
                DeviceCollection[i].DeviceName = DeviceCollection[i].DeviceName.Replace(" [ Active ]", string.Empty);
            }
        }

        /// <summary>
        /// Replaces the first device matching by name, the name with the active suffix, or the IP.
        /// If none matches, IndexOf gets null, returns -1, and the indexer throws.
        /// </summary>
        [AddToLog]
        public void ReplaceNode(DeviceModel device)
        {
            int oldindex = DeviceCollection.IndexOf(DeviceCollection.Where(d => d.DeviceName == device.DeviceName || d.IP == device.IP || d.DeviceName == device.DeviceName + " [ Active ]").FirstOrDefault());
            DeviceCollection[oldindex] = device;
        }

        [AddToLog]
        public bool Contains(string name, string IP)
        {
            // A device with a different name but the same IP also counts as a match here.
            var exists = DeviceCollection.Where(d => d.DeviceName == name || d.IP == IP || d.DeviceName == name + " [ Active ]").FirstOrDefault();
            return exists != null;
        }

        [AddToLog]
        public bool Contains(string name)
        {
            var exists = DeviceCollection.Where(d => d.DeviceName == name || d.DeviceName == name + " [ Active ]").FirstOrDefault();
            return exists != null;
        }

        [AddToLog]
        public DeviceModel GetConnectedActiveDevice()
        {
            return DeviceCollection.Where(x => {
                return x.ConnectionStatus == true && x.IsActive == true;
            }).FirstOrDefault();
        }

        [AddToLog]
        public bool EnableMonitor()
        {
            // Uses the same predicate as GetConnectedActiveDevice, so this is true exactly when
            // that method would return a device.
            return DeviceCollection.Where(d => d.ConnectionStatus == true && d.IsActive == true).FirstOrDefault() != null;
        }
    }
}
