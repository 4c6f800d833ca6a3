/*
 * A plain record of one channel's settings, shown in a property grid. The Category, DisplayName
 * and ReadOnly attributes decide how each property is grouped and labelled and whether it can be
 * edited. The class raises no change notifications.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Vision
{
    /// <summary>
    /// A channel's settings shown in the channel properties grid; ChannelControl acts on an edit
    /// by its display name.
    /// </summary>
    public class ChannelControlModel
    {
        public enum chmode
        {
            Gen,
            Analyzer,
        }

        /// <summary>
        /// Channel and Amplitude carry ReadOnly(true), so the grid shows them locked; Brush, both
        /// markers, ChannelEnable and Mode stay editable.
        /// </summary>
        [Category("Channel"), DisplayName("Channel"), ReadOnly(true)]
        public int Channel { get; set; }

        [Category("Channel"), DisplayName("Graph Color")]
        public SolidColorBrush Brush { get; set; }

        [Category("Channel"), DisplayName("Amplitude"), ReadOnly(true)]
        public int Amplitude { get; set; }

        [Category("Channel"), DisplayName("Horizontal Marker")]
        public bool HorizontalMarker { get; set; }

        [Category("Channel"), DisplayName("Vertical Marker")]
        public bool VerticalMarker { get; set; }

        [Category("Channel"), DisplayName("Enable Channel")]
        public bool ChannelEnable { get; set; }

        [Category("Channel"), DisplayName("Mode")]
        public chmode Mode { get; set; }
    }
}
