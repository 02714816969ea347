/*
 * Turns one training result summary into two outputs: rows for the screen and a JSON body for
 * upload. SummaryItem holds one metric's numbers, and TrainingSettings holds setting values;
 * neither has any logic. ShowSummaryItem is a row of display text for data binding. DbDataToShow
 * reads eight metric blocks from a TrainingResultSummaryData and builds eight ShowSummaryItem
 * rows. ResultDataToHttpServer reads the same eight blocks, adds the user and plan IDs from a
 * DeviceInfoMode, and serializes the result with Newtonsoft.Json. Neither converter checks for
 * null, so a null argument or a null metric block throws NullReferenceException.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Windows;
using WinPadTrainingApp.Model.httpDataModel;

namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// One metric's result numbers. The converters read every property of each metric block in
    /// TrainingResultSummaryData by these names.
    /// </summary>
    public class SummaryItem
    {
        /// <summary>
        /// Tartget is an int, so both converters print it with a plain ToString() and no decimals
        /// (50 gives "50"). The double properties below are formatted with "F1" or "F0".
        /// </summary>
        public int Tartget { get; set; }
        public double ConCount { get; set; }
        public double EccCount { get; set; }
        public double MaxValue { get; set; }
        public double AvgValue { get; set; }
        public double CountAll { get; set; }
        public bool FinishedFlag { get; set; }

        public SummaryItem()
        {

        }
    }

    /// <summary>
    /// Plain holder for training setting values. Elasticity and Resistance are ints and the rest
    /// are doubles. Nothing in this file reads or writes it.
    /// </summary>
    public class TrainingSettings
    {
        public double ConStrength { get; set; }
        public double EccStrength { get; set; }
        public double ConSpeed { get; set; }
        public double EccSpeed { get; set; }

        public int Elasticity { get; set; }
        public int Resistance { get; set; }
        public TrainingSettings()
        {
        }
    }

    /// <summary>
    /// One row of the summary table, held as text so a cell can show either a formatted number or
    /// the "-" placeholder. Each setter raises PropertyChanged through MvvmLight's expression
    /// overload, which takes the property name from the lambda. A bound view therefore refreshes on
    /// every assignment, including one that sets the same value again.
    /// </summary>
    public class ShowSummaryItem : ObservableObject
    {
        private string _name;
        private string _target;
        private string _conCount;
        private string _eccCount;
        private string _maxValue;
        private string _avgValue;
        private string _countAll;
        private bool _finishedFlag;

        public ShowSummaryItem() { }
        
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Target
        {
            get => _target;
            set
            {
                _target = value;
                RaisePropertyChanged(() => Target);
            }
        }

        public string ConCount
        {
            get => _conCount;
            set
            {
                _conCount = value;
                RaisePropertyChanged(() => ConCount);
            }
        }

        public string EccCount
        {
            get => _eccCount;
            set
            {
                _eccCount = value;
                RaisePropertyChanged(() => EccCount);
            }
        }

        public string MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                RaisePropertyChanged(() => MaxValue);
            }
        }

        public string AvgValue
        {
            get => _avgValue;
            set
            {
                _avgValue = value;
                RaisePropertyChanged(() => AvgValue);
            }
        }

        public string CountAll
        {
            get => _countAll;
            set
            {
                _countAll = value;
                RaisePropertyChanged(() => CountAll);
            }
        }

        public bool FinishedFlag
        {
            get => _finishedFlag;
            set
            {
                _finishedFlag = value;
                RaisePropertyChanged(() => FinishedFlag);
            }
        }
    }


    /// <summary>
    /// Stateless static helpers that map a TrainingResultSummaryData to its display form and its
    /// upload form.
    /// </summary>
    public class SummaryTypeConvert
    {
        /// <summary>
        /// Builds one row per metric in a fixed order: power, strength, speed, movement, energy,
        /// RFD, time, count. The row layout therefore depends on list position, not on any key.
        /// Every value goes through ToString with the current culture, so the decimal separator can
        /// be a comma.
        /// </summary>
        public static List<ShowSummaryItem> DbDataToShow(TrainingResultSummaryData data)
        {

            List<ShowSummaryItem> list = new List<ShowSummaryItem>();

            ShowSummaryItem power = new ShowSummaryItem();
            // The row label comes from the application's resource dictionary, so a running WPF
            // Application with these keys is required. A key whose value is not a string makes the
            // cast throw InvalidCastException.
            power.Name = (string)Application.Current.Resources["param_power"];
            power.Target = data.Power.Tartget.ToString();
            // "F1" rounds to one decimal, so a MaxValue of 12.345 shows as "12.3" and 7 shows as
            // "7.0".
            power.MaxValue = data.Power.MaxValue.ToString("F1");
            power.AvgValue = data.Power.AvgValue.ToString("F1");
            power.ConCount = data.Power.ConCount.ToString("F1");
            power.EccCount = data.Power.EccCount.ToString("F1");
            power.CountAll = data.Power.CountAll.ToString("F1");
            power.FinishedFlag = data.Power.FinishedFlag;

            ShowSummaryItem strength = new ShowSummaryItem();
            strength.Name = (string)Application.Current.Resources["param_strength"];
            strength.Target = data.Strength.Tartget.ToString();
            strength.MaxValue = data.Strength.MaxValue.ToString("F1");
            strength.AvgValue = data.Strength.AvgValue.ToString("F1");
            strength.ConCount = data.Strength.ConCount.ToString("F1");
            strength.EccCount = data.Strength.EccCount.ToString("F1");
            strength.CountAll = data.Strength.CountAll.ToString("F1");
            strength.FinishedFlag = data.Strength.FinishedFlag;

            ShowSummaryItem speed = new ShowSummaryItem();
            speed.Name = (string)Application.Current.Resources["param_speed"];
            speed.Target = data.Speed.Tartget.ToString();
            speed.MaxValue = data.Speed.MaxValue.ToString("F1");
            speed.AvgValue = data.Speed.AvgValue.ToString("F1");
            // The speed row shows only target, max and average. The three count columns get "-"
            // whatever values the data holds.
            speed.ConCount = "-";
            speed.EccCount = "-";
            speed.CountAll = "-";
            speed.FinishedFlag = data.Speed.FinishedFlag;

            ShowSummaryItem pos = new ShowSummaryItem();
            pos.Name = (string)Application.Current.Resources["param_movement"];
            pos.Target = data.Pos.Tartget.ToString();
            pos.MaxValue = data.Pos.MaxValue.ToString("F1");
            pos.AvgValue = data.Pos.AvgValue.ToString("F1");
            pos.ConCount = data.Pos.ConCount.ToString("F1");
            pos.EccCount = data.Pos.EccCount.ToString("F1");
            pos.CountAll = data.Pos.CountAll.ToString("F1");
            pos.FinishedFlag = data.Pos.FinishedFlag;

            ShowSummaryItem energe = new ShowSummaryItem();
            energe.Name = (string)Application.Current.Resources["param_energy"];
            energe.Target = data.Energe.Tartget.ToString();
            energe.MaxValue = data.Energe.MaxValue.ToString("F1");
            energe.AvgValue = data.Energe.AvgValue.ToString("F1");
            energe.ConCount = data.Energe.ConCount.ToString("F1");
            energe.EccCount = data.Energe.EccCount.ToString("F1");
            energe.CountAll = data.Energe.CountAll.ToString("F1");
            energe.FinishedFlag = data.Energe.FinishedFlag;

            ShowSummaryItem rfd = new ShowSummaryItem();
            rfd.Name = (string)Application.Current.Resources["param_rfd"];
            rfd.Target = data.RFD.Tartget.ToString();
            rfd.MaxValue = data.RFD.MaxValue.ToString("F1");
            // The RFD row shows only target and max. Its average and count columns are "-" even
            // though the values exist in data and are uploaded by ResultDataToHttpServer.
            rfd.AvgValue = "-";
            rfd.ConCount = "-";
            rfd.EccCount = "-";
            rfd.CountAll = "-";
            rfd.FinishedFlag = data.RFD.FinishedFlag;

            ShowSummaryItem time = new ShowSummaryItem();
            time.Name = (string)Application.Current.Resources["param_time"];
            time.Target = data.Time.Tartget.ToString();
            time.MaxValue = data.Time.MaxValue.ToString("F1");
            time.AvgValue = data.Time.AvgValue.ToString("F1");
            time.ConCount = data.Time.ConCount.ToString("F1");
            time.EccCount = data.Time.EccCount.ToString("F1");
            time.CountAll = data.Time.CountAll.ToString("F1");
            time.FinishedFlag = data.Time.FinishedFlag;

            ShowSummaryItem count = new ShowSummaryItem();
            count.Name = (string)Application.Current.Resources["param_count"];
            count.Target = data.Count.Tartget.ToString();
            // The count row uses "F0", so 7.6 shows as "8" and 12 shows as "12". The upload
            // formats the same values with "F1", which gives "7.6" and "12.0".
            count.MaxValue = data.Count.MaxValue.ToString("F0");
            count.AvgValue = data.Count.AvgValue.ToString("F0");
            count.ConCount = data.Count.ConCount.ToString("F0");
            count.EccCount = data.Count.EccCount.ToString("F0");
            count.CountAll = data.Count.CountAll.ToString("F0");
            count.FinishedFlag = data.Count.FinishedFlag;

            // Adding in this order sets the display order, so a view that binds rows by position
            // will shift if the order changes.
            list.Add(power);
            list.Add(strength);
            list.Add(speed);
            list.Add(pos);
            list.Add(energe);
            list.Add(rfd);
            list.Add(time);
            list.Add(count);

            return list;
        }

        /// <summary>
        /// Builds the upload body from login user ID and plan ID in settings plus one table entry
        /// per metric. Each entry carries a type string, and the other values are formatted as
        /// text. Unlike the display, every metric here sends every numeric column except speed. The
        /// list order differs from DbDataToShow: rfd comes before energe.
        /// </summary>
        public static string ResultDataToHttpServer(DeviceInfoMode settings, TrainingResultSummaryData data)
        {

            HttpTrainingPlanCloseModel httpData = new HttpTrainingPlanCloseModel();
            httpData.userId = settings.LoginUserID;
            httpData.planId = settings.PlanID;
            // tableData must be created before the Add calls below, which would otherwise throw on
            // a null list.
            httpData.tableData = new List<TableDataItem>();

            TableDataItem power = new TableDataItem();
            // Each type literal is the metric's identifier in the JSON and does not always match
            // the local name: strength is sent as "pull" and time as "coast".
            power.type = "power";
            // inVal and outVal carry the metric's ConCount and EccCount, allVal carries CountAll,
            // and targetVal carries Tartget.
            power.inVal = data.Power.ConCount.ToString("F1");
            power.outVal = data.Power.EccCount.ToString("F1");
            power.maxVal = data.Power.MaxValue.ToString("F1");
            power.avgVal = data.Power.AvgValue.ToString("F1");
            power.allVal = data.Power.CountAll.ToString("F1");
            power.targetVal = data.Power.Tartget.ToString();
            // The completion flag is sent as the text "yes" or "no" rather than a JSON boolean.
            power.finishVal = data.Power.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(power);

            TableDataItem strength = new TableDataItem();
            strength.type = "pull";
            strength.inVal = data.Strength.ConCount.ToString("F1");
            strength.outVal = data.Strength.EccCount.ToString("F1");
            strength.maxVal = data.Strength.MaxValue.ToString("F1");
            strength.avgVal = data.Strength.AvgValue.ToString("F1");
            strength.allVal = data.Strength.CountAll.ToString("F1");
            strength.targetVal = data.Strength.Tartget.ToString();
            strength.finishVal = data.Strength.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(strength);

            TableDataItem speed = new TableDataItem();
            speed.type = "speed";
            // Speed sends "-" for the in, out and all columns, matching the display row. Max and
            // average are still sent as numbers.
            speed.inVal = "-";
            speed.outVal = "-";
            speed.maxVal = data.Speed.MaxValue.ToString("F1");
            speed.avgVal = data.Speed.AvgValue.ToString("F1");
            speed.allVal = "-";
            speed.targetVal = data.Speed.Tartget.ToString();
            speed.finishVal = data.Speed.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(speed);

            TableDataItem pos = new TableDataItem();
            pos.type = "pos";
            pos.inVal = data.Pos.ConCount.ToString("F1");
            pos.outVal = data.Pos.EccCount.ToString("F1");
            pos.maxVal = data.Pos.MaxValue.ToString("F1");
            pos.avgVal = data.Pos.AvgValue.ToString("F1");
            pos.allVal = data.Pos.CountAll.ToString("F1");
            pos.targetVal = data.Pos.Tartget.ToString();
            pos.finishVal = data.Pos.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(pos);

            TableDataItem rfd = new TableDataItem();
            // RFD sends all of its values here, although the display row hides everything but
            // target and max.
            rfd.type = "rfd";
            rfd.inVal = data.RFD.ConCount.ToString("F1");
            rfd.outVal = data.RFD.EccCount.ToString("F1");
            rfd.maxVal = data.RFD.MaxValue.ToString("F1");
            rfd.avgVal = data.RFD.AvgValue.ToString("F1");
            rfd.allVal = data.RFD.CountAll.ToString("F1");
            rfd.targetVal = data.RFD.Tartget.ToString();
            rfd.finishVal = data.RFD.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(rfd);

            TableDataItem energe = new TableDataItem();
            energe.type = "energe";
            energe.inVal = data.Energe.ConCount.ToString("F1");
            energe.outVal = data.Energe.EccCount.ToString("F1");
            energe.maxVal = data.Energe.MaxValue.ToString("F1");
            energe.avgVal = data.Energe.AvgValue.ToString("F1");
            energe.allVal = data.Energe.CountAll.ToString("F1");
            energe.targetVal = data.Energe.Tartget.ToString();
            energe.finishVal = data.Energe.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(energe);

            TableDataItem time = new TableDataItem();
            time.type = "coast";
            time.inVal = data.Time.ConCount.ToString("F1");
            time.outVal = data.Time.EccCount.ToString("F1");
            time.maxVal = data.Time.MaxValue.ToString("F1");
            time.avgVal = data.Time.AvgValue.ToString("F1");
            time.allVal = data.Time.CountAll.ToString("F1");
            time.targetVal = data.Time.Tartget.ToString();
            time.finishVal = data.Time.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(time);

            TableDataItem count = new TableDataItem();
            count.type = "count";
            // Count values are sent with one decimal, so 12 goes out as "12.0", unlike the whole
            // numbers shown in the display row.
            count.inVal = data.Count.ConCount.ToString("F1");
            count.outVal = data.Count.EccCount.ToString("F1");
            count.maxVal = data.Count.MaxValue.ToString("F1");
            count.avgVal = data.Count.AvgValue.ToString("F1");
            count.allVal = data.Count.CountAll.ToString("F1");
            count.targetVal = data.Count.Tartget.ToString();
            count.finishVal = data.Count.FinishedFlag ? "yes" : "no";
            httpData.tableData.Add(count);

            // The serializer writes the model's property names as the JSON keys, so the lower-case
            // member names of HttpTrainingPlanCloseModel and TableDataItem become the wire format.
            var result = Newtonsoft.Json.JsonConvert.SerializeObject(httpData);
            return result;
        }
    }
}
