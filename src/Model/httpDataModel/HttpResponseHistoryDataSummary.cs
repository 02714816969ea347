/*
 * Describes a paged list of per-plan statistics. HttpHistoryDataSummaryModel carries success, the
 * page index and size, total and a traceId around a list of HttpHistorySummaryItem. Each item
 * names a statistic type for a user and plan, with target, in, out, maximum, average and total
 * values and a finish value.
 */
using System.Collections.Generic;

namespace WinPadTrainingApp.Model.httpDataModel
{
    /// <summary>
    /// 每次训练统计类数据
    /// </summary>
    public class HttpHistorySummaryItem
    {
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string createBy { get; set; }
        public string updateBy { get; set; }
        public OperationUserDynamic operationUserDynamic { get; set; }
        public DictDynamic dictDynamic { get; set; }
        public FileDynamic fileDynamic { get; set; }
        public int statisticsId { get; set; }
        public int userId { get; set; }
        public int planId { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Nullable, so a statistic can lack any of these values.
        /// </summary>
        public double? targetVal { get; set; }
        public double? inVal { get; set; }
        public double? outVal { get; set; }
        public double? maxVal { get; set; }
        public double? avgVal { get; set; }
        public double? allVal { get; set; }
        /// <summary>
        /// finishVal and isDel are text, unlike the numeric values above.
        /// </summary>
        public string finishVal { get; set; }

        public string isDel { get; set; }
        public int primaryKey { get; set; }
    }

    /// <summary>
    /// 每次运动统计数据
    /// </summary>
    public class HttpHistoryDataSummaryModel
    {
        public string success { get; set; }
        public List<HttpHistorySummaryItem> data { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public int total { get; set; }
        public string traceId { get; set; }
    }
}
