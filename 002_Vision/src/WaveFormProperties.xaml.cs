using ML;
using Syncfusion.Windows.PropertyGrid;
using System.Windows;
using System.Windows.Controls;

namespace Vision
{
    /// <summary>
    /// Interaction logic for WaveFormProperties.xaml
    /// </summary>
    public partial class WaveFormProperties : UserControl
    {
        /// <summary>
        /// Holds the object last passed to ShowProperty, or null when it was not a Waveform.
        /// </summary>
        private Waveform waveform;

        [AddToLog]
        public WaveFormProperties()
        {
            InitializeComponent();

            // Always null here, so the grid starts empty until ShowProperty is called.
            propertyGrid1.SelectedObject = waveform;
        }

        /// <summary>
        /// Show the property in the grid.
        /// </summary>
        [AddToLog]
        public void ShowProperty(object selectedObject)
        {
            try
            {
                propertyGrid1.SelectedObject = selectedObject;
                propertyGrid1.EnableGrouping = true;
                // The grid shows any object, but only a Waveform is kept for GetProperty; other
                // types leave waveform null.
                waveform = selectedObject as Waveform;
            }
            catch (System.Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }

        /// <summary>
        /// Get the property.
        /// </summary>
        /// <returns></returns>
        [AddToLog]
        public Waveform GetProperty()
        {
            // Returns null before ShowProperty is called or when the shown object was not a
            // Waveform.
            return waveform;
        }

        /// <summary>
        /// Clear the property grid.
        /// </summary>
        [AddToLog]
        public void ClearProperties()
        {
            try
            {
                // Clears only the grid; waveform keeps the last waveform, so GetProperty still returns
                // it.
                this.propertyGrid1.SelectedObject = null;
            }
            catch (System.Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }

        /// <summary>
        /// Cancel the collection editor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [AddToLog]
        private void propertyGrid1_CollectionEditorOpening(object sender, CollectionEditorOpeningEventArgs e)
        {
            try
            {
                // Cancelling stops the grid from ever opening its collection editor, so collection
                // properties cannot be edited here.
                e.Cancel = true;
            }
            catch (System.Exception err)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
        }
    }
}
