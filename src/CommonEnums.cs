namespace WinPadTrainingApp
{
    /// <summary>
    /// Training modes, as the controller knows them in D7. Modes below 100 train; M100 is idle.
    /// </summary>
    public enum TrainingMode
    {
        M01 = 1, M02 = 2, M03 = 3, M04 = 4, M05 = 5, M06 = 6, M07 = 7, M08 = 8,
        M100 = 100
    }

    /// <summary>
    /// Payload of "Messenge_TrainingMessage"; the names are command parameters.
    /// </summary>
    public enum TrainingMessageType
    {
        StopTraining, PauseTraining, SwitchView, DoStartOrPause, DoPlay, DoReStart, DoUnpause,
        ModeChanged, BeginTraining, PauseTrainingForSetting
    }

    public enum RealTimeDataType { Standby = 0, Con, Ecc }

    public enum GetChartDataType { Once = 0, All = 1, UnShow }

    public enum ResultPageType { StopPage, PausePage, HistoryPage }

    public enum SetStartInOutStatus { NotStartOrFinished, SetStartIn, SetStartInEnd, SetStartOut, SetStartOutEnd }

    public enum DeviceStatus { StandBy, Training, Starting, Stoping }

    public enum EnterOrExit { EnterTraining, ExitTraining }

    /// <summary>
    /// The names are resource keys.
    /// </summary>
    public enum BarChartType { HistogramPeakPower, HistogramPeakSpeed, HistogramAvgPower, HistogramAvgSpeed, HistogramPeakRFD }

    public enum ChartViewVeType { ChartPower, ChartStrength, ChartSpeed }

    public enum ChartViewHoType { ChartTime, ChartMovement }
}
