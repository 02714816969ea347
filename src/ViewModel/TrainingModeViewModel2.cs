/*
 * Drives a training screen from messages: live samples arrive through Messenger, are buffered and
 * plotted as Con and Ecc line series whose axes widen to fit the data, while per-pull results are
 * drawn as paired bars in a sliding 16-bar window. A new pull starts with RisingSigle, which
 * clears the buffer, the index counters and the axis limits. Samples then flow through
 * RealTimeDataChange into UpdateChartViewData, and OnePullEnd draws whatever is still buffered.
 * After each pull BarChartDataUpdate appends one bar pair read from UserData.TrainingResult. The
 * selection properties, the show-all toggle and bar clicks redraw the line chart from stored
 * results through DoChartShowAll, which replaces the live series until the next RisingSigle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using LiveChartsCore.SkiaSharpView.VisualElements;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.Drawing;
using System.Collections.Concurrent;
using LiveChartsCore.Defaults;
using LiveChartsCore.Measure;
using GalaSoft.MvvmLight.Threading;
using WinPadTrainingApp.View;
using LiveChartsCore.SkiaSharpView.Drawing;

namespace WinPadTrainingApp.ViewModel
{
    /// <summary>
    /// Holds two charts: the line chart bound through ChartSeries, ChartXAxes and ChartYAxes, and
    /// the bar chart bound through Series, XAxes and YAxes; the fields backing each are grouped in
    /// the regions at the end of the class.
    /// </summary>
    public class TrainingModeViewModel2 : ViewModelBase
    {
        /// <summary>
        /// Every sample of the current pull in arrival order; RealTimeDataChange appends under a
        /// lock on the list itself and RisingSigle empties it.
        /// </summary>
        private List<RealTimeData> CurrenRtDataList;

        /// <summary>
        /// X step per sample on the time axis: sample index 25 plots at 25 × 0.02 = 0.5.
        /// </summary>
        private const double timePerRtData = 0.02;
        /// <summary>
        /// Sample counter for the time axis; reset by RisingSigle and again at the first Ecc
        /// sample, so the Ecc curve starts at x 0 like the Con curve.
        /// </summary>
        private int rtDataIndex = 0;
        /// <summary>
        /// True until the first Ecc sample of a pull has been plotted; RisingSigle sets it back.
        /// </summary>
        private bool firstEcc = true;

        /// <summary>
        /// Chooses All or Once when a selection changes; flipped by the ChartShowAll command and
        /// cleared by RisingSigle and by a bar click.
        /// </summary>
        private bool showAllStatus = false;
        private P035Protocol protcol;
        private UCRealTimeDataShowView2 UcRealTimeShow;
        private UCChartDataShowView2 UcChartDataShow;
        private UCBarChartShowView2 UcBarChartDataShow;

        /// <summary>
        /// Created by MainViewModel.SetTrainingParams once the mode defaults are in UserData. The
        /// selections are set through their fields, because their setters redraw from the chart
        /// that ChartViewInit builds, and ChartViewInit reads the selections.
        /// </summary>
        public TrainingModeViewModel2()
        {
            UserData = UserSettingsDataModel.Instance;
            protcol = P035Protocol.Instance;
            CurrenRtDataList = new List<RealTimeData>();
            // One item per enum member, so every lookup by Type below and in DoFitnessModeChange
            // finds an entry for any defined member.
            CombboxList = Enum.GetValues(typeof(BarChartType)).Cast<BarChartType>().Select(t => new BarChartSelectItem(t)).ToList();
            ChartViewVeItemList = Enum.GetValues(typeof(ChartViewVeType)).Cast<ChartViewVeType>().Select(t => new ChartViewVeItem(t)).ToList();
            ChartViewHoItemList = Enum.GetValues(typeof(ChartViewHoType)).Cast<ChartViewHoType>().Select(t => new ChartViewHoItem(t)).ToList();
            combboxItem = CombboxList.First(o => o.Type == BarChartType.HistogramPeakPower);
            chartViewVeItemSelected = ChartViewVeItemList.First(o => o.Type == ChartViewVeType.ChartPower);
            chartViewHoItemSelected = ChartViewHoItemList.First(o => o.Type == ChartViewHoType.ChartTime);
            // ChartViewInit runs before BarChartInit and needs the selections set above, since
            // ChangeAxesStep switches on them; BarChartInit binds to the bar value collections
            // created by the field initializers.
            ChartViewInit();
            BarChartInit();

            // The three panels are built once and kept for the life of the view model; InitView
            // gets the power unit from the settings only here.
            UcRealTimeShow = new UCRealTimeDataShowView2();
            UcRealTimeShow.InitView(UserData.Settings.PowerUnit);
            UcChartDataShow = new UCChartDataShowView2();
            UcBarChartDataShow = new UCBarChartShowView2();
            UserContentRealTime = UcRealTimeShow;
            UserContentChartView = UcChartDataShow;
            UserContentBarChartView = UcBarChartDataShow;
            // Starts on the real-time panel; the SwitchView training command flips it.
            RealTimeShow = true;

            // RealTimeDataChange, RisingSigle and OnePullEnd marshal their work to the UI thread;
            // BarChartDataUpdate runs on whichever thread sends its message.
            Messenger.Default.Register<RealTimeData>(this, "Messenge_ChartRealTimeData", RealTimeDataChange);
            Messenger.Default.Register<bool>(this, "Messenge_RisingSigle", RisingSigle);
            Messenger.Default.Register<bool>(this, "OnePullEnd", OnePullEnd);
            Messenger.Default.Register<BarChartData>(this, "Messenge_BarChartUpdate", BarChartDataUpdate);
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
                this.RaisePropertyChanged(() => UserData);
            }
        }
        private UserControl userContentRealTime;
        private UserControl userContentChartView;
        private UserControl userContentBarChartView;
        public UserControl UserContentRealTime
        {
            get
            {
                return userContentRealTime;
            }
            set
            {
                userContentRealTime = value;
                this.RaisePropertyChanged(() => UserContentRealTime);
            }
        }
        public System.Windows.Controls.UserControl UserContentChartView
        {
            get
            {
                return userContentChartView;
            }
            set
            {
                userContentChartView = value;
                this.RaisePropertyChanged(() => UserContentChartView);
            }
        }
        public System.Windows.Controls.UserControl UserContentBarChartView
        {
            get
            {
                return userContentBarChartView;
            }
            set
            {
                userContentBarChartView = value;
                this.RaisePropertyChanged(() => UserContentBarChartView);
            }
        }
        private bool realTimeShow;

        public bool RealTimeShow
        {
            get
            {
                return realTimeShow;
            }
            set
            {
                realTimeShow = value;
                this.RaisePropertyChanged(() => RealTimeShow);
            }
        }
        private BarChartSelectItem combboxItem;

        /// <summary>
        /// Setting this rebuilds every bar for the new metric through ChangeBarChartType, after the
        /// change notification is raised.
        /// </summary>
        public BarChartSelectItem CombboxItem
        {
            get
            {
                return combboxItem;
            }
            set
            {
                combboxItem = value;
                this.RaisePropertyChanged(() => CombboxItem);
                ChangeBarChartType(value);
            }
        }
        private List<BarChartSelectItem> combboxList;

        public List<BarChartSelectItem> CombboxList
        {
            get
            {
                return combboxList;
            }
            set
            {
                combboxList = value;
                this.RaisePropertyChanged(() => CombboxList);
            }
        }
        private ChartViewVeItem chartViewVeItemSelected;

        /// <summary>
        /// The setter redraws the line chart from stored results with the new value measure, in All
        /// or Once mode as the toggle stands, and so replaces the live series.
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
                DoChartShowAll(showAllStatus ? GetChartDataType.All : GetChartDataType.Once);
                this.RaisePropertyChanged(() => ChartViewVeItemSelected);

            }
        }
        private List<ChartViewVeItem> chartViewVeItemList;

        public List<ChartViewVeItem> ChartViewVeItemList
        {
            get
            {
                return chartViewVeItemList;
            }
            set
            {
                chartViewVeItemList = value;
                this.RaisePropertyChanged(() => ChartViewVeItemList);
            }
        }

        private ChartViewHoItem chartViewHoItemSelected;

        /// <summary>
        /// Switches the X basis between sample time and position; like the value selection, it
        /// redraws from stored results through DoChartShowAll.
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
                DoChartShowAll(showAllStatus ? GetChartDataType.All : GetChartDataType.Once);
                this.RaisePropertyChanged(() => ChartViewHoItemSelected);
            }

        }

        private List<ChartViewHoItem> chartViewHoItemList;

        public List<ChartViewHoItem> ChartViewHoItemList
        {
            get
            {
                return chartViewHoItemList;
            }
            set
            {
                chartViewHoItemList = value;
                this.RaisePropertyChanged(() => ChartViewHoItemList);
            }
        }



        #region Chart二代
        #region 全局
        /// <summary>
        /// Tooltip placement: Right for live and single-pull drawing, Top when all pulls are shown.
        /// </summary>
        private TooltipPosition _position;

        public TooltipPosition Position
        {
            get => _position;
            set
            {
                _position = value;
                this.RaisePropertyChanged(() => Position);
            }
        }

        private DrawMarginFrame drawMarginFrame;
        public DrawMarginFrame DrawMarginFrame
        {
            get
            {
                return drawMarginFrame;
            }
            set
            {
                drawMarginFrame = value;
                this.RaisePropertyChanged(() => DrawMarginFrame);
            }
        }

        public Axis[] ChartXAxes { get; set; }
        public Axis[] ChartYAxes { get; set; }

        private Axis _chartxAxis;
        private Axis _chartyAxis;
        private ObservableCollection<ISeries> chartSeries;

        public ObservableCollection<ISeries> ChartSeries
        {
            get
            {
                return chartSeries;
            }
            set
            {
                chartSeries = value;
                this.RaisePropertyChanged(() => ChartSeries);
            }
        }
        /// <summary>
        /// Builds the live line chart. _conData and _eccData must exist before InitChartSeriesData
        /// binds them, and ChartYAxes must be set before ChangeAxesStep writes its limits. With the
        /// power and time defaults, ChangeAxesStep(0, 0) leaves Y at -200..200 and X at 0..2.
        /// </summary>
        private void ChartViewInit()
        {
            _conData = new ObservableCollection<ObservablePoint>();
            _eccData = new ObservableCollection<ObservablePoint>();

            InitChartSeriesData();

            _chartxAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.White),
                LabelsPaint = new SolidColorPaint(SKColors.White),
                SeparatorsPaint = new SolidColorPaint { Color = SKColors.Black, StrokeThickness = 0.01f },
                TextSize = 18,
                UnitWidth = 0.04,
                TicksPaint = new SolidColorPaint { Color = SKColors.White, StrokeThickness = 1.5f },
                ZeroPaint = new SolidColorPaint { Color = SKColors.White, StrokeThickness = 2f },
                CrosshairPaint = new SolidColorPaint() { Color = SKColors.Gray, StrokeThickness = 1 },
            };
            _chartyAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.White),
                LabelsPaint = new SolidColorPaint(SKColors.White),
                SeparatorsPaint = new SolidColorPaint { Color = SKColors.Black, StrokeThickness = 0.01f },
                TextSize = 18,
                UnitWidth = 1,
                TicksPaint = new SolidColorPaint { Color = SKColors.White, StrokeThickness = 1.5f },
                ZeroPaint = new SolidColorPaint { Color = SKColors.White, StrokeThickness = 2f },
                CrosshairPaint = new SolidColorPaint() { Color = SKColors.Gray, StrokeThickness = 1 },
            };
            ChartXAxes = new Axis[]
            {
                _chartxAxis
            };

            ChartYAxes = new Axis[]
            {
                _chartyAxis
            };
            ChangeAxesStep(0, 0);
        }

        /// <summary>
        /// 初始化两条曲线
        /// </summary>
        private void InitChartSeriesData()
        {
            // Creates fresh Con and Ecc line series bound to _conData and _eccData, in that order,
            // inside a new collection; RisingSigle calls it again to bring the live series back
            // after DoChartShowAll has replaced them. Geometry size 0 draws lines without point
            // markers.
            ChartSeries = new ObservableCollection<ISeries>
            {
                new LineSeries<ObservablePoint>
                {
                    Values = _conData,
                    GeometrySize = 0,
                    LineSmoothness=0,
                    YToolTipLabelFormatter = (point) => string.Format("{0}:{1}",Application.Current.Resources["ChartProcessValue"] ,point.Coordinate.PrimaryValue),
                    Stroke = new SolidColorPaint(SKColor.Parse("#FDB62C"), 4),
                    Fill = null,
                     GeometryStroke = new SolidColorPaint(SKColor.Parse("#FDB62C")){ StrokeThickness = 2},
                    GeometryFill=new SolidColorPaint(SKColor.Parse("#FDB62C"))
                },
                new LineSeries<ObservablePoint>
                {
                    Values = _eccData,
                    GeometrySize = 0,
                    LineSmoothness=0,
                    YToolTipLabelFormatter = (point) => string.Format("{0}:{1}",Application.Current.Resources["ChartProcessValue"] ,point.Coordinate.PrimaryValue),
                    Stroke = new SolidColorPaint(SKColor.Parse("#FB7D44"), 4),
                     Fill = null,
                     GeometryFill=new SolidColorPaint(SKColor.Parse("#FB7D44")),
                     GeometryStroke=new SolidColorPaint(SKColor.Parse("#FB7D44")){ StrokeThickness = 2}
                }
            };
        }

        /// <summary>
        /// 实时数据改变时，更新图表内容，单次拉动次数，只更新最新的数据，显示已训练完成的次数
        /// </summary>
        /// <param name="data"></param>
        private void RealTimeDataChange(RealTimeData data)
        {
            // The body runs on the UI thread because it changes collections bound to the chart.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                lock (CurrenRtDataList)
                {
                    // Kept in full even while drawing is held back, so the list and the chart can
                    // differ until the next flush.
                    CurrenRtDataList.Add(data);
                    // Samples arriving within 500 of RtDataUpdate, as measured by
                    // ToolClass.TimeDiff, are only buffered. The first sample past that window
                    // joins the buffer, draws it whole in arrival order and restarts the window.
                    if (ToolClass.TimeDiff(RtDataUpdate) > 500)
                    {
                        tempRtData.Add(data);
                        for (int i = 0; i < tempRtData.Count; i++)
                            UpdateChartViewData(tempRtData[i]);
                        tempRtData.Clear();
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
        /// 响起信号，开始一个新的拉动计划
        /// </summary>
        /// <param name="data"></param>
        private void RisingSigle(bool data)
        {
            // Runs on the UI thread like the sample handlers, so each reset happens between their
            // queued bodies.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Samples still buffered from the previous pull are dropped, not drawn.
                tempRtData.Clear();
                Position = TooltipPosition.Right;
                rtDataIndex = 0;
                showAllStatus = false;
                // With firstEcc true, the first Ecc sample of the new pull restarts the x counter.
                firstEcc = true;
                CurrenRtDataList.Clear();
                _conData.Clear();
                _eccData.Clear();
                // Clearing and rebuilding restores the live Con and Ecc series, which
                // DoChartShowAll may have removed; the point collections are emptied first, and
                // InitChartSeriesData binds those same emptied collections to new series.
                ChartSeries.Clear();
                InitChartSeriesData();

                //清除历史最值，防止过大或过小
                ResetAxesStep();
            });
        }
        /// <summary>
        /// 一次拉动完成，处理最后进入队列的数据点，PWM方式会出现这种情况
        /// </summary>
        /// <param name="IsShow"></param>
        private void OnePullEnd(bool IsShow)
        {
            // Draws buffered samples that arrived inside the last time window, which no later
            // sample would flush. RtDataUpdate is not reset here, so the next sample flushes at
            // once if more than 500 have passed since the last flush.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                for (int i = 0; i < tempRtData.Count; i++)
                    UpdateChartViewData(tempRtData[i]);
                tempRtData.Clear();
            });
        }
        /// <summary>
        /// Turns one sample into one chart point: Y comes from the selected value measure and X
        /// from position or sample index, the axes are widened first and the point then goes to the
        /// Con or the Ecc curve. For example, the 26th Con sample with power 152.34 on the time
        /// axis plots at (0.5, 152.3).
        /// </summary>
        private void UpdateChartViewData(RealTimeData data)
        {
            double updateYData = 0;
            //添加过程曲线数据
            if (data.TS == RealTimeDataType.Ecc)
            {
                // Only the first Ecc sample restarts the index, so Ecc points count from 0: after
                // 30 Con samples (x 0 to 0.58) the first Ecc point is at x 0 and the next at 0.02.
                if (firstEcc)
                {
                    rtDataIndex = 0;
                    firstEcc = false;
                }
            }
            // If the value type matches no case, Y stays 0.
            switch (ChartViewVeItemSelected.Type)
            {
                case ChartViewVeType.ChartPower:
                    {
                        updateYData = Math.Round(data.Po, 1);
                        break;
                    }
                case ChartViewVeType.ChartSpeed:
                    {
                        updateYData = Math.Round(data.Sp, 1);
                        break;
                    }
                case ChartViewVeType.ChartStrength:
                    {
                        updateYData = Math.Round(data.St, 1);
                        break;
                    }
            }
            // Position is rounded to three decimals; time is the sample index times 0.02.
            double updateXData = ChartViewHoItemSelected.Type == ChartViewHoType.ChartMovement ? Math.Round(data.Pos, 3) : Math.Round(rtDataIndex * timePerRtData, 3);
            // Limits are widened before the point is added, so the axes already fit it when it
            // appears.
            ChangeAxesStep(updateXData, updateYData);

            // Any sample not marked Con goes to the Ecc curve.
            if (data.TS == RealTimeDataType.Con)
            {
                _conData.Add(new ObservablePoint(updateXData, updateYData));
            }
            else
                _eccData.Add(new ObservablePoint(updateXData, updateYData));

            // The index advances for both curves.
            rtDataIndex++;
        }

        /// <summary>
        /// Sets both axes so the plotted range covers every value checked since the last
        /// ResetAxesStep. Each measure has a fixed floor range and step; the stored history limits
        /// grow by that step until the value lies strictly inside and do not shrink until reset.
        /// Example for power at 350: -200..200 grows to -300..300, then to -400..400, and Y shows
        /// -400..400.
        /// </summary>
        private void ChangeAxesStep(double checkXValue, double checkYValue)
        {
            double min = 0;
            double max = 0;
            double minStep = 0;
            bool isAllPositive = false;

            //更新Y轴
            switch (ChartViewVeItemSelected.Type)
            {
                // Power floor: -200..200 in steps of 100; speed uses ±6 in steps of 3 and strength
                // 0..1 in steps of 1, with strength growing only upward.
                case ChartViewVeType.ChartPower:
                    {
                        minStep = 100;
                        min = -200;
                        max = 200;
                        isAllPositive = false;
                        if (max > historyYMaxLimit)
                            historyYMaxLimit = max;
                        if (min < historyYMinLimit)
                            historyYMinLimit = min;
                        break;
                    }
                case ChartViewVeType.ChartSpeed:
                    {
                        minStep = 3;
                        min = -6;
                        max = 6;
                        isAllPositive = false;
                        if (max > historyYMaxLimit)
                            historyYMaxLimit = max;
                        if (min < historyYMinLimit)
                            historyYMinLimit = min;
                        break;
                    }
                case ChartViewVeType.ChartStrength:
                    {
                        minStep = 1;
                        min = 0;
                        max = 1;
                        isAllPositive = true;
                        if (max > historyYMaxLimit)
                            historyYMaxLimit = max;
                        if (min < historyYMinLimit)
                            historyYMinLimit = min;
                        break;
                    }
            }


            // Strength values at or below 0 leave the limits alone; 2.3 with a 0..1 floor lifts
            // the top to 2, then 3, while the bottom stays 0.
            IsInRange(ref historyYMinLimit, ref historyYMaxLimit, minStep, checkYValue, isAllPositive);

            if (max > historyYMaxLimit)
                historyYMaxLimit = max;
            if (min < historyYMinLimit)
                historyYMinLimit = min;

            // Y limits are rounded to whole numbers; the floors and steps used here are whole, so
            // the history limits already are.
            ChartYAxes[0].MinStep = Math.Round(minStep, 0);
            ChartYAxes[0].MinLimit = Math.Round(historyYMinLimit, 0);
            ChartYAxes[0].MaxLimit = Math.Round(historyYMaxLimit, 0);


            //更新X轴

            switch (ChartViewHoItemSelected.Type)
            {
                // Both X bases use the same floor of 0..2 and step 1; a value of 2.4 lifts the top
                // to 3, and a value of exactly 2 also lifts it to 3.
                case ChartViewHoType.ChartTime:
                    {
                        minStep = 1;
                        min = 0;
                        max = 2;
                        isAllPositive = true;
                        if (max > historyXMaxLimit)
                            historyXMaxLimit = max;
                        if (min < historyXMinLimit)
                            historyXMinLimit = min;
                        break;
                    }
                case ChartViewHoType.ChartMovement:
                    {
                        minStep = 1;
                        min = 0;
                        max = 2;
                        isAllPositive = true;
                        if (max > historyXMaxLimit)
                            historyXMaxLimit = max;
                        if (min < historyXMinLimit)
                            historyXMinLimit = min;
                        break;
                    }
            }
            IsInRange(ref historyXMinLimit, ref historyXMaxLimit, minStep, checkXValue, isAllPositive);

            ChartXAxes[0].MinStep = Math.Round(minStep, 2);
            // X starts at 0 whatever the history minimum holds.
            ChartXAxes[0].MinLimit = 0;
            ChartXAxes[0].MaxLimit = Math.Round(historyXMaxLimit, 2);
        }

        /// <summary>
        /// 如果检测的值不在动态范围内，则更新动态范围
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="minStep"></param>
        /// <param name="checkValue"></param>
        /// <param name="isAllPositive"></param>
        /// <returns></returns>
        private bool IsInRange(ref double min, ref double max, double minStep, double checkValue, bool isAllPositive)
        {
            // Grows min and max by minStep until checkValue lies strictly between them, recursing
            // once per step. minStep must be positive or the recursion does not end;
            // ChangeAxesStep passes 1, 3 or 100. Every path returns true, so callers rely only on
            // the ref results.
            if (isAllPositive && checkValue <= 0)
            {
                return true;
            }
            //613 增加等于关系，确保拉动过程中数据点处于图表中间位置，而不是顶部或底部
            else if (checkValue <= min || checkValue >= max)
            {
                if (!isAllPositive)
                {
                    // Two-sided measures grow symmetrically: speed at -7 turns -6..6 into -9..9.
                    min = min - minStep;
                    max = max + minStep;
                    return IsInRange(ref min, ref max, minStep, checkValue, isAllPositive);
                }
                else
                {
                    // One-sided measures keep their bottom and only raise the top.
                    max = max + minStep;
                    return IsInRange(ref min, ref max, minStep, checkValue, isAllPositive);
                }
            }
            else
                return true;
        }
        /// <summary>
        /// 复位下历史最值，不受X，Y轴Size改变的影响
        /// </summary>
        private void ResetAxesStep()
        {
            // Zeroing lets the next ChangeAxesStep start again from the measure's floor range, so
            // a large peak from an earlier pull or mode does not keep the axes wide.
            historyXMaxLimit = 0;
            historyXMinLimit = 0;
            historyYMaxLimit = 0;
            historyYMinLimit = 0;
        }

        /// <summary>
        /// 生成线条曲线
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private LineSeries<ObservablePoint> GenLineChartSeries(ObservableCollection<ObservablePoint> values)
        {
            // Builds a Con series for a stored pull; its tooltip rounds values to two decimals.
            string colorStr = "#FDB62C";
            return new LineSeries<ObservablePoint>
            {
                GeometrySize = 0,
                YToolTipLabelFormatter = (point) => string.Format("{0}:{1}", Application.Current.Resources["ChartProcessValue"], Math.Round(point.Coordinate.PrimaryValue, 2)),
                Values = values,
                LineSmoothness = 0,
                GeometryStroke = new SolidColorPaint(SKColor.Parse(colorStr))
                {
                    StrokeThickness = 2
                },
                GeometryFill = new SolidColorPaint(SKColor.Parse(colorStr)),
                Stroke = new SolidColorPaint(SKColor.Parse(colorStr), 4),
                Fill = null,
            };
        }

        private LineSeries<ObservablePoint> GenLineChartSeriesEcc(ObservableCollection<ObservablePoint> values)
        {
            string colorStr = "#FB7D44";
            // The Ecc counterpart draws point markers of size 2 and rounds tooltip values to one
            // decimal.
            return new LineSeries<ObservablePoint>
            {
                GeometrySize = 2,
                YToolTipLabelFormatter = (point) => string.Format("{0}:{1}", Application.Current.Resources["ChartProcessValue"], Math.Round(point.Coordinate.PrimaryValue, 1)),
                Values = values,
                LineSmoothness = 0,
                GeometryStroke = new SolidColorPaint(SKColor.Parse(colorStr))
                {
                    StrokeThickness = 2
                },
                GeometryFill = new SolidColorPaint(SKColor.Parse(colorStr)),
                Stroke = new SolidColorPaint(SKColor.Parse(colorStr), 4),
                Fill = null,
            };
        }

        /// <summary>
        /// Created on first read; each execution flips between all pulls and a single pull.
        /// </summary>
        public RelayCommand ChartShowAll
        {
            get
            {
                if (chartShowAll == null)
                {
                    chartShowAll = new RelayCommand(() => ExcuteCmdShowAll());
                }
                return chartShowAll;
            }
            set
            {
                chartShowAll = value;
            }
        }

        private void ExcuteCmdShowAll()
        {
            showAllStatus = !showAllStatus;
            DoChartShowAll(showAllStatus ? GetChartDataType.All : GetChartDataType.Once);
        }
        private void DoChartShowAll(GetChartDataType type, int dataIndex = -1)
        {
            // Limits are reset and series removed before the data fetch, so a null result leaves
            // the chart empty.
            ResetAxesStep();
            ChartSeries.Clear();
            double updateYData = 0;
            double updateXData = 0;
            Position = type == GetChartDataType.All ? TooltipPosition.Top : TooltipPosition.Right;
            // dataIndex stays -1 for every redraw except a bar click, which passes the zero-based
            // pull index.
            List<ChartViewData> AllRtData = UserData.TrainingResult.GetChartData(type, ChartViewVeItemSelected.Type, ChartViewHoItemSelected.Type, dataIndex);
            if (AllRtData == null)
                return;

            lock (this)
            {
                foreach (ChartViewData dataList in AllRtData)
                {
                    ObservableCollection<ObservablePoint> conPoint = new ObservableCollection<ObservablePoint>();
                    ObservableCollection<ObservablePoint> eccPoint = new ObservableCollection<ObservablePoint>();
                    // Each stored pull gets its own Ecc and Con series, added before their points
                    // are filled; the collections notify the chart as points arrive. Every point
                    // goes through ChangeAxesStep, so the axes end up fitting all drawn pulls.
                    ChartSeries.Add(GenLineChartSeriesEcc(eccPoint));
                    ChartSeries.Add(GenLineChartSeries(conPoint));
                    for (int i = 0; i < dataList.ConPoint.Count; i++)
                    {
                        updateXData = dataList.ConPoint[i].Xdata;
                        updateYData = dataList.ConPoint[i].YData;
                        conPoint.Add(new ObservablePoint(updateXData, updateYData));
                        ChangeAxesStep(updateXData, updateYData);//自适应曲线数据范围
                    }
                    for (int i = 0; i < dataList.EccPoint.Count; i++)
                    {
                        updateXData = dataList.EccPoint[i].Xdata;
                        updateYData = dataList.EccPoint[i].YData;
                        eccPoint.Add(new ObservablePoint(updateXData, updateYData));
                        ChangeAxesStep(updateXData, updateYData);//自适应曲线数据范围
                    }

                }
            }
        }
        #endregion


        #endregion

        #region Chart一代
        #region cStadd
        public LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint TooltipBackgroundPaintChart
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the bar chart: one Con and one Ecc column series bound to the long-lived value
        /// collections, a labelled X axis and a hidden Y axis starting at 0. Because the
        /// collections are readonly fields reused on every call, bars already added survive a
        /// rebuild. Clicking a column of either series redraws the line chart for that pull.
        /// </summary>
        private void BarChartInit()
        {
            var conSeries = new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramCON"],
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPosition = DataLabelsPosition.Right,
                DataLabelsPadding = new Padding(0, -8, 0, 0),
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                Fill = new SolidColorPaint(SKColor.Parse("#FF7F41")),
                Values = _observableValuesCon
            };
            conSeries.ChartPointPointerDown += ChartPointPointerDown;

            var eccSeries =  new ColumnSeries<ObservablePoint>
            {
                Name = (string)Application.Current.Resources["HistogramECC"],
                Fill = new SolidColorPaint(SKColor.Parse("#999999")),
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                DataLabelsPadding = new Padding(0, -8, 0, 0),
                DataLabelsPosition = DataLabelsPosition.Right,
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse("#999999")),
                Values = _observableValuesEcc
            };

            eccSeries.ChartPointPointerDown += ChartPointPointerDown;

            Series = new ObservableCollection<ISeries>
            {
                conSeries,eccSeries
            };

            // The label typeface is the default font manager's match for a Han character, so
            // labels with such characters have glyphs to draw.
            _xAxis = new Axis
            {
                NamePaint = new SolidColorPaint(SKColors.Black),
                LabelsPaint = new SolidColorPaint
                {
                    Color = SKColors.Black,
                    SKTypeface = SKFontManager.Default.MatchCharacter('汉'),
                },
                SeparatorsPaint = new SolidColorPaint { Color = SKColors.Black, StrokeThickness = 0.01f },
                TextSize = 14,
            };
            _yAxis = new Axis
            {
                IsVisible = false,
                MinLimit = 0,
            };

            XAxes = new Axis[]
            {
                _xAxis
            };

            YAxes = new Axis[]
            {
                _yAxis
            };

            // The initial window 0.5..16.5 centres bar slots 1 to 16, with no bars yet.
            fillIndex = 16;
            _xAxis.MinLimit = 0.5;
            _xAxis.MaxLimit = 16.5;
        }
        private void ChartPointPointerDown(IChartView chart, ChartPoint<ObservablePoint, RoundedRectangleGeometry, LabelGeometry> point)
        {
            if (point?.Visual == null) return;
            // Bars sit at X = pull number counted from 1, so X - 1 is the zero-based index;
            // clicking bar 5 redraws pull index 4 alone.
            DoChartShowAll(GetChartDataType.Once, (int)(point.Model.X - 1));
            // The next ChartShowAll press therefore switches to all pulls.
            showAllStatus = false;
        }

        public LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint TooltipTextPaint
        {
            get;
            set;
        }

        public LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint TooltipBackgroundPaint
        {
            get;
            set;
        }
        public ObservableCollection<ISeries> Series { get; set; }
        public LiveChartsCore.SkiaSharpView.Axis[] XAxes { get; set; }
        public LiveChartsCore.SkiaSharpView.Axis[] YAxes { get; set; }
        #endregion

        /// <summary>
        /// 实时柱状图更新
        /// </summary>
        /// <param name="data"></param>
        private void BarChartDataUpdate(BarChartData data)
        {
            // The message payload is not read; the bar comes from the stored results at
            // AlreadyIndex, which the code treats as zero-based, since ChangeBarChartType counts
            // AlreadyIndex + 1 pulls.
            if (UserData.TrainingResult.BarChartResult != null)
            {
                int nowCount = UserData.TrainingResult.AlreadyIndex;

                AddBarToBarList(nowCount);
            } 
        }

        /// <summary>
        /// 切换柱状图类型
        /// </summary>
        /// <param name="newType"></param>
        private void ChangeBarChartType(BarChartSelectItem newType)
        {
            // The refresh message is sent before BarChartInit replaces Series, XAxes and YAxes
            // with new objects.
            Messenger.Default.Send(true, "MessengerReflushBarChart");
            BarChartInit();

            // AlreadyIndex -1 gives a count of 0, and the method returns before clearing, leaving
            // the bars as they were.
            int nowCount = UserData.TrainingResult.AlreadyIndex + 1;
            if (nowCount == 0)
                return;
            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();

            fillIndex = 0;
            actualDataIndex = 0;

            // Pull i is drawn at X = i + 1 with the newly selected metric.
            for (int i = 0; i < nowCount; i++)
            {
                GetBarResult(i, out double conData, out double eccData);

                _observableValuesCon.Add(new ObservablePoint(i + 1, conData));
                _observableValuesEcc.Add(new ObservablePoint(i + 1, eccData));

            }

            // Up to 16 pulls keep the window at 0.5..16.5; beyond that the window ends at the last
            // pull, so 20 pulls show bars 5 to 20 with limits 4.5..20.5.
            if (nowCount <= 16)
            {
                fillIndex = 16;
                actualDataIndex = nowCount;
            }
            else
            {
                fillIndex = nowCount;
                actualDataIndex = nowCount;
            }
            // Axis labels switch to white once at least one bar exists.
            if (actualDataIndex > 0)
            {
                _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
            }


            UpdateShowLimit();
        }
        /// <summary>
        /// 一次拉动完成后，新增一个Bar数据
        /// </summary>
        /// <param name="dataIndex"></param>
        private void AddBarToBarList(int dataIndex)
        {
            // Appends the bar pair for dataIndex at X = actualDataIndex after the increment, the
            // next slot after the bars already drawn.
            try
            {
                GetBarResult(dataIndex, out double conData, out double eccData);
                actualDataIndex++;

                if (actualDataIndex > 0)
                {
                    _xAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                    _yAxis.LabelsPaint = new SolidColorPaint(SKColors.White);
                }

                // When a new bar falls past the window, fillIndex jumps by 14, not one: with
                // fillIndex 16 the 17th bar sets it to 30, giving a window of 14.5..30.5 with bars
                // 15 to 17 at the left and empty slots to the right. The next jump happens at bar
                // 31, to 44.
                if (fillIndex < actualDataIndex)
                {
                    for (int k = 1; k <= 14; k++)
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
            // The window is 16 slots wide and ends half a slot past fillIndex.
            _xAxis.MaxLimit = fillIndex + 0.5;
            _xAxis.MinLimit = _xAxis.MaxLimit - 16;
        }

        /// <summary>
        /// 获取第dataIndex次拉动的结果数据
        /// </summary>
        /// <param name="dataIndex">拉动数</param>
        /// <param name="conData"></param>
        /// <param name="eccData"></param>
        private void GetBarResult(int dataIndex, out double conData, out double eccData)
        {
            // Both outputs start at 0, so an unknown metric or a failed lookup yields a
            // zero-height bar pair.
            conData = 0;
            eccData = 0;
            // The metric follows CombboxItem, so a bar added after a metric change uses the new
            // metric.
            var type = CombboxItem.Type;
            try
            {
                switch (type)
                {
                    case BarChartType.HistogramPeakPower:
                        {
                            conData =Math.Round( UserData.TrainingResult.BarChartResult.MaxConPowerResult[dataIndex],1);
                            eccData =Math.Round( UserData.TrainingResult.BarChartResult.MaxEccPowerResult[dataIndex],1);
                            break;
                        }
                    case BarChartType.HistogramPeakSpeed:
                        {
                            conData = Math.Round(UserData.TrainingResult.BarChartResult.MaxConSpeedResult[dataIndex],1);
                            eccData = Math.Round(UserData.TrainingResult.BarChartResult.MaxEccSpeedResult[dataIndex],1);
                            break;
                        }
                    case BarChartType.HistogramAvgPower:
                        {
                            conData = Math.Round(UserData.TrainingResult.BarChartResult.AvgConPowerResult[dataIndex], 1);
                            eccData = Math.Round(UserData.TrainingResult.BarChartResult.AvgEccPowerResult[dataIndex], 1);
                            break;
                        }
                    case BarChartType.HistogramAvgSpeed:
                        {
                            conData = Math.Round(UserData.TrainingResult.BarChartResult.AvgConSpeedResult[dataIndex], 1);
                            eccData = Math.Round(UserData.TrainingResult.BarChartResult.AvgEccSpeedResult[dataIndex], 1);
                            break;
                        }
                    case BarChartType.HistogramPeakRFD:
                        {
                            conData = Math.Round(UserData.TrainingResult.BarChartResult.MaxConRFDResult[dataIndex], 1);
                            eccData = Math.Round(UserData.TrainingResult.BarChartResult.MaxEccRFDResult[dataIndex], 1);
                            break;
                        }
                }

            }
            catch (Exception ex)
            {
                // Any exception from the lookup lands here, such as an index past the stored
                // results; the log reports the peak-power result count whatever the selected
                // metric.
                ToolClass.printErrorMessage(
                    $"获取柱状图数据结果错误:保存结果数：{ UserData.TrainingResult.BarChartResult.MaxConPowerResult.Count}" +
                    $"{Environment.NewLine}请求次号：{dataIndex}" +
                    $"{Environment.NewLine}：{ex.ToString()}");
            }
        }


        /// <summary>
        /// 移动BAR
        /// </summary>
        /// <param name="movement"></param>
        public void UserMoveBar(int movement)
        {
            // Scrolling applies only when there are more than 16 bars, since otherwise all of them
            // fit in the window.
            if (actualDataIndex <= 16) return;
            // The window shifts by the change since the previous call, scaled by 60.125; moving
            // from 0 to 120 shifts it by about 2 slots toward lower pull numbers.
            var updatePos = (movement - preMove) / 60.125;
            _xAxis.MinLimit -= updatePos;
            _xAxis.MaxLimit -= updatePos;

            int resultCount = UserData.TrainingResult.AlreadyIndex + 1;

            //滑动到最底端时重置到最底端
            if (_xAxis.MinLimit < 0.5 || _xAxis.MaxLimit > (resultCount + 0.5))
            {
                // Past either end, the direction of travel picks the snap: forward motion pins the
                // window to bars 1 to 16, backward motion to the last 16 bars. With 30 results,
                // the end position is 14.5..30.5.
                if (updatePos > 0)
                {
                    _xAxis.MinLimit = 0.5;
                    _xAxis.MaxLimit = _xAxis.MinLimit + 16;
                }
                else
                {
                    _xAxis.MaxLimit = resultCount + 0.5;
                    _xAxis.MinLimit = _xAxis.MaxLimit - 16;
                }
            }
            // Stored so the next call moves only by the difference.
            preMove = movement;
        }
        /// <summary>
        /// 轨迹球事件
        /// </summary>
        /// <param name="leftBtnStatus"></param>
        public void ButtonEvent(bool leftBtnStatus)
        {
            // Releasing the button resets preMove to 0, so the next movement value is measured
            // from 0 again.
            btnStatus = leftBtnStatus;
            if (!btnStatus)
            {
                preMove = 0;
            }
        }

        /// <summary>
        /// 退出训练模式后清除掉数据
        /// </summary>
        private void TrainingClosed()
        {
            // Empties the live line chart, the bar values and the bar series; the bar series stay
            // empty until BarChartInit runs again through ChangeBarChartType.
            ChartSeries.Clear();
            _observableValuesCon.Clear();
            _observableValuesEcc.Clear();
            Series.Clear();
            GC.Collect();
        }
        #endregion

        #region 训练，恢复，停止,测试信号命令
        private RelayCommand<string> trainingCmd; //进入训练模式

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
        /// 处理退出命令
        /// </summary>
        /// <param name="param"></param>
        private void DoExitTraining(string param)
        {
            // The command parameter must name a TrainingMessageType member; Enum.Parse throws
            // otherwise.
            TrainingMessageType type = (TrainingMessageType)Enum.Parse(typeof(TrainingMessageType), param);
            if (type == TrainingMessageType.SwitchView)
            {
                // SwitchView only toggles the panel locally and sends no message.
                RealTimeShow = !realTimeShow;

            }
            else
            {
                Messenger.Default.Send(type, "Messenge_TrainingMessage");
                if (type == TrainingMessageType.StopTraining)
                {
                    // Local chart data is cleared after the stop message has been sent.
                    TrainingClosed();
                }
            }
        }

        private RelayCommand<string> fitnessCmd; //健身模式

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
        /// Applies one of three presets: which display tiles and buttons are enabled, their shown
        /// values, the device mode through the protocol, then the bar metric, X basis and value
        /// measure. Each selection setter redraws, so the bars are rebuilt once and the line chart
        /// is redrawn twice; the first redraw pairs the new X basis with the old measure. Any other
        /// parameter changes nothing.
        /// </summary>
        private void DoFitnessModeChange(string param)
        {
            switch (param)
            {
                case "speed":
                    {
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
                        // Speed preset: peak-speed bars, with speed plotted against position.
                        protcol.SetFitnessMode((int)Protocol.ModeType.SpeedMode);

                        //更改当前容器类型
                        CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakSpeed).First();

                        //更改当前图表节点类型
                        ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartMovement).First();

                        //更改训练图表内容
                        ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartSpeed).First();
                        break;
                    }
                case "strength":
                    {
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
                        // Strength preset leaves every tile disabled and powerIn unchanged, and
                        // plots strength against time with peak RFD bars.
                        protcol.SetFitnessMode((int)Protocol.ModeType.TransmissionMode);

                        //更改当前容器类型
                        CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakRFD).First();

                        //更改当前图表节点类型
                        ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartTime).First();

                        //更改训练图表内容
                        ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartStrength).First();
                        break;
                    }
                case "power":
                    {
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
                        // Power preset: same tile states as the speed preset, with peak-power bars
                        // and power plotted against position.
                        protcol.SetFitnessMode((int)Protocol.ModeType.FitnessMode);

                        //更改当前容器类型
                        CombboxItem = CombboxList.Where(o => o.Type == BarChartType.HistogramPeakPower).First();

                        //更改当前图表节点类型
                        ChartViewHoItemSelected = ChartViewHoItemList.Where(o => o.Type == ChartViewHoType.ChartMovement).First();

                        //更改训练图表内容
                        ChartViewVeItemSelected = ChartViewVeItemList.Where(o => o.Type == ChartViewVeType.ChartPower).First();
                        break;
                    }
            }
        }
        #endregion
        #region 变量

        private bool btnStatus;
        /// <summary>
        /// Last movement value seen by UserMoveBar; 0 after a button release.
        /// </summary>
        private int preMove = 0;

        #endregion

        #region 图表一代变量
        /// <summary>
        /// 已经填充数据的数量，16的倍数
        /// </summary>
        private int fillIndex;

        /// <summary>
        /// 实际数据个数
        /// </summary>
        private int actualDataIndex = 0;
        #endregion

        #region cStadd

        private readonly Random _random = new Random();
        /// <summary>
        /// Readonly, so every series BarChartInit creates binds the same two collections; X is the
        /// 1-based pull number and Y the rounded metric.
        /// </summary>
        private readonly ObservableCollection<ObservablePoint> _observableValuesCon = new ObservableCollection<ObservablePoint>();
        private readonly ObservableCollection<ObservablePoint> _observableValuesEcc = new ObservableCollection<ObservablePoint>();
        private readonly ObservableCollection<string> _XAxis;
        /// <summary>
        /// Bar chart X axis; its limits form the 16-slot visible window moved by UpdateShowLimit
        /// and UserMoveBar.
        /// </summary>
        private Axis _xAxis;
        private Axis _yAxis;
        private int _showCount;
        #endregion

        #region 图表二代变量
        /// <summary>
        /// CON段的实时数据点
        /// </summary>
        private ObservableCollection<ObservablePoint> _conData;

        /// <summary>
        /// ECC段的实时数据
        /// </summary>
        private ObservableCollection<ObservablePoint> _eccData;

        /// <summary>
        /// Time of the last flush of the sample buffer; starts at construction time.
        /// </summary>
        private DateTime RtDataUpdate = DateTime.Now;
        /// <summary>
        /// 该值在本次训练完成被清空
        /// </summary>
        private List<RealTimeData> tempRtData = new List<RealTimeData>();

        /// <summary>
        /// X轴历史最大限制
        /// </summary>
        private double historyXMaxLimit = 0;
        /// <summary>
        /// X轴历史最小限制
        /// </summary>
        private double historyXMinLimit = 0;
        /// <summary>
        /// Y轴最大限制
        /// </summary>
        private double historyYMaxLimit = 0;
        /// <summary>
        /// Y轴历史最小限制
        /// </summary>
        private double historyYMinLimit = 0;





        private RelayCommand chartShowAll;

        #endregion
    }
}
