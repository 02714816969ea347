/*
 * Row model for one training item inside a plan group, built from a server record by
 * ConvertHttpDataToPlanItemViewModel. Setting TrainingModeNo also sets Title from a resource key
 * built from the number. Measured values become display strings, with "-" for any value the record
 * lacks. Items with no completed count also get a TrainingParamSettings that holds the planned
 * set-points.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using WinPadTrainingApp.Model.httpDataModel;

namespace WinPadTrainingApp.Model
{
    public class PlanItemListModel:ObservableObject
    {
        int trainingModeNo = 0;

        public int TrainingModeNo
        {
            get { return trainingModeNo; }
            // The key is "M" plus the number padded to two digits plus "_Name". For example, 3
            // gives "M03_Name" and 12 gives "M12_Name". TrainingModeNo itself raises no
            // notification; only Title does.
            set { trainingModeNo = value; Title = (string)Application.Current.Resources["M" + value.ToString().PadLeft(2,'0') + "_Name"]; }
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
        /// 进度条   用于显示达成次数
        /// </summary>
        public string ProgressbarValueStr
        {
            get { return progressbarValueStr; }
            set { progressbarValueStr = value; base.RaisePropertyChanged(() => ProgressbarValueStr); }
        }

        /// <summary>
        /// finishedFlog is the backing field of FinishedFlag. The conversion below reads the field
        /// directly.
        /// </summary>
        private bool finishedFlog=false;
        public bool FinishedFlag
        {
            get { return finishedFlog; }
            set { finishedFlog = value; base.RaisePropertyChanged(() => FinishedFlag); }
        }

        /// <summary>
        /// Stays null for items whose record shows at least one completed count, because the
        /// conversion builds it only when FinishedFlag is false.
        /// </summary>
        private TrainingParamSettings trainingParams;

        public TrainingParamSettings TrainingParams { get => trainingParams; set => trainingParams = value; }

        public void ConvertHttpDataToPlanItemViewModel(HttpPlanItem item)
        {
            // Enum.Parse matches the planType text to a TrainingMode member and throws on text
            // that matches none. The member's underlying number becomes TrainingModeNo, which in
            // turn sets Title.
            TrainingModeNo = (int)Enum.Parse(typeof(TrainingMode), item.planType);
            TrainingTime = item.createTime;
            // Strength and speed show one decimal, so 12.345 becomes "12.3", and missing values
            // show "-". The format uses the current culture, so the decimal separator follows the
            // system settings.
            ConStrengthValue = (item.powerIn.HasValue)?((double)item.powerIn.Value).ToString("F1"):"-";
            EccStrengthValue = (item.powerOut.HasValue)?((double)item.powerOut.Value).ToString("F1"):"-";
            ConSpeedValue = (item.speedIn.HasValue)?((double)item.speedIn.Value).ToString("F1"):"-";
            EccSpeedValue = (item.speedOut.HasValue)?((double)item.speedOut.Value).ToString("F1"):"-";
            // Elasticity and resistance coefficients show no decimals, so 2.6 becomes "3".
            ElasticityValue = (item.elasticRatio.HasValue)?((double)item.elasticRatio.Value).ToString("F0"):"-";
            ResistanceValue = (item.resistanceRatio.HasValue)?((double)item.resistanceRatio.Value).ToString("F0"):"-";
            // Shows the counts as "current/total", for example "5/16".
            ProgressbarValueStr = item.currentCount.ToString() + "/" + item.totalCount.ToString();
            // Any completed count marks the item finished, not reaching totalCount. So 0 of 16 is
            // unfinished and 1 of 16 is finished.
            FinishedFlag = item.currentCount > 0 ? true : false;
            // Only unfinished items get training parameters. For finished ones, TrainingParams
            // keeps its earlier value, which is null on a fresh model.
            if (!finishedFlog)
            {
                TrainingParams = new TrainingParamSettings();
                TrainingParams.PlanId = item.planId;
                TrainingParams.TarCount = item.totalCount;
                // planType is parsed a second time, here into the enum itself rather than its
                // number. It is written through the public field, which backs PlanTrainingMode.
                TrainingParams.planTrainingMode = (TrainingMode)Enum.Parse(typeof(TrainingMode), item.planType);
                // The nullable planned values are copied as they are, so a missing value stays
                // null here rather than becoming "-".
                TrainingParams.PlanConStrength = item.powerIn;
                TrainingParams.PlanEccStrength = item.powerOut;
                TrainingParams.PlanConSpeed = item.speedIn;
                TrainingParams.PlanEccSpeed = item.speedOut;
                TrainingParams.PlanElasticity = item.elasticRatio;
                TrainingParams.PlanResistance = item.resistanceRatio;

            }

        }

    }
}
