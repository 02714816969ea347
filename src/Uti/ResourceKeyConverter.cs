using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// Shows the text of the language resource named by the bound value plus the converter
    /// parameter, e.g. MainViewTitleType.M03 with "_Name" gives the text of M03_Name.
    /// </summary>
    public class ResourceKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Application.Current.Resources[value + (string)parameter];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
