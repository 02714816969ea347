/*
 * Holds one plan item's planned targets: the plan id, the target count, the training mode and
 * optional set-points, where null means the plan gave no value. None of the properties raise
 * change notifications, even though the class derives from ObservableObject.
 */
using GalaSoft.MvvmLight;

namespace WinPadTrainingApp.Model
{
    public class TrainingParamSettings : ObservableObject
    {
        int planId;//计划ID
        int tarCount;//计划跨组完成个数
        /// <summary>
        /// This public field and the PlanTrainingMode property share one value. PlanItemListModel
        /// writes the field directly.
        /// </summary>
        public TrainingMode planTrainingMode;//计划训练目标
         
        public int PlanId
        {
            get => planId;
            set => planId = value;
        }
        public int TarCount
        {
            get => tarCount;
            set => tarCount = value;
        }
        public TrainingMode PlanTrainingMode
        {
            get => planTrainingMode;
            set => planTrainingMode = value;
        }
        public double? PlanConStrength
        {
            get;
            set;
        } 

        public double? PlanEccStrength
        {
            get;
            set;
        } 

        public double? PlanConSpeed
        {
            get;
            set;
        } 

        public double? PlanEccSpeed
        {
            get;
            set;
        }

        public double? PlanElasticity
        {
            get;
            set;
        }

        public double? PlanResistance
        {
            get;
            set;
        }

    }
}
