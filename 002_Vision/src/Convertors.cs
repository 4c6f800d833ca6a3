/*
 * Converts UI values to and from docking and oversampling types: a boolean becomes a dock
 * visibility state, and an oversampling-rate value becomes a numeric factor.
 */
using ML_AWG_Manager;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Vision
{
    public class BooleanToState : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts value to bool; true shows the pane as a document.
            if ((bool)value)
                return DockState.Document;
            return DockState.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every dock state except Hidden reads back as true.
            if ((DockState)value == DockState.Hidden)
                return false;
            return true;
        }
    }

    public class OSRToDouble
    {
         public double Convert(AWGMGR_OSR value)
        {
            if (value == AWGMGR_OSR.OSR_2X)
                return 1;
            return 1.5;
        }

        public AWGMGR_OSR ConvertBack(double value)
        {
            // Only an exact 1.5 gives OSR_1P5; any other number gives OSR_2X.
            if (value == 1.5)
                return AWGMGR_OSR.OSR_1P5;
            return AWGMGR_OSR.OSR_2X;
        }
    }
    
}
