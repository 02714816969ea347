namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// One parameter of a mode's defaults: title is a ParamsType name.
    /// </summary>
    public class Panel
    {
        public string title { get; set; }
        public double defaultVal { get; set; }
        public double minVal { get; set; }
        public double maxVal { get; set; }
        public double step { get; set; }
    }
}
