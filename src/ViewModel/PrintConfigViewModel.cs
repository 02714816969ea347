/*
 * Draws a printable column chart with a Con series and an Ecc series, one bar per repetition,
 * using LiveCharts series bound to two observable point collections. Setting TrainingID loads
 * history data, and that re-applies the selected chart type. Each type change rebuilds the series
 * and axes, refills both collections from UserData.TrainingResult through GetBarResult, and then
 * moves the x-axis window. The x-axis always shows a window 16 units wide whose right edge is
 * fillIndex + 0.5. UserMoveBar pans that window by drag distance, and ButtonEvent clears the drag
 * origin when the button is released.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.WPF;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WinPadTrainingApp.DAL;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using static WinPadTrainingApp.Uti.ToolClass;

namespace WinPadTrainingApp.ViewModel
{
    public class PrintConfigViewModel : ViewModelBase
    {
        #region 属性绑定
        private string trainingId;
        public string TrainingID
        {
            get { return trainingId; }
            set
            {
                trainingId = value;
                // The loaded list is assigned to RealTimeData only so that its setter runs
                // GenBarChart; the bar values themselves come from UserData.TrainingResult, not
                // from this list.
                List<RealTimeData> historyData = DAL_TrainingHistoryData.GetHistroyDetailDataFromLocal(value);
                RealTimeData = historyData;
                RaisePropertyChanged(() => TrainingID);
            }
        }

        private List<RealTimeData> realTimeData;
        public List<RealTimeData> RealTimeData
        {
            get { return realTimeData; }
            set
            {
                // No change notification is raised here; the setter's only effect beyond storing
                // the list is rebuilding the chart.
                realTimeData = value;
                GenBarChart(value);
            }
        }
        /// <summary>
        /// The bars are read from UserData.TrainingResult, which holds the per-repetition results
        /// of the current training's samples; the chosen type is shown again, the first type when
        /// none is chosen yet.
        /// </summary>
        private void GenBarChart(List<RealTimeData> data)
        {
            // Assigning the property, even to its current value, runs the CombboxItem setter and
            // therefore ChangeBarChartType. CombboxList[0] is the first value that Enum.GetValues
            // returned in the constructor.
            CombboxItem = CombboxItem ?? CombboxList[0];
        }

        public PrintConfigViewModel()
        {
            UserData = UserSettingsDataModel.Instance;
            _observableValuesCon = new ObservableCollection<ObservablePoint>();
            _observableValuesEcc = new ObservableCollection<ObservablePoint>();
            CombboxList = new List<BarChartSelectItem>();
            // Adds one selectable item per BarChartType value, in the order Enum.GetValues returns
            // them.
            foreach (BarChartType type in Enum.GetValues(typeof(BarChartType)))
                CombboxList.Add(new BarChartSelectItem(type));
            // Series and axes are created here, before any data exists, so the chart has objects
            // to bind to from the start.
            BarChartInit();
        }

        private UserSettingsDataModel userData;
        public UserSettingsDataModel UserData
        {
            get
            {
                return userData;
            }
            set
            {
                userData = value;
                RaisePropertyChanged(() => UserData);
            }
        }

        private BarChartSelectItem combboxItem;
        public BarChartSelectItem CombboxItem
        {
            get { return combboxItem; }
            set
            {
                combboxItem = value;
                RaisePropertyChanged(() => CombboxItem);
                ChangeBarChartType(value);
            }
        }

        private List<BarChartSelectItem> combboxList;
        public List<BarChartSelectItem> CombboxList
        {
            get { return combboxList; }
            set
            {
                combboxList = value;
                RaisePropertyChanged(() => CombboxList);
            }
        }

        /// <summary>
        /// 柱状图Tooltip
        /// </summary>
        public SolidColorPaint TooltipBackgroundPaintChart { get; set; }
        public SolidColorPaint TooltipTextPaint { get; set; }
        public SolidColorPaint TooltipBackgroundPaint { get; set; }
        /// <summary>
        /// 柱状图整数型
        /// </summary>
        public ObservableCollection<ISeries> Series { get; set; }
        public Axis[] XAxes { get; set; }
        public Axis[] YAxes { get; set; }
        private int fillIndex;
        private int actualDataIndex;
        private readonly ObservableCollection<ObservablePoint> _observableValuesCon;
        private readonly ObservableCollection<ObservablePoint> _observableValuesEcc;
        private readonly ObservableCollection<string> _XAxis;
        private Axis _xAxis;
        private Axis _yAxis;
        private int _showCount = 0;
        bool btnStatus = false;//按钮状态(true：按下,false:放开)
        int preMove = 0;
        /// <summary>
        /// 柱状图初始化
        /// </summary>
        private void BarChartInit()
        {
            // Both series take their Values from the same two readonly collections on every
            // rebuild. Points cleared or added later therefore show up in whichever series objects
            // currently exist.
            var conSeries = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramCON"],
                Fill = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPosition = DataLabelsPosition.Right,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, -8, 0, 0),
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                Values = _observableValuesCon
            };
            conSeries.ChartPointPointerDown += ChartPointPointerDown;
            var eccSeries = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramECC"],
                Fill = new SolidColorPaint(SKColor.Parse("#999999")),
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, -8, 0, 0),
                DataLabelsPosition = DataLabelsPosition.Right,
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#999999")),

                Values = _observableValuesEcc

            };
            eccSeries.ChartPointPointerDown += ChartPointPointerDown; //二维图表add事件
            Series = new ObservableCollection<ISeries>
            {
                conSeries,
                eccSeries
            };
            _xAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.Black),
                LabelsPaint = new SolidColorPaint
                {
                    Color = SKColors.Black,
                    //加载X字体
                    SKTypeface = SKFontManager.Default.MatchCharacter('汉'),
                },
                SeparatorsPaint = new SolidColorPaint()
                {
                    Color = SKColors.Black,
                    StrokeThickness = 0.01f
                },
                TextSize = 14,
            };
            // The y-axis is hidden and starts at 0, so bars grow from zero even when every value
            // is small.
            _yAxis = new Axis
            {
                IsVisible = false,
                MinLimit = 0

            };

            XAxes = new Axis[] { _xAxis };
            YAxes = new Axis[] { _yAxis };
            // Bars sit on integer x positions starting at 1, so the limits 0.5 to 16.5 show
            // positions 1 through 16 with half a slot of margin on each side.
            fillIndex = 16;
            _xAxis.MinLimit = 0.5;
            _xAxis.MaxLimit = 16.5;
        }
        private void ChartPointPointerDown(IChartView chart, ChartPoint<ObservablePoint, RoundedRectangleGeometry, LabelGeometry> point)
        {
            if (point?.Visual == null) return;
        }
        /// <summary> 
        /// 柱状图更改类型
        /// </summary>
        private void ChangeBarChartType(BarChartSelectItem newType)
        {
            // Listeners registered under this token are notified before the chart objects are
            // replaced.
            Messenger.Default.Send<bool>(true, "MessengerReflushBarChart");
            BarChartInit();
            // AlreadyIndex is the index of the last stored repetition, so a value of -1 gives 0
            // records. In that case the method returns before the collections are cleared.
            int recordCount = UserData.TrainingResult.AlreadyIndex + 1;
            if (recordCount == 0) return;

            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();
            fillIndex = 0;
            actualDataIndex = 0;
            double conData, eccData;

            // A repetition at index i is placed at x = i + 1, matching the 0.5-based axis limits.
            for (int index = 0; index < recordCount; index++)
            {
                GetBarResult(index, out conData, out eccData);
                _observableValuesCon.Add(new ObservablePoint(index + 1, (conData)));
                _observableValuesEcc.Add(new ObservablePoint(index + 1, (eccData)));
            }
            // fillIndex becomes the right edge of the view, never less than 16. With 10 records
            // the window stays at 0.5–16.5. With 20 records fillIndex is 20, and UpdateShowLimit
            // shows 4.5–20.5, which means bars 5 to 20.
            if (recordCount <= 16)
            {
                fillIndex = 16;
                actualDataIndex = recordCount;
            }
            else
            {
                fillIndex = recordCount;
                actualDataIndex = recordCount;
            }
            if (actualDataIndex > 0)
            {
                // Axis label colour is switched to white once at least one bar exists.
                _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
            }
            UpdateShowLimit();
        }
        /// <summary>
        /// Appends one bar after the current last one at x = actualDataIndex + 1. When it passes
        /// the right edge, fillIndex jumps ahead by 14. For example, with fillIndex 16 and a 17th
        /// bar, fillIndex becomes 30 and the window is 14.5–30.5. Any failure is logged and the bar
        /// is not added.
        /// </summary>
        private void AddBarToBarList(int dataIndex)
        {
            try
            {
                double conData = 0, eccData = 0;
                GetBarResult(dataIndex, out conData, out eccData);
                actualDataIndex++;
                if (actualDataIndex > 0)
                {
                    _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                    _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                }
                if (fillIndex < actualDataIndex)
                {
                    for (int i = 1; i <= 14; i++)
                    {
                        fillIndex++;
                    }
                }

                _observableValuesCon.Add(new ObservablePoint(actualDataIndex, conData));
                _observableValuesEcc.Add(new ObservablePoint(actualDataIndex, eccData));

                UpdateShowLimit();
            }
            catch (Exception ex)
            {

                ToolClass.printDebugMessage("添加数据到bar错误,Fun:AddBarToBarList");
                ToolClass.printErrorMessage(ex.ToString());
            }

        }
        private void UpdateShowLimit()
        {
            // The window keeps a fixed width of 16 and ends half a slot past fillIndex. For
            // fillIndex 30 this gives 14.5 to 30.5.
            _xAxis.MaxLimit = fillIndex + (1 - 0.5);
            _xAxis.MinLimit = _xAxis.MaxLimit - (16);

        }
        /// <summary>
        /// Both outputs start at 0. Those zeros are returned when no case matches, or when reading
        /// the first list throws. If only the Ecc read throws, conData keeps the value already
        /// read.
        /// </summary>
        private void GetBarResult(int dataIndex, out double conData, out double eccData)
        {
            conData = 0; eccData = 0;
            try
            {
                // Each chart type reads one Con/Ecc pair of lists at the same index and rounds to
                // one decimal. For example, 123.456 becomes 123.5.
                switch (CombboxItem.Type)
                {
                    case BarChartType.HistogramPeakPower:
                        conData = Math.Round(UserData.TrainingResult.BarChartResult.MaxConPowerResult[dataIndex], 1);
                        eccData = Math.Round(UserData.TrainingResult.BarChartResult.MaxEccPowerResult[dataIndex], 1);
                        break;
                    case BarChartType.HistogramPeakSpeed:
                        conData = Math.Round(UserData.TrainingResult.BarChartResult.MaxConSpeedResult[dataIndex], 1);
                        eccData = Math.Round(UserData.TrainingResult.BarChartResult.MaxEccSpeedResult[dataIndex], 1);
                        break;
                    case BarChartType.HistogramAvgPower:
                        conData = Math.Round(UserData.TrainingResult.BarChartResult.AvgConPowerResult[dataIndex], 1);
                        eccData = Math.Round(UserData.TrainingResult.BarChartResult.AvgEccPowerResult[dataIndex], 1);
                        break;
                    case BarChartType.HistogramAvgSpeed:
                        conData = Math.Round(UserData.TrainingResult.BarChartResult.AvgConSpeedResult[dataIndex], 1);
                        eccData = Math.Round(UserData.TrainingResult.BarChartResult.AvgEccSpeedResult[dataIndex], 1);
                        break;
                    case BarChartType.HistogramPeakRFD:
                        conData = Math.Round(UserData.TrainingResult.BarChartResult.MaxConRFDResult[dataIndex], 1);
                        eccData = Math.Round(UserData.TrainingResult.BarChartResult.MaxEccRFDResult[dataIndex], 1);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The logged stored count is taken from MaxConPowerResult whatever type is
                // selected, next to the requested index, so an out-of-range request can be seen.
                ToolClass.printErrorMessage(string.Format("获取柱状图数据结果错误:保存结果数：{0}", UserData.TrainingResult.BarChartResult.MaxConPowerResult.Count)
                    + string.Format("{0}请求次号：{1}", Environment.NewLine, dataIndex)
                    + Environment.NewLine + "：" + ex.ToString());
            }
        }
        /// <summary>
        /// Panning is allowed only when more than 16 bars exist. Only the change since the last
        /// call, movement - preMove, is converted to axis units by dividing by 60.125. For example,
        /// going from preMove 0 to movement 120 gives about 2.0. A positive distance shifts the
        /// window toward lower x.
        /// </summary>
        public void UserMoveBar(int movement)
        {
            if (actualDataIndex <= 16) return;
            double distance = (movement - preMove) / 60.125;
            _xAxis.MinLimit -= distance;
            _xAxis.MaxLimit -= distance;
            int recordCount = UserData.TrainingResult.AlreadyIndex + 1;
            // If the shifted window leaves the range 0.5 to recordCount + 0.5, it snaps to the
            // start when moving toward lower x, otherwise to the end. Its width stays 16 either
            // way.
            if (_xAxis.MinLimit < 0.5 || _xAxis.MaxLimit > recordCount + 0.5)
            {
                if (distance > 0)
                {
                    _xAxis.MinLimit = 0.5;
                    _xAxis.MaxLimit = _xAxis.MinLimit + 16;
                }
                else
                {
                    _xAxis.MaxLimit = recordCount + 0.5;
                    _xAxis.MinLimit = _xAxis.MaxLimit - 16;
                }
            }
            // Remembering this movement makes the next call pan by the new delta only, not by the
            // total drag.
            preMove = movement;
        }
        /// <summary>
        /// 外部按钮状态
        /// </summary>
        /// <param name="leftBtnStatus"></param>
        public void ButtonEvent(bool leftBtnStatus)
        {
            btnStatus = leftBtnStatus;
            // On release the drag origin goes back to 0, so the next drag's first movement value
            // is measured from zero rather than from where the previous drag ended.
            if (!btnStatus)
            {
                preMove = 0;

            }


        }
        #endregion
    }
}
