using System.Collections.Generic;

namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// Root of the mode-defaults file named by the DefaultParamsJson setting.
    /// </summary>
    public class DeviceDefaultParams
    {
        public List<ModeList> modeList { get; set; }
    }
}
