/*
 * Holds a device login reply: a success flag as text and data with a token, its expiry as text and
 * the device id.
 */
namespace WinPadTrainingApp.Model.httpDataModel
{
    public class LoginData
    {
        public string token { get; set; }
        public string expiresTime { get; set; }
        public int deviceId { get; set; }
    }
    public class HttpDeviceLoginInfo
    {
        public string success { get; set; }
        public LoginData data { get; set; }
    }
}
