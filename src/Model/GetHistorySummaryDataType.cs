/*
 * Returns a Result flag with a history summary that starts as a new instance.
 */
namespace WinPadTrainingApp.Model
{
    public class GetHistorySummaryDataType
    {
        public bool Result { get; set; }
        public TrainingResultSummaryData HistorySummary { get; set; } = new TrainingResultSummaryData();
    }
}
