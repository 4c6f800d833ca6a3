/*
 * Keeps an observable list of waveforms for a tree view, and looks entries up and replaces them by
 * WaveFormName. SelectedPlaces is not set by the constructor and stays null until something
 * assigns it.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Vision
{
    public class WaveformInfoViewModel
    {
        public ObservableCollection<object> SelectedPlaces { get; set; }
        private ObservableCollection<Waveform> _treeViewCollection = null;
        public ObservableCollection<Waveform> TreeViewCollection
        {
            get { return _treeViewCollection; }
            set { _treeViewCollection = value; }
        }

        [AddToLog]
        public WaveformInfoViewModel()
        {
            _treeViewCollection = new ObservableCollection<Waveform>();
        }

        [AddToLog]
        public void AddNode(Waveform WaveForm)
        {
            _treeViewCollection.Add(WaveForm);
        }

        [AddToLog]
        public void ReplaceNode(Waveform waveform)
        {
            // Matches on name only and replaces the first waveform with that name in place, so the
            // list raises a replace notification rather than a remove and an add. A matching entry
            // must already exist, which Contains can check first.
            int oldindex = TreeViewCollection.IndexOf(TreeViewCollection.Where(w => w.WaveFormName == waveform.WaveFormName).FirstOrDefault());
            TreeViewCollection[oldindex] = waveform;
        }

        [AddToLog]
        public bool Contains(string name)
        {
            var exists = TreeViewCollection.Where(w => w.WaveFormName == name).FirstOrDefault();
            return exists != null;
        }
    }
}
