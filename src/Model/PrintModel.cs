/*
 * Holds the print choices for a training report: which data series the vertical and horizontal
 * charts show, and a collection of chart numbers to include. The charts default to power and
 * movement, and the collection starts null. Every setter raises a change notification.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace WinPadTrainingApp.Model
{
    public class PrintModel : ObservableObject
    {
        private ChartViewVeType printVeDataType = ChartViewVeType.ChartPower;
        public ChartViewVeType PrintVeDataType
        {
            get { return printVeDataType; }
            set { printVeDataType = value; base.RaisePropertyChanged(() => PrintVeDataType); }
        }
        private ChartViewHoType printHoDataType = ChartViewHoType.ChartMovement;
        public ChartViewHoType PrintHoDataType
        {
            get { return printHoDataType; }
            set { printHoDataType = value; base.RaisePropertyChanged(() => PrintHoDataType); }
        }

        private ObservableCollection<int> showChartList;
        /// <summary>
        /// 要显示的图表
        /// </summary>
        public ObservableCollection<int> ShowChartList
        {
            get { return showChartList; }
            // Replacing the collection raises a notification. Adds and removes inside it are
            // signalled by the ObservableCollection itself.
            set { this.showChartList = value; base.RaisePropertyChanged(() => ShowChartList); }
        }
    }
}
