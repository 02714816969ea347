/*
 * Returns a Result flag with an observable collection of training plan items.
 */
using System.Collections.ObjectModel;

namespace WinPadTrainingApp.Model
{
    public class GetTrainPlanItemsDataType
    {
        public bool Result { get; set; }
        public ObservableCollection<PlanItemListModel> PlanItems { get; set; }
    }
}
