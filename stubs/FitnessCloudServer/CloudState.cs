// In-memory data of the stand-in for the vendor's fitness cloud API (seeded from seed.json); not the real service.
// Public fields, named as the API's camelCase JSON fields.
using System.Text.Json;

namespace FitnessCloudServer;

public sealed class UserSettings
{
    public int Id, InertiaCompensationLevel;
    public string PowerUnit = "kg", SysMode = "auto", MaxPullPower = "", PullPowerLevel = "", UpdateTime = "";
    public double StartIn, StartOut;
    public bool StartPositionFlag, InertiaCompensationFlag;
}

public sealed class CloudUser
{
    public int UserId;
    public string Nickname = "", Phone = "";
    public UserSettings Settings = new();
}

public sealed class PlanGroup
{
    public int PlanGroupId, UserId;
    public string PgName = "", PgIntroduce = "", Equipment = "", CoverPicture = "", CreateTime = "";
    public bool IsDel;
}

public sealed class PlanItem
{
    public int PlanId, UserId, PlanGroupId;
    public string PlanType = "M01", PlanName = "", TrainingBeginTime = "", TrainingEndTime = "";
    public int TotalCount, CurrentCount;
    public double? SpeedIn, SpeedOut, PowerIn, PowerOut, ElasticRatio, ResistanceRatio;
    public bool RecordFlag;
    public string CreateTime = "";
}

public sealed class StatRow
{
    public int StatisticsId, UserId, PlanId;
    public string Type = "";
    public double? TargetVal, InVal, OutVal, MaxVal, AvgVal, AllVal;
    public string FinishVal = "no", CreateTime = "";
}

/// <summary>One /device/data upload as received (Rule is the raw data.rule object).</summary>
public sealed record DeviceDataRow(int DeviceId, int UserId, int PlanId, string DataType, int CountPlan, string Rule, DateTime Received);

/// <summary>All server state. Lock on this object when reading it while requests may run.</summary>
public sealed class CloudState
{
    internal static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { IncludeFields = true };

    public List<CloudUser> Users = new();
    public List<PlanGroup> PlanGroups = new();
    public List<PlanItem> Plans = new();
    public List<StatRow> Statistics = new();
    public List<DeviceDataRow> DeviceData = new();

    public static CloudState Load(string path) =>
        JsonSerializer.Deserialize<CloudState>(File.ReadAllText(path), Json) ?? throw new InvalidDataException("empty seed " + path);
}
