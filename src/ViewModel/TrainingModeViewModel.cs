/*
 * Runs the training screen's two charts: a line chart of concentric and eccentric curves and a bar
 * chart of per-repetition results. Live samples arrive through RealTimeDataChange, are batched and
 * turned into points by UpdateChartViewData. Each point widens the line chart axes through
 * ChangeAxesStep and IsInRange, whose grown limits persist until ResetAxesStep. DoChartShowAll
 * replaces the live curves with stored curves from UserData.TrainingResult. The bar chart shows a
 * 16-bar window that can be dragged with UserMoveBar and is rebuilt or extended from the same
 * result. The commands forward stop/switch messages and set the fitness mode, which reselects the
 * bar type and both line chart axes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using WinPadTrainingApp.View;

namespace WinPadTrainingApp.ViewModel
{
    /// <summary>
    /// Line chart state (live collections, batch list, sample index, axis history limits) is shared
    /// by the live path and DoChartShowAll, so both must run on the UI thread, as the dispatcher
    /// calls here arrange.
    /// </summary>
    public class TrainingModeViewModel : ViewModelBase
    {
        UserSettingsDataModel userData;
        public UserSettingsDataModel UserData
        {
            get { return userData; }
            set
            {
                userData = value;
                RaisePropertyChanged(() => this.UserData);

            }
        }
        UserControl userContentRealTime;
        public UserControl UserContentRealTime
        {
            get { return userContentRealTime; }
            set
            {
                userContentRealTime = value;
                RaisePropertyChanged(() => UserContentRealTime);
            }
        }
        UserControl userContentChartView;
        public UserControl UserContentChartView
        {
            get { return userContentChartView; }
            set
            {
                userContentChartView = value;
                RaisePropertyChanged(() => UserContentChartView);

            }
        }
        /// <summary>
        /// Every sample received since the last RisingSigle. The list is also the lock object
        /// around appending and batching in RealTimeDataChange.
        /// </summary>
        private List<RealTimeData> CurrenRtDataList;
        /// <summary>
        /// Time-axis spacing between consecutive samples: sample index 50 plots at x = 50 × 0.02 =
        /// 1.0.
        /// </summary>
        private const double timePerRtData = 0.02;
        /// <summary>
        /// Position of the next sample on the time axis. It is reset at a new pull and again at the
        /// first eccentric sample, so both phases start at x = 0.
        /// </summary>
        private int rtDataIndex = 0;
        /// <summary>
        /// True until the first eccentric sample of a pull has been plotted.
        /// </summary>
        private bool firstEcc = true;
        /// <summary>
        /// Whether the line chart shows all stored repetitions (GetChartDataType.All) or the
        /// default view (UnShow). It is flipped by ChartShowAll and cleared by RisingSigle and by
        /// clicking a bar.
        /// </summary>
        private bool showAllStatus = false;
        P035Protocol protcol;
        private UCRealTimeDataShowView2 UcRealTimeShow;
        private UCChartDataShowView2 UcChartDataShow;



        bool realTimeShow;
        public bool RealTimeShow
        {
            get { return realTimeShow; }
            set { realTimeShow = value; RaisePropertyChanged(() => RealTimeShow); }
        }
        BarChartSelectItem combboxItem;
        public BarChartSelectItem CombboxItem
        {
            get
            {

                return combboxItem;
            }
            set
            {
                
                combboxItem = value;
                RaisePropertyChanged(() => CombboxItem);
                // Runs after the change notification and rebuilds the whole bar chart from the
                // stored results for the new measure.
                ChangeBarChartType(value);
            }
        }
        List<BarChartSelectItem> combboxList;
        public List<BarChartSelectItem> CombboxList
        {
            get { return combboxList; }
            set { combboxList = value; RaisePropertyChanged(() => CombboxList); }
        }

        ChartViewVeItem chartViewVeItemSelected;
        public ChartViewVeItem ChartViewVeItemSelected
        {
            get
            {
                return chartViewVeItemSelected;
            }
            set
            {

                chartViewVeItemSelected = value;
                // Changing the vertical metric redraws from the stored training result with the
                // current show-all state, not from the live collections. It reads
                // ChartViewHoItemSelected, so that selection must already be set.
                DoChartShowAll(showAllStatus ? GetChartDataType.All : GetChartDataType.UnShow, -1);
                RaisePropertyChanged(() => ChartViewVeItemSelected);


            }
        }
        List<ChartViewVeItem> chartViewVeItemList;
        public List<ChartViewVeItem> ChartViewVeItemList
        {
            get { return chartViewVeItemList; }
            set { chartViewVeItemList = value; RaisePropertyChanged(() => ChartViewVeItemList); }
        }
        ChartViewHoItem chartViewHoItemSelected;
        public ChartViewHoItem ChartViewHoItemSelected
        {
            get
            {
                return chartViewHoItemSelected;
            }
            set
            {

                chartViewHoItemSelected = value;

                // Same redraw as the vertical selection. It dereferences chartViewVeItemSelected,
                // so that one must be non-null before this setter runs.
                DoChartShowAll(showAllStatus ? GetChartDataType.All : GetChartDataType.UnShow, -1);
                RaisePropertyChanged(() => ChartViewHoItemSelected);

            }
        }
        List<ChartViewHoItem> chartViewHoItemList;
        public List<ChartViewHoItem> ChartViewHoItemList
        {
            get { return chartViewHoItemList; }
            set { chartViewHoItemList = value; RaisePropertyChanged(() => ChartViewHoItemList); }
        }

        /// <summary>
        /// Tooltip placement for the line chart: Hidden while every repetition is shown, Left
        /// otherwise.
        /// </summary>
        TooltipPosition _position;
        DrawMarginFrame drawMarginFrame;
        Axis _chartxAxis;
        Axis _chartyAxis;
        ObservableCollection<ISeries> chartSeries;
        /// <summary>
        /// Live concentric points, bound to the first series built by InitChartSeriesData.
        /// </summary>
        ObservableCollection<ObservablePoint> _conData;
        /// <summary>
        /// Live eccentric points, bound to the second series built by InitChartSeriesData.
        /// </summary>
        ObservableCollection<ObservablePoint> _eccData;

        public TooltipPosition Position
        {
            get => _position;
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }
        public DrawMarginFrame DrawMarginFrame
        {
            get { return drawMarginFrame; }
            set { drawMarginFrame = value;RaisePropertyChanged(() => DrawMarginFrame); }
        }
        /// <summary>
        /// These two axis arrays are plain auto-properties with no change notification.
        /// ChangeAxesStep mutates their first element in place.
        /// </summary>
        public Axis[] ChartXAxes { get; set; }
        public Axis[] ChartYAxes { get; set; }
        public ObservableCollection<ISeries> ChartSeries
        {
            get { return chartSeries; }
            set { chartSeries = value; RaisePropertyChanged(() => ChartSeries); }
        }
        /// <summary>
        /// Builds the live line chart: empty point collections, the two live series, and
        /// white-labelled axes. Both ChartViewVeItemSelected and ChartViewHoItemSelected must be
        /// set before the call because the final ChangeAxesStep reads their types.
        /// </summary>
        private void ChartViewInit()
        {
            _conData = new ObservableCollection<ObservablePoint>() { };
            _eccData = new ObservableCollection<ObservablePoint>() { };
            InitChartSeriesData();
            _chartxAxis = new Axis()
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
                    StrokeThickness = 1.5f
                },
                ZeroPaint = new SolidColorPaint
                {
                    Color = SKColors.White,
                    StrokeThickness = 2,
                },
                
                CrosshairPaint = new SolidColorPaint
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 1
                }
            };
            _chartyAxis = new Axis()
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
                    StrokeThickness = 1.5f
                },
                ZeroPaint = new SolidColorPaint
                {
                    Color = SKColors.White,
                    StrokeThickness = 2,
                },
                CrosshairPaint = new SolidColorPaint
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 1
                }
            };

            ChartXAxes = new Axis[] { _chartxAxis };
            ChartYAxes = new Axis[] { _chartyAxis };
            // Applies the base range for the selected metrics, for example ±200 on Y and 0..2 on X
            // for power over movement, so the empty chart starts with sensible limits.
            ChangeAxesStep(0, 0);
        }
        /// <summary>
        /// Largest ranges reached since the last ResetAxesStep. They only grow, so the axes never
        /// shrink while a pull or a redraw is plotted.
        /// </summary>
        double historyXMaxLimit = 0;
        double historyXMinLimit = 0;
        double historyYMaxLimit = 0;
        double historyYMinLimit = 0;
        /// <summary>
        /// Assigns a new collection to ChartSeries, raising the change notification, with the
        /// concentric series (#FDB62C) first and the eccentric one (#FB7D44) second. Both have no
        /// point markers and no fill, and their tooltips show the unrounded value.
        /// </summary>
        private void InitChartSeriesData()
        {
            ChartSeries = new ObservableCollection<ISeries>
            {
                new LineSeries<ObservablePoint>
                {
                    Values = _conData,
                    GeometrySize = 0,
                    YToolTipLabelFormatter = point => $"{Application.Current.Resources["ChartProcessValue"]}:{point.Coordinate.PrimaryValue}" ,
                    LineSmoothness = 0,
                    GeometryStroke = new SolidColorPaint(SKColor.Parse("#FDB62C")) { StrokeThickness = 2 },
                    GeometryFill= new SolidColorPaint(SKColor.Parse("#FDB62C")),
                    Stroke    =new SolidColorPaint(SKColor.Parse("#FDB62C"),4),
                    Fill =  null,
                },
                new LineSeries<ObservablePoint>
                {
                    Values = _eccData,
                    GeometrySize = 0,
                    YToolTipLabelFormatter = point => $"{Application.Current.Resources["ChartProcessValue"]}:{point.Coordinate.PrimaryValue}" ,
                    LineSmoothness = 0,
                    GeometryStroke = new SolidColorPaint(SKColor.Parse("#FB7D44")) { StrokeThickness = 2 },
                    GeometryFill= new SolidColorPaint(SKColor.Parse("#FB7D44")),
                    Stroke    = new SolidColorPaint(SKColor.Parse("#FB7D44"),4),
                    Fill =  null,
                },

            };
        }
        /// <summary>
        /// Entry point for one live sample. The whole body is marshalled to the UI thread because
        /// it ends up changing collections bound to the chart.
        /// </summary>
        private void RealTimeDataChange(RealTimeData data)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                lock (CurrenRtDataList)
                {
                    CurrenRtDataList.Add(data);

                    // Samples are held in tempRtData and drawn in batches once TimeDiff since the
                    // last batch exceeds 500; the sample that ends the wait is drawn with them. This
                    // limits how often the bound point collections, and so the chart, change.
                    if (ToolClass.TimeDiff(RtDataUpdate) > 500)
                    {
                        // The triggering sample joins the batch first, so the batch is drawn in
                        // arrival order and ends with it.
                        tempRtData.Add(data);
                        for(int i = 0; i < tempRtData.Count; i++)
                            UpdateChartViewData(tempRtData[i]);
                        tempRtData.Clear();
                        // Restarts the wait from now. Samples arriving within the next 500 only
                        // accumulate in tempRtData.
                        RtDataUpdate = DateTime.Now;
                    }
                    else
                    {
                        tempRtData.Add(data);
                    }
                }

            });

        }
        /// <summary>
        /// Prepares the live chart for a new pull: it drops undrawn samples, restores the left
        /// tooltip and the default view, and restarts the time index and the first-eccentric
        /// detection.
        /// </summary>
        private void RisingSigle(bool data)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                tempRtData.Clear();
                Position = TooltipPosition.Left;
                rtDataIndex = 0;
                showAllStatus = false;
                firstEcc = true;
                CurrenRtDataList.Clear();

                _conData.Clear();
                _eccData.Clear();
                // Removes any history series left by DoChartShowAll. InitChartSeriesData then
                // rebinds two fresh live series to the now-empty _conData and _eccData.
                ChartSeries.Clear();
                InitChartSeriesData();
                // Zeroing the history limits lets the next ChangeAxesStep start again from the
                // base range instead of the previous pull's widest one.
                ResetAxesStep();


            });

        }
        /// <summary>
        /// Flushes samples still waiting in tempRtData at the end of a pull, so the tail of the
        /// curve appears without waiting for the next 500 threshold in RealTimeDataChange.
        /// </summary>
        private void OnePullEnd(bool IsShow)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                for (int i = 0; i < tempRtData.Count; i++)
                    UpdateChartViewData(tempRtData[i]);
                tempRtData.Clear();
            });
        }

     
        private List<RealTimeData> tempRtData=new List<RealTimeData>();
        /// <summary>
        /// Time of the last batch flush. ToolClass.TimeDiff compares against it.
        /// </summary>
        private  DateTime RtDataUpdate;
        /// <summary>
        /// Converts one sample to a chart point and appends it to the concentric or eccentric
        /// collection. Any type other than Con goes to the eccentric curve.
        /// </summary>
        private void UpdateChartViewData(RealTimeData data)
        {
            double yData = 0;
            // The first eccentric sample restarts the index, so with time on the X axis the
            // eccentric curve begins at 0 instead of continuing after the concentric one.
            if (data.TS == RealTimeDataType.Ecc && firstEcc)
            {
                rtDataIndex = 0;
                firstEcc = false;
            }
            // Y comes from power, speed or strength by the vertical selection, rounded to one
            // decimal. A type matched by no case leaves it 0.
            switch (ChartViewVeItemSelected.Type)
            {
                case ChartViewVeType.ChartPower:
                    yData = Math.Round(data.Po, 1);

                    break;
                case ChartViewVeType.ChartSpeed:
                    yData = Math.Round(data.Sp, 1);
                    break;

                case ChartViewVeType.ChartStrength:
                    yData = Math.Round(data.St, 1);

                    break;

            }
            // With movement on X the sample's position is used (3 decimals). Otherwise time is
            // derived from the index: index 37 gives 37 × 0.02 = 0.74.
            double xData = ChartViewHoItemSelected.Type == ChartViewHoType.ChartMovement ? Math.Round(data.Pos, 3) : Math.Round(rtDataIndex * timePerRtData, 3);
            // Axes are widened before the point is added, so the new point falls inside the range
            // as it is drawn.
            ChangeAxesStep(xData, yData);

            if (data.TS == RealTimeDataType.Con)
            {
                _conData.Add(new ObservablePoint(xData, yData));
            }
            else
            {
                    _eccData.Add(new ObservablePoint(xData, yData));
            }
            // Incremented after plotting, so the first point of each phase is at index 0.
            rtDataIndex++;
        }
        /// <summary>
        /// Widens the line chart ranges so (checkXValue, checkYValue) lies strictly inside them,
        /// then writes them to the axes. The base ranges are power step 100 within ±200, speed step
        /// 3 within ±6, strength step 1 within 0..1, and X step 1 within 0..2. Limits only grow
        /// until ResetAxesStep.
        /// </summary>
        private void ChangeAxesStep(double checkXValue, double checkYValue)
        {
            double historyYMinLimitNow = 0;
            double historyYMaxLimitNow = 0;
            double historyYMinStepNow = 0;
            bool isAllPositiverangeY = false;
            switch (ChartViewVeItemSelected.Type)
            {
                case ChartViewVeType.ChartPower:
                    historyYMinStepNow = 100;
                    historyYMinLimitNow = -200;
                    historyYMaxLimitNow = 200;
                    isAllPositiverangeY = false;
                    // Raises the stored range to at least the metric's base range. This matters
                    // right after ResetAxesStep, when both history limits are 0.
                    if (historyYMaxLimitNow > this.historyYMaxLimit)
                        this.historyYMaxLimit = historyYMaxLimitNow;
                    if (historyYMinLimitNow < historyYMinLimit)
                        historyYMinLimit = historyYMinLimitNow;
                    break;

                case ChartViewVeType.ChartSpeed:
                    historyYMinStepNow = 3;
                    historyYMinLimitNow = -6;
                    historyYMaxLimitNow = 6;
                    isAllPositiverangeY = false;
                    if (historyYMaxLimitNow > this.historyYMaxLimit)
                        this.historyYMaxLimit = historyYMaxLimitNow;
                    if (historyYMinLimitNow < historyYMinLimit)
                        historyYMinLimit = historyYMinLimitNow;
                    break;

                case ChartViewVeType.ChartStrength:
                    historyYMinStepNow = 1;
                    historyYMinLimitNow = 0;
                    historyYMaxLimitNow = 1;
                    // Strength is treated as non-negative: only the top of its range grows, and
                    // values at or below 0 never change it.
                    isAllPositiverangeY = true;
                    if (historyYMaxLimitNow > this.historyYMaxLimit)
                        this.historyYMaxLimit = historyYMaxLimitNow;
                    if (historyYMinLimitNow < historyYMinLimit)
                        historyYMinLimit = historyYMinLimitNow;
                    break;

            }
            // Steps the stored range outward until the value fits. For speed with value 7.2: (-6,
            // 6) does not contain it, one step gives (-9, 9), which does. For power 450 it goes
            // ±200, ±300, ±400, ±500.
            IsInRange(ref historyYMinLimit, ref historyYMaxLimit, historyYMinStepNow, checkYValue, isAllPositiverangeY);
            // Repeats the base-range floor after widening. IsInRange only ever enlarges the range,
            // so this cannot undo its result.
            if (historyYMaxLimitNow > this.historyYMaxLimit)
                this.historyYMaxLimit = historyYMaxLimitNow;
            if (historyYMinLimitNow < historyYMinLimit)
                historyYMinLimit = historyYMinLimitNow;

            // Y limits are rounded to whole units before assignment.
            ChartYAxes[0].MinStep = Math.Round(historyYMinStepNow , 0);
            ChartYAxes[0].MinLimit = Math.Round(historyYMinLimit, 0);
            ChartYAxes[0].MaxLimit = Math.Round(historyYMaxLimit, 0);


            double historyXMinLimitNow = 0;
            double historyXMaxLimitNow = 0;
            double historyXMinStepNow = 0;
            bool isAllPositiverangeX = false;
            // Both horizontal types share the base range 0..2 with step 1 and grow only upward.
            switch (ChartViewHoItemSelected.Type)
            {

                case ChartViewHoType.ChartTime:
                    historyXMinStepNow = 1;
                    historyXMinLimitNow = 0;
                    historyXMaxLimitNow = 2;
                    isAllPositiverangeX = true;
                    if (historyXMaxLimitNow > this.historyXMaxLimit)
                        this.historyXMaxLimit = historyXMaxLimitNow;
                    if (historyXMinLimitNow < historyXMinLimit)
                        historyXMinLimit = historyXMinLimitNow;
                    break;
                case ChartViewHoType.ChartMovement:
                    historyXMinStepNow = 1;
                    historyXMinLimitNow = 0;
                    historyXMaxLimitNow = 2 ;
                    isAllPositiverangeX = true;
                    if (historyXMaxLimitNow > this.historyXMaxLimit)
                        this.historyXMaxLimit = historyXMaxLimitNow;
                    if (historyXMinLimitNow < historyXMinLimit)
                        historyXMinLimit = historyXMinLimitNow;
                    break;
            }

            // Example: x = 2.5 with max 2 gives max 3. x = 2 exactly also gives 3, because the
            // check uses strict inequalities.
            IsInRange(ref historyXMinLimit, ref historyXMaxLimit, historyXMinStepNow, checkXValue, isAllPositiverangeX) ;

            ChartXAxes[0].MinStep = Math.Round(historyXMinStepNow, 2);
            // The X axis always starts at 0, whatever the stored minimum. Only the maximum follows
            // the history, rounded to two decimals.
            ChartXAxes[0].MinLimit = 0;
            ChartXAxes[0].MaxLimit = Math.Round(historyXMaxLimit, 2);


        }
        /// <summary>
        /// 检查值是否在范围内，若没有进行延长范围
        /// </summary>
        private bool IsInRange(ref double min, ref double max, double minStep, double checkValue, bool isAllPositive)
        {
            // Recursive: each call widens by one minStep and checks again. It returns true on
            // every path, so the caller uses only the updated min and max. The interval is open,
            // so a value equal to a bound still causes one more step. With isAllPositive only max
            // grows, and values of 0 or below return at once.
            if (isAllPositive && checkValue <= 0)
            {
                return true;
            }
            else if ((checkValue > min && checkValue < max) == false)
            {
                if (!isAllPositive)
                {
                    min = min - minStep;
                    max = max + minStep;
                    return IsInRange(ref min, ref max, minStep, checkValue, isAllPositive);
                }
                else
                {
                    max = max + minStep;
                    return IsInRange(ref min, ref max, minStep, checkValue, isAllPositive);
                }
            }
            return true;
        }
        /// <summary>
        /// Sets all four stored limits to 0. The next ChangeAxesStep then restarts from the
        /// selected metric's base range.
        /// </summary>
        private void ResetAxesStep()
        {
            historyXMaxLimit = 0;
            historyXMinLimit = 0;
            historyYMaxLimit = 0;
            historyYMinLimit = 0;
        }


        /// <summary>
        /// Builds one concentric series for stored-result display, bound to the caller's
        /// collection. It matches the live concentric colour but rounds tooltips to two decimals.
        /// </summary>
        private LineSeries<ObservablePoint> GenLineChartSeries(ObservableCollection<ObservablePoint> values)
        {
            string colorCode = "#FDB62C";
            LineSeries<ObservablePoint> lineSeries = new LineSeries<ObservablePoint>()
            {
                GeometrySize = 0,
                YToolTipLabelFormatter = point => $"{Application.Current.Resources["ChartProcessValue"]}:{Math.Round(point.Coordinate.PrimaryValue, 2)}",
                Values = values,
                LineSmoothness = 0,
                GeometryStroke = new SolidColorPaint(SKColor.Parse(colorCode)) { StrokeThickness = 2 },
                GeometryFill = new SolidColorPaint(SKColor.Parse(colorCode)),
                Stroke = new SolidColorPaint(SKColor.Parse(colorCode), 4),
                Fill = null,
            };

            return lineSeries;
        }
        /// <summary>
        /// Eccentric counterpart of GenLineChartSeries: colour #FB7D44, point markers of size 2,
        /// and tooltips rounded to one decimal.
        /// </summary>
        private LineSeries<ObservablePoint> GenLineChartSeriesEcc(ObservableCollection<ObservablePoint> values)
        {
            string colorCode = "#FB7D44";
            LineSeries<ObservablePoint> lineSeries = new LineSeries<ObservablePoint>()
            {
                GeometrySize = 2,
                YToolTipLabelFormatter = point => $"{Application.Current.Resources["ChartProcessValue"]}:{Math.Round(point.Coordinate.PrimaryValue, 1)}",
                Values = values,
                LineSmoothness = 0,
                GeometryStroke = new SolidColorPaint(SKColor.Parse(colorCode)) { StrokeThickness = 2 },
                GeometryFill = new SolidColorPaint(SKColor.Parse(colorCode)),
                Stroke = new SolidColorPaint(SKColor.Parse(colorCode), 4),
                Fill = null,
            };

            return lineSeries;
        }
        RelayCommand chartShowAll;
        public RelayCommand ChartShowAll
        {
            get
            {
                // The command is created on first read and reused. A value assigned through the
                // setter replaces it.
                if (chartShowAll == null)
                {
                    chartShowAll = new RelayCommand(() => ExcuteCmdShowAll());
                }
                return chartShowAll;
            }
            set { chartShowAll = value; }
        }
        private void ExcuteCmdShowAll()
        {
            // Each invocation toggles between all stored repetitions and the default view, then
            // redraws.
            showAllStatus = !showAllStatus;
            DoChartShowAll(showAllStatus ? GetChartDataType.All : GetChartDataType.UnShow, -1);
        }
        /// <summary>
        /// Redraws the line chart from the stored training result for the current metrics instead
        /// of from live data. It resets the axis history, removes every series (the live ones
        /// included), and adds an eccentric and a concentric series for each ChartViewData
        /// returned. Live samples that arrive later still go to _conData/_eccData, which no series
        /// shows until RisingSigle rebuilds the live series. dataIndex selects a single repetition
        /// for the Once type.
        /// </summary>
        private void DoChartShowAll(GetChartDataType type,int dataIndex=-1)
        {

            
            ResetAxesStep();
            ChartSeries.Clear();
            double xData = 0;
            double yData = 0;
            // With every repetition drawn, the tooltip is hidden.
            Position = type == GetChartDataType.All ? TooltipPosition.Hidden : TooltipPosition.Left;
            List<ChartViewData> chartDataList = UserData.TrainingResult.GetChartData(type, chartViewVeItemSelected.Type, ChartViewHoItemSelected.Type, dataIndex);
            // A null result leaves the chart with no series and the axis history at zero.
            if (chartDataList == null)
                return;
            lock (this)
            {

                foreach (ChartViewData chartData in chartDataList)
                {
                    ObservableCollection<ObservablePoint> conPoint = new ObservableCollection<ObservablePoint>();
                    ObservableCollection<ObservablePoint> eccPoint = new ObservableCollection<ObservablePoint>();

                   
                    // Series are added before their points are filled. Both collections are
                    // observable, so the chart picks up each added point.
                    ChartSeries.Add(GenLineChartSeriesEcc(eccPoint));
                    ChartSeries.Add(GenLineChartSeries(conPoint));
                    for (int i = 0; i < chartData.ConPoint.Count; i++)
                    {
                        xData = chartData.ConPoint[i].Xdata;
                        yData = chartData.ConPoint[i].YData;
                        conPoint.Add(new ObservablePoint(xData, yData));
                        // Every stored point widens the shared axis range, so the final axes cover
                        // all drawn repetitions.
                        ChangeAxesStep(xData, yData);
                    }
                    for (int i = 0; i < chartData.EccPoint.Count; i++)
                    {
                        xData = chartData.EccPoint[i].Xdata;
                        yData = chartData.EccPoint[i].YData;
                        eccPoint.Add(new ObservablePoint(xData, yData));
                        ChangeAxesStep(xData, yData);
                    }
                }

            }

        }



        public SolidColorPaint TooltipBackgroundPaintChart { get; set; }
        #region Bar Chart
        /// <summary>
        /// Builds the bar chart from scratch: two column series bound to the long-lived value
        /// collections and a 16-slot window. The window 0.5..16.5 centres bars 1 to 16 on whole
        /// numbers. This replaces Series, XAxes and YAxes, and each call adds new pointer-down
        /// handlers to new series objects.
        /// </summary>
        private void BarChartInit()
        {
            // The first series takes its name from the "HistogramCON" resource and its values from
            // _observableValuesCon. It is drawn in #FF7F41.
            var eccSeries = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramCON"],
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPosition = DataLabelsPosition.Left,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, -8, 0, 0),
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#FF7F41")),

                Fill = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                Values = _observableValuesCon,

            };
            eccSeries.ChartPointPointerDown += ChartPointPointerDown;
            // The second series takes its name from "HistogramECC" and its values from
            // _observableValuesEcc. It is drawn in #999999.
            var conSeries = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramECC"],
                Fill = new SolidColorPaint(SKColor.Parse("#999999")),
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, -8, 0, 0),
                DataLabelsPosition = DataLabelsPosition.Left,
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#999999")),
                Values = _observableValuesEcc
            };
            conSeries.ChartPointPointerDown += ChartPointPointerDown;
            Series = new ObservableCollection<ISeries> { eccSeries, conSeries };
            _xAxis = new Axis()
            {
                NamePaint = new SolidColorPaint(SKColors.Black),
                  LabelsPaint = new SolidColorPaint { Color = SKColors.Black, SKTypeface = SKFontManager.Default.MatchCharacter('汉') },
                  SeparatorsPaint = new SolidColorPaint
                {
                    Color = SKColors.Black,
                    StrokeThickness = 0.01f,

                },
                TextSize = 14
            };
            // The value axis is hidden and starts at 0.
            _yAxis = new Axis()
            {
                IsVisible = false,
                 MinLimit = 0,
            };
               XAxes = new Axis[] { _xAxis };
               YAxes = new Axis[] { _yAxis };

            fillIndex = 16;
            _xAxis.MinLimit = 0.5;
            _xAxis.MaxLimit = 16.5;
        }
        /// <summary>
        /// Clicking a bar shows that repetition's stored curves on the line chart. Bars are
        /// numbered from 1, so the bar at X = 3 asks for index 2.
        /// </summary>
        private void ChartPointPointerDown(
           IChartView chart, ChartPoint<ObservablePoint, LiveChartsCore.SkiaSharpView.Drawing.Geometries.RoundedRectangleGeometry, LiveChartsCore.SkiaSharpView.Drawing.Geometries.LabelGeometry> point)
        {
            if(point?.Visual == null)
                return;
            DoChartShowAll(GetChartDataType.Once, (int)(point.Model.X - 1));
            // Cleared after the redraw so the next ChartShowAll press shows all repetitions rather
            // than toggling back.
            showAllStatus = false;
        }

        public SolidColorPaint TooltipTextPaint { get; set; }
        public SolidColorPaint TooltipBackgroundPaint { get; set; }

        public ObservableCollection<ISeries> Series { get; set; }
 
        public Axis[] XAxes { get; set; }
        public Axis[] YAxes { get; set; }
        /// <summary>
        /// Appends the bar for the repetition at AlreadyIndex, but only once BarChartResult exists.
        /// </summary>
        private void BarChartDataUpdate(BarChartData data)
        {
            
            if (UserData.TrainingResult.BarChartResult != null)
            {
                int resultCount = UserData.TrainingResult.AlreadyIndex;
                AddBarToBarList(resultCount);
            }
        }

        

        /// <summary>
        /// Rebuilds the bar chart for the selected measure. It notifies listeners on
        /// "MessengerReflushBarChart", re-creates the series and axes, and refills one bar per
        /// stored repetition.
        /// </summary>
        private void ChangeBarChartType(BarChartSelectItem newType)
        {
            Messenger.Default.Send(true, "MessengerReflushBarChart");
            BarChartInit();

            // AlreadyIndex is zero-based, so -1 means no repetitions yet. The chart then stays
            // empty with its default 16-slot window.
            int resultCount = UserData.TrainingResult.AlreadyIndex + 1;
            if (resultCount == 0)
                return;

            // The value collections outlive BarChartInit, so they must be cleared here or the old
            // bars would be repeated.
            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();
            fillIndex = 0;
            actualDataIndex = 0;
            for (int i = 0; i < resultCount; i++)
            {
                double conData; double eccData;
                GetBarResult(i, out conData, out eccData);
                _observableValuesCon.Add(new ObservablePoint(i + 1, conData));
                _observableValuesEcc.Add(new ObservablePoint(i + 1, eccData));
            }
            
            // Keeps the newest bar at the right edge. With 20 results fillIndex is 20 and the
            // window is 4.5..20.5, showing bars 5 to 20. With 5 results the window stays at
            // 0.5..16.5.
            if (resultCount > 16)
            {
                fillIndex = resultCount;
                actualDataIndex = resultCount;
            }
            else
            {
                fillIndex = 16;
                actualDataIndex = resultCount;
            }
            if (actualDataIndex > 0)
            {
                _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
            }
            UpdateShowLimit();

        }
        /// <summary>
        /// Right edge of the visible bar window, in bar positions. The window covers fillIndex − 15
        /// to fillIndex.
        /// </summary>
        private int fillIndex;//可以显示的数据量
        /// <summary>
        /// Count of bars added so far, which is also the X position of the latest bar.
        /// </summary>
        private int actualDataIndex;//实际数据量
        private readonly Random _random = new Random();

        private readonly ObservableCollection<ObservablePoint> _observableValuesCon;
        private readonly ObservableCollection<ObservablePoint> _observableValuesEcc;
        private readonly ObservableCollection<string> _XAxis;
        private Axis _xAxis;
        private Axis _yAxis;
        /// <summary>
        /// Adds one bar for the repetition at dataIndex at X = actualDataIndex after incrementing
        /// it. Failures are logged and swallowed, leaving the chart unchanged apart from any
        /// counters already updated.
        /// </summary>
        private void AddBarToBarList(int dataIndex)
        {
            try
            {
                double conData; double eccData;
                GetBarResult(dataIndex, out conData, out eccData);
                actualDataIndex++;
                if (actualDataIndex > 0)
                {
                    _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                    _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                }
                // When a bar falls past the right edge, the window jumps ahead by 14 slots rather
                // than one. From fillIndex 16, bar 17 moves it to 30, showing 15..30, and bars 18
                // to 30 then appear without further shifting.
                if (fillIndex < actualDataIndex)
                {
                    for (int i = 0; i < 14; i++)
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
        /// <summary>
        /// The window is always 16 slots wide and ends half a slot past fillIndex, so bars sit
        /// centred on whole numbers.
        /// </summary>
        private void UpdateShowLimit()
        {
            _xAxis.MaxLimit = fillIndex + 0.5;
            _xAxis.MinLimit = _xAxis.MaxLimit - 16;
        }
        /// <summary>
        /// 传入数据类型和显示的编号
        /// </summary>
        /// <param name="dataIndex">显示的编号</param>
        private void GetBarResult(int dataIndex, out double conData,out double  eccData)
        {



            conData = 0;
            eccData = 0;
            BarChartType dataType = CombboxItem.Type;
            try
            {
                switch (dataType)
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
                // The log records how many results are stored (using the peak concentric power
                // list) and the index asked for.
                ToolClass.printErrorMessage(string.Format("获取柱状图数据结果错误:保存结果数：{0}", UserData.TrainingResult.BarChartResult.MaxConPowerResult.Count) +
                string.Format("{0}请求次号：{1}", Environment.NewLine,dataIndex)+Environment.NewLine +
                    "：" + ex);
            }


        }
        /// <summary>
        /// Movement value seen at the previous drag step. Deltas are measured against it.
        /// </summary>
        int preMove = 0;
        /// <summary>
        /// Pans the bar window during a drag, only when there are more than 16 bars. Each 962 / 16
        /// = 60.125 units of movement shift the window by one bar. A delta of +120 moves both
        /// limits down by about 2, towards earlier bars.
        /// </summary>
        public void UserMoveBar(int movement)
        {
            if (actualDataIndex <= 16)
                return;
            double moveDis = (movement - preMove) / (962.0 / 16.0);
            
            _xAxis.MinLimit -= moveDis;
            _xAxis.MaxLimit -= moveDis;
            int actualDataTemp = UserData.TrainingResult.AlreadyIndex + 1;
            // Leaving the data range snaps the window to the first 16 bars when moving towards
            // earlier bars, or to the last 16 when moving towards later ones. The clamp uses the
            // stored result count rather than actualDataIndex.
            if (_xAxis.MinLimit < 0.5 || _xAxis.MaxLimit > actualDataTemp + 0.5)
            {
                if (moveDis > 0)
                {
                    _xAxis.MinLimit = 0.5;
                    _xAxis.MaxLimit = _xAxis.MinLimit + 16;
                }
                else
                {
                    _xAxis.MaxLimit = actualDataTemp + 0.5;
                    _xAxis.MinLimit = _xAxis.MaxLimit - 16;
                }
            }
            preMove = movement;

        }
        bool btnStatus = false;
       

        /// <summary>
        /// Records the left button state. On release preMove returns to 0, so the next drag's first
        /// delta is measured from 0.
        /// </summary>
        public void ButtonEvent(bool leftBtnStatus)
        {
            btnStatus = leftBtnStatus;
            if(btnStatus == false)
            {
                preMove = 0;

            }
           
        }
        #endregion
        RelayCommand<string> trainingCmd;
        public RelayCommand<string> TrainingCmd
        {
            get
            {
                if (trainingCmd == null)
                    trainingCmd = new RelayCommand<string>(o => DoExitTraining(o));
                return trainingCmd;
            }

            set
            {
                trainingCmd = value;
            }
        }
        /// <summary>
        /// The parameter must be a TrainingMessageType name, or Enum.Parse throws. SwitchView only
        /// toggles RealTimeShow locally. Any other type is broadcast on "Messenge_TrainingMessage",
        /// and StopTraining also clears the charts.
        /// </summary>
        private void DoExitTraining(string param)
        {
            TrainingMessageType type = (TrainingMessageType)Enum.Parse(typeof(TrainingMessageType), param);
            if (type == TrainingMessageType.SwitchView)
                RealTimeShow = !realTimeShow;
            else
            {

                Messenger.Default.Send(type, "Messenge_TrainingMessage");
                if (type == TrainingMessageType.StopTraining)
                {
                    TrainingClosed();
                }
            }
        }


        RelayCommand<string> fitnessCmd;
        public RelayCommand<string> FitnessCmd
        {
            get
            {
                if (fitnessCmd == null)
                    fitnessCmd = new RelayCommand<string>(o => DoFitnessModeChange(o));
                return fitnessCmd;
            }

            set
            {
                fitnessCmd = value;
            }
        }
        /// <summary>
        /// Applies one of three fitness modes ("speed", "strength", "power") to the value panel,
        /// sends mode 1, 2 or 3 through protcol, then picks matching chart settings. Any other
        /// string changes nothing.
        /// </summary>
        private void DoFitnessModeChange(string param)
        {
            switch (param)
            {
                case "speed":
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

                    // Speed and power preset the editable top-left value to 3.5, both as text and
                    // in powerIn. Strength disables every field and shows dashes.
                    UserData.TopLeftValue="3.5";
                    UserData.TopRightValue = "-";
                    UserData.BottomRightValue = "-";
                    UserData.BottomLeftValue = "-";

                    UserData.powerIn = 3.5;

                    protcol.SetFitnessMode(1);

                    // Each assignment runs its setter. The bar chart rebuilds, then the line chart
                    // redraws once for the horizontal change and once for the vertical one.
                    // First() throws if the list lacks the wanted type.
                    CombboxItem=CombboxList.Where(o => o.Type == BarChartType.HistogramPeakSpeed).First();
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
                    UserData.powerIn = 3.5;
                    protcol.SetFitnessMode(3);

                    CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakPower).First();
                    ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartMovement).First();
                    ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartPower).First();
                    break;
            }
        }



        /// <summary>
        /// Empties the line chart series, the bar values and the bar series, then forces a full
        /// garbage collection with GC.Collect.
        /// </summary>
        void TrainingClosed()
        {
            ChartSeries.Clear();
            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();
            Series.Clear();
            GC.Collect();
        }
    }
}
