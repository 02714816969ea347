/*
 * Bundles a Result flag with a scan id, device information and system settings in one value.
 */
namespace WinPadTrainingApp.Model
{
    public class GetLoginResultDataType
    {
        public bool Result { get; set; }
        public int ScanId { get; set; }
        public DeviceInfoMode DeviceInfo { get; set; }
        public SystemSettingsModel SystemSettings { get; set; }
    }
}
