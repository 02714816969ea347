/*
 * Row model for one past training session, filled from a server history record by
 * ConvertHttpDataToHistoryModel. The conversion copies ids and measured values, then awaits an
 * online request for the session summary and derives a "count/target" text and a percent from its
 * Count item. Assigning ShowSummaryItems recomputes the same two progress values, so the
 * conversion sets them twice with the same result. Setting TrainingModeNo also sets Title from the
 * resources.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using WinPadTrainingApp.Model.httpDataModel;

namespace WinPadTrainingApp.Model
{
    public class TrainingHistoryModel:ObservableObject
    {
        int trainingModeNo = 0;

        public int TrainingModeNo
        {
            get { return trainingModeNo; }
            // Uses the same key scheme as the plan item rows: "M", then the number padded to two
            // digits, then "_Name". For example, 5 gives "M05_Name".
            set { trainingModeNo = value; Title = (string)Application.Current.Resources["M" + value.ToString().PadLeft(2,'0') + "_Name"]; }
        }
        //计划ID
        private int planId;        
        //计划组ID
        private int planGroupId;
        //训练历史ID
        private string historyId;
        /// <summary>
        /// 训练历史ID
        /// </summary>
        public string HistoryId
        {
            get { return historyId; }
            // Raised through this rather than base; the effect is the same notification.
            set { historyId = value; this.RaisePropertyChanged(() => HistoryId); }
        }

        /// <summary>
        /// UserId, PlanId and PlanGroupId raise no change notification. The conversion writes
        /// planGroupId and userId through their fields.
        /// </summary>
        private int userId;

        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// 计划ID
        /// </summary>
        public int PlanId
        {
            get { return planId; }
            set { planId = value; }
        }
        /// <summary>
        /// 计划组ID
        /// </summary>
        public int PlanGroupId
        {
            get { return planGroupId; }
            set { planGroupId = value; }
        }

        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; base.RaisePropertyChanged(() => Title); }
        }
        private string trainingTime;
        /// <summary>
        /// 训练时间
        /// </summary>
        public string TrainingTime
        {
            get { return trainingTime; }
            set { trainingTime = value; base.RaisePropertyChanged(() => TrainingTime); }
        }
        private string conStrengthValue;
        /// <summary>
        /// 向心力量
        /// </summary>
        public string ConStrengthValue
        {
            get { return conStrengthValue; }
            set { conStrengthValue = value; base.RaisePropertyChanged(() => ConStrengthValue); }
        }
        private string eccStrengthValue;
        /// <summary>
        /// 离心力量
        /// </summary>
        public string EccStrengthValue
        {
            get { return eccStrengthValue; }
            set { eccStrengthValue = value; base.RaisePropertyChanged(() => EccStrengthValue); }
        }
        private string conSpeedValue;
        /// <summary>
        /// 向心速度
        /// </summary>
        public string ConSpeedValue
        {
            get { return conSpeedValue; }
            set { conSpeedValue = value; base.RaisePropertyChanged(() => ConSpeedValue); }
        }
        private string eccSpeedValue;
        /// <summary>
        /// 离心速度
        /// </summary>
        public string EccSpeedValue
        {
            get { return eccSpeedValue; }
            set { eccSpeedValue = value; base.RaisePropertyChanged(() => EccSpeedValue); }
        }
        private string elasticityValue;
        /// <summary>
        /// 弹性系数
        /// </summary>
        public string ElasticityValue
        {
            get { return elasticityValue; }
            set { elasticityValue = value; base.RaisePropertyChanged(() => ElasticityValue); }
        }
        private string resistanceValue;
        /// <summary>
        /// 阻力系数
        /// </summary>
        public string ResistanceValue
        {
            get { return resistanceValue; }
            set { resistanceValue = value; base.RaisePropertyChanged(() => ResistanceValue); }
        }
        private string progressbarValueStr;
        /// <summary>
        /// 进度条Str   用于显示达成次数
        /// </summary>
        public string ProgressbarValueStr
        {
            get { return progressbarValueStr; }
            set { progressbarValueStr = value; base.RaisePropertyChanged(() => ProgressbarValueStr); }
        }
        private double progressbarValueD;
        /// <summary>
        /// 进度条Double  根据达成次数计算进度
        /// </summary>
        public double ProgressbarValueD
        {
            get { return progressbarValueD; }
            set { progressbarValueD = value; base.RaisePropertyChanged(() => ProgressbarValueD); }
        }

        /// <summary>
        /// Returns this same instance once the summary request completes. If the request throws,
        /// the exception leaves the method with the fields copied before it already set.
        /// </summary>
        public async Task<TrainingHistoryModel> ConvertHttpDataToHistoryModel(HistoryDataItem data)
        {
            // Enum.Parse throws if planType names no TrainingMode member.
            TrainingModeNo = (int)Enum.Parse(typeof(TrainingMode), data.planType);
            TrainingTime = data.trainingBeginTime;      
            PlanId = data.planId;
            planGroupId = data.planGroupId;
            userId = data.userId;
            // Unlike the plan item rows, these values use the nullable's own ToString with no
            // fixed decimal format, so the number of digits shown follows the value.
            ConStrengthValue = data.powerIn.HasValue?data.powerIn.ToString():"-";
            EccStrengthValue = data.powerOut.HasValue ? data.powerOut.ToString() :"-";
            ConSpeedValue = data.speedIn.HasValue ? data.speedIn.ToString() :"-";
            EccSpeedValue = data.speedOut.HasValue ? data.speedOut.ToString() : "-";
            ElasticityValue = data.elasticRatio.HasValue ? data.elasticRatio.ToString() : "-";
            ResistanceValue = data.resistanceRatio.HasValue ? data.resistanceRatio.ToString() : "-";
            // The request takes the current login and device info from the UserSettingsDataModel
            // singleton and the API address from the application settings.
            DeviceInfoMode sysSettings = UserSettingsDataModel.Instance.DeviceInfo;
            GetHistorySummaryDataType historyModel = await HttpAction.HttpGetHistorySummaryOnLine(sysSettings, data, Properties.Settings.Default.ApiUrl);
            // The text is Count.MaxValue over Count.Tartget, so 12 and 16 give "12/16".
            ProgressbarValueStr = historyModel.HistorySummary.Count.MaxValue.ToString() + "/" + historyModel.HistorySummary.Count.Tartget.ToString();
            // The ratio is rounded to two places before scaling: 12/16 = 0.75 gives 75, and 1/3
            // gives 0.33, then 33. The scaled value is rounded again, so 0.29 gives 29.
            ProgressbarValueD = (int)Math.Round(Math.Round(historyModel.HistorySummary.Count.MaxValue / (double)historyModel.HistorySummary.Count.Tartget, 2) * 100);
            // Assigning the summary runs both progress calculations again from the same Count item
            // and keeps the summary for detailed display.
            ShowSummaryItems = historyModel.HistorySummary;
            return this;
        }

        private TrainingResultSummaryData showSummaryItems;
        /// <summary>
        /// 详细汇总数据
        /// </summary>
        public TrainingResultSummaryData ShowSummaryItems
        {
            get { return showSummaryItems; }
            // A null summary is stored but leaves the progress text and percent as they were.
            set { 
                showSummaryItems = value;
                if (showSummaryItems != null)
                {
                    ProgressbarValueStr = showSummaryItems.Count.MaxValue.ToString() + "/" + showSummaryItems.Count.Tartget.ToString();
                    // The outer Math.Round already gives a whole number. The int cast only changes
                    // its type before it is stored back as a double.
                    ProgressbarValueD = (int)Math.Round(Math.Round(showSummaryItems.Count.MaxValue / (double)showSummaryItems.Count.Tartget, 2) * 100);
                }                
            }
        }

        /// <summary>
        /// Starts empty, not null. The setter accepts any list, including null, and raises no
        /// notification.
        /// </summary>
        private List<RealTimeData> realTimeDatas = new List<RealTimeData>();
        /// <summary>
        /// 实时数据
        /// </summary>
        public List<RealTimeData> RealTimeDatas
        {
            get { return realTimeDatas; }
            set { realTimeDatas = value; }
        }
    }
}
