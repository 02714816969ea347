/*
 * Checks that DAL_TrainingHistoryData stores a finished training in the local SQLite tables in the
 * shape its readers expect. It covers three cases: summary columns with the types the listing
 * casts to, sample lists split over several detail rows and joined back intact, and old trainings
 * left out of the listing. Every test works on the static UserTrainingResultModel and
 * UserSettingsDataModel instances. The constructor, which xUnit runs before each test, empties
 * both tables and resets those instances to a five-minute M04 training with 500 samples and user
 * id 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Newtonsoft.Json;
using WinPadTrainingApp.DAL;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    public class LocalHistoryTests
    {
        private readonly UserTrainingResultModel training = UserTrainingResultModel.Instance;

        public LocalHistoryTests()
        {
            // Emptying both tables lets LastSummaryRow and the detail-row count see only the rows
            // written by the current test.
            Sqlite.ExecuteNonQuery("delete from TrainingSummaryData; delete from TrainingDetailData;");
            training.TrainingMode = (int)TrainingMode.M04;
            training.StartTime = DateTime.Now.AddMinutes(-5);
            training.StopTime = DateTime.Now;
            training.RealTimeDatas = Samples(10);
            // Each test starts as user 0; the first test sets 8 to check the stored userId column.
            UserSettingsDataModel.Instance.DeviceInfo.LoginUserID = 0;
        }

        /// <summary>
        /// Builds 50 samples per repetition. The first 25 are concentric and the last 25 eccentric,
        /// Co is the repetition index, and Po rises by 1.5 per sample up to 49 × 1.5 = 73.5, the
        /// same peak that Summary reports.
        /// </summary>
        private static List<RealTimeData> Samples(int repetitions)
        {
            List<RealTimeData> samples = new List<RealTimeData>();
            for (int co = 0; co < repetitions; co++)
                for (int i = 0; i < 50; i++)
                    samples.Add(new RealTimeData { TS = i < 25 ? RealTimeDataType.Con : RealTimeDataType.Ecc, Co = co, Po = i * 1.5f, St = 20.25f, Pos = i / 50f, Sp = 0.75f, RFD = 3, En = i, Ti = 0.5f });
            return samples;
        }

        /// <summary>
        /// A fixed summary the first test finds again: Count.Tartget goes to the targetCount column
        /// and Count.MaxValue to trainingCount, while the settings and the power peak survive
        /// inside resultJson.
        /// </summary>
        private static TrainingResultSummaryData Summary()
        {
            TrainingResultSummaryData summary = new TrainingResultSummaryData();
            summary.Settings.ConStrength = 20.5;
            summary.Settings.EccSpeed = 0.8;
            summary.Count.Tartget = 12;
            summary.Count.MaxValue = 10;
            summary.Power.MaxValue = 73.5f;
            return summary;
        }

        /// <summary>
        /// Returns the newest summary row by rowid. The tests read it by position, so the select
        /// list order (mode, start, stop, json, target, count, id, user) must stay as it is.
        /// </summary>
        private static DataRow LastSummaryRow()
        {
            return Sqlite.ExecuteDataset("select trainingMode, trainingStartTime, trainingStopTime, resultJson, targetCount, trainingCount, trainingID, userId from TrainingSummaryData order by rowid desc limit 1").Tables[0].Rows[0];
        }

        [Fact]
        public void SavedTrainingIsStoredWithTheTypesTheListingReads()
        {
            // The row is kept under the logged-in user's id, which the listing filters on.
            UserSettingsDataModel.Instance.DeviceInfo.LoginUserID = 8;
            DAL_TrainingHistoryData.SaveTrainingData(training, Summary());

            DataRow row = LastSummaryRow();
            // The listing casts column 0 to int and column 1 to DateTime.
            Assert.Equal((int)TrainingMode.M04, (int)row[0]);
            // The sortable "s" format drops fractions of a second, so only the stored date and
            // time to the second have to match.
            Assert.Equal(training.StartTime.ToString("s"), ((DateTime)row[1]).ToString("s"));
            TrainingResultSummaryData stored = JsonConvert.DeserializeObject<TrainingResultSummaryData>(row[3].ToString());
            Assert.Equal(20.5, stored.Settings.ConStrength);
            Assert.Equal(0.8, stored.Settings.EccSpeed);
            Assert.Equal(73.5f, stored.Power.MaxValue);
            // These are target count 12, training count 10 and the login id 8 set above.
            Assert.Equal(new[] { 12, 10, 8 }, new[] { Convert.ToInt32(row[4]), Convert.ToInt32(row[5]), Convert.ToInt32(row[7]) });
        }

        [Fact]
        public void SamplesLongerThanOnePieceReadBackWhole()
        {
            // 40 repetitions give 2000 samples, whose JSON passes 60000 characters, so the detail
            // data cannot fit in one piece.
            training.RealTimeDatas = Samples(40);
            string json = JsonConvert.SerializeObject(training.RealTimeDatas);
            Assert.True(json.Length > 60000);
            DAL_TrainingHistoryData.SaveTrainingData(training, Summary());

            string id = LastSummaryRow()[6].ToString();
            using (SQLiteConnection connection = Sqlite.Open())
            using (SQLiteCommand count = new SQLiteCommand("select count(*) from TrainingDetailData where TrainingID = @id", connection))
            {
                count.Parameters.AddWithValue("@id", id);
                // Pieces hold 30000 characters each, so JSON of, for example, 65000 characters
                // would need 65000 / 30000 + 1 = 3 rows.
                Assert.Equal(json.Length / 30000 + 1, Convert.ToInt32(count.ExecuteScalar()));
            }
            List<RealTimeData> back = DAL_TrainingHistoryData.GetHistroyDetailDataFromLocal(id);
            // Comparing the serialized text checks both the order of the joined pieces and every
            // sample value.
            Assert.Equal(json, JsonConvert.SerializeObject(back));
        }

        [Fact]
        public void TrainingStoppedMoreThanTenDaysAgoIsNotListed()
        {
            // The training stopped 11 days ago, one day past the ten days the test name allows.
            training.StartTime = DateTime.Now.AddDays(-11).AddMinutes(-5);
            training.StopTime = DateTime.Now.AddDays(-11);
            DAL_TrainingHistoryData.SaveTrainingData(training, Summary());

            Assert.Empty(DAL_TrainingHistoryData.GetHistorySummaryResultDataFromLocal(0));
        }
    }
}
