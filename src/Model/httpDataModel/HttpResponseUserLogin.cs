/*
 * Describes the user login reply and the small nested types that the other reply models also use.
 * HttpLoginInfo wraps Data, which holds a scan id, status, token, expiry, the user's profile as
 * UserInfo and the user's settings as SettingInfo. OperationUserDynamic, FileDynamic and
 * DictDynamic carry creator names, an avatar, and gender and user type.
 */
using System;

namespace WinPadTrainingApp.Model.httpDataModel
{
    public class OperationUserDynamic
    {
        public string CreateBy { get; set; }
        public string UpdateBy { get; set; }
    }
    public class FileDynamic
    {
        public string Avatar { get; set; }
    }
    public class DictDynamic
    {
        public string Gender { get; set; }
        public string UserType { get; set; }
    }
    public class UserInfo
    {
        public OperationUserDynamic operationUserDynamic { get; set; }
        /// <summary>
        /// Creation and update times are long numbers here, while the other reply models hold them
        /// as strings.
        /// </summary>
        public long updateTime { get; set; }
        public int userId { get; set; }
        public FileDynamic fileDynamic { get; set; }
        public string createBy { get; set; }
        public long createTime { get; set; }
        public string phone { get; set; }
        public string updateBy { get; set; }
        public string nickname { get; set; }
        public string baseUserName { get; set; }
        public DictDynamic dictDynamic { get; set; }
        public int userType { get; set; }
        public int primaryKey { get; set; }
    }
    public class SettingInfo
    {
        public int inertiaCompensationLevel { get; set; }
        public OperationUserDynamic operationUserDynamic { get; set; }
        /// <summary>
        /// Both flags are booleans here, while SystemSettingsHttpApiData holds the same names as
        /// strings.
        /// </summary>
        public bool inertiaCompensationFlag { get; set; }
        public string powerUnit { get; set; }
        public long updateTime { get; set; }
        public double startIn { get; set; }
        public int userId { get; set; }
        public bool startPositionFlag { get; set; }
        public double startOut { get; set; }
        public string sysMode { get; set; }
        public FileDynamic fileDynamic { get; set; }
        public string createBy { get; set; }
        public long createTime { get; set; }
        public string updateBy { get; set; }
        public DictDynamic dictDynamic { get; set; }
        public int id { get; set; }
        public int primaryKey { get; set; }
    }

    public class Data
    {
        public string scanId { get; set; }
        public string status { get; set; }
        public string token { get; set; }
        /// <summary>
        /// Expiry is a DateTime here, while LoginData in the device login reply holds expiresTime
        /// as a string.
        /// </summary>
        public DateTime expiresTime { get; set; }
        public UserInfo userInfo { get; set; }
        public SettingInfo settingInfo { get; set; }
    }
    public class HttpLoginInfo
    {
        /// <summary>
        /// success is a boolean in this reply, while the other reply models hold it as a string.
        /// </summary>
        public bool success { get; set; }
        public Data data { get; set; }
    }
}
