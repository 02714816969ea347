namespace WinPadTrainingApp.Model
{
    public enum FormPageActive { TrainingModeSelect, TrainingMode, SystemSetting, TrainingHistory, TrainingPlan }

    /// <summary>
    /// Holds every TrainingMode name, since a mode name is parsed into both.
    /// </summary>
    public enum MainViewTitleType { M01, M02, M03, M04, M05, M06, M07, M08, M100, Plan, History, Setting }

    public enum ButtonType { BtnValueAdd, BtnValueMinus }

    /// <summary>
    /// The names equal the UserSettingsDataModel properties they stand for.
    /// </summary>
    public enum ParamsType { powerIn, powerOut, speedIn, speedOut, elasticRatio, resistanceRatio }
}
