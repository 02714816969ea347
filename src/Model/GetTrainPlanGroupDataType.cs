/*
 * Returns a Result flag with an observable collection of training plan groups.
 */
using System.Collections.ObjectModel;

namespace WinPadTrainingApp.Model
{
    public class GetTrainPlanGroupDataType
    {
        public bool Result { get; set; }
        public ObservableCollection<PlanGroupListModel> PlanGroups { get; set; }
    }
}
