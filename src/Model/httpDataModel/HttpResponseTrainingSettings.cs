/*
 * Describes the user settings reply. HttpSettingsInfo wraps a SystemSettingsHttpApiData holding
 * the power unit, system mode, start In and Out values, start-position and inertia-compensation
 * flags with a compensation level, and the pull-power fields.
 */
namespace WinPadTrainingApp.Model.httpDataModel
{
    public class SystemSettingsHttpApiData
    {
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string createBy { get; set; }
        public string updateBy { get; set; }
        public OperationUserDynamic operationUserDynamic { get; set; }
        public DictDynamic dictDynamic { get; set; }
        public FileDynamic fileDynamic { get; set; }
        public int id { get; set; }
        public int userId { get; set; }
        public string powerUnit { get; set; }
        public string sysMode { get; set; }
        /// <summary>
        /// startIn and startOut are numbers here, while both flags are text, unlike SettingInfo in
        /// the login reply, which holds the flags as booleans.
        /// </summary>
        public double startIn { get; set; }
        public double startOut { get; set; }
        public string startPositionFlag { get; set; }
        public string inertiaCompensationFlag { get; set; }
        public int inertiaCompensationLevel { get; set; }

        /// <summary>
        /// 绝对百分比值
        /// </summary>
        public string maxPullPower { get; set; }
        /// <summary>
        /// A/B档
        /// </summary>
        public string pullPowerLevel { get; set; }

        public int primaryKey { get; set; }
    }

    public class HttpSettingsInfo
    {
        public string success { get; set; }
        public SystemSettingsHttpApiData data { get; set; }
        public string traceId { get; set; }
    }
}
