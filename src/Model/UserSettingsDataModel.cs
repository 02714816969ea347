/*
 * A single shared model holds the training settings and live data for the app's four corner
 * controls, and raises property-change notifications and Messenger messages when they change. A
 * numeric training value such as powerIn is written through its setter, which first checks that
 * the matching Used flag is on. The setter then clamps the value to that corner's Min/Max range,
 * passes the name to CheckRelate so linked values are corrected by reflection, and writes the
 * formatted result into the corner's display string. Unit changes arrive as a bool message and are
 * handled by PowerUnitChange, which converts the bounds before the values. Settings are loaded
 * from a JSON file on first access to Instance.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using WinPadTrainingApp.Model.httpDataModel;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// 以观察者-被观察者模式管理和记录用户设置等信息
    /// </summary>
    public class UserSettingsDataModel : ObservableObject
    {
        // Use singleton design pattern
        private static UserSettingsDataModel instance = null;
        /// <summary>
        /// Lock object for the double-checked creation in Instance; it is only used there.
        /// </summary>
        private static readonly object obj = new object();
        private SetStartInOutStatus _setStartInOutStatus;
        private DeviceStatus _deviceStatus;
        private EnterOrExit enterOrExit;
        /// <summary>
        /// Maps a training mode name, taken from currMode.ToString(), to the relation lists used by
        /// CheckRelate. The constructor leaves it empty, so it must be filled before any used value
        /// setter runs, or the indexer lookup in those setters throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Relation> _relations;
        private AlarmModel alarmInfo = new AlarmModel();
        private TrainingMode currMode;

        bool deviceOnLine;//设备是否在线
        UserTrainingResultModel trainingResult;
        /// <summary>
        /// Latest real-time readings keyed by name. Only the RtDatas setter publishes them.
        /// </summary>
        Dictionary<string, double> rtDatas = new Dictionary<string, double>();
        RealTimeData chartRtData;//图表的实时数据
        /// <summary>
        /// Setting this stores the given reference and sends the result of ToolClass.Clone(value)
        /// on the "Messenge_ChartRealTimeData" token. Unlike most properties here, it raises no
        /// PropertyChanged.
        /// </summary>
        public RealTimeData ChartRtData
        {
            get => chartRtData;
            set
            {
                chartRtData = value;
                RealTimeData newRtData = ToolClass.Clone(value);
                Messenger.Default.Send(newRtData, "Messenge_ChartRealTimeData");
            }
        }
        /// <summary>
        /// 训练进入退出力量值时是否关闭联动检验
        /// </summary>
        public bool PowerInCloseRelationCheck { get => powerInCloseRelationCheck; set => powerInCloseRelationCheck = value; }
        /// <summary>
        /// When true, setting powerOut skips CheckRelate. PowerUnitChange turns this on around its
        /// own write so the unit conversion does not trigger relation corrections.
        /// </summary>
        public bool PowerOutCloseRelationCheck { get => powerOutCloseRelationCheck; set => powerOutCloseRelationCheck = value; }

        #region private fields
        #region 力量单位更换
        /// <summary>
        /// Both flags default to false, so relation checks run unless a caller switches them on.
        /// Each one is read only by its own setter (powerIn or powerOut).
        /// </summary>
        bool powerInCloseRelationCheck = false;
        bool powerOutCloseRelationCheck = false;
        #endregion 力量单位更换
        /// <summary>
        /// These training values are public fields, so writing them directly skips the clamping,
        /// relation checks and display update done by the lower-case properties. Only the
        /// properties reach CheckRelate through reflection.
        /// </summary>
        public double _powerIn;//训练
        bool _powerInUsed;//左上位置
        public double _speedIn;//训练
        bool _speedInUsed;//左下位置
        public double _powerOut;//训练
        bool _powerOutUsed;//右上位置
        public double _speedOut;//训练
        bool _speedOutUsed;//右下位置
        public double _elasticRatio;//训练
        bool elasticUsed;//预留
        public double _resistanceRatio;//训练
        bool resistanceUsed;//预留

        /// <summary>
        /// Each corner has an enable flag, unit/value button flags, a Min/Max clamp range, a
        /// display string and a parameter name. Min/Max are read by the value setters to clamp, and
        /// PowerUnitChange rescales the top-left and top-right pairs.
        /// </summary>
        bool topLeftEnable;          //左上按钮是否可用
        bool topLeftUnitButtonEnable;//左上按钮是否可用
        bool topLeftValueButtonEnable;//左上按钮是否可用
        double topLeftMinValue;      //左上按钮最小值
        double topLeftMaxValue;      //左上按钮最大值
        string topLeftValue;         //左上按钮显示数值
        bool topLeftUnit100g;        //左上按钮是否用100g作为单位
        string topLeftParamName;     //左上按钮参数名称

        bool topRightEnable;          //右上按钮是否可用
        bool topRightUnitButtonEnable;//右上按钮是否可用
        bool topRightValueButtonEnable;//右上按钮是否可用
        string topRightValue;         //右上按钮显示数值
        bool topRightUnit100g;        //右上按钮是否用100g作为单位
        double topRightMinValue;      //右上按钮最小值
        double topRightMaxValue;      //右上按钮最大值
        string topRightParamName;     //右上按钮参数名称

        bool bottomLeftEnable;          //左下按钮是否可用
        bool bottomLeftUnitButtonEnable;//左下按钮是否可用
        bool bottomLeftValueButtonEnable;//左下按钮是否可用
        string bottomLeftValue;         //左下按钮显示数值
        bool bottomLeftUnit100g;        //左下按钮是否用100g作为单位
        double bottomLeftMinValue;      //左下按钮最小值
        double bottomLeftMaxValue;      //左下按钮最大值

        bool bottomRightEnable;          //右下按钮是否可用
        bool bottomRightUnitButtonEnable;//右下按钮是否可用
        bool bottomRightValueButtonEnable;//右下按钮是否可用
        string bottomRightValue;         //右下按钮显示数值
        bool bottomRightUnit100g;        //右下按钮是否用100g作为单位
        double bottomRightMinValue;      //右下按钮最小值
        double bottomRightMaxValue;      //右下按钮最大值

        #endregion

        #region constructor和更单位
        /// <summary>
        /// Private, so the only instance comes from Instance. It sets the starting statuses,
        /// creates an empty relation map and loads settings, falling back to a default
        /// SystemSettingsModel when the file is absent.
        /// </summary>
        private UserSettingsDataModel()
        {
            // Every bool sent on "Messenge_PowerUnitChange" reaches PowerUnitChange with
            // InitParams false. A conversion therefore happens only when the new unit differs from
            // Settings.PowerUnit.
            Messenger.Default.Register<bool>(
                this,
                "Messenge_PowerUnitChange",
                DoPowerUninChange
                );
            target = TrainingTargetModel.Instance;
            _setStartInOutStatus = SetStartInOutStatus.NotStartOrFinished;
            _deviceStatus = DeviceStatus.StandBy;
            _relations = new Dictionary<string, Relation>();
            // The defaults are assigned first, so _settings is never left unset when the file does
            // not exist.
            SystemSettingsModel settings = new SystemSettingsModel();

            _settings = settings;


            // The configured setting is appended to the working directory by plain string
            // concatenation, so the setting must carry its own leading path separator.
            string settingspath = Environment.CurrentDirectory + Properties.Settings.Default.SystemSettings;
            if (File.Exists(settingspath))
            {
                string readin = ToolClass.ReadStringFromFile(settingspath);
                // If the file exists, its JSON replaces the defaults completely. Any field missing
                // from the JSON keeps whatever default SystemSettingsModel gives it.
                settings = JsonConvert.DeserializeObject<SystemSettingsModel>(readin);
                _settings = settings;
            }
            deviceInfo = new DeviceInfoMode();
            trainingResult = UserTrainingResultModel.Instance;
        }


        /// <summary>
        /// Converts the top-left (powerIn) and top-right (powerOut) values and their bounds between
        /// kilograms and pounds. False runs KgToLb and true runs LbToKg, and each result is rounded
        /// to one decimal. A corner whose Used flag is off is left unconverted. The method itself
        /// never writes Settings.PowerUnit.
        /// </summary>
        public void PowerUnitChange(bool b, bool InitParams = false)
        {
            // The method goes on only when (b differs from Settings.PowerUnit or InitParams) and
            // not (b and InitParams). With InitParams false, it converts only on a real unit
            // change. With InitParams true, it converts only when b is false, whatever the stored
            // unit is. So PowerUnitChange(false, true) always applies KgToLb.
            if (!(b != Settings.PowerUnit || InitParams) || (b && InitParams))
            {
                return;
            }

            if (!b)
            {
                if (PowerInUsed)
                {
                    // The bounds are converted before powerIn is written. The powerIn setter
                    // clamps against TopLeftMin/MaxValue, so the old-unit bounds would otherwise
                    // clip the new-unit value. For example, with a max of 50 kg, a converted value
                    // of about 110 would be clamped back down to 50.
                    topLeftMaxValue = Math.Round(ToolClass.KgToLb(topLeftMaxValue), 1);
                    topLeftMinValue = Math.Round(ToolClass.KgToLb(topLeftMinValue), 1);
                    // This suppresses CheckRelate during the conversion write, so linked values
                    // are not corrected against a partner that may not be converted yet. The flag
                    // is turned off right after the write.
                    powerInCloseRelationCheck = true;
                    // Writing goes through the setter, so the value is clamped to the new bounds
                    // and TopLeftValue is updated to the one-decimal string. A converted 22.046 is
                    // stored as 22.0.
                    powerIn = Math.Round(ToolClass.KgToLb(_powerIn), 1);
                    powerInCloseRelationCheck = false;
                }
                if (PowerOutUsed)
                {
                    topRightMaxValue = Math.Round(ToolClass.KgToLb(topRightMaxValue), 1);
                    topRightMinValue = Math.Round(ToolClass.KgToLb(topRightMinValue), 1);
                    powerOutCloseRelationCheck = true;
                    powerOut = Math.Round(ToolClass.KgToLb(_powerOut), 1);
                    powerOutCloseRelationCheck = false;
                }
            }
            else
            {
                // This is the mirror of the branch above, with LbToKg and the same order: bounds
                // first, then the value with relation checking switched off.
                if (PowerInUsed)
                {
                    topLeftMaxValue = Math.Round(ToolClass.LbToKg(topLeftMaxValue), 1);
                    topLeftMinValue = Math.Round(ToolClass.LbToKg(topLeftMinValue), 1);
                    powerInCloseRelationCheck = true;
                    powerIn = Math.Round(ToolClass.LbToKg(_powerIn), 1);
                    powerInCloseRelationCheck = false;
                }
                if (PowerOutUsed)
                {
                    topRightMaxValue = Math.Round(ToolClass.LbToKg(topRightMaxValue), 1);
                    topRightMinValue = Math.Round(ToolClass.LbToKg(topRightMinValue), 1);
                    powerOutCloseRelationCheck = true;
                    powerOut = Math.Round(ToolClass.LbToKg(_powerOut), 1);
                    powerOutCloseRelationCheck = false;
                }
            }

        }
        /// <summary>
        /// Messenger callback registered in the constructor. It always passes InitParams as false.
        /// </summary>
        void DoPowerUninChange(bool newUnit)
        {
            PowerUnitChange(newUnit);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Notifying property. The constructor starts it at NotStartOrFinished.
        /// </summary>
        public SetStartInOutStatus SetStartInOutStatus
        {
            get => _setStartInOutStatus;
            set
            {
                _setStartInOutStatus = value;
                RaisePropertyChanged(() => SetStartInOutStatus);
            }
        }
        public DeviceStatus DeviceStatus
        {
            get => _deviceStatus;
            set
            {
                _deviceStatus = value;
                RaisePropertyChanged(() => DeviceStatus);
            }
        }
        /// <summary>
        /// Unlike most properties here, this one raises no change notification, so bound views do
        /// not refresh when it is set.
        /// </summary>
        public EnterOrExit EnterOrExit
        {
            get { return enterOrExit; }
            set { enterOrExit = value; }
        }
        /// <summary>
        /// Replacing the map here takes effect at the next value setter, which looks up the entry
        /// for the current mode each time.
        /// </summary>
        public Dictionary<string, Relation> Relationships
        {
            get => _relations; set
            {
                _relations = value;
            }
        }
        /// <summary>
        /// Plain holder with no notification. The field starts with a new AlarmModel, so it is
        /// non-null until a caller assigns null.
        /// </summary>
        public AlarmModel AlarmInfo
        {
            get { return alarmInfo; }
            set { alarmInfo = value; }
        }

        /// <summary>
        /// The attribute only annotates the property; the field starts at the enum's zero value
        /// until it is assigned. Its ToString() is the key into Relationships, so TrainingMode.M100
        /// looks up "M100".
        /// </summary>
        [DefaultValue(TrainingMode.M100)]
        public TrainingMode CurrMode
        {
            get => currMode;
            set
            {
                currMode = value;
                RaisePropertyChanged(() => CurrMode);
            }
        }

        /// <summary>
        /// 训练过程中设备是否连上
        /// </summary>
        public bool DeviceOnLine
        {
            // Notifies on every set, even when the value is unchanged.
            get => deviceOnLine;
            set
            {
                deviceOnLine = value;
                RaisePropertyChanged(() => DeviceOnLine);
            }
        }
        /// <summary>
        /// 这次训练设置 不保存|供sportview显示
        /// </summary>
        public Dictionary<string, double> RtDatas
        {
            get
            {
                return rtDatas;
            }
            // The new dictionary is always stored, even when it is null. Only a non-null value is
            // published, as ToolClass.Clone(value) on "Messenge_RealTimeData", and no
            // PropertyChanged is raised.
            set
            {
                rtDatas = value;
                if (value != null)
                {
                    Dictionary<string, double> rtd = ToolClass.Clone(value);
                    Messenger.Default.Send(rtd, ("Messenge_RealTimeData"));

                }

            }
        }

        /// <summary>
        /// Store for certain day and show in history page
        /// </summary>
        public UserTrainingResultModel TrainingResult
        {
            // Plain holder initialised from UserTrainingResultModel.Instance in the constructor.
            // Assigning it does not notify.
            get { return trainingResult; }
            set { trainingResult = value; }
        }

        /// <summary>
        /// Given the name a of the property just set, this walks the eq, lt and gt lists of the
        /// mode's relation. Each item is a pair of property names, and only pairs containing a are
        /// used. Both names must be double properties on this class, because values are read with a
        /// (double) cast and written back by reflection, which runs the target's setter. A null
        /// relation or a null list is skipped.
        /// </summary>
        public void CheckRelate(string a, Relation relation)
        {
            if (relation != null)
            {
                if (relation.eq != null)
                {
                    // eq pairs: the partner of a is rewritten. When a is first, the second value
                    // is corrected with eq1. When a is second, the first value is corrected with
                    // eq2.
                    foreach (var item in relation.eq)
                    {
                        if (item.Contains(a))
                        {
                            if (item[0] == a)
                            {
                                if (PropertyFunc.ContainProperty(this, item[1]) && PropertyFunc.ContainProperty(this, item[0]))
                                {
                                    // Names are matched exactly and are case-sensitive, so a
                                    // relation must name "powerIn", not "PowerIn" or
                                    // "PowerInUsed".
                                    double aa = (double)this.GetType().GetProperty(item[0]).GetValue(this, null);
                                    double bb = (double)this.GetType().GetProperty(item[1]).GetValue(this, null);
                                    double cc = RelateCalc.RelateCorrector(aa, bb, RelateCalc.eq1);
                                    // The write happens only when the corrected value differs from
                                    // the current one at one decimal. The reflected SetValue
                                    // re-enters a setter that calls CheckRelate again, and this
                                    // test is what keeps that nested call from writing again once
                                    // the values agree.
                                    if (!EqualTwoDouble(cc, bb))
                                        this.GetType().GetProperty(item[1]).SetValue(this, cc);
                                }
                            }
                            else if (item[1] == a)
                            {
                                if (PropertyFunc.ContainProperty(this, item[1]) && PropertyFunc.ContainProperty(this, item[0]))
                                {
                                    double aa = (double)this.GetType().GetProperty(item[0]).GetValue(this, null);
                                    double bb = (double)this.GetType().GetProperty(item[1]).GetValue(this, null);
                                    double cc = RelateCalc.RelateCorrector(aa, bb, RelateCalc.eq2);
                                    if (!EqualTwoDouble(cc, aa))
                                        this.GetType().GetProperty(item[0]).SetValue(this, cc);
                                }
                            }
                        }
                    }
                }//eq
                // lt pairs: unlike eq, the property a itself is corrected rather than its partner.
                // lt1 is used when a is first and lt2 when a is second, so the value the user just
                // set gets adjusted to fit.
                if (relation.lt != null)
                {
                    foreach (var item in relation.lt)
                    {
                        if (item.Contains(a))
                        {
                            if (item[0] == a)
                            {
                                if (PropertyFunc.ContainProperty(this, item[1]) && PropertyFunc.ContainProperty(this, item[0]))
                                {
                                    double aa = (double)this.GetType().GetProperty(item[0]).GetValue(this, null);
                                    double bb = (double)this.GetType().GetProperty(item[1]).GetValue(this, null);
                                    // cc replaces item[0], which is a here. The reflected write
                                    // re-runs a's own setter, so a is clamped again, CheckRelate
                                    // runs again and the display string is updated again.
                                    double cc = RelateCalc.RelateCorrector(aa, bb, RelateCalc.lt1);
                                    if (!EqualTwoDouble(cc, aa))
                                        this.GetType().GetProperty(item[0]).SetValue(this, cc);
                                }
                            }
                            else if (item[1] == a)
                            {
                                if (PropertyFunc.ContainProperty(this, item[1]) && PropertyFunc.ContainProperty(this, item[0]))
                                {
                                    double aa = (double)this.GetType().GetProperty(item[0]).GetValue(this, null);
                                    double bb = (double)this.GetType().GetProperty(item[1]).GetValue(this, null);
                                    double cc = RelateCalc.RelateCorrector(aa, bb, RelateCalc.lt2);
                                    if (!EqualTwoDouble(cc, bb))
                                        this.GetType().GetProperty(item[1]).SetValue(this, cc);
                                }
                            }
                        }
                    }
                }//lt
                // gt pairs follow the same pattern as lt: a is corrected in place, with gt1 when
                // it is first in the pair and gt2 when it is second.
                if (relation.gt != null)
                {
                    foreach (var item in relation.gt)
                    {
                        if (item.Contains(a))
                        {
                            if (item[0] == a)
                            {
                                if (PropertyFunc.ContainProperty(this, item[1]) && PropertyFunc.ContainProperty(this, item[0]))
                                {
                                    double aa = (double)this.GetType().GetProperty(item[0]).GetValue(this, null);
                                    double bb = (double)this.GetType().GetProperty(item[1]).GetValue(this, null);
                                    double cc = RelateCalc.RelateCorrector(aa, bb, RelateCalc.gt1);
                                    if (!EqualTwoDouble(cc, aa))
                                        this.GetType().GetProperty(item[0]).SetValue(this, cc);
                                }
                            }
                            else if (item[1] == a)
                            {
                                if (PropertyFunc.ContainProperty(this, item[1]) && PropertyFunc.ContainProperty(this, item[0]))
                                {
                                    double aa = (double)this.GetType().GetProperty(item[0]).GetValue(this, null);
                                    double bb = (double)this.GetType().GetProperty(item[1]).GetValue(this, null);
                                    double cc = RelateCalc.RelateCorrector(aa, bb, RelateCalc.gt2);
                                    if (!EqualTwoDouble(cc, bb))
                                        this.GetType().GetProperty(item[1]).SetValue(this, cc);
                                }
                            }
                        }
                    }
                }//gt

            }
        }
        /// <summary>
        /// Rounds both numbers to one decimal before comparing. 12.34 and 12.26 both round to 12.3
        /// and count as equal, while 12.34 and 12.36 round to 12.3 and 12.4 and count as different,
        /// even though they are closer together.
        /// </summary>
        bool EqualTwoDouble(double a, double b)
        {
            return Math.Abs((Math.Round(a, 1) - Math.Round(b, 1))) < 0.01;
        }
        /// <summary>
        /// Writes a value by property name through reflection, so the usual setter rules apply: the
        /// Used check, the clamp, the relation check and the display update. An unknown name is
        /// ignored. The named property must be of type double, or SetValue rejects the boxed value.
        /// </summary>
        public void FirstTimeSetDefault(string paramName, double data)
        {
            if (PropertyFunc.ContainProperty(this, paramName))
            {
                this.GetType().GetProperty(paramName).SetValue(this, data);
            }
        }

        #region 4个角落
        /// <summary>
        /// 左上角
        /// </summary>
        public bool TopLeftEnable
        {
            // The enable flags and display strings of all four corners notify on every set and do
            // no validation.
            get
            {
                return topLeftEnable;
            }
            set
            {
                topLeftEnable = value;
                RaisePropertyChanged(() => TopLeftEnable);
            }
        }
        /// <summary>
        /// 左上角
        /// </summary>
        public bool TopLeftUnitButtonEnable
        {
            get
            {
                return topLeftUnitButtonEnable;
            }
            set
            {
                topLeftUnitButtonEnable = value;
                RaisePropertyChanged(() => TopLeftUnitButtonEnable);
            }
        }
        /// <summary>
        /// 左上角
        /// </summary>
        public bool TopLeftValueButtonEnable
        {
            get
            {
                return topLeftValueButtonEnable;
            }
            set
            {
                topLeftValueButtonEnable = value;
                RaisePropertyChanged(() => TopLeftValueButtonEnable);
            }
        }
        /// <summary>
        /// 左上角
        /// </summary>
        public double TopLeftMinValue
        {
            get
            {
                return topLeftMinValue;
            }
            // The Min/Max setters do not notify and do not re-clamp the current value. A narrowed
            // range only takes effect the next time the value is written.
            set
            {
                topLeftMinValue = value;
            }
        }
        /// <summary>
        /// 左上角
        /// </summary>
        public double TopLeftMaxValue
        {
            get
            {
                return topLeftMaxValue;
            }
            set
            {
                topLeftMaxValue = value;
            }
        }
        /// <summary>
        /// 左上角
        /// </summary>
        public string TopLeftValue
        {
            get
            {
                return topLeftValue;
            }
            set
            {
                topLeftValue = value;
                RaisePropertyChanged(() => TopLeftValue);
            }
        }
        /// <summary>
        /// 左上角
        /// </summary>
        public bool TopLeftUnit100g
        {
            get
            {
                return topLeftUnit100g;
            }
            set
            {
                topLeftUnit100g = value;
                RaisePropertyChanged(() => TopLeftUnit100g);
            }
        }
        /// <summary>
        /// Stores the corner's parameter name and notifies. Nothing in this class reads it back.
        /// </summary>
        public string TopLeftParamName
        {
            get => topLeftParamName;
            set
            {
                topLeftParamName = value;
                RaisePropertyChanged(() => TopLeftParamName);
            }
        }

        /// <summary>
        /// 右上角
        /// </summary>
        public bool TopRightEnable
        {
            get
            {
                return topRightEnable;
            }
            set
            {
                topRightEnable = value;
                RaisePropertyChanged(() => TopRightEnable);
            }
        }
        /// <summary>
        /// 右上角
        /// </summary>
        public bool TopRightUnitButtonEnable
        {
            get
            {
                return topRightUnitButtonEnable;
            }
            set
            {
                topRightUnitButtonEnable = value;
                RaisePropertyChanged(() => TopRightUnitButtonEnable);
            }
        }
        /// <summary>
        /// 右上角
        /// </summary>
        public bool TopRightValueButtonEnable
        {
            get
            {
                return topRightValueButtonEnable;
            }
            set
            {
                topRightValueButtonEnable = value;
                RaisePropertyChanged(() => TopRightValueButtonEnable);
            }
        }
        /// <summary>
        /// 右上角
        /// </summary>
        public string TopRightValue
        {
            get
            {
                return topRightValue;
            }
            set
            {
                topRightValue = value;
                RaisePropertyChanged(() => TopRightValue);
            }
        }
        /// <summary>
        /// 右上角
        /// </summary>
        public bool TopRightUnit100g
        {
            get
            {
                return topRightUnit100g;
            }
            set
            {
                topRightUnit100g = value;
                RaisePropertyChanged(() => TopRightUnit100g);
            }
        }
        /// <summary>
        /// The top-right bounds are shared by powerOut, elasticRatio and resistanceRatio, and each
        /// of them clamps against this range.
        /// </summary>
        public double TopRightMinValue
        {
            get
            {
                return topRightMinValue;
            }
            set
            {
                topRightMinValue = value;
            }
        }
        public double TopRightMaxValue
        {
            get
            {
                return topRightMaxValue;
            }
            set
            {
                topRightMaxValue = value;
            }
        }
        public string TopRightParamName
        {
            get => topRightParamName;
            set
            {
                topRightParamName = value;
                RaisePropertyChanged(() => TopRightParamName);
            }
        }



        /// <summary>
        /// 左下角
        /// </summary>
        public bool BottomLeftEnable
        {
            get
            {
                return bottomLeftEnable;
            }
            set
            {
                bottomLeftEnable = value;
                RaisePropertyChanged(() => BottomLeftEnable);
            }
        }
        /// <summary>
        /// 左下角
        /// </summary>
        public bool BottomLeftUnitButtonEnable
        {
            get
            {
                return bottomLeftUnitButtonEnable;
            }
            set
            {
                bottomLeftUnitButtonEnable = value;
                RaisePropertyChanged(() => BottomLeftUnitButtonEnable);
            }
        }
        /// <summary>
        /// 左下角
        /// </summary>
        public bool BottomLeftValueButtonEnable
        {
            get
            {
                return bottomLeftValueButtonEnable;
            }
            set
            {
                bottomLeftValueButtonEnable = value;
                RaisePropertyChanged(() => BottomLeftValueButtonEnable);
            }
        }
        /// <summary>
        /// 左下角
        /// </summary>
        public string BottomLeftValue
        {
            get
            {
                return bottomLeftValue;
            }
            set
            {
                bottomLeftValue = value;
                RaisePropertyChanged(() => BottomLeftValue);
            }
        }
        /// <summary>
        /// 左下角
        /// </summary>
        public bool BottomLeftUnit100g
        {
            get
            {
                return bottomLeftUnit100g;
            }
            set
            {
                bottomLeftUnit100g = value;
                RaisePropertyChanged(() => BottomLeftUnit100g);
            }
        }
        /// <summary>
        /// Used to clamp speedIn. Unlike the top corners, these bounds are not rescaled by
        /// PowerUnitChange.
        /// </summary>
        public double BottomLeftMinValue
        {
            get
            {
                return bottomLeftMinValue;
            }
            set
            {
                bottomLeftMinValue = value;
            }
        }
        public double BottomLeftMaxValue
        {
            get
            {
                return bottomLeftMaxValue;
            }
            set
            {
                bottomLeftMaxValue = value;
            }
        }
        /// <summary>
        /// This public auto-property is the storage behind BottomLeftParamName. Setting it directly
        /// changes the value without raising a change notification.
        /// </summary>
        public string bottomLeftParamName { get; set; }     //左下按钮参数名称
        /// <summary>
        /// Reads and writes the auto-property above and adds the notification.
        /// </summary>
        public string BottomLeftParamName
        {
            get => bottomLeftParamName;
            set
            {
                bottomLeftParamName = value;
                RaisePropertyChanged(() => BottomLeftParamName);
            }
        }

        /// <summary>
        /// 右下角
        /// </summary>
        public bool BottomRightEnable
        {
            get
            {
                return bottomRightEnable;
            }
            set
            {
                bottomRightEnable = value;
                RaisePropertyChanged(() => BottomRightEnable);
            }
        }
        /// <summary>
        /// 右下角
        /// </summary>
        public bool BottomRightUnitButtonEnable
        {
            get
            {
                return bottomRightUnitButtonEnable;
            }
            set
            {
                bottomRightUnitButtonEnable = value;
                RaisePropertyChanged(() => BottomRightUnitButtonEnable);
            }
        }
        /// <summary>
        /// 右下角
        /// </summary>
        public bool BottomRightValueButtonEnable
        {
            get
            {
                return bottomRightValueButtonEnable;
            }
            set
            {
                bottomRightValueButtonEnable = value;
                RaisePropertyChanged(() => BottomRightValueButtonEnable);
            }
        }
        /// <summary>
        /// 右下角
        /// </summary>
        public string BottomRightValue
        {
            get
            {
                return bottomRightValue;
            }
            set
            {
                bottomRightValue = value;
                RaisePropertyChanged(() => BottomRightValue);
            }
        }
        /// <summary>
        /// 右下角
        /// </summary>
        public bool BottomRightUnit100g
        {
            get
            {
                return bottomRightUnit100g;
            }
            set
            {
                bottomRightUnit100g = value;
                RaisePropertyChanged(() => BottomRightUnit100g);
            }
        }
        /// <summary>
        /// Used to clamp speedOut. As with the bottom-left bounds, nothing in this class converts
        /// them.
        /// </summary>
        public double BottomRightMinValue
        {
            get
            {
                return bottomRightMinValue;
            }
            set
            {
                bottomRightMinValue = value;
            }
        }
        public double BottomRightMaxValue
        {
            get
            {
                return bottomRightMaxValue;
            }
            set
            {
                bottomRightMaxValue = value;
            }
        }
        /// <summary>
        /// Storage for BottomRightParamName, in the same pattern as bottomLeftParamName. A direct
        /// write skips the notification.
        /// </summary>
        public string bottomRightParamName { get; set; }     //右下按钮参数名称
        public string BottomRightParamName
        {
            get => bottomRightParamName;
            set
            {
                bottomRightParamName = value;
                RaisePropertyChanged(() => BottomRightParamName);
            }
        }

        #endregion

        #region 引出与校验
        /// <summary>
        /// 训练
        /// </summary>
        public double powerIn
        {
            // Getter returns the stored field. The setter does nothing at all while PowerInUsed is
            // false, so both the old value and the TopLeftValue text stay as they were.
            get => _powerIn; set
            {
                if (PowerInUsed)
                {
                    _powerIn = value;
                    // Clamping comes before the relation check, so any relation correction starts
                    // from a value already inside TopLeftMin/MaxValue.
                    _powerIn = RelateCalc.inRange(TopLeftMinValue, TopLeftMaxValue, _powerIn, RelateCalc.inRangeFunc);
                    // The lookup runs even when the relation check is switched off, so the current
                    // mode must still have an entry in Relationships during a unit conversion.
                    Relation relation = Relationships[currMode.ToString()];
                    if (!powerInCloseRelationCheck)
                        CheckRelate("powerIn", relation);
                    // The display text uses one decimal, so 7.25 is shown as "7.3" or "7.2"
                    // depending on rounding, while the stored field keeps the full value.
                    TopLeftValue = _powerIn.ToString("F1");
                }
            }
        }
        /// <summary>
        /// 左上
        /// </summary>
        public bool PowerInUsed { get => _powerInUsed; set => _powerInUsed = value; }
        //--
        /// <summary>
        /// 训练
        /// </summary>
        public double speedIn
        {
            // Works like powerIn, with the bottom-left bounds and display. It has no switch, so
            // CheckRelate always runs when SpeedInUsed is true.
            get => _speedIn; set
            {
                if (SpeedInUsed)
                {
                    _speedIn = value;
                    _speedIn = RelateCalc.inRange(BottomLeftMinValue, BottomLeftMaxValue, _speedIn, RelateCalc.inRangeFunc);
                    Relation relation = Relationships[currMode.ToString()];
                    CheckRelate("speedIn", relation);
                    BottomLeftValue = _speedIn.ToString("F1");
                }
            }
        }
        /// <summary>
        /// 左下
        /// </summary>
        public bool SpeedInUsed { get => _speedInUsed; set => _speedInUsed = value; }
        //--
        /// <summary>
        /// 训练
        /// </summary>
        public double powerOut
        {
            // Works like powerIn for the top-right corner. Its relation check can be switched off
            // through powerOutCloseRelationCheck.
            get => _powerOut; set
            {
                if (PowerOutUsed)
                {
                    _powerOut = value;
                    _powerOut = RelateCalc.inRange(TopRightMinValue, TopRightMaxValue, _powerOut, RelateCalc.inRangeFunc);
                    Relation relation = Relationships[currMode.ToString()];
                    if (!powerOutCloseRelationCheck)
                        CheckRelate("powerOut", relation);
                    TopRightValue = _powerOut.ToString("F1");
                }
            }
        }
        /// <summary>
        /// 右上
        /// </summary>
        public bool PowerOutUsed { get => _powerOutUsed; set => _powerOutUsed = value; }
        //--
        /// <summary>
        /// 训练
        /// </summary>
        public double speedOut
        {
            // Works like speedIn for the bottom-right corner. The relation check always runs while
            // SpeedOutUsed is true.
            get => _speedOut; set
            {
                if (SpeedOutUsed)
                {
                    _speedOut = value;
                    _speedOut = RelateCalc.inRange(BottomRightMinValue, BottomRightMaxValue, _speedOut, RelateCalc.inRangeFunc);
                    Relation relation = Relationships[currMode.ToString()];
                    CheckRelate("speedOut", relation);
                    BottomRightValue = _speedOut.ToString("F1");
                }
            }
        }
        /// <summary>
        /// 右下
        /// </summary>
        public bool SpeedOutUsed { get => _speedOutUsed; set => _speedOutUsed = value; }
        //--
        /// <summary>
        /// 训练
        /// </summary>
        public double elasticRatio
        {
            // Gated by ElasticUsed and clamped to the top-right bounds. No relation check runs,
            // although the Relationships lookup still needs an entry for the current mode.
            get => _elasticRatio; set
            {
                if (elasticUsed)
                {
                    _elasticRatio = value;
                    _elasticRatio = RelateCalc.inRange(TopRightMinValue, TopRightMaxValue, _elasticRatio, RelateCalc.inRangeFunc);
                    Relation relation = Relationships[currMode.ToString()];
                    // Shown with no decimals, so 12.6 appears as "13". It shares TopRightValue
                    // with powerOut and resistanceRatio, so whichever setter runs last decides the
                    // displayed text.
                    TopRightValue = _elasticRatio.ToString("F0");
                }
            }
        }
        /// <summary>
        /// 右上
        /// </summary>
        public bool ElasticUsed { get => elasticUsed; set => elasticUsed = value; }

        /// <summary>
        /// 训练
        /// </summary>
        public double resistanceRatio
        {
            // Same steps as elasticRatio, gated by ResistanceUsed, clamped to the top-right bounds
            // and shown without decimals in TopRightValue.
            get => _resistanceRatio; set
            {
                if (ResistanceUsed)
                {
                    _resistanceRatio = value;
                    _resistanceRatio = RelateCalc.inRange(TopRightMinValue, TopRightMaxValue, _resistanceRatio, RelateCalc.inRangeFunc);
                    Relation relation = Relationships[currMode.ToString()];
                    TopRightValue = _resistanceRatio.ToString("F0");
                }
            }
        }
        /// <summary>
        /// 右上
        /// </summary>
        public bool ResistanceUsed { get => resistanceUsed; set => resistanceUsed = value; }
        #endregion

        /// <summary>
        /// 用于metadata,即各类设备修改指标上限
        /// </summary>
        DeviceInfoMode deviceInfo;
        /// <summary>
        /// Created fresh in the constructor. Assigning it raises a change notification.
        /// </summary>
        public DeviceInfoMode DeviceInfo { get => deviceInfo; set { deviceInfo = value; RaisePropertyChanged(() => DeviceInfo); } }
        SystemSettingsModel _settings;
        /// <summary>
        /// Its PowerUnit is the unit that PowerUnitChange compares against. Assigning a new object
        /// notifies, but it does not convert any stored values.
        /// </summary>
        public SystemSettingsModel Settings { get => _settings; set { _settings = value; RaisePropertyChanged(() => Settings); } }
        SystemSettingsHttpApiData _httpApiSettings;
        /// <summary>
        /// Not set anywhere in this class, so it stays null until a caller assigns it.
        /// </summary>
        public SystemSettingsHttpApiData HttpApiSettings { get => _httpApiSettings; set { _httpApiSettings = value; RaisePropertyChanged(() => HttpApiSettings); } }

        /// <summary>
        /// Taken from TrainingTargetModel.Instance in the constructor. Replacing it notifies
        /// listeners.
        /// </summary>
        TrainingTargetModel target;
        public TrainingTargetModel Target { get => target; set { target = value; RaisePropertyChanged(() => Target); } }
        /// <summary>
        /// Singleton property, the unique source of UserSettingDataModel throughout the program
        /// </summary>
        public static UserSettingsDataModel Instance
        {
            // Lazy creation: the first read builds the instance, which registers the unit message
            // handler and loads the settings file.
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        // Checking a second time inside the lock makes a thread that waited on the
                        // lock reuse the instance built by the thread before it, instead of
                        // building another.
                        if (instance == null)
                        {
                            instance = new UserSettingsDataModel();
                        }
                    }

                }
                return instance;
            }
        }
        #endregion
    }
}
