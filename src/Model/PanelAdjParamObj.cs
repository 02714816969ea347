namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// Payload of "Messenge_ButtonParamsClick": which parameter a corner button changes, and how.
    /// </summary>
    public class PanelAdjParamObj
    {
        public string ParamName { get; set; }
        public bool Unit100g { get; set; }
        public ButtonType BtnType { get; set; }
    }
}
