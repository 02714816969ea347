/*
 * Holds the free-mode rule reply. HttpTrainingPlanDataModel carries user, plan and device ids and
 * a dataType, and wraps TrainingPlanData. Its Rule holds In and Out values for peak speed, power
 * and RFD and for average power and speed, plus energe, coast and countPlan.
 */
namespace WinPadTrainingApp.Model.httpDataModel
{
    /// <summary>
    /// 自由模式规则
    /// </summary>
    public class Rule
    {
        /// <summary>
        /// All rule values are plain numbers with no nullable members, so a missing value reads as
        /// 0.
        /// </summary>
        public int countPlan { get; set; }
        public double coast { get; set; }
        public double maxSpeedIn { get; set; }
        public double maxSpeedOut { get; set; }
        public double maxPowerIn { get; set; }
        public double maxPowerOut { get; set; }
        public double maxRfdIn { get; set; }
        public double maxRfdOut { get; set; }

        public double avgPowerIn { get; set; }
        public double avgPowerOut { get; set; }
        public double avgSpeedIn { get; set; }
        public double avgSpeedOut { get; set; }
        public double energe { get; set; }
    }

    public class TrainingPlanData
    {
        public Rule rule { get; set; }
    }

    /// <summary>
    /// 返回自由模式参数规则
    /// </summary>
    public class HttpTrainingPlanDataModel
    {
        public int userId { get; set; }
        public int planId { get; set; }
        public int deviceId { get; set; }
        public string dataType { get; set; }
        public TrainingPlanData data { get; set; }
    }
}
