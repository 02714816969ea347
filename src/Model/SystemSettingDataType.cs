/*
 * Bundles a Result flag with device information, system settings (which start as a new instance)
 * and the settings data from the httpDataModel namespace.
 */
using WinPadTrainingApp.Model.httpDataModel;

namespace WinPadTrainingApp.Model
{
    public class SystemSettingDataType
    {
        public bool Result { get; set; }
        public DeviceInfoMode DeviceInfo { get; set; }
        public SystemSettingsModel SystemSettingsModel { get; set; } = new SystemSettingsModel();
        public SystemSettingsHttpApiData SettingApiData { get; set; }
    }
}
