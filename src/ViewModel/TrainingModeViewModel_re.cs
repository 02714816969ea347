/*
 * Runs a training screen: it holds the user's settings, switches between a live view and a history
 * view, draws live and per-repetition line curves, and keeps a scrolling bar chart of
 * per-repetition results. Incoming samples reach RealTimeDataChange, wait in tempRtData, and are
 * plotted into _conData and _eccData by UpdateChartViewData at most once per 500 ms, or when
 * OnePullEnd flushes them. RisingSigle clears everything at the start of a pull. Each plotted
 * point goes through ChangeAxesStep, which widens shared axis limits with IsInRange until
 * ResetAxesStep zeroes them. ChangeBarChartType and AddBarToBarList fill the bar collections, and
 * UpdateShowLimit and UserMoveBar keep a window 16 bars wide.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using WinPadTrainingApp.View;
using GalaSoft.MvvmLight.Threading;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.VisualElements;
using SkiaSharp;
using LiveChartsCore.SkiaSharpView.WPF;
using GalaSoft.MvvmLight.Command;

namespace WinPadTrainingApp.ViewModel
{
    /// <summary>
    /// Several property setters do more than raise PropertyChanged: the three selection setters
    /// redraw a chart. Setting a property therefore costs a full rebuild and needs UserData, the
    /// chart series and the axes to exist.
    /// </summary>
    public class TrainingModeViewModel_re : ViewModelBase
    {
        /// <summary>
        /// UserData and its TrainingResult are read without null checks by the chart, bar and
        /// fitness-mode code. It has to be assigned before any selection setter or command runs.
        /// </summary>
        private UserSettingsDataModel userData;
        /// <summary>
        /// 训练数据模型：单位重量、重量增减值、速度、运动范围、力量、已训练次数等
        /// </summary>
        public UserSettingsDataModel UserData
        {
            get { return userData; }
            set
            {
                userData = value;
                RaisePropertyChanged(() => UserData);
            }
        }

        private UserControl userContentRealTime;
        /// <summary>
        /// 实时演示页内容
        /// </summary>
        public UserControl UserContentRealTime
        {
            get { return userContentRealTime; }
            set { userContentRealTime = value; RaisePropertyChanged(() => UserContentRealTime); }
        }

        private UserControl userContentChartView;
        /// <summary>
        /// 历史数据页内容
        /// </summary>
        public UserControl UserContentChartView
        {
            get { return userContentChartView; }
            set { userContentChartView = value; RaisePropertyChanged(() => UserContentChartView); }
        }

        /// <summary>
        /// DoExitTraining flips this flag when it gets SwitchView. No other shown code changes it.
        /// </summary>
        private bool realTimeShow;
        /// <summary>
        /// 页面包含元素，包括历史数据展示和曲线图等，这两个参数控制数据页显示的是哪一组
        /// </summary>
        public bool RealTimeShow
        {
            get { return realTimeShow; }
            set { realTimeShow = value; RaisePropertyChanged(() => RealTimeShow); }
        }

        /// <summary>
        /// Holds every raw sample received since the last rising edge. RealTimeDataChange appends
        /// to it and locks on it, and RisingSigle clears it. A lock on null throws, so the list
        /// must be assigned before the first sample arrives.
        /// </summary>
        private List<RealTimeData> CurrenRtDataList = null;
        /// <summary>
        /// x-axis step per sample when the horizontal selection is time: sample index 50 plots at
        /// 50 × 0.02 = 1.0.
        /// </summary>
        private const double timePerRtData = 0.02;
        /// <summary>
        /// Index of the next sample in the current pull. RisingSigle sets it to 0, and so does the
        /// first Ecc sample, so both curves start at x = 0.
        /// </summary>
        private int rtDataIndex = 0;
        /// <summary>
        /// Time of the last flush of tempRtData. RealTimeDataChange compares it with
        /// ToolClass.TimeDiff to decide whether to plot now or keep buffering.
        /// </summary>
        private DateTime RtDataUpdate;
        /// <summary>
        /// Samples that have been received but not yet plotted. They are emptied when a flush
        /// happens in RealTimeDataChange, in OnePullEnd, or on a rising edge.
        /// </summary>
        private List<RealTimeData> tempRtData = new List<RealTimeData>();

        #region 历史数据区代码
        /// <summary>
        /// The field initializer skips the setter, so constructing the object does not run
        /// ChangeBarChartType. Only a later assignment to CombboxItem rebuilds the bar chart.
        /// </summary>
        private BarChartSelectItem combboxItem = new BarChartSelectItem(BarChartType.HistogramPeakPower);

        /// <summary>
        /// 历史数据展示选中数据
        /// </summary>
        public BarChartSelectItem CombboxItem
        {
            get
            {
                return combboxItem;
            }
            set
            {
                this.combboxItem = value;
                RaisePropertyChanged(() => CombboxItem);

                // The field is stored before this call because GetBarResult reads CombboxItem.Type
                // to choose which result arrays to plot.
                ChangeBarChartType(value);
            }
        }

        private List<BarChartSelectItem> combboxList = new List<BarChartSelectItem>();
        /// <summary>
        /// 历史数据展示选择控件展示数据
        /// </summary>
        public List<BarChartSelectItem> CombboxList
        {
            get
            {
                return combboxList;
            }
            set
            {
                combboxList = value;
                RaisePropertyChanged(() => CombboxList);
            }
        }

        private ChartViewVeItem chartViewVeItemSelected = new ChartViewVeItem(ChartViewVeType.ChartPower);

        /// <summary>
        /// 历史数据竖向展示选中项
        /// </summary>
        public ChartViewVeItem ChartViewVeItemSelected
        {
            get
            {
                return chartViewVeItemSelected;
            }
            set
            {
                chartViewVeItemSelected = value;
                // The field is assigned first because DoChartShowAll reads
                // chartViewVeItemSelected. The cast maps showAllStatus true to enum value 1 and
                // false to 0, so the current show-all mode is kept after the redraw.
                DoChartShowAll((GetChartDataType)(showAllStatus ? 1 : 0));
                RaisePropertyChanged(() => ChartViewVeItemSelected);
            }
        }

        private List<ChartViewVeItem> chartViewVeItemList = new List<ChartViewVeItem>();
        /// <summary>
        /// 历史数据竖向展示项目列表
        /// </summary>
        public List<ChartViewVeItem> ChartViewVeItemList
        {
            get
            {
                return chartViewVeItemList;
            }
            set
            {
                chartViewVeItemList = value;
                RaisePropertyChanged(() => ChartViewVeItemList);
            }
        }

        private int showCount = 0;
        /// <summary>
        /// True until the first Ecc sample of a pull. That sample resets rtDataIndex, and
        /// RisingSigle sets the flag back to true.
        /// </summary>
        private bool firstEcc = true;
        /// <summary>
        /// Show-all mode for the history curves. ExcuteCmdShowAll toggles it; RisingSigle and a bar
        /// click set it to false.
        /// </summary>
        private bool showAllStatus = false;
        /// <summary>
        /// Shared protocol instance; DoFitnessModeChange sends the chosen mode number through it.
        /// </summary>
        private P035Protocol protcol = P035Protocol.Instance;

        private WinPadTrainingApp.View.UCRealTimeDataShowView2 UcRealTimeShow = null;
        private WinPadTrainingApp.View.UCChartDataShowView2 UcChartDataShow = null;
        private ChartViewHoItem chartViewHoItemSelected = new ChartViewHoItem(ChartViewHoType.ChartTime);

        /// <summary>
        /// 历史数据横向展示选中项
        /// </summary>
        public ChartViewHoItem ChartViewHoItemSelected
        {
            get
            {
                return chartViewHoItemSelected;
            }
            set
            {
                chartViewHoItemSelected = value;
                // Like the vertical selection setter: store, then redraw in the current show-all
                // mode, then notify.
                DoChartShowAll((GetChartDataType)(showAllStatus ? 1 : 0));
                RaisePropertyChanged(() => ChartViewHoItemSelected);
            }
        }

        private List<ChartViewHoItem> chartViewHoItemList = new List<ChartViewHoItem>();
        /// <summary>
        /// 历史数据横向展示项目列表
        /// </summary>
        public List<ChartViewHoItem> ChartViewHoItemList
        {
            get
            {
                return chartViewHoItemList;
            }
            set
            {
                chartViewHoItemList = value;
                RaisePropertyChanged(() => ChartViewHoItemList);
            }
        }

        #region AXIS相关属性
        /// <summary>
        /// Last mouse-button state passed to ButtonEvent: true while pressed.
        /// </summary>
        private bool btnStatus;
        /// <summary>
        /// DoChartShowAll sets this to Hidden when every repetition is drawn and to Left for one
        /// repetition. RisingSigle sets it back to Left.
        /// </summary>
        private TooltipPosition _position;
        
        /// <summary>
        /// 历史数据可见范围区域
        /// </summary>
        public TooltipPosition Position
        {
            get => _position;
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }

        private DrawMarginFrame drawMarginFrame;

        //默认点图
        public DrawMarginFrame DrawMarginFrame
        {
            get { return drawMarginFrame; }
            set {
                drawMarginFrame = value;
                RaisePropertyChanged(() => DrawMarginFrame);
            }
        }

        //x轴
        private Axis _chartxAxis;

        //y轴
        private Axis _chartyAxis;

        //chart x轴
        public Axis[] ChartXAxes { get; set; }

        //chart y轴
        public Axis[] ChartYAxes { get; set; }

        //图像折线
        private ObservableCollection<ISeries> chartSeries;

        //chart series
        public ObservableCollection<ISeries> ChartSeries
        {
            get { return chartSeries; }
            set
            {
                chartSeries = value;
                RaisePropertyChanged(() => ChartSeries);
            }
        }

        //承受数据集合
        private ObservableCollection<ObservablePoint> _conData;

        //向心数据集合
        private ObservableCollection<ObservablePoint> _eccData;

        //数据时间
        private int preMove = 0;
        #endregion
        /// <summary>
        /// 历史数据横向展示界面初始化
        /// </summary>
        private void ChartViewInit()
        {
            // New empty collections are made before InitChartSeriesData because the two live
            // series take these exact instances as their Values.
            _conData = new ObservableCollection<ObservablePoint>();
            _eccData = new ObservableCollection<ObservablePoint>();

            InitChartSeriesData();

            //x轴
            _chartxAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.White),
                LabelsPaint = new SolidColorPaint(SKColors.White),
                SeparatorsPaint = new SolidColorPaint
                {
                    Color = SKColors.Black,
                    StrokeThickness = 0.01f,
                },
                TextSize = 18,
                UnitWidth = 0.04,
                TicksPaint = new SolidColorPaint
                {
                    Color = SKColors.White,
                    StrokeThickness = 1.5f,
                },
                ZeroPaint = new SolidColorPaint()
                {
                    Color = SKColors.White,
                    StrokeThickness = 2,
                },
                CrosshairPaint = new SolidColorPaint()
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 1
                }
            };

            //y轴
            _chartyAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.White),
                LabelsPaint = new SolidColorPaint(SKColors.White),
                SeparatorsPaint = new SolidColorPaint
                {
                    Color = SKColors.Black,
                    StrokeThickness = 0.01f,
                },
                TextSize = 18,
                UnitWidth = 1,
                TicksPaint = new SolidColorPaint
                {
                    Color = SKColors.White,
                    StrokeThickness = 1.5f,
                },
                ZeroPaint = new SolidColorPaint()
                {
                    Color = SKColors.White,
                    StrokeThickness = 2,
                },
                CrosshairPaint = new SolidColorPaint()
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 1
                }
            };

            // Each array holds one axis. ChangeAxesStep always writes through index 0, so these
            // arrays must exist before the first call to it.
            ChartXAxes = new Axis[] { _chartxAxis };
            ChartYAxes = new Axis[] { _chartyAxis };

            // Sets the starting limits from the defaults. With Power and Time selected, y becomes
            // -200 to 200 with step 100 and x becomes 0 to 2 with step 1, because the check value
            // 0 is already inside both ranges.
            ChangeAxesStep(0,0);
        }

        /// <summary>
        /// 初始化ChartSeriesData，在界面初始化和点击关闭按钮的时候调用
        /// </summary>
        private void InitChartSeriesData()
        {
            // The first series draws _conData and the second _eccData. The collection is replaced
            // as a whole, so bindings get a new ChartSeries object, and later points added to the
            // two collections show up without rebuilding.
            ChartSeries = new ObservableCollection<ISeries>
            {
                new LineSeries<ObservablePoint>
                {
                    Values = _conData,
                    GeometrySize = 0,
                    YToolTipLabelFormatter = point => string.Format("{0}:{1}",Application.Current.Resources["ChartProcessValue"],point.Coordinate.PrimaryValue),
                    LineSmoothness = 0,
                    GeometryStroke = new SolidColorPaint(SKColor.Parse("#FDB62C"))
                    {
                        StrokeThickness = 2
                    },
                    GeometryFill = new SolidColorPaint(SKColor.Parse("#FDB62C")),
                    Stroke = new SolidColorPaint(SKColor.Parse("#FDB62C"), 4),
                    Fill = null,
                },
            new LineSeries<ObservablePoint>
                {
                    Values = _eccData,
                    YToolTipLabelFormatter = point => string.Format("{0}:{1}",Application.Current.Resources["ChartProcessValue"],point.Coordinate.PrimaryValue),
                    GeometrySize = 0,
                    LineSmoothness = 0,
                    GeometryStroke = new SolidColorPaint(SKColor.Parse("#FB7D44"))
                    {

                        StrokeThickness = 2
                    },
                    GeometryFill = new SolidColorPaint(SKColor.Parse("#FB7D44")),
                    Stroke = new SolidColorPaint(SKColor.Parse("#FB7D44"), 4),
                    Fill=null
                }
            };
        }

        /// <summary>
        /// 更新图表数据
        /// </summary>
        /// <param name="data"></param>
        private void RealTimeDataChange(RealTimeData data)
        {
            // The work is moved onto the UI thread because it changes collections the chart is
            // bound to. CheckBeginInvokeOnUI runs it inline when the caller is already on that
            // thread and queues it otherwise.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                lock (CurrenRtDataList)
                {
                    CurrenRtDataList.Add(data);

                    //如果超过500ms没有更新则更新
                    if (ToolClass.TimeDiff(RtDataUpdate) > 500)
                    {
                        // When the last flush is more than 500 old, the new sample joins the
                        // backlog and the whole backlog is plotted in arrival order; then the
                        // timestamp restarts. Otherwise the sample only waits in tempRtData, so
                        // the chart updates in bursts rather than once per sample.
                        tempRtData.Add(data);
                        for (int i = 0; i < tempRtData.Count; i++)
                            UpdateChartViewData(tempRtData[i]);

                        tempRtData.Clear();
                        RtDataUpdate = DateTime.Now;
                    }

                    else
                        tempRtData.Add(data);
                }
            });
        }

        /// <summary>
        /// 每次上升沿重置数据
        /// </summary>
        /// <param name="data"></param>
        private void RisingSigle(bool data)
        {
            // Starts a fresh pull on the UI thread. Buffers, the x index and the show-all flag are
            // reset. The series are then rebuilt over the emptied collections, and the history
            // limits are zeroed. The axis objects keep their old limits until the next plotted
            // point runs ChangeAxesStep.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                tempRtData.Clear();

                Position = TooltipPosition.Left;
                rtDataIndex = 0;
                showAllStatus = false;
                // Re-armed so the first Ecc sample of the new pull again restarts the x index at
                // 0.
                firstEcc = true;
                CurrenRtDataList.Clear();
                _conData.Clear();
                _eccData.Clear();
                ChartSeries.Clear();
                InitChartSeriesData();
                ResetAxesStep();
            });
        }

        /// <summary>
        /// 每次下降沿更新数据
        /// </summary>
        /// <param name="IsShow"></param>
        private void OnePullEnd(bool IsShow)
        {
            // Plots whatever is still buffered when a pull ends, so its last samples appear
            // without waiting for the 500 limit in RealTimeDataChange.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                for (int i = 0; i < tempRtData.Count; i++)
                    UpdateChartViewData(tempRtData[i]);

                tempRtData.Clear();
            });
        }

        /// <summary>
        /// 历史数据横向展示界面，更新界面数据
        /// </summary>
        /// <param name="data"></param>
        private void UpdateChartViewData(RealTimeData data)
        {
            // Stays 0 when the vertical selection matches none of the three cases below.
            double valueDis = 0;

            // The first Ecc sample of a pull resets the index, so the Ecc curve starts again at x
            // = 0 and overlays the Con curve instead of continuing after it. For example, after
            // 100 Con samples drawn from 0 to 1.98, that first Ecc sample lands at x = 0.
            if (data.TS == RealTimeDataType.Ecc && firstEcc)
            {
                rtDataIndex = 0;
                firstEcc = false;
            }

            // The vertical selection picks which sample field is plotted: Po, Sp or St, rounded to
            // one decimal.
            switch (ChartViewVeItemSelected.Type)
            {
                case ChartViewVeType.ChartPower:
                    valueDis = Math.Round((double)data.Po, 1);
                    break;
                case ChartViewVeType.ChartSpeed:
                    valueDis = Math.Round((double)data.Sp, 1);
                    break;
                case ChartViewVeType.ChartStrength:
                    valueDis = Math.Round((double)data.St, 1);
                    break;

            }
            // With the Movement selection, x is the sample's Pos rounded to three decimals.
            // Otherwise x is elapsed time from the index: index 37 gives 37 × 0.02 = 0.74.
            double xData = ChartViewHoItemSelected.Type == ChartViewHoType.ChartMovement ? Math.Round((double)data.Pos, 3) : Math.Round(rtDataIndex * timePerRtData, 3);
            //设置图表步长
            ChangeAxesStep(xData,valueDis);
            // Only a TS of Con goes to the Con curve. Every other TS value is drawn on the Ecc
            // curve.
            if (data.TS == RealTimeDataType.Con)
            {
                _conData.Add(new ObservablePoint(xData, valueDis));
            }
            else
                _eccData.Add(new ObservablePoint(xData, valueDis));

            // One counter serves both curves, so the x spacing stays continuous within each phase.
            rtDataIndex++;
        }

        /// <summary>
        /// Running extents of the axes. They only grow through ChangeAxesStep, so a single large
        /// value keeps the axis wide until ResetAxesStep zeroes them.
        /// </summary>
        double historyXMaxLimit=0;
        double historyXMinLimit=0;
        double historyYMaxLimit=0;
        double historyYMinLimit=0;
        //每次改变x轴范围
        private void ChangeAxesStep(double checkXValue,double checkYValue)
        {
            // Each selection has a default window that is merged into the history limits.
            // IsInRange then widens those limits in whole steps until the checked value lies
            // strictly inside. Example with Power: the limits are -200 to 200 and the value is
            // 250, so one step gives -300 to 300.
            double min = 0;
            double max = 0;
            double minStep = 0;
            bool isAllPositive = false;
            //更新y轴
            switch (ChartViewVeItemSelected.Type)
            {
                case ChartViewVeType.ChartPower:
                    minStep = 100;
                    min = -200;
                    max = 200;
                    isAllPositive = false;
                    //确定最大最小值是否变化
                    if (max > historyYMaxLimit)
                        historyYMaxLimit = max;
                    if (min < historyYMinLimit)
                        historyYMinLimit = min;

                    break;
                case ChartViewVeType.ChartSpeed:
                    minStep = 3;
                    min = -6;
                    max = 6;
                    isAllPositive = false;
                    //确定最大最小值是否变化
                    if (max > historyYMaxLimit)
                        historyYMaxLimit = max;
                    if (min < historyYMinLimit)
                        historyYMinLimit = min;

                    break;
                // Strength counts as all-positive, so only the top grows. A value of 2.4 with
                // limits 0 to 1 and step 1 raises the max to 2 and then to 3.
                case ChartViewVeType.ChartStrength:
                    minStep = 1;
                    min = 0;
                    max = 1;
                    isAllPositive = true;
                    //确定最大最小值是否变化
                    if (max > historyYMaxLimit)
                        historyYMaxLimit = max;
                    if (min < historyYMinLimit)
                        historyYMinLimit = min;
                    break;
            }
            

            // historyYMinLimit and historyYMaxLimit are passed by ref, so the widening done in
            // IsInRange is kept in the fields for later points.
            IsInRange(ref historyYMinLimit, ref historyYMaxLimit, minStep, checkYValue, isAllPositive);

            //确定最大最小值是否变化
            if (max > historyYMaxLimit)
                historyYMaxLimit = max;
            if (min < historyYMinLimit)
                historyYMinLimit = min;

            // The y limits and step are rounded to whole numbers before they are applied.
            ChartYAxes[0].MinStep = Math.Round(minStep, 0);
            ChartYAxes[0].MinLimit = Math.Round(historyYMinLimit, 0);
            ChartYAxes[0].MaxLimit = Math.Round(historyYMaxLimit, 0);

            //更新x轴
            switch (ChartViewHoItemSelected.Type)
            {
                // Time and Movement share the same default: 0 to 2 with step 1, all-positive. Only
                // the upper x limit ever grows, and values at or below 0 leave it unchanged.
                case ChartViewHoType.ChartTime:
                    minStep = 1;
                    min = 0;
                    max = 2;
                    isAllPositive = true;
                    //确定最大最小值是否变化
                    if (max > historyXMaxLimit)
                        historyXMaxLimit = max;
                    if (min < historyXMinLimit)
                        historyXMinLimit = min;
                    break;
                case ChartViewHoType.ChartMovement:
                    minStep = 1;
                    min = 0;
                    max = 2;
                    isAllPositive = true;
                    //确定最大最小值是否变化
                    if (max > historyXMaxLimit)
                        historyXMaxLimit = max;
                    if (min < historyXMinLimit)
                        historyXMinLimit = min;
                    break;
            }

            IsInRange(ref historyXMinLimit, ref historyXMaxLimit, minStep, checkXValue, isAllPositive);

            // The x step and upper limit are rounded to two decimals. The lower limit is pinned to
            // 0, whatever historyXMinLimit holds.
            ChartXAxes[0].MinStep = Math.Round(minStep, 2);
            ChartXAxes[0].MinLimit = 0;
            ChartXAxes[0].MaxLimit = Math.Round(historyXMaxLimit, 2);
        }

        /// <summary>
        /// Widens min and max one step per recursive call until checkValue is strictly between
        /// them. A value equal to a limit counts as outside, so 200 with limits -200 to 200 widens
        /// to -300 to 300. In all-positive mode only max grows, and a value of 0 or less ends at
        /// once. Every branch returns true; callers keep only the widened limits.
        /// </summary>
        private bool IsInRange(ref double min, ref double max, double minStep,double checkValue, bool isAllPositive)
        {
            if (isAllPositive && checkValue <= 0)
            {
                return true;
            }
            else
			if (checkValue <= min || checkValue >= max)
            {
                if (!isAllPositive)
                {
                    min = min - minStep;
                    max = max + minStep;
                    return IsInRange(ref min, ref max, minStep, checkValue, isAllPositive);
                }
                else
                {
                    // Recursion depth grows with the distance to the value. Going from max 200 to
                    // a value of 2000 with step 100 takes 19 calls, ending at 2100.
                    max = max + minStep;
                    return IsInRange(ref min, ref max, minStep, checkValue, isAllPositive);
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Zeroing all four limits makes the next ChangeAxesStep start from the selection's default
        /// window. The axis objects themselves are not touched here.
        /// </summary>
        private void ResetAxesStep()
        {
            historyXMaxLimit = 0;
            historyXMinLimit = 0;
            historyYMaxLimit = 0;
            historyYMinLimit = 0;
        }

        /// <summary>
        /// 生成绘图！！！
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private LineSeries<ObservablePoint> GenLineChartSeries(ObservableCollection<ObservablePoint> values)
        {
            // Builds one Con curve for the history view, styled like the first live series. Its
            // tooltip rounds to two decimals.
            string color = "#FDB62C";
            return new LineSeries<ObservablePoint>()
            {
                GeometrySize = 0,
                YToolTipLabelFormatter = point => string.Format("{0}:{1}", Application.Current.Resources["ChartProcessValue"], Math.Round(point.Coordinate.PrimaryValue, 2)),
                Values = values,
                LineSmoothness = 0,
                GeometryStroke = new SolidColorPaint() { Color = SKColor.Parse(color), StrokeThickness = 2 },
                GeometryFill = new SolidColorPaint() { Color = SKColor.Parse(color) },
                Stroke = new SolidColorPaint() { Color = SKColor.Parse(color), StrokeThickness = 4 },
                Fill = null,
            };
        }

        /// <summary>
        /// 生成绘图！！！
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private LineSeries<ObservablePoint> GenLineChartSeriesEcc(ObservableCollection<ObservablePoint> values)
        {
            // Builds one Ecc curve for the history view. Unlike the Con curve it has GeometrySize
            // 2, so each point gets a small marker, and its tooltip rounds to one decimal.
            string color = "#FB7D44";
            return new LineSeries<ObservablePoint>()
            {
                GeometrySize = 2,
                YToolTipLabelFormatter = point => string.Format("{0}:{1}", Application.Current.Resources["ChartProcessValue"], Math.Round(point.Coordinate.PrimaryValue, 1)),
                Values = values,

                LineSmoothness = 0,
                GeometryStroke = new SolidColorPaint() { Color = SKColor.Parse(color), StrokeThickness = 2 },
                GeometryFill = new SolidColorPaint() { Color = SKColor.Parse(color) },
                Stroke = new SolidColorPaint() { Color = SKColor.Parse(color), StrokeThickness = 4 },
                Fill = null,
            };
        }

        #region 响应历史数据中心

        RelayCommand chartShowAll;
        public RelayCommand ChartShowAll
        {
            get
            {
                if (chartShowAll == null)
                {
                    // The command is created lazily on first read and cached, so bindings get the
                    // same instance each time.
                    chartShowAll = new RelayCommand(() => ExcuteCmdShowAll());
                }
                return chartShowAll;
            }
            set { chartShowAll = value; }
        }

        /// <summary>
        /// Flips the mode before redrawing, so the redraw uses the new state.
        /// </summary>
        private void ExcuteCmdShowAll()
        {
            showAllStatus = !showAllStatus;
            DoChartShowAll((GetChartDataType)(showAllStatus ? 1 : 0));
        }

        /// <summary>
        /// Rebuilds the history curves from TrainingResult.GetChartData for the current selections.
        /// dataIndex is -1 unless a bar click supplies one. Each returned item adds an Ecc and a
        /// Con series. Their points are then filled while already attached, and every point feeds
        /// ChangeAxesStep so the axes fit all curves together.
        /// </summary>
        private void DoChartShowAll(GetChartDataType type, int dataIndex=-1)
        {
            ResetAxesStep();
            ChartSeries.Clear();
            double getXdata = 0;
            double getYdata = 0;

            // All hides the tooltip. Any other type shows it on the left.
            Position = type == GetChartDataType.All ? TooltipPosition.Hidden : TooltipPosition.Left;

            List<ChartViewData> dataList = UserData.TrainingResult.GetChartData(type, chartViewVeItemSelected.Type, ChartViewHoItemSelected.Type,dataIndex);

            // On a null or empty result the series are already cleared and the limits zeroed, so
            // the chart is left blank.
            if (dataList == null || dataList.Count == 0) return;
            // The whole fill holds a lock on this instance.
            lock (this)
            {
                foreach (ChartViewData data in dataList)
                {
                    var posListCon = new ObservableCollection<ObservablePoint>();
                    var posListEcc = new ObservableCollection<ObservablePoint>();

                    ChartSeries.Add(GenLineChartSeriesEcc(posListEcc));
                    ChartSeries.Add(GenLineChartSeries(posListCon));


                    //绘制承受数据
                    for (int i = 0; i < data.ConPoint.Count; i++)
                    {
                        getXdata = data.ConPoint[i].Xdata;
                        getYdata = data.ConPoint[i].YData;
                        posListCon.Add(new ObservablePoint(getXdata, getYdata));
                        ChangeAxesStep(getXdata, getYdata);
                    }

                    //绘制向心数据
                    for (int i = 0; i < data.EccPoint.Count; i++)
                    {
                        getXdata = data.EccPoint[i].Xdata;
                        getYdata = data.EccPoint[i].YData;
                        posListEcc.Add(new ObservablePoint(getXdata, getYdata));
                        ChangeAxesStep(getXdata, getYdata);
                    }
                }
            }
        }
        #endregion
        #region 历史柱状图

        /// <summary>
        /// Index of the right-most bar slot the window should show; the window's right edge is
        /// fillIndex + 0.5. It is at least 16 once set by BarChartInit or ChangeBarChartType.
        /// </summary>
        private int fillIndex;
        /// <summary>
        /// Count of bars added since the last refill; AddBarToBarList uses it as the x of the
        /// newest bar.
        /// </summary>
        private int actualDataIndex;
        private readonly Random _random = new Random();
        /// <summary>
        /// Bar values whose x is the 1-based repetition number. The collections are readonly and
        /// reused, so every BarChartInit call binds new series to the same data.
        /// </summary>
        private readonly ObservableCollection<ObservablePoint> _observableValuesCon = new ObservableCollection<ObservablePoint>();
        private readonly ObservableCollection<ObservablePoint> _observableValuesEcc = new ObservableCollection<ObservablePoint>();
        private readonly ObservableCollection<string> _XAxis = new ObservableCollection<string>();
        private Axis _xAxis;
        private Axis _yAxis;

        // 柱图
        public SolidColorPaint TooltipBackgroundPaintChart { get; set; }
        /// <summary>
        /// 绘制柱图
        /// </summary>
        private void BarChartInit()
        {
            // Creates a new pair of column series and new axes on every call, replacing Series,
            // XAxes and YAxes. These are auto-properties and raise no change notification. The bar
            // values survive because both series reuse the readonly collections.
            var curveGreen = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramCON"],// 图例显示名称
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPosition = DataLabelsPosition.Top,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, -8, 0, 0),
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                Fill = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                Values = _observableValuesCon
            };
            // Clicking any bar of either series opens that repetition's curves in the history
            // view.
            curveGreen.ChartPointPointerDown += ChartPointPointerDown;

            var curvePink = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramECC"], // 图例显示名称
                Fill = new SolidColorPaint(SKColor.Parse("#999999")),
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, -8, 0, 0),
                DataLabelsPosition = DataLabelsPosition.Top,
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#999999")),
                Values = _observableValuesEcc
            };
            curvePink.ChartPointPointerDown += ChartPointPointerDown;
            Series = new ObservableCollection<ISeries>();

            Series.Add(curveGreen);
            Series.Add(curvePink);

            //x轴
            _xAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.Black),
                LabelsPaint = new SolidColorPaint()
                {
                    Color = SKColors.Black,
                    SKTypeface = SKFontManager.Default.MatchCharacter('汉')
                },
                SeparatorsPaint = new SolidColorPaint
                {
                    Color = SKColors.Black,
                    StrokeThickness = 0.01f
                },
                TextSize = 14
            };

            //y轴
            _yAxis = new Axis
            {
                IsVisible = false,
                MinLimit = 0
            };

            XAxes = new Axis[] { _xAxis };
            YAxes = new Axis[] { _yAxis };

            // The first window spans 16 bar slots, even when there are fewer bars.
            fillIndex = 16; //确定首次绘图显示条数
                        
            //绘图最小xy轴显示范围
            _xAxis.MinLimit = 0.5; //x从第一个点开始显示
            // The half-unit margins center bars 1 to 16 in the window from 0.5 to 16.5.
            _xAxis.MaxLimit = 16.5;
        }

        /// <summary>
        /// Bar x values are 1-based, so the repetition index is X - 1: clicking bar 5 draws index 4
        /// alone, with type Once. showAllStatus is cleared afterwards, so the next show-all toggle
        /// draws every repetition again.
        /// </summary>
        private void ChartPointPointerDown(LiveChartsCore.Kernel.Sketches.IChartView chart, LiveChartsCore.Kernel.ChartPoint<ObservablePoint, RoundedRectangleGeometry, LabelGeometry> point)
        {
            if (point?.Visual == null)
                return;

            double? details = point.Model.X - 1;
            DoChartShowAll(GetChartDataType.Once, (int)details);
            showAllStatus = false;
        }

        // 历史数据
        public SolidColorPaint TooltipTextPaint { get; set; }
        public SolidColorPaint TooltipBackgroundPaint { get; set; }
        public ObservableCollection<ISeries> Series { get; set; }

        public Axis[] XAxes { get; set; }
        public Axis[] YAxes { get; set; }
        /// <summary>
        /// 跟新柱状图中的数据，
        /// </summary>
        /// <param name="data"></param>
        private void BarChartDataUpdate(BarChartData data)
        {
            // Appends the bar for the newest repetition index, AlreadyIndex, but only when bar
            // results exist.
            if (UserData.TrainingResult.BarChartResult != null)
            {
                int getIndex = UserData.TrainingResult.AlreadyIndex;
                AddBarToBarList(getIndex);
            }
        }

        /// <summary>
        /// 用户主动改变柱状图要显示的训练类型（峰值功率、平均速度等），
        /// 通过combox选择
        /// </summary>
        /// <param name="newType"></param>
        private void ChangeBarChartType(BarChartSelectItem newType)
        {
            // The message is sent before BarChartInit replaces the series and axes.
            Messenger.Default.Send<bool>(true, "MessengerReflushBarChart");

            BarChartInit();

            int getNum = UserData.TrainingResult.AlreadyIndex + 1;

            // An AlreadyIndex of -1 means no repetitions. The method then stops after BarChartInit
            // and leaves the value collections as they were.
            if (getNum == 0)
                return;

            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();

            //重置数据，清空、重置、适配等
            fillIndex = 0;
            actualDataIndex = 0;

            // Refills every repetition from 0 to AlreadyIndex for the newly selected result type,
            // with x = i + 1.
            for (int i = 0; i < getNum; i++)
            {
                double getValCon = 0;
                double getValEcc = 0;
                GetBarResult(i, out getValCon, out getValEcc);
                _observableValuesCon.Add(new ObservablePoint(i + 1, getValCon));
                _observableValuesEcc.Add(new ObservablePoint(i + 1, getValEcc));
                
            }
            // The window's right edge becomes the larger of the bar count and 16. With 20 bars the
            // window is 4.5 to 20.5 and shows bars 5 to 20; with 5 bars it stays 0.5 to 16.5.
            if (getNum > 16)
            {
                fillIndex = getNum; //fill缺省图片
                actualDataIndex = getNum;
            }
            else
            {
                fillIndex = 16; //fill缺省图片
                actualDataIndex = getNum;
            }

            if (actualDataIndex > 0)
            {
                // Axis labels turn white once at least one bar exists.
                _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
            }
            UpdateShowLimit();
        }

        /// <summary>
        /// 向历史柱状图添加数据,并且限定显示的数据总条数
        /// 如果没有添加则，读取记录添加
        /// </summary>
        /// <param name="dataIndex"></param>
        private void AddBarToBarList(int dataIndex)
        {
            // Adds one bar at x = actualDataIndex. The x comes from the running count, not from
            // dataIndex. When the count passes fillIndex, the window jumps 14 slots at once rather
            // than scrolling bar by bar. Example: fillIndex 16 and the 17th bar raises fillIndex
            // to 30, giving the window 14.5 to 30.5.
            try
            {
                double getValCon = 0;
                double getValEcc = 0;

                // GetBarResult catches its own errors, so an index with no stored result adds a
                // bar of 0 instead of failing.
                GetBarResult(dataIndex, out getValCon, out getValEcc);
                //添加数据时前进1次，绘图对象最少绘制16条数据 用于判断绘制几条数据 
                actualDataIndex += 1;
                if (actualDataIndex > 0)
                {
                    _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                    _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                }

                //判断数据对象中，是否需要限制显示的x轴个数、更新x轴满足条数时不要每次更新数据自动滚动
                if (fillIndex < actualDataIndex)
                {
                    for (int i = 1; i <= 14; i++)
                    {
                        fillIndex += 1;
                    }
                }

                _observableValuesCon.Add(new ObservablePoint(actualDataIndex, getValCon));
                _observableValuesEcc.Add(new ObservablePoint(actualDataIndex, getValEcc));
                UpdateShowLimit();
            }
            catch (Exception ex)
            {
                // Anything else that throws here is logged, and the bar is not added.
                ToolClass.printDebugMessage("添加数据到bar错误,Fun:AddBarToBarList");
                ToolClass.printErrorMessage(ex.ToString());
            }
        }

        //设置绘图显示范围
        private void UpdateShowLimit()
        {
            //更新x轴显示上下限
            _xAxis.MaxLimit = fillIndex + 0.5;
            // The window is always 16 units wide and ends half a unit after fillIndex.
            _xAxis.MinLimit = _xAxis.MaxLimit - 16;
        }
        //从UserData获取柱状图数据
        private void GetBarResult(int dataIndex, out double conData, out double eccData)
        {
            // Both outputs start at 0, so an unknown type or a failed lookup yields a bar of 0.
            // Con is read before Ecc, so if only the Ecc lookup throws, the Con value is kept.
            conData = 0;
            eccData = 0;

            // The result arrays are chosen by the current CombboxItem, and each value is rounded
            // to one decimal.
            BarChartType getType = CombboxItem.Type;

            try
            {
                switch (getType)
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
            catch (Exception e)
            {
                // The log line reports the stored count of MaxConPowerResult, whatever type was
                // requested, together with the requested index.
                ToolClass.printErrorMessage(string.Format("获取柱状图数据结果错误:保存结果数：{0}", UserData.TrainingResult.BarChartResult.MaxConPowerResult.Count) + string.Format("{0}请求次号：{1}", Environment.NewLine, dataIndex) + Environment.NewLine + "：" + e.ToString());
            }
        }

        //按钮触发前移后移处理
        public void UserMoveBar(int movement)
        {
            //小于一页数据不做移动方案处理
            if (actualDataIndex <= 16)
                return;
            //根据拖动距离计算移动量
            double xValue = (movement - preMove) / 60.125;
            // Drags do nothing unless there are more than 16 bars. The window moves by the drag
            // change since the last call divided by 60.125 bars; a change of 120.25 moves it 2
            // bars. A positive change lowers both limits.
            _xAxis.MinLimit = _xAxis.MinLimit - xValue;
            _xAxis.MaxLimit = _xAxis.MaxLimit - xValue;

            // AlreadyIndex + 1 is the bar count, so getLast + 0.5 is the right edge of the last
            // bar.
            int getLast = UserData.TrainingResult.AlreadyIndex + 1;
            //如果经向左滑动，显示的最左边是1 ，或者向右滑动显示的最右边图大于最后一个数据，返回前一页数据
            if (_xAxis.MinLimit < 0.5 || _xAxis.MaxLimit > getLast + 0.5)
            {
                //判断是向左还是向右滑动
                if (xValue > 0)
                {
                    // If the move goes past either end, the window snaps to the first 16 bars when
                    // moving down, or to the last 16 bars when moving up.
                    _xAxis.MinLimit = 0.5;
                    _xAxis.MaxLimit = _xAxis.MinLimit + 16;
                }
                else
                {
                    _xAxis.MaxLimit = getLast + 0.5;
                    _xAxis.MinLimit = _xAxis.MaxLimit - 16;
                }
            }
            // Storing the position makes the next call use only the newest change. ButtonEvent
            // resets this to 0 when the button is released.
            preMove = movement;
        }

        //按下为真，弹起为假,获取鼠标按下弹起状态
        public void ButtonEvent(bool leftBtnStatus)
        {
            btnStatus = leftBtnStatus;
            if (!btnStatus)
            {
                // On release the stored position goes back to 0, so the next drag is measured from
                // 0.
                preMove = 0;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Created lazily and cached, like the show-all command.
        /// </summary>
        RelayCommand<string> trainingCmd;
        public RelayCommand<string> TrainingCmd
        {
            get
            {
                if (trainingCmd == null)
                    trainingCmd = new RelayCommand<string>((string o) => DoExitTraining(o));

                return trainingCmd;
            }
            set
            {
                trainingCmd = value;
            }
        }

        private void DoExitTraining(string param)
        {
            // The string must exactly match a member name of TrainingMessageType; Enum.Parse is
            // case-sensitive here and throws otherwise.
            TrainingMessageType type =(TrainingMessageType)Enum.Parse(typeof(TrainingMessageType),param);

            // SwitchView only toggles which view is shown; nothing is sent.
            if (type == TrainingMessageType.SwitchView)
                RealTimeShow = !realTimeShow;

            else
            {
                // Every other type is sent to listeners with the token "Messenge_TrainingMessage".
                // For StopTraining, the chart data is cleared only after the send.
                Messenger.Default.Send<TrainingMessageType>(type, "Messenge_TrainingMessage");

                if (type == TrainingMessageType.StopTraining)
                {
                    TrainingClosed();
                }
            }
        }
        /// <summary>
        /// Lazily created and cached, like TrainingCmd.
        /// </summary>
        RelayCommand<string> fitnessCmd;
        public RelayCommand<string> FitnessCmd
        {
            get
            {
                if (fitnessCmd == null)
                    fitnessCmd = new RelayCommand<string>((string o) => DoFitnessModeChange(o));

                return fitnessCmd;
            }
            set
            {
                fitnessCmd = value;
            }
        }

        /// <summary>
        /// 修改训练模式
        /// 测试速度：直接开始推拉
        /// 测试力量：点击速度档直接开始推拉
        /// 测试功率：只有在重量增减启用时可以调节
        /// </summary>
        /// <param name="param"></param>
        private void DoFitnessModeChange(string param)
        {
            // Each mode sets which corner controls can be used and their shown values, and passes
            // mode 1, 2 or 3 to the protocol. It then picks chart selections. The CombboxItem
            // assignment rebuilds the bar chart, and each of the two history selections redraws
            // the curves, so the history view is rebuilt twice. An unknown string changes nothing.
            switch (param)
            {
                case "speed":
                    //可用：速度档、可用档位
                    UserData.TopLeftEnable = false;
                    UserData.TopRightEnable = false;
                    UserData.BottomLeftEnable = true;
                    UserData.BottomRightEnable = true;
                    UserData.TopLeftUnitButtonEnable = false;
                    UserData.TopRightUnitButtonEnable = false;
                    UserData.BottomLeftUnitButtonEnable = true;
                    UserData.BottomRightUnitButtonEnable = true;
                    UserData.TopLeftValueButtonEnable = false;
                    UserData.TopRightValueButtonEnable = false;
                    UserData.BottomLeftValueButtonEnable = true;
                    UserData.BottomRightValueButtonEnable = true;
                    UserData.TopLeftValue = "-";
                    UserData.TopRightValue = "-";
                    UserData.BottomLeftValue = "0.1";
                    UserData.BottomRightValue = "0.5";
                    // Matches the "0.1" shown in BottomLeftValue.
                    UserData.speedIn = 0.1;

                    // Only after the protocol call are the chart selections changed. First throws
                    // if a list lacks the wanted type, so the selection lists must be filled
                    // before this runs.
                    protcol.SetFitnessMode(1);
                    //默认图例：速度
                    CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakSpeed).First();

                    ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartMovement).First();
                    ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartSpeed).First();
                    break;
                case "strength":
                    UserData.TopLeftEnable = false;
                    UserData.TopRightEnable = false;
                    UserData.BottomLeftEnable = false;
                    UserData.BottomRightEnable = false;
                    UserData.TopLeftUnitButtonEnable = false;
                    UserData.TopRightUnitButtonEnable = false;
                    UserData.BottomLeftUnitButtonEnable = false;
                    UserData.BottomRightUnitButtonEnable = false;
                    UserData.TopLeftValueButtonEnable = false;
                    UserData.TopRightValueButtonEnable = false;
                    UserData.BottomLeftValueButtonEnable = false;
                    UserData.BottomRightValueButtonEnable = false;
                    UserData.TopLeftValue = "-";
                    UserData.TopRightValue = "-";
                    UserData.BottomRightValue = "-";
                    UserData.BottomLeftValue = "-";

                    // Strength shows peak RFD bars and curves of strength over time.
                    protcol.SetFitnessMode(2);

                    CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakRFD).First();

                    ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartTime).First();
                    ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartStrength).First();
                    break;
                case "power":
                    UserData.TopLeftEnable = true;
                    UserData.TopRightEnable = false;
                    UserData.BottomLeftEnable = false;
                    UserData.BottomRightEnable = false;
                    UserData.TopLeftUnitButtonEnable = true;
                    UserData.TopRightUnitButtonEnable = false;
                    UserData.BottomLeftUnitButtonEnable = false;
                    UserData.BottomRightUnitButtonEnable = false;
                    UserData.TopLeftValueButtonEnable = true;
                    UserData.TopRightValueButtonEnable = false;
                    UserData.BottomLeftValueButtonEnable = false;
                    UserData.BottomRightValueButtonEnable = false;
                    UserData.TopLeftValue = "3.5";
                    UserData.TopRightValue = "-";
                    UserData.BottomRightValue = "-";
                    UserData.BottomLeftValue = "-";
                    // Matches the "3.5" shown in TopLeftValue.
                    UserData.powerIn = 3.5;
                    
                    protcol.SetFitnessMode(3);

                    CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakPower).First();
                    ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartMovement).First();
                    ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartPower).First();
                    break;
            }
        }

        /// <summary>
        /// 清除数据，关闭训练页面
        /// </summary>
        private void TrainingClosed()
        {
            // Clears the history curves, both bar collections and the bar series. The axis limits
            // and the live sample collections are left as they are.
            ChartSeries.Clear();
            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();
            Series.Clear();
            
            // Asks the runtime to collect garbage right away, after the chart data has been
            // released.
            GC.Collect();
        }
    }
}
