/*
 * Collects the samples of a training session and turns them into per-repetition summaries and plot
 * series. Samples for the repetition in progress go into RealTimeDatas_Current on the shared
 * UserTrainingResultModel instance. UpdateHistogramData passes that buffer to
 * BarChartData.AddData, which stores maxima, averages, duration and energy keyed by the repetition
 * number (Co). It then moves the samples into the RealTimeDatas history and empties the buffer.
 * GetChartData reads only the history and splits it into ChartViewData objects, each with
 * concentric and eccentric DataPoint lists. ClearHistoryData and ClearData empty the buffer,
 * history and summaries together so the three stay in step.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace WinPadTrainingApp.Model
{

    /// <summary>
    /// 用戶訓練结果数据
    /// </summary>
    public class UserTrainingResultModel
    {
        /// <summary>
        /// Lazily created single instance. The getter checks for null, locks on obj and checks
        /// again, so only the first caller to take the lock creates it.
        /// </summary>
        private static UserTrainingResultModel instance = null;
        private static object obj = new Object();
        public static UserTrainingResultModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new UserTrainingResultModel();
                        }
                    }
                }
                return instance;
            }


        }

        /*
         * 固定频率20ms
         */
        const double perDataTime = 0.02;
        /// <summary>
        /// History of every sample moved out of the current buffer by UpdateHistogramData.
        /// GetChartData reads only this list, so samples still in the buffer are not plotted.
        /// </summary>
        List<RealTimeData> realTimeDatas = new List<RealTimeData>();
        /// <summary>
        /// 用于临时缓存从实时的缓存数据 使用Once后释放此内存数据
        /// 每套动作结束固定频率20ms调用出具后要求释放此内存数据 增加新的直方图长度
        /// </summary>
        List<RealTimeData> realTimeDatas_Current = new List<RealTimeData>();

        /// <summary>
        /// Per-repetition summaries. Its DataCount drives AlreadyIndex.
        /// </summary>
        BarChartData barChartResult = new BarChartData();

        private UserTrainingResultModel() { }

        /// <summary>
        /// Repetition number (Co) now in progress. While the buffer holds data it is the first
        /// buffered sample's Co; otherwise it is the last history sample's Co, and it is -1 when
        /// both lists are empty.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                // 当前已进行的
                if (RealTimeDatas_Current.Count > 0)
                {
                    return RealTimeDatas_Current[0].Co;
                }
                else if (RealTimeDatas_Current.Count == 0 && realTimeDatas.Count > 0)
                {
                    //当前没有数据最后的
                    return realTimeDatas[RealTimeDatas.Count - 1].Co;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Number of summaries added, minus one: after three AddData calls this is 2, and with none
        /// it is -1. It equals a repetition's Co only when Co values start at zero and rise by one
        /// per repetition.
        /// </summary>
        public int AlreadyIndex { get { return barChartResult.DataCount - 1; } }

        #region 用戶操作数据
        /// <summary>
        /// 动作开始时间
        /// </summary>
        DateTime startTime;
        /// <summary>
        /// 动作结束时间
        /// </summary>
        DateTime stopTime;
        /// <summary>
        /// 用于对应的训练计划Id
        /// </summary>
        int planId;

        /// <summary>
        /// 训练模式
        /// </summary>
        public int trainingMode;

        public DateTime StartTime { get => startTime; set => startTime = value; }
        public DateTime StopTime { get => stopTime; set => stopTime = value; }
        public int PlanId { get => planId; set => planId = value; }
        public int TrainingMode { get => trainingMode; set => trainingMode = value; }

        /// <summary>
        /// 当前训练已使用的向心力量
        /// </summary>
        public double UsedConStrength { get; set; }
        /// <summary>
        /// 当前训练已使用的离心力量
        /// </summary>
        public double UsedEccStrength { get; set; }
        /// <summary>
        /// 当前训练已使用的向心速度
        /// </summary>
        public double UsedConSpeed { get; set; }
        /// <summary>
        /// 当前训练已使用的离心速度
        /// </summary>
        public double UsedEccSpeed { get; set; }
        /// <summary>
        /// 当前训练已使用的弹力比例
        /// </summary>
        public int UsedElasticity { get; set; }
        /// <summary>
        /// 当前训练已使用的阻力比例
        /// </summary>
        public int UsedResistance { get; set; }

        #endregion

        /// <summary>
        /// These setters replace the list objects that UpdateHistogramData and GetChartData use. A
        /// caller still holding the old reference keeps the old list.
        /// </summary>
        public List<RealTimeData> RealTimeDatas { get => realTimeDatas; set => realTimeDatas = value; }
        public List<RealTimeData> RealTimeDatas_Current { get => realTimeDatas_Current; set => realTimeDatas_Current = value; }
        public BarChartData BarChartResult { get => barChartResult; set => barChartResult = value; }

        /// <summary>
        /// 频率20ms推进 由于调用是在主线程的子线程中完成 所以需要判断缓存的数据是否已经out
        /// 每次拷贝一份realTimeDatas_Current数据
        /// 
        /// </summary>
        public void UpdateHistogramData()
        {
            // Nothing happens when no samples arrived since the last call, so calling this on a
            // fixed timer adds no empty summaries.
            if (RealTimeDatas_Current.Count > 0)
            {
                // Summarised first, while the buffer still holds the samples. AddData keys the
                // whole batch by the first sample's Co, so the buffer should hold a single
                // repetition.
                BarChartResult.AddData(RealTimeDatas_Current);

                WinPadTrainingApp.Uti.ToolClass.printDebugMessage(string.Format("UpdateHistogramData Count:{0}", RealTimeDatas_Current.Count));
                // The samples are copied into the history before Clear empties the buffer.
                // Reversing these two steps would lose the repetition's samples.
                realTimeDatas.AddRange(RealTimeDatas_Current);
                RealTimeDatas_Current.Clear();
            }
        }

        /// <summary>
        /// Empties all three stores together so the history, buffer and summary count stay
        /// consistent. Afterwards CurrentIndex and AlreadyIndex both return -1.
        /// </summary>
        public void ClearHistoryData()
        {
            RealTimeDatas_Current.Clear();
            RealTimeDatas.Clear();
            BarChartResult.ClearData();
        }

        /// <summary>
        /// 每次一个动作开始的时候分配内存 结束的时候释放内存
        /// </summary>
        public void ClearData()
        {
            ClearHistoryData();
            // Besides the data, only TrainingMode is reset. PlanId, the start and stop times and
            // the Used* values keep their values.
            this.TrainingMode = (int)WinPadTrainingApp.CommonParameter.TrainingModeTpye.None;

        }

        /// <summary>
        /// 获取以时间或者以出具点为横坐标的数据
        /// </summary>
        /// <param name="type">全部出具点还是单独index的出具点数据</param>
        /// <param name="veType">选择单出功率 单出速度 单出力量</param>
        /// <param name="hoType">选择以时间为横坐标还是以动作行程为横坐标</param>
        /// <returns></returns>
        public List<ChartViewData> GetChartData(GetChartDataType type, ChartViewVeType veType, ChartViewHoType hoType, int dataIndex = -1)
        {
            // Sample position within the current phase; for the time axis it is multiplied by
            // perDataTime.
            int index = 0;
            // True until the first Ecc sample of the current repetition has been seen.
            bool isCon = true;

            int prev_co = 0;
            List<ChartViewData> charViewList = new List<ChartViewData>();
            // With no history at all the method returns null rather than an empty list, so callers
            // must check for null.
            if (RealTimeDatas.Count > 0)
            {
                // All uses the history list itself. Otherwise only samples whose Co equals
                // dataIndex are kept, or AlreadyIndex when dataIndex is negative. If none match,
                // the loop is skipped and the result is a list holding one empty ChartViewData.
                List<RealTimeData> values = type == GetChartDataType.All ? RealTimeDatas : RealTimeDatas.Where(o => o.Co == (dataIndex >= 0 ? dataIndex : this.AlreadyIndex)).ToList();
                ChartViewData chartData = new ChartViewData();
                // Starts at the first repetition shown, so no empty entry is added before it.
                prev_co = values.Select(o => o.Co).FirstOrDefault();

                foreach (var item in values)
                {
                    double xData = 0;
                    double yData = 0;
                    // The first Ecc sample of a repetition restarts the position count, so the
                    // eccentric curve also starts at x = 0.
                    if (item.TS == RealTimeDataType.Ecc && isCon)
                    {
                        isCon = false;
                        index = 0;
                    }

                    // A new repetition restarts the count before xData is computed, so its first
                    // sample lands at x = 0.
                    if (prev_co != item.Co)
                        index = 0;

                    // Any other veType leaves yData at 0.
                    switch (veType)
                    {
                        case ChartViewVeType.ChartPower:
                            yData = item.Po;
                            break;

                        case ChartViewVeType.ChartStrength:
                            yData = item.St;
                            break;

                        case ChartViewVeType.ChartSpeed:
                            yData = item.Sp;
                            break;
                    }

                    // Any other hoType leaves xData at 0.
                    switch (hoType)
                    {
                        case ChartViewHoType.ChartTime:
                            // Example: the 51st sample of a phase has index 50, giving x = 50 ×
                            // 0.02 = 1.0 s.
                            xData = index * perDataTime;
                            break;

                        case ChartViewHoType.ChartMovement:
                            xData = item.Pos;
                            break;
                    }
                    //相同出力点index不变
                    if (prev_co != item.Co)
                    {
                        // Closes the previous repetition's series; the current sample goes into
                        // the new one. isCon is reset so that the new repetition's first Ecc
                        // sample restarts the axis again.
                        charViewList.Add(chartData);
                        chartData = new ChartViewData();
                        isCon = true;
                        index = 0;
                    }

                    if (item.TS == RealTimeDataType.Con)
                    {
                        chartData.ConPoint.Add(new DataPoint(xData, yData));
                    }
                    else
                    {
                        chartData.EccPoint.Add(new DataPoint(xData, yData));
                    }

                    index++;
                    prev_co = item.Co;
                }
                // Adds the last repetition's series, which the loop never closes. Trace: Co 1 with
                // Con, Con, Ecc, Ecc and Co 2 with one Con gives two entries. Co 1 has ConPoint at
                // x 0 and 0.02 and EccPoint at x 0 and 0.02; Co 2 has one ConPoint at x 0.
                charViewList.Add(chartData);
            }
            else
            {
                return null;
            }

            return charViewList;
        }


    }

    /// <summary>
    /// 实时数据
    /// </summary>
    [Serializable]
    public class RealTimeData
    {
        /// <summary>
        /// 状态
        /// </summary>
        public RealTimeDataType TS { get; set; }
        /// <summary>
        /// 功率
        /// </summary>
        private float power;
        /// <summary>
        /// 力量
        /// </summary>
        private float strength;
        /// <summary>
        /// 位置
        /// </summary>
        private float pos;
        /// <summary>
        /// 速度
        /// </summary>
        private float speed;
        /// <summary>
        /// RFD
        /// </summary>
        private float rfd;
        /// <summary>
        /// 活动量
        /// </summary>
        private float energe;
        /// <summary>
        /// 出具计数
        /// </summary>
        private int count;
        /// <summary>
        /// 时间
        /// </summary>
        private float time;

        /// <summary>
        /// Short accessors over the private fields. GetChartData reads Po, St, Sp, Pos, TS and Co;
        /// BarChartData.AddData reads Po, Sp, RFD, En, TS and Co.
        /// </summary>
        public float Po { get => power; set => power = value; }
        public float St { get => strength; set => strength = value; }
        public float Pos { get => pos; set => pos = value; }
        public float Sp { get => speed; set => speed = value; }
        public float RFD { get => rfd; set => rfd = value; }
        public float En { get => energe; set => energe = value; }
        /// <summary>
        /// Groups samples into repetitions: it is the dictionary key in BarChartData and the split
        /// point in GetChartData.
        /// </summary>
        public int Co { get => count; set => count = value; }
        public float Ti { get => time; set => time = value; }

        /// <summary>
        /// One-line text of every field, with floats shown to two decimals.
        /// </summary>
        public override string ToString()
        {
            string _str = "Status:" + TS.ToString() + " power:" + power.ToString("F2") + " strength:" + strength.ToString("F2")
              + " pos:" + pos.ToString("F2") + " speed:" + speed.ToString("F2") + " rfd:" + rfd.ToString("F2") + " energe:" + energe.ToString("F2")
              + "  count:" + count.ToString()
              + "  time:" + time.ToString("F2")
              + "  ";

            return _str;
        }

    }

    /// <summary>
    /// 动作实时数据
    /// </summary>
    public class ChartViewData
    {
        /// <summary>
        /// 向心数据点
        /// </summary>
        private List<DataPoint> conPoint = new List<DataPoint>();
        /// <summary>
        /// 离心数据点
        /// </summary>
        private List<DataPoint> eccPoint = new List<DataPoint>();


        public List<DataPoint> ConPoint { get => conPoint; set => conPoint = value; }
        public List<DataPoint> EccPoint { get => eccPoint; set => eccPoint = value; }

        /// <summary>
        /// Empties both series in place; the list objects stay the same.
        /// </summary>
        public void ClearData()
        {
            ConPoint.Clear();
            EccPoint.Clear();
        }
    }

    /// <summary>
    /// 点数据对象
    /// </summary>
    public class DataPoint
    {
        private double _xData;
        private double _yData;

        public DataPoint(double xData, double yData)
        {
            _xData = xData;
            _yData = yData;
        }

        public double Xdata { get => _xData; set => _xData = value; }
        public double YData { get => _yData; set => _yData = value; }
    }

    /// <summary>
    /// 直方图数据
    /// </summary>
    public class BarChartData
    {
        /// <summary>
        /// 单次出具时间记录(timseEscaped)
        /// </summary>
        private Dictionary<int, double> _timeCount = new Dictionary<int, double>();
        /// <summary>
        /// 能量记录
        /// </summary>
        private Dictionary<int, double> _energeCount = new Dictionary<int, double>();
        /// <summary>
        /// Each of these dictionaries maps a repetition's Co to one value. Each gets one entry per
        /// AddData call that completes.
        /// </summary>
        private Dictionary<int, double> _MaxConPowerResult = new Dictionary<int, double>();
        private Dictionary<int, double> _MaxConSpeedResult = new Dictionary<int, double>();
        private Dictionary<int, double> _AvgConPowerResult = new Dictionary<int, double>();
        private Dictionary<int, double> _AvgConSpeedResult = new Dictionary<int, double>();
        private Dictionary<int, double> _MaxConRFDResult = new Dictionary<int, double>();

        private Dictionary<int, double> _MaxEccPowerResult = new Dictionary<int, double>();
        private Dictionary<int, double> _MaxEccSpeedResult = new Dictionary<int, double>();
        private Dictionary<int, double> _AvgEccPowerResult = new Dictionary<int, double>();
        private Dictionary<int, double> _AvgEccSpeedResult = new Dictionary<int, double>();
        private Dictionary<int, double> _MaxEccRFDResult = new Dictionary<int, double>();

        /// <summary>
        /// Counts completed AddData calls rather than reading any dictionary's size; ClearData sets
        /// it back to 0.
        /// </summary>
        private int dataCount;

        public int DataCount { get => dataCount; set => dataCount = value; }
        /// <summary>
        /// 时间数据(单出的时间积分化成 秒)
        /// </summary>
        public Dictionary<int, double> TimeCount { get => _timeCount; set => _timeCount = value; }
        public Dictionary<int, double> EnergeCount { get => _energeCount; set => _energeCount = value; }

        /// <summary>
        /// 向心最大功率(W)
        /// </summary>
        public Dictionary<int, double> MaxConPowerResult { get => _MaxConPowerResult; set => _MaxConPowerResult = value; }
        /// <summary>
        /// 向心最大速度(m/s)
        /// </summary>
        public Dictionary<int, double> MaxConSpeedResult { get => _MaxConSpeedResult; set => _MaxConSpeedResult = value; }
        /// <summary>
        /// 向心平均功率(W)
        /// </summary>
        public Dictionary<int, double> AvgConPowerResult { get => _AvgConPowerResult; set => _AvgConPowerResult = value; }
        /// <summary>
        /// 向心平均速度(m/s)
        /// </summary>
        public Dictionary<int, double> AvgConSpeedResult { get => _AvgConSpeedResult; set => _AvgConSpeedResult = value; }
        /// <summary>
        /// 向心最大RFD(N/s)
        /// </summary>
        public Dictionary<int, double> MaxConRFDResult { get => _MaxConRFDResult; set => _MaxConRFDResult = value; }

        /// <summary>
        /// 离心最大功率(W)
        /// </summary>
        public Dictionary<int, double> MaxEccPowerResult { get => _MaxEccPowerResult; set => _MaxEccPowerResult = value; }
        /// <summary>
        /// 离心最大速度(m/s)
        /// </summary>
        public Dictionary<int, double> MaxEccSpeedResult { get => _MaxEccSpeedResult; set => _MaxEccSpeedResult = value; }
        /// <summary>
        /// 离心平均功率(W)
        /// </summary>
        public Dictionary<int, double> AvgEccPowerResult { get => _AvgEccPowerResult; set => _AvgEccPowerResult = value; }
        /// <summary>
        /// 离心平均速度(m/s)
        /// </summary>
        public Dictionary<int, double> AvgEccSpeedResult { get => _AvgEccSpeedResult; set => _AvgEccSpeedResult = value; }
        /// <summary>
        /// 离心最大RFD(N/s)
        /// </summary>
        public Dictionary<int, double> MaxEccRFDResult { get => _MaxEccRFDResult; set => _MaxEccRFDResult = value; }

        /// <summary>
        /// 每次添加出具的数据
        /// </summary>
        /// <param name="OnceDatas"></param>
        public void AddData(List<RealTimeData> OnceDatas)
        {
            // Any exception is caught and its message logged. That includes Dictionary.Add
            // throwing for a Co that was already added. Dictionaries filled before the throw keep
            // their new entries, and dataCount is not incremented.
            try
            {
                if (OnceDatas.Count > 0)
                {
                    // The first sample's Co keys every result from this batch.
                    int index = OnceDatas[0].Co;
                    var resultCon = OnceDatas.Where<RealTimeData>(d => d.TS == RealTimeDataType.Con);
                    List<RealTimeData> conValues = resultCon.ToList<RealTimeData>();
                    var resultEcc = OnceDatas.Where<RealTimeData>(d => d.TS == RealTimeDataType.Ecc);
                    List<RealTimeData> eccValues = resultEcc.ToList<RealTimeData>();
                    // Power and speed are taken as absolute values, so a negative sign does not
                    // lower a maximum or average. RFD is used with its sign.
                    if (conValues.Count > 0)
                    {
                        MaxConPowerResult.Add(index, conValues.Max(o => Math.Abs(o.Po)));
                        MaxConSpeedResult.Add(index, conValues.Max(o => Math.Abs(o.Sp)));
                        AvgConPowerResult.Add(index, conValues.Average(o => Math.Abs(o.Po)));
                        AvgConSpeedResult.Add(index, conValues.Average(o => Math.Abs(o.Sp)));

                        MaxConRFDResult.Add(index, conValues.Max(o => o.RFD));

                    }
                    else
                    {
                        // A phase with no samples still gets zero entries, so all dictionaries
                        // gain the same key.
                        MaxConPowerResult.Add(index, 0);
                        MaxConSpeedResult.Add(index, 0);
                        AvgConPowerResult.Add(index, 0);
                        AvgConSpeedResult.Add(index, 0);

                        MaxConRFDResult.Add(index, 0);
                    }

                    if (eccValues.Count > 0)
                    {
                        MaxEccPowerResult.Add(index, eccValues.Max(o => Math.Abs(o.Po)));
                        MaxEccSpeedResult.Add(index, eccValues.Max(o => Math.Abs(o.Sp)));
                        AvgEccPowerResult.Add(index, eccValues.Average(o => Math.Abs(o.Po)));
                        AvgEccSpeedResult.Add(index, eccValues.Average(o => Math.Abs(o.Sp)));

                        MaxEccRFDResult.Add(index, eccValues.Max(o => o.RFD));
                    }
                    else
                    {
                        // Same zero entries for a batch with no eccentric samples.
                        MaxEccPowerResult.Add(index, 0);
                        MaxEccSpeedResult.Add(index, 0);
                        AvgEccPowerResult.Add(index, 0);
                        AvgEccSpeedResult.Add(index, 0);

                        MaxEccRFDResult.Add(index, 0);
                    }

                    // Duration from the sample count at the fixed 20 ms rate, counting both
                    // phases: 75 samples give 75 × 0.02 = 1.5 s.
                    TimeCount.Add(index, OnceDatas.Count * 0.02);
                    // Energy is the sum of absolute En values over both phases.
                    EnergeCount.Add(index, OnceDatas.Sum(o => Math.Abs(o.En)));
                    dataCount++;
                }
            }
            catch (Exception e)
            {
                WinPadTrainingApp.Uti.ToolClass.printErrorMessage(e.Message);
            }

        }

        /// <summary>
        /// 临时绘图数据
        /// </summary>
        public void ClearData()
        {
            // Empties all twelve dictionaries and zeroes dataCount, so AlreadyIndex drops to -1.
            TimeCount.Clear();
            EnergeCount.Clear();
            MaxConPowerResult.Clear();
            MaxEccPowerResult.Clear();
            MaxConSpeedResult.Clear();
            MaxEccSpeedResult.Clear();
            AvgConPowerResult.Clear();
            AvgEccPowerResult.Clear();
            AvgConSpeedResult.Clear();
            AvgEccSpeedResult.Clear();
            MaxConRFDResult.Clear();
            MaxEccRFDResult.Clear();
            dataCount = 0;
        }
    }
}
