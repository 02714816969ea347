/*
 * Row model for one plan group in the plan-group detail list, bound to a view through change
 * notifications. ConvertHttpDataToPlanGroupViewModel fills the name, id, cover picture and
 * progress from a server record. GroupIndex, Selected and TrainingItems are left for the caller to
 * set. Progress is kept in two forms: a "done/total" text and a percentage for a progress bar.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows;
using WinPadTrainingApp.Model.httpDataModel;

namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// 计划组详情界面的计划组列表Model
    /// </summary>
    public class PlanGroupListModel:ObservableObject
    {

        public PlanGroupListModel()
        {

        }
        /// <summary>
        /// GroupIndex raises no change notification.
        /// </summary>
        private int groupIndex;
        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value; }
        }
        //计划组名称
        private string planGroupName;
        public string PlanGroupName
        {
            get { return planGroupName; }
            set { planGroupName = value; base.RaisePropertyChanged(() => PlanGroupName); }
        }
        //训练组ID
        private int groupID;
        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; base.RaisePropertyChanged(() => GroupID); }
        }
        bool selected = false;
        /// <summary>
        /// 是否选中当前计划组
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set { selected = value; base.RaisePropertyChanged(() => Selected); }
        }
        private string groupIconPath;
        //计划组图标 ImageSource
        public string GroupIconPath
        {
            get { return groupIconPath; }
            set { groupIconPath = value; base.RaisePropertyChanged(() => GroupIconPath); }
        }
        //进度条字符串
        private string groupFinishProgress;
        public string GroupFinishProgress
        {
            get { return groupFinishProgress; }
            set { groupFinishProgress = value; base.RaisePropertyChanged(() => GroupFinishProgress); }
        }
        //进度条值
        private double groupFinishProgressD;
        public double GroupFinishProgressD
        {
            get { return groupFinishProgressD; }
            set { groupFinishProgressD = value; base.RaisePropertyChanged(() => GroupFinishProgressD); }
        }

        /// <summary>
        /// Stays null until a caller assigns a list.
        /// </summary>
        private List<PlanItemListModel> trainingItems;
        /// <summary>
        /// 训练项目列表
        /// </summary>

        public List<PlanItemListModel> TrainingItems
        {
            get { return trainingItems; }
            set { trainingItems = value; base.RaisePropertyChanged(() => TrainingItems); }
        }
        public void ConvertHttpDataToPlanGroupViewModel(HttpPlanGroupItem item)
        {
            this.PlanGroupName = item.pgName;
            this.GroupID = item.planGroupId;
            this.GroupIconPath = item.coverPicture;
            // The ratio is rounded to two places before it is scaled. For example, 1 of 4 gives
            // 0.25 and then 25, and 1 of 3 gives 0.33 and then about 33. The double cast makes
            // this a floating division, so a zero planAmount gives infinity, or NaN when
            // planSchedule is also zero, rather than an exception.
            this.GroupFinishProgressD = Math.Round(item.planSchedule/(double)item.planAmount,2)*100;
            // The text form, for example "3/8".
            this.GroupFinishProgress = item.planSchedule.ToString() + "/" + item.planAmount.ToString();
        }
    }
}
