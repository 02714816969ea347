using System.Collections.Generic;

namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// One mode's defaults; uniqueCode is the TrainingMode name.
    /// </summary>
    public class ModeList
    {
        public string uniqueCode { get; set; }
        public Relation relation { get; set; }
        public List<Uti.Panel> panel { get; set; }
    }
}
