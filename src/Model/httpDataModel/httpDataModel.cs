/*
 * Describes the body that closes a training plan: HttpTrainingPlanCloseModel carries the user and
 * plan ids and a list of TableDataItem rows. Each row names a statistic type with its in, out,
 * maximum, average, total, target and finish values.
 */
using System.Collections.Generic;

namespace WinPadTrainingApp.Model.httpDataModel
{
    /// <summary>
    /// 表格数据Model
    /// </summary>
    public class TableDataItem
    {
        /// <summary>
        /// Every value is text, so numbers must be formatted to strings before they are placed
        /// here.
        /// </summary>
        public string type { get; set; }
        public string inVal { get; set; }
        public string outVal { get; set; }
        public string maxVal { get; set; }
        public string avgVal { get; set; }
        public string allVal { get; set; }
        public string targetVal { get; set; }
        public string finishVal { get; set; }
    }

    public class HttpTrainingPlanCloseModel
    {
        public int userId { get; set; }
        public int planId { get; set; }
        public List<TableDataItem> tableData { get; set; }
    }
}
