/*
 * Returns a Result flag together with an observable collection of training history records.
 */
using System.Collections.ObjectModel;

namespace WinPadTrainingApp.Model
{
    public class GetHistoryModelDataType
    {
        public bool Result { get; set; }
        public ObservableCollection<TrainingHistoryModel> HistoryModel { get; set; }
    }
}
