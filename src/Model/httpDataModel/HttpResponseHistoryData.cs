/*
 * Describes a paged list of past exercise records. HttpHistoryDataModel carries success, the page
 * index and size, total and a traceId around a list of HistoryDataItem. Each item holds one
 * exercise of a plan: its plan group, name and type, begin and end times, total and current
 * counts, the speed, power, elastic and resistance settings, and standard values. The nested
 * OperationUserDynamic, DictDynamic and FileDynamic types are shared with the login reply.
 */
using System.Collections.Generic;

namespace WinPadTrainingApp.Model.httpDataModel
{
    /// <summary>
    /// 每次动作运动
    /// </summary>
    public class HistoryDataItem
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
        /// Nullable, so a record can lack any of these settings; readers must check HasValue before
        /// using the value.
        /// </summary>
        public double? speedIn { get; set; }
        public double? speedOut { get; set; }
        public double? powerIn { get; set; }
        public double? powerOut { get; set; }
        public double? elasticRatio { get; set; }
        public double? resistanceRatio { get; set; }

        /// <summary>
        /// Standard values are held as text, so any arithmetic on them needs parsing first.
        /// </summary>
        public string standardAvgPower { get; set; }
        public string standardPeakPower { get; set; }
        public string standardAvgSpeed { get; set; }
        public string standardPeakSpeed { get; set; }

        public string standardRfd { get; set; }
        /// <summary>
        /// Here the flags are strings, while HttpPlanItem declares the same names as nullable
        /// booleans.
        /// </summary>
        public string recordFlag { get; set; }
        public string exerciseFlag { get; set; }
        public bool isDel { get; set; }
        public int primaryKey { get; set; }
    }

    public class HttpHistoryDataModel
    {
        public string success { get; set; }
        public List<HistoryDataItem> data { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public int total { get; set; }
        public string traceId { get; set; }

    }
}
