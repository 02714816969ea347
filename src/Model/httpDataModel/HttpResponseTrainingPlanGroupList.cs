/*
 * Describes a paged list of plan groups. HttpPlanGroupListModel carries success, the page index
 * and size, total and a traceId around a list of HttpPlanGroupItem. Each item holds a group's
 * name, introduction, equipment, cover picture, schedule and amount counts, and begin time.
 */
using System.Collections.Generic;

namespace WinPadTrainingApp.Model.httpDataModel
{
    /// <summary>
    /// 计划合集数据
    /// </summary>
    public class HttpPlanGroupItem
    {
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string createBy { get; set; }
        public string updateBy { get; set; }
        public OperationUserDynamic operationUserDynamic { get; set; }
        public DictDynamic dictDynamic { get; set; }
        public FileDynamic fileDynamic { get; set; }
        public int planGroupId { get; set; }
        public int userId { get; set; }
        public string pgName { get; set; }
        public string pgIntroduce { get; set; }
        public string equipment { get; set; }
        public string coverPicture { get; set; }
        /// <summary>
        /// planSchedule and planAmount are plain integers, so an absent value reads as 0.
        /// </summary>
        public int planSchedule { get; set; }
        public int planAmount { get; set; }
        public string trainingBeginTime { get; set; }
        /// <summary>
        /// The flags in this item are text rather than booleans.
        /// </summary>
        public string recordFlag { get; set; }
        public string isDel { get; set; }
        public int primaryKey { get; set; }
    }

    /// <summary>
    /// 计划合集列表
    /// </summary>
    public class HttpPlanGroupListModel
    {
        public string success { get; set; }
        public List<HttpPlanGroupItem> data { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public int total { get; set; }
        public string traceId { get; set; }
    }
}
