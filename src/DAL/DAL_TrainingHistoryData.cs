/*
 * Turns one finished training session into stored history and reads that history back from the
 * local SQLite database through the Sqlite helper. GenSummaryResultData groups the session's
 * real-time samples by repetition (Co) and derives concentric, eccentric, maximum, average and
 * total figures per metric. It fills both display rows and a TrainingResultSummaryData.
 * SaveTrainingData takes that summary plus the raw samples, writes one summary row under a new
 * GUID and splits the serialized samples into chunked detail rows. The two readers list a user's
 * recent summaries and rebuild one session's samples from its chunks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp.DAL
{

    /// <summary>
    /// Holds only static methods and no state of its own; every query is built as inline SQL text
    /// and run through the Sqlite helper.
    /// </summary>
    public class DAL_TrainingHistoryData
    {
        #region 历史记录
        /// <summary>
        /// Expects summaryData to come from GenSummaryResultData, since targetCount and
        /// trainingCount are read from its Count entry, where both the target and the repetition
        /// count are stored.
        /// </summary>
        public static void SaveTrainingData(UserTrainingResultModel data, TrainingResultSummaryData summaryData)
        {
            string strsql;
            // The whole summary is kept as JSON in resultJson, which is the only source
            // GetHistorySummaryResultDataFromLocal uses to rebuild settings and figures.
            var jsonSummary = JsonConvert.SerializeObject(summaryData);

            // 1.2、训练结果汇总数据存到TrainingSummaryData表
            var trainingId = Guid.NewGuid().ToString();
            // The new GUID is the key that ties this summary row to every detail chunk below.
            // trainingResult is the AND of the power, speed, strength, energy, RFD, movement and
            // count finished flags, written as the bool's text. Single quotes in the JSON are
            // doubled so it fits inside the SQL string literal.
            strsql = @"insert into TrainingSummaryData (trainingID,trainingMode,trainingStartTime,trainingStopTime,userId,trainingResult,resultJson,targetCount,trainingCount) values ('"
                            +trainingId+ "',"
                            +$"{data.TrainingMode},"
                            + "'" + data.StartTime.DateTimeToDBStr() + "'" + ","
                            + "'" + data.StopTime.DateTimeToDBStr() + "'" + ","
                            +$"'{UserSettingsDataModel.Instance.DeviceInfo.LoginUserID}',"
                            +$"{summaryData.Power.FinishedFlag & summaryData.Speed.FinishedFlag & summaryData.Strength.FinishedFlag & summaryData.Energe.FinishedFlag & summaryData.RFD.FinishedFlag & summaryData.Pos.FinishedFlag & summaryData.Count.FinishedFlag} ,"
                            + $"'{jsonSummary.Replace("'", "''")}',"
                            + $"{summaryData.Count.Tartget},{summaryData.Count.MaxValue}"
                            + ")";
            // The summary row is inserted before the detail rows, each as a separate statement.
            Sqlite.ExecuteNonQuery(strsql);

            string Json = "";
            // Distance is the chunk size in characters for the detail JSON.
            int Distance = 30000;
            int length = 0;
            // When more than 100 distinct repetition values exist, only samples with Co below 100
            // are serialized. For example, with 150 repetitions, samples belonging to repetitions
            // 100 and above are left out of the stored detail.
            if (data.RealTimeDatas.GroupBy(a => a.Co).Count() > 100)
            {
                Json = JsonConvert.SerializeObject(data.RealTimeDatas.Where(x => x.Co < 100));
            }
            else
            {
                Json = JsonConvert.SerializeObject(data.RealTimeDatas);
            }
            // Runs Json.Length / Distance + 1 times, with the last pass taking the remainder. For
            // 65,000 characters: j = 0, 1, 2 with lengths 30,000, 30,000 and 5,000. For exactly
            // 60,000 characters, j = 2 gets length 0 and inserts an empty chunk.
            for (int j = 0; j <= Json.Length / Distance; j++)
            {
                if (j == (Json.Length / Distance))
                    length = Json.Length - (j * Distance);
                else
                    length = Distance;

                // dataIndex records the chunk position j. Quotes are doubled after the substring
                // is taken, so chunk boundaries are counted in unescaped characters.
                strsql = @"Insert into TrainingDetailData (TrainingID,dataIndex,trainingDetailData) values ('"
                            + trainingId + "',"
                           + $"{j},"
                            + "'" + Json.Substring(j * Distance, length).Replace("'", "''") + "')";
                Sqlite.ExecuteNonQuery(strsql);

            }
        }


        /// <summary>
        /// 生成详细统计数据，并将详细统计数据存储到summaryData，
        /// 返回统计所用数据显示list
        /// </summary>
        /// <param name="data"></param>
        /// <param name="saveData"></param>
        /// <returns></returns>
        public static List<ShowSummaryItem> GenSummaryResultData(UserTrainingResultModel data, out TrainingResultSummaryData saveData)
        {
            // saveData is filled alongside the display rows, so both always carry the same
            // numbers, apart from the "-" placeholders shown for some display cells.
            saveData = new TrainingResultSummaryData();
            // Snapshots the settings used for this session; the history list later shows any of
            // these that are zero or below as "--".
            var settings = new TrainingSettings();
            // 1、设置相关数据
            settings.ConStrength = data.UsedConStrength;
            settings.EccStrength = data.UsedEccStrength;
            settings.ConSpeed = data.UsedConSpeed;
            settings.EccSpeed = data.UsedEccSpeed;
            settings.Elasticity = data.UsedElasticity;
            settings.Resistance = data.UsedResistance;
            saveData.Settings = settings;

            // 2、结果汇总数据
            List<ShowSummaryItem> items = new List<ShowSummaryItem>();
            // 2.1、功率
            ShowSummaryItem powerItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_power"]
            };
            // Each row's label comes from the WPF application resources, so this method needs
            // Application.Current and a resource with that key.
            ShowSummaryItem strengthItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_strength"]
            };
            ShowSummaryItem speedItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_speed"]
            };
            ShowSummaryItem posItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_movement"]
            };
            ShowSummaryItem energyItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_energy"]
            };
            ShowSummaryItem rfdItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_rfd"]
            };
            ShowSummaryItem timeItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_time"]
            };
            ShowSummaryItem countItem = new ShowSummaryItem
            {
                Name = (string)Application.Current.Resources["param_count"]
            };
            // 2.2、目标
            var targets = TrainingTargetModel.Instance;
            // Targets are read once from the TrainingTargetModel singleton and copied into both
            // the saved summary and the display rows.
            int powerTarget = targets.PowerTarget;
            int strengthTarget = targets.StrengthTarget;
            int speedTarget = targets.SpeedTarget;
            int movementTarget = targets.MovementTarget;
            int energyTarget = targets.EnergyTarget;
            int rfdTarget = targets.RfdTarget;
            int timeTarget = targets.TimeTarget;
            int countTarget = targets.CountTarget;
            saveData.Power.Tartget = powerTarget;
            saveData.Strength.Tartget = strengthTarget;
            saveData.Speed.Tartget = speedTarget;
            saveData.Pos.Tartget = movementTarget;
            saveData.Energe.Tartget = energyTarget;
            saveData.RFD.Tartget = rfdTarget;
            saveData.Time.Tartget = timeTarget;
            saveData.Count.Tartget = countTarget;
            powerItem.Target = powerTarget.ToString();
            strengthItem.Target = strengthTarget.ToString();
            speedItem.Target = speedTarget.ToString();
            posItem.Target = movementTarget.ToString();
            energyItem.Target = energyTarget.ToString();
            rfdItem.Target = rfdTarget.ToString();
            timeItem.Target = timeTarget.ToString();
            countItem.Target = countTarget.ToString();


            // 2.3、向心
            float powerCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.Po))
                ;
            // Each concentric figure, like powerCon above, keeps only Con samples, groups them by
            // repetition, takes a per-repetition value and sums across repetitions. Example:
            // repetition 1 power samples 100 and 200 average to 150, and repetition 2 with a
            // single sample of 300 gives 300, so powerCon = 450.
            float strengthCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.St))
                ;
            float speedCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.Sp))
                ;
            float posCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum((x) => x.Average(c => c.Pos))
                ;
            // Energy and time take the per-repetition maximum rather than the average before
            // summing.
            float energyCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum(x => x.Max(c => c.En))
                ;
            float rfdCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.RFD))
                ;
            float timeCon = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Con)
                .GroupBy(a => a.Co)
                .Sum(x => x.Max(c => c.Ti))
                ;
            // Raw floats go to saveData. The display rows get one-decimal strings, with speed and
            // RFD shown as "-" in this column.
            saveData.Power.ConCount = powerCon;
            saveData.Strength.ConCount = strengthCon;
            saveData.Speed.ConCount = speedCon;
            saveData.Pos.ConCount = posCon;
            saveData.Energe.ConCount = energyCon;
            saveData.RFD.ConCount = rfdCon;
            saveData.Time.ConCount = timeCon;
            powerItem.ConCount = powerCon.ToString("F1");
            strengthItem.ConCount = strengthCon.ToString("F1");
            speedItem.ConCount = "-";
            posItem.ConCount = posCon.ToString("F1");
            energyItem.ConCount = energyCon.ToString("F1");
            rfdItem.ConCount = "-";
            timeItem.ConCount = timeCon.ToString("F1");

            // 2.4、离心
            float powerEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.Po))
                ;
            // Eccentric figures repeat the concentric pattern, using Ecc samples instead.
            float strengthEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.St))
                ;
            float speedEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.Sp))
                ;
            float posEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum((x) => x.Average(c => c.Pos))
                ;
            float energyEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum(x => x.Max(c => c.En))
                ;
            float rfdEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum(x => x.Average(c => c.RFD))
                ;
            float timeEcc = data.RealTimeDatas
                .FindAll(x => x.TS == RealTimeDataType.Ecc)
                .GroupBy(a => a.Co)
                .Sum(x => x.Max(c => c.Ti))
                ;
            // Only power's eccentric sum is made positive, and that absolute value is also what
            // the average and total use. The other eccentric sums keep their sign.
            saveData.Power.EccCount = Math.Abs(powerEcc);
            saveData.Strength.EccCount = strengthEcc;
            saveData.Speed.EccCount = speedEcc;
            saveData.Pos.EccCount = posEcc;
            saveData.Energe.EccCount = energyEcc;
            saveData.RFD.EccCount = rfdEcc;
            saveData.Time.EccCount = timeEcc;
            powerItem.EccCount = Math.Abs(powerEcc).ToString("F1");
            strengthItem.EccCount = strengthEcc.ToString("F1");
            speedItem.EccCount = "-";
            posItem.EccCount = posEcc.ToString("F1");
            energyItem.EccCount = energyEcc.ToString("F1");
            rfdItem.EccCount = "-";
            timeItem.EccCount = timeEcc.ToString("F1");

            // 2.5 最大值
            float powerMax = data.RealTimeDatas.Max(x => x.Po);
            // Maxima span all samples regardless of phase. Enumerable.Max throws
            // InvalidOperationException if RealTimeDatas is empty, so a session needs at least one
            // sample.
            float strengthMax = data.RealTimeDatas.Max(x => x.St);
            float speedMax = data.RealTimeDatas.Max(x => x.Sp);
            float posMax = data.RealTimeDatas.Max(x => x.Pos);
            float energyMax = data.RealTimeDatas.Max(x => x.En);
            float rfdMax = data.RealTimeDatas.Max(x => x.RFD);
            float timeMax = data.RealTimeDatas.Max(x => x.Ti);
            powerItem.MaxValue = powerMax.ToString("F1");
            strengthItem.MaxValue = strengthMax.ToString("F1");
            speedItem.MaxValue = speedMax.ToString("F1");
            posItem.MaxValue = posMax.ToString("F1");
            energyItem.MaxValue = energyMax.ToString("F1");
            rfdItem.MaxValue = rfdMax.ToString("F1");
            timeItem.MaxValue = timeMax.ToString("F1");
            saveData.Power.MaxValue = powerMax;
            saveData.Strength.MaxValue = strengthMax;
            saveData.Speed.MaxValue = speedMax;
            saveData.Pos.MaxValue = posMax;
            saveData.Energe.MaxValue = energyMax;
            saveData.RFD.MaxValue = rfdMax;
            saveData.Time.MaxValue = timeMax;

            // 2.6 平均值
            int count = data.RealTimeDatas.GroupBy(a => a.Co).Count();
            // count is the number of distinct repetitions across both phases, so each average is a
            // per-repetition mean. Example: powerCon 450, powerEcc -150 and 2 repetitions give
            // (450 + 150) / 2 = 300.
            float powerAvg = (powerCon + Math.Abs(powerEcc)) / count;
            float strengthAvg = (strengthCon + strengthEcc) / count;
            float speedAvg = (speedCon + speedEcc) / count;
            float posAvg = (posCon + posEcc) / count;
            float energeAvg = (energyCon + energyEcc) / count;
            float rfdAvg = (rfdCon + rfdEcc) / count;
            float timeAvg = (timeCon + timeEcc) / count;
            powerItem.AvgValue = powerAvg.ToString("F1");
            strengthItem.AvgValue = strengthAvg.ToString("F1");
            speedItem.AvgValue = speedAvg.ToString("F1");
            posItem.AvgValue = posAvg.ToString("F1");
            energyItem.AvgValue = energeAvg.ToString("F1");
            // The RFD average is computed and saved but shown as "-".
            rfdItem.AvgValue = "-";
            timeItem.AvgValue = timeAvg.ToString("F1");
            saveData.Power.AvgValue = powerAvg;
            saveData.Strength.AvgValue = strengthAvg;
            saveData.Speed.AvgValue = speedAvg;
            saveData.Pos.AvgValue = posAvg;
            saveData.Energe.AvgValue = energeAvg;
            saveData.RFD.AvgValue = rfdAvg;
            saveData.Time.AvgValue = timeAvg;

            // 2.7、都
            float powerAll = powerCon + Math.Abs(powerEcc);
            // Totals are the concentric sum plus the eccentric sum, the same numerators the
            // averages used.
            float strengthAll = strengthCon + strengthEcc;
            float speedAll = speedCon + speedEcc;
            float posAll = posCon + posEcc;
            float energyAll = energyCon + energyEcc;
            float rfdAll = rfdCon + rfdEcc;
            float timeAll = timeCon + timeEcc;
            powerItem.CountAll = powerAll.ToString("F1");
            strengthItem.CountAll = strengthAll.ToString("F1");
            speedItem.CountAll = "-";
            posItem.CountAll = posAll.ToString("F1");
            energyItem.CountAll = energyAll.ToString("F1");
            rfdItem.CountAll = "-";
            timeItem.CountAll = timeAll.ToString("F1");
            saveData.Power.CountAll = powerAll;
            saveData.Strength.CountAll = strengthAll;
            saveData.Speed.CountAll = speedAll;
            saveData.Pos.CountAll = posAll;
            saveData.Energe.CountAll = energyAll;
            saveData.RFD.CountAll = rfdAll;
            saveData.Time.CountAll = timeAll;

            // 2.8、是否完成
            powerItem.FinishedFlag = powerAll >= powerTarget;
            // Power, strength, movement, energy and time count as finished when their total
            // reaches the target. Speed and RFD compare their single maximum instead. Example:
            // speedMax 1.2 against a target of 1 is finished.
            strengthItem.FinishedFlag = strengthAll >= strengthTarget;
            speedItem.FinishedFlag = speedMax >= speedTarget;
            posItem.FinishedFlag = posAll >= movementTarget;
            energyItem.FinishedFlag = energyAll >= energyTarget;
            rfdItem.FinishedFlag = rfdMax >= rfdTarget;
            timeItem.FinishedFlag = timeAll >= timeTarget;

            // The same comparisons are repeated for saveData, whose flags SaveTrainingData ANDs
            // into trainingResult.
            saveData.Power.FinishedFlag = powerAll >= powerTarget;
            saveData.Strength.FinishedFlag = strengthAll >= strengthTarget;
            saveData.Speed.FinishedFlag = speedMax >= speedTarget;
            saveData.Pos.FinishedFlag = posAll >= movementTarget;
            saveData.Energe.FinishedFlag = energyAll >= energyTarget;
            saveData.RFD.FinishedFlag = rfdMax >= rfdTarget;
            saveData.Time.FinishedFlag = timeAll >= timeTarget;


            // 2.9 、次数比较特殊
            int cc = data.RealTimeDatas
                .GroupBy(a => a.Co).Count();
            // The count row shows the repetition count in every column, and its finished flag is
            // true once the count reaches countTarget.
            countItem.ConCount = cc.ToString();
            countItem.EccCount = cc.ToString();
            countItem.MaxValue = cc.ToString();
            countItem.AvgValue = cc.ToString();
            countItem.CountAll = cc.ToString();
            countItem.FinishedFlag = cc >= countTarget;
            saveData.Count.FinishedFlag = cc >= countTarget;
            saveData.Count.ConCount = cc;
            saveData.Count.EccCount = cc;
            saveData.Count.MaxValue = cc;
            saveData.Count.AvgValue = cc;
            saveData.Count.CountAll = cc;


            // 记录
            items.Add(powerItem);
            // The row order is fixed: power, strength, speed, movement, energy, RFD, time, then
            // count.
            items.Add(strengthItem);
            items.Add(speedItem);
            items.Add(posItem);
            items.Add(energyItem);
            items.Add(rfdItem);
            items.Add(timeItem);
            items.Add(countItem);
            return items;
        }


        /// <summary>
        /// 获取训练历史汇总数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<TrainingHistoryModel> GetHistorySummaryResultDataFromLocal(int UserId)
        {
            // Returns an empty collection when the query yields no dataset or no rows.
            ObservableCollection<TrainingHistoryModel> lists = new ObservableCollection<TrainingHistoryModel>();
            // Keeps only this user's sessions whose stop time is later than ten days before now,
            // newest start time first. The cutoff uses the "s" sortable format. Columns are later
            // read by position, so this column order must stay as written.
            var strsql = @"select a.trainingMode,a.trainingStartTime,a.trainingStopTime,a.trainingCount,a.targetCount,a.resultJson,a.trainingResult, a.trainingId "
                        + $"from TrainingSummaryData a where a.userid = {UserId} and a.trainingStopTime > '{DateTime.Now.AddDays(-10).ToString("s")}' Order By a.trainingStartTime Desc;";
            var ds = Sqlite.ExecuteDataset(strsql);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    TrainingHistoryModel item = new TrainingHistoryModel();
                    // Column 5 is resultJson, from which settings and the full summary are
                    // rebuilt.
                    string str = row[5].ToString();
                    var summaryData = JsonConvert.DeserializeObject<TrainingResultSummaryData>(str);
                    // The direct casts require the provider to return column 0 as int and column 1
                    // as DateTime; any other type throws InvalidCastException.
                    item.TrainingModeNo = (int)row[0];
                    item.HistoryId = row[7].ToString();
                    item.TrainingTime = ((DateTime)row[1]).ToString("yyyy-MM-dd HH:mm:ss");
                    // Settings of zero or below are shown as "--"; other values get one decimal
                    // place.
                    item.ConStrengthValue = summaryData.Settings.ConStrength > 0 ? summaryData.Settings.ConStrength.ToString("F1") : "--";
                    item.EccStrengthValue = summaryData.Settings.EccStrength > 0 ? summaryData.Settings.EccStrength.ToString("F1") : "--";
                    item.ConSpeedValue = summaryData.Settings.ConSpeed > 0 ? summaryData.Settings.ConSpeed.ToString("F1") : "--";
                    item.EccSpeedValue = summaryData.Settings.EccSpeed > 0 ? summaryData.Settings.EccSpeed.ToString("F1") : "--";
                    item.ElasticityValue = summaryData.Settings.Elasticity > 0 ? summaryData.Settings.Elasticity.ToString("F1") : "--";
                    item.ResistanceValue = summaryData.Settings.Resistance > 0 ? summaryData.Settings.Resistance.ToString("F1") : "--";
                    item.ShowSummaryItems = summaryData;
                    lists.Add(item);
                }

            }
            // A copy sorted by the formatted time string is built, while the returned collection
            // keeps the query's start-time-descending order.
            var orderLists = lists.OrderByDescending(o => o.TrainingTime).ToList();
            return lists;
        }

        /// <summary>
        /// Rebuilds the sample list for one training ID from the chunk rows written by
        /// SaveTrainingData. Returns an empty list when no dataset comes back.
        /// </summary>
        public static List<RealTimeData> GetHistroyDetailDataFromLocal(string id)
        {
            List<RealTimeData> lists = new List<RealTimeData>();
            // GROUP_CONCAT with an empty separator joins the chunks back into one JSON string.
            // Quotes in id are doubled to keep it inside the literal.
            var strsql = $"SELECT GROUP_CONCAT(trainingDetailData, '') FROM TrainingDetailData WHERE trainingID = '{id?.Replace("'", "''")}';";
            var ds = Sqlite.ExecuteDataset(strsql);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                string str = ds.Tables[0].Rows[0][0].ToString();
                // The samples come back as stored, so a session saved with more than 100
                // repetitions only holds those with Co below 100.
                lists = JsonConvert.DeserializeObject<List<RealTimeData>>(str);
            }
            return lists;
        }
        #endregion
    }
}
