/*
 * Two selectable items for the training-report charts, one keyed by ChartViewVeType and one by
 * ChartViewHoType. Each takes its title from the application resources, using the enum member's
 * name as the key, and then stores the type. Both properties raise change notifications, so bound
 * selectors update.
 */
using GalaSoft.MvvmLight;
using System.Windows;

namespace WinPadTrainingApp.Model
{
    #region 训练报告力量图数据显示
    public class ChartViewVeItem : ObservableObject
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

        private ChartViewVeType type;
        /// <summary>
        /// 类型
        /// </summary>
        public ChartViewVeType Type
        {
            get { return type; }
            set { type = value; base.RaisePropertyChanged(() => Type); }
        }

        public ChartViewVeItem(ChartViewVeType _type)
        {
            // Title is set before Type, so a handler reacting to Type already sees the matching
            // title.
            Title = (string)Application.Current.Resources[_type.ToString()];
            Type = _type;
        }

    }
    #endregion

    #region 训练报告移动图图数据显示
    /// <summary>
    /// Same shape as ChartViewVeItem, but for the horizontal chart's set of types.
    /// </summary>
    public class ChartViewHoItem : ObservableObject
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

        private ChartViewHoType type;
        /// <summary>
        /// 类型
        /// </summary>
        public ChartViewHoType Type
        {
            get { return type; }
            set { type = value; base.RaisePropertyChanged(() => Type); }
        }

        public ChartViewHoItem(ChartViewHoType _type)
        {
            Title = (string)Application.Current.Resources[_type.ToString()];
            Type = _type;
        }

    }
    #endregion
}
