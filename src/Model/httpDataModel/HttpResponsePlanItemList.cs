/*
 * Describes a paged list of plan exercises. HttpPlanItemListModel carries success, the page index
 * and size, total and a traceId around a list of HttpPlanItem. Each item holds the plan and group
 * ids, name and type, begin and end times, total and current counts, the speed, power, elastic and
 * resistance settings, and standard values as text.
 */
using System.Collections.Generic;

namespace WinPadTrainingApp.Model.httpDataModel
{
    /// <summary>
    /// 每次动作数据
    /// </summary>
    public class HttpPlanItem
    {
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string createBy { get; set; }
        public string updateBy { get; set; }
        public OperationUserDynamic operationUserDynamic { get; set; }
        public DictDynamic dictDynamic { get; set; }
        public FileDynamic fileDynamic { get; set; }
        public int planId { get; set; }
        public int userId { get; set; }
        public int planGroupId { get; set; }
        public string planType { get; set; }
        public string planName { get; set; }
        public string trainingBeginTime { get; set; }
        public string trainingEndTime { get; set; }
        public int totalCount { get; set; }
        public int currentCount { get; set; }
        /// <summary>
        /// Nullable, so an exercise can lack any of these settings; readers must check HasValue.
        /// </summary>
        public double? speedIn { get; set; }
        public double? speedOut { get; set; }
        public double? powerIn { get; set; }
        public double? powerOut { get; set; }
        public double? elasticRatio { get; set; }
        public double? resistanceRatio { get; set; }

        public string standardAvgPower { get; set; }
        public string standardPeakPower { get; set; }
        public string standardAvgSpeed { get; set; }
        public string standardPeakSpeed { get; set; }

        public string standardRfd { get; set; }
        /// <summary>
        /// The flags here are nullable booleans, while HistoryDataItem holds the same names as
        /// strings.
        /// </summary>
        public bool? recordFlag { get; set; }
        public bool? exerciseFlag { get; set; }
        public bool? isDel { get; set; }
        public int primaryKey { get; set; }
    }

    /// <summary>
    /// 每次动作计划列表
    /// </summary>
    public class HttpPlanItemListModel
    {
        public string success { get; set; }
        public List<HttpPlanItem> data { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public int total { get; set; }
        public string traceId { get; set; }
    }
}
