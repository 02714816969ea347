/*
 * Backs the training-plan screen: it loads the device's plan groups from the web API, marks one as
 * selected and fills a second list with that group's plan items. A refresh, run from the command
 * or from a bool message tagged "RefrushTrainingPlan", remembers the selected group by GroupID,
 * reloads the groups, numbers them with a 1-based GroupIndex and reloads the items for the
 * remembered group. Selecting and deleting take that GroupIndex, so they rely on a refresh having
 * numbered the list first, and deleting starts a refresh afterwards. Starting a plan only forwards
 * its settings through the messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using WinPadTrainingApp.Model;

namespace WinPadTrainingApp.ViewModel
{
    /// <summary>
    /// 训练计划
    /// </summary>
    public class TrainingPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// GroupIndex of the group whose items are shown; starts at 1, is set by a refresh to the
        /// remembered group's 1-based position (0 when none matched), and is updated by a selection
        /// only after its request returns.
        /// </summary>
        private int currIndex = 1;
        private UserSettingsDataModel UserData;
        public TrainingPlanViewModel()
        {
            this.UserData = UserSettingsDataModel.Instance;
            // Any bool sent with this token starts a full refresh; the payload becomes the
            // method's parameter.
            Messenger.Default.Register<bool>(this, "RefrushTrainingPlan", ExcutRefrushGroupCmd);
            if (IsInDesignMode)
            {
                // Code runs in Blend --> create design time data.
                InitPlanSummaryDatas();
            }
        }

        private ObservableCollection<PlanGroupListModel> planSummaryDatas = new ObservableCollection<PlanGroupListModel>();
        /// <summary>
        /// 计划组列表
        /// </summary>
        public ObservableCollection<PlanGroupListModel> PlanSummaryDatas
        {
            get { return planSummaryDatas; }
            set
            {
                planSummaryDatas = value;
                RaisePropertyChanged(() => this.PlanSummaryDatas);
                // The empty flag is set here only when the whole collection is replaced; the
                // refresh method changes the collection in place, so it sets NotLoginTextShow
                // itself.
                if (value.Count() == 0)
                {
                    NotLoginTextShow = true;
                }
                else
                {
                    NotLoginTextShow = false;
                }
            }
        }

        private ObservableCollection<PlanItemListModel> planItemsDatas = new ObservableCollection<PlanItemListModel>();
        public ObservableCollection<PlanItemListModel> PlanItemsDatas
        {
            get { return planItemsDatas; }
            set
            {
                planItemsDatas = value;
                RaisePropertyChanged(() => this.PlanItemsDatas);
            }
        }

        private bool notLoginTextShow = true;
        /// <summary>
        /// 列表为空时显示，默认true
        /// </summary>
        public bool NotLoginTextShow
        {
            get { return notLoginTextShow; }
            set
            {
                notLoginTextShow = value;
                RaisePropertyChanged(() => this.NotLoginTextShow);
            }
        }

        private RelayCommand<int> selectCmd;
        /// <summary>
        /// 选择某组训练计划
        /// </summary>
        public RelayCommand<int> SelectCmd
        {
            get
            {
                return selectCmd
                    ?? (selectCmd = new RelayCommand<int>((index) => ExecuteSelect(index)));
            }
            set
            {
                selectCmd = value;
            }
        }

        /// <summary>
        /// The requested 1-based index is compared with currIndex, so tapping the group already
        /// shown sends no request.
        /// </summary>
        private async void ExecuteSelect(int index)
        {
            if (index == currIndex) return;
            // 获取计划操作项明细
            // A copy is walked, as a refresh may replace the groups while the request below runs.
            foreach (var item in PlanSummaryDatas.ToList())
            {
                // Only the matching group waits on the request; groups after it in the list are
                // unselected only once the response has arrived and the loop resumes.
                if (item.GroupIndex == index)
                {
                    // 获取该组目标明细
                    var res = (await HttpAction.HttpGetTrainPlanItemsOnLine(UserSettingsDataModel.Instance.DeviceInfo, item, Properties.Settings.Default.ApiUrl));

                    item.Selected = true;
                    // Items are swapped in place, so the bound collection instance stays the same.
                    PlanItemsDatas.Clear();
                    foreach (var pitem in res.PlanItems)
                    {
                        PlanItemsDatas.Add(pitem);
                    }
                    currIndex = index;
                }
                else
                {
                    item.Selected = false;
                }

            }
        }

        private RelayCommand<TrainingParamSettings> enterPlanTrainingCmd;
        /// <summary>
        /// 开始训练计划
        /// </summary>
        public RelayCommand<TrainingParamSettings> EnterPlanTrainingCmd
        {
            get
            {
                return enterPlanTrainingCmd
                    ?? (enterPlanTrainingCmd = new RelayCommand<TrainingParamSettings>((obj) => ExcuteTringingCmd(obj)));
            }
            set
            {
                enterPlanTrainingCmd = value;
            }
        }

        /// <summary>
        /// 进入训练界面
        /// </summary>
        /// <param name="data"></param>
        private void ExcuteTringingCmd(TrainingParamSettings data)
        {
            // Hands the settings to whatever is registered for the "DoTrainingPlan" token; nothing
            // goes to the server here.
            Messenger.Default.Send<TrainingParamSettings>(data, "DoTrainingPlan");
        }

        private RelayCommand refrushPlanGroupCmd;
        /// <summary>
        /// 刷新计划组
        /// </summary>
        public RelayCommand RefrushPlanGroupCmd
        {
            get
            {
                return refrushPlanGroupCmd
                    ?? (refrushPlanGroupCmd = new RelayCommand(() => ExcutRefrushGroupCmd()));
            }
            set
            {
                refrushPlanGroupCmd = value;
            }
        }

        /// <summary>
        /// 重新获取计划列表
        /// </summary>
        private async void ExcutRefrushGroupCmd(bool reflush = true)
        {
            // Read before the list is cleared, as the selection lives only in the Selected flags
            // of the old items; -1 means none was flagged.
            var selectedPlanGroupId = GetSelected();
            var planGroupData = await HttpAction.HttpGetTrainPlanGroupOnLine(UserData.DeviceInfo, Properties.Settings.Default.ApiUrl);
            PlanSummaryDatas.Clear();
            int index = 0;
            int newIndex = 0;
            // newIndex is a 0-based list position, while GroupIndex is 1-based: the third group
            // gets newIndex 2 and GroupIndex 3. With no match, newIndex stays 0, so the first
            // group's items are shown and no group is marked selected; currIndex is then 0, so
            // tapping any group selects it.
            currIndex = 0;
            foreach (var item in planGroupData.PlanGroups)
            {
                if (item.GroupID == selectedPlanGroupId)
                {
                    // Only a group whose GroupID equals the remembered one is flagged; all others
                    // keep the Selected value they arrived with.
                    item.Selected = true;
                    newIndex = index;
                    currIndex = index + 1;
                }
                index++;
                item.GroupIndex = index;
                PlanSummaryDatas.Add(item);
            }
            // With no groups the items list is also cleared, so items from the previous load do
            // not stay on screen under the empty text.
            if (PlanSummaryDatas.Count > 0)
            {
                var planItems = await HttpAction.HttpGetTrainPlanItemsOnLine(UserData.DeviceInfo, PlanSummaryDatas[newIndex], Properties.Settings.Default.ApiUrl);
                PlanItemsDatas.Clear();
                NotLoginTextShow = false;
                foreach (var item in planItems.PlanItems)
                {
                    PlanItemsDatas.Add(item);
                }
            }
            else
            {
                NotLoginTextShow = true;
                PlanItemsDatas.Clear();
            }
        }

        /// <summary>
        /// 获取当前已选择基计划组ID
        /// </summary>
        /// <returns></returns>
        private int GetSelected()
        {
            // With an empty list or no flagged group the result stays -1; if several are flagged,
            // the last one in list order wins.
            var retSlectedItemId = -1;
            foreach (var item in PlanSummaryDatas)
            {
                if (item.Selected)
                {
                    retSlectedItemId = item.GroupID;
                }
            }
            return retSlectedItemId;
        }

        private RelayCommand<int> delPlanGroupCmd;
        /// <summary>
        /// 删除计划组,index:计划组序号
        /// </summary>
        public RelayCommand<int> DelPlanGroupCmd
        {
            get
            {
                return delPlanGroupCmd
                    ?? (delPlanGroupCmd = new RelayCommand<int>(b => ExcuteDeletePlanGroupCmd(b)));
            }
            set
            {
                delPlanGroupCmd = value;
            }
        }

        /// <summary>
        /// 删除计划组
        /// </summary>
        private async void ExcuteDeletePlanGroupCmd(int index)
        {
            // The parameter is a GroupIndex, so index-1 gives the list position: the group with
            // GroupIndex 3 is PlanSummaryDatas[2]. The refresh that follows is async void, so this
            // method returns before the list has reloaded.
            await HttpAction.HttpDelTrainPlanItemsOnLine(UserData.DeviceInfo, PlanSummaryDatas[index-1], Properties.Settings.Default.ApiUrl);
            // 删除后刷新
            ExcutRefrushGroupCmd();
        }
        /// <summary>
        /// Design-time sample of ten groups with GroupID 0 to 9, whose icons cycle group1 to
        /// group4: i%4 of 0 maps to 4, so i=4 and i=8 use group4 and i=5 uses group1. GroupIndex is
        /// not set here.
        /// </summary>
        private void InitPlanSummaryDatas()
        {
            PlanSummaryDatas = new ObservableCollection<PlanGroupListModel>();
            for (var i = 0; i < 10; i++)
            {
                var t = i % 4 > 0 ? i % 4 : 4;
                var tp = new PlanGroupListModel()
                {
                    GroupFinishProgress = string.Format("10/16"),
                    GroupFinishProgressD = 0.6,
                    GroupIconPath = string.Format("/Static/img/default/group{0}.png", t),
                    PlanGroupName = string.Format("viewmodelTest{0}", i),
                    GroupID = i,
                };
                PlanSummaryDatas.Add(tp);
            }
        }
    }
}
