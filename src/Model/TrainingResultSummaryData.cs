/*
 * Summary of one training result: the settings used, plus one SummaryItem for each measured
 * quantity. Each part is created empty at construction, so none is null unless a caller assigns
 * null. TrainingHistoryModel reads Count.MaxValue and Count.Tartget for its progress display.
 */
using WinPadTrainingApp.Model;

namespace WinPadTrainingApp.Model
{
    public class TrainingResultSummaryData
    {
        public TrainingSettings Settings { get; set; } = new TrainingSettings();
        public SummaryItem Power { get; set; } = new SummaryItem();
        public SummaryItem Strength { get; set; } = new SummaryItem();
        public SummaryItem Speed { get; set; } = new SummaryItem();
        public SummaryItem Pos { get; set; } = new SummaryItem();
        public SummaryItem Energe { get; set; } = new SummaryItem();
        public SummaryItem RFD { get; set; } = new SummaryItem();
        public SummaryItem Time { get; set; } = new SummaryItem();
        public SummaryItem Count { get; set; } = new SummaryItem();


    }
}
