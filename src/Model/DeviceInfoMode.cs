/*
 * Carries the device and login session values that other code reads, such as the numeric ids,
 * tokens and certificate strings. Only LoginUserName raises a change notification, so it is the
 * one value a bound view follows; the rest change silently. ToString joins every value into one
 * line.
 */
using GalaSoft.MvvmLight;

namespace WinPadTrainingApp.Model
{
    public class DeviceInfoMode : ObservableObject
    {
        /// <summary>
        /// String fields start empty, except the two tokens, which start null. The ids start at
        /// zero.
        /// </summary>
        private int deviceId = 0;       
        private string loginUserName = "";
        private int loginUserID;
        private string loginUserToken;
        private string tokenDevice;       
        private int planId = 0;
        private string cert_user = "";
        private string cert_Device = "";
        /// <summary>
        /// DeviceId, LoginUserID and PlanID raise no notification, so views bound to them do not
        /// refresh when they change.
        /// </summary>
        public int DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        
        public string LoginUserName
        {
            get { return loginUserName; }
            set { loginUserName = value; base.RaisePropertyChanged(() => LoginUserName); }
        }
        public int LoginUserID
        {
            get { return loginUserID; }
            set { loginUserID = value; }
        }
        public string LoginUserToken
        {
            get { return loginUserToken; }
            set { loginUserToken = value; }
        }
        public string TokenDevice
        {
            get { return tokenDevice; }
            set { tokenDevice = value; }
        }
        public int PlanID
        {
            get { return planId; }
            set { planId = value; }
        }
        public string Cert_User
        {
            get { return cert_user; }
            set { cert_user = value; }
        }
        public string Cert_Device
        {
            get { return cert_Device; }
            set { cert_Device = value; }
        }
        /// <summary>
        /// Formats the values as comma-separated Name:value pairs. A null token prints as nothing.
        /// </summary>
        public override string ToString()
        {
            return $"Device Info:DeviceID:{DeviceId}," +
                $"LoginUserName:{LoginUserName}," +
                $"LoginUserID:{LoginUserID}," +
                $"LoginUserToken:{LoginUserToken}," +
                $"TokenDevice:{TokenDevice}," +
                $"PlanID:{PlanID}," +
                $"Cert_User:{cert_user}," +
                $"Cert_Device:{Cert_Device}";
        }
    }
}
