/*
 * Pairs a bar-chart type with its display title. The title is looked up in the application's
 * resources when the item is built, using the enum member's name as the key. Both properties raise
 * change notifications for binding.
 */
using GalaSoft.MvvmLight;
using System.Windows;

namespace WinPadTrainingApp.Model
{
    public class BarChartSelectItem : ObservableObject
    {
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; base.RaisePropertyChanged(() => Title); }
        }

        private BarChartType type;
        /// <summary>
        /// 类型
        /// </summary>
        public BarChartType Type
        {
            get { return type; }
            set { type = value; base.RaisePropertyChanged(() => Type); }
        }

        public BarChartSelectItem(BarChartType _type)
        {
            // The cast to string throws if the resource stored under that key is not a string.
            Title = (string)Application.Current.Resources[_type.ToString()];
            Type = _type;
        }

    }
}
