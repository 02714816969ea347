using System;
using System.Globalization;
using System.Windows.Data;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// Binds the second of two radio buttons to the same bool as the first: true shows as false
    /// and back.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
