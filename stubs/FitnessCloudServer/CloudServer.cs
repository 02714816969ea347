// Stand-in for the vendor's fitness cloud API (base path /api/fitness), for tests and manual runs;
// not the real service. It answers the calls HttpAction makes, over in-memory state seeded from seed.json.
// A missing or wrong token gets HTTP 200 with {"success": false, "code": 401}, which HttpAction reads as Result false.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace FitnessCloudServer;

public sealed class CloudServer : IAsyncDisposable, IDisposable
{
    public const string PathBase = "/api/fitness";
    public const string TokenHeader = "x-unicorn-token";
    static readonly JsonSerializerOptions Json = CloudState.Json;

    sealed class Scan { public DateTime Expires; public int UserId; public string? Token; public DateTime TokenExpires; }

    readonly WebApplication app;
    readonly Dictionary<string, (int Id, DateTime Expires)> deviceTokens = new(), userTokens = new();
    readonly Dictionary<long, Scan> scans = new();
    readonly HashSet<int> devices = new();
    int nextDeviceId = 1001;
    long nextScanId = 1;

    /// <summary>All data (users, plan groups, plan items, statistics rows, device data). Lock on it to read while requests run.</summary>
    public CloudState State { get; }
    /// <summary>e.g. http://127.0.0.1:5080/api/fitness (pass as commonUrl to HttpAction).</summary>
    public string BaseUrl { get; private set; } = "";
    public int Port { get; private set; }
    /// <summary>Lifetime of a new QR scan id (default 5 min).</summary>
    public TimeSpan ScanLifetime { get; set; } = TimeSpan.FromMinutes(5);
    /// <summary>Lifetime of new device and user tokens (default 24 h).</summary>
    public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(24);
    /// <summary>Gets one line per request ("POST /api/fitness/... -> success"), when set.</summary>
    public Action<string>? Log { get; set; }

    CloudServer(WebApplication app, CloudState state)
    {
        this.app = app;
        State = state;
        var g = app.MapGroup(PathBase);
        Map(g, "GET", "/generate/scan/id", (_, _) => GenerateScan());
        Map(g, "POST", "/query/login/info", (b, _) => LoginInfo(b));
        Map(g, "POST", "/device/register", (_, _) => DeviceToken(nextDeviceId++));
        Map(g, "POST", "/device/login", (b, _) =>
            devices.Contains(Int(b, "deviceId") ?? 0) ? DeviceToken(Int(b, "deviceId")!.Value) : Fail(404, "unknown device"));
        Map(g, "POST", "/device/data", DeviceData);
        Map(g, "POST", "/TrainingAction/close", Close);
        Map(g, "GET", "/sys/setting/detail", (_, r) => SettingDetail(int.TryParse(r.Query["userId"], out var u) ? u : 0, r));
        Map(g, "POST", "/sys/setting/save", SettingSave);
        Map(g, "POST", "/recordStatistics/list/limit", Statistics);
        Map(g, "POST", "/fitnessPlan/list/limit", Plans);
        Map(g, "POST", "/fitnessPlanGroup/list/limit", Groups);
        Map(g, "POST", "/fitnessPlanGroup/delete", DeleteGroup);
    }

    /// <summary>Starts on 127.0.0.1:port (0 = a free port), seeded from seed.json beside the assembly.</summary>
    public static async Task<CloudServer> StartAsync(int port = 0)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        var server = new CloudServer(builder.Build(), CloudState.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        await server.app.StartAsync();
        var bound = new Uri(server.app.Urls.First());
        server.Port = bound.Port;
        server.BaseUrl = $"http://127.0.0.1:{bound.Port}{PathBase}";
        return server;
    }

    public Task StopAsync() => app.StopAsync();
    public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();
    public async ValueTask DisposeAsync() => await app.DisposeAsync();
    public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

    /// <summary>What the phone app does when the user approves the QR login: false if the scan id is unknown or expired, or the user unknown.</summary>
    public bool ApproveScan(long scanId, int userId)
    {
        lock (State)
        {
            if (!scans.TryGetValue(scanId, out var s) || s.Expires <= DateTime.Now || State.Users.All(u => u.UserId != userId)) return false;
            s.UserId = userId;
            s.Token = IssueUserToken(userId);
            s.TokenExpires = userTokens[s.Token].Expires;
            return true;
        }
    }

    /// <summary>Makes a scan id expire now; false if unknown.</summary>
    public bool ExpireScan(long scanId)
    {
        lock (State) { if (!scans.TryGetValue(scanId, out var s)) return false; s.Expires = DateTime.Now.AddSeconds(-1); return true; }
    }

    /// <summary>Issues a user token (as a QR login would) for tests that set Cert_User directly.</summary>
    public string IssueUserToken(int userId)
    {
        lock (State) { var t = Guid.NewGuid().ToString("N"); userTokens[t] = (userId, DateTime.Now + TokenLifetime); return t; }
    }

    // ---- endpoints ----

    object GenerateScan()
    {
        var s = new Scan { Expires = DateTime.Now + ScanLifetime };
        long id = nextScanId++;
        scans[id] = s;
        return Ok(new { scanId = id, status = "WAIT", expiresTime = Fmt(s.Expires) });
    }

    object LoginInfo(JsonObject b)
    {
        long id = Int(b, "scanId") ?? 0;
        if (!scans.TryGetValue(id, out var s)) return Fail(404, "unknown scan id");
        if (s.Expires <= DateTime.Now) return Ok(new { scanId = id.ToString(), status = "EXPIRED" });
        if (s.Token == null) return Ok(new { scanId = id.ToString(), status = "WAIT", expiresTime = Fmt(s.Expires) });
        var u = State.Users.First(x => x.UserId == s.UserId);
        long ms = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        var userInfo = Wire(new { u.UserId, u.Nickname, u.Phone, baseUserName = "", userType = 0 }, u.UserId, ("createTime", ms), ("updateTime", ms));
        var settingInfo = Wire(u.Settings, u.Settings.Id, ("userId", u.UserId), ("createTime", ms), ("updateTime", ms));
        return Ok(new JsonObject
        {
            ["scanId"] = id.ToString(), ["status"] = "LOGIN_SUCCESS", ["token"] = s.Token,
            ["expiresTime"] = s.TokenExpires.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            ["userInfo"] = userInfo, ["settingInfo"] = settingInfo,
        });
    }

    object DeviceToken(int deviceId)
    {
        devices.Add(deviceId);
        var t = Guid.NewGuid().ToString("N");
        deviceTokens[t] = (deviceId, DateTime.Now + TokenLifetime);
        return Ok(new { token = t, expiresTime = Fmt(deviceTokens[t].Expires), deviceId });
    }

    object DeviceData(JsonObject b, HttpRequest r)
    {
        int? device = Holder(r, deviceTokens);
        if (device == null || device != Int(b, "deviceId")) return Fail(401, "invalid device token");
        var p = State.Plans.FirstOrDefault(x => x.PlanId == Int(b, "planId") && x.UserId == Int(b, "userId"));
        if (p == null) return Fail(404, "plan not found");
        if (p.RecordFlag) return Fail(409, "plan already closed");
        var rule = b["data"]?["rule"] as JsonObject;
        int count = rule == null ? 0 : Int(rule, "countPlan") ?? 0;
        if (count <= 0) return Fail(400, "data.rule.countPlan missing");
        p.CurrentCount = Math.Max(p.CurrentCount, count);
        if (p.TrainingBeginTime == "") p.TrainingBeginTime = Fmt(DateTime.Now);
        State.DeviceData.Add(new(device.Value, p.UserId, p.PlanId, Str(b["dataType"]) ?? "", count, rule!.ToJsonString(), DateTime.Now));
        return Ok();
    }

    object Close(JsonObject b, HttpRequest r)
    {
        int userId = Int(b, "userId") ?? 0;
        if (Deny(r, userId) is { } denied) return denied;
        var p = State.Plans.FirstOrDefault(x => x.PlanId == Int(b, "planId") && x.UserId == userId);
        if (p == null) return Fail(404, "plan not found");
        if (b["tableData"] is not JsonArray table) return Fail(400, "tableData missing");
        int next = State.Statistics.Select(s => s.StatisticsId).DefaultIfEmpty().Max() + 1;
        string now = Fmt(DateTime.Now);
        State.Statistics.RemoveAll(s => s.PlanId == p.PlanId);
        foreach (var row in table.OfType<JsonObject>())
        {
            State.Statistics.Add(new StatRow
            {
                StatisticsId = next++, UserId = userId, PlanId = p.PlanId, Type = Str(row["type"]) ?? "",
                TargetVal = Num(row["targetVal"]), InVal = Num(row["inVal"]), OutVal = Num(row["outVal"]), MaxVal = Num(row["maxVal"]),
                AvgVal = Num(row["avgVal"]), AllVal = Num(row["allVal"]), FinishVal = Str(row["finishVal"]) == "yes" ? "yes" : "no", CreateTime = now,
            });
            if (Str(row["type"]) == "count" && Num(row["maxVal"]) is double done) p.CurrentCount = (int)Math.Round(done);
        }
        p.RecordFlag = true;
        if (p.TrainingBeginTime == "") p.TrainingBeginTime = now;
        p.TrainingEndTime = now;
        return Ok();
    }

    object SettingDetail(int userId, HttpRequest r)
    {
        if (Deny(r, userId) is { } denied) return denied;
        var u = State.Users.FirstOrDefault(x => x.UserId == userId);
        if (u == null) return Fail(404, "unknown user");
        var s = u.Settings;
        return Ok(Wire(s, s.Id, ("userId", userId), ("startPositionFlag", Bool(s.StartPositionFlag)), ("inertiaCompensationFlag", Bool(s.InertiaCompensationFlag))));
    }

    object SettingSave(JsonObject b, HttpRequest r)
    {
        int userId = Int(b, "userId") ?? 0;
        if (Deny(r, userId) is { } denied) return denied;
        var s = State.Users.FirstOrDefault(x => x.UserId == userId)?.Settings;
        if (s == null) return Fail(404, "unknown user");
        string unit = Str(b["powerUnit"]) ?? s.PowerUnit, mode = Str(b["sysMode"]) ?? s.SysMode;
        if (unit is not ("kg" or "lb") || mode is not ("auto" or "fixed")) return Fail(400, "powerUnit must be kg/lb, sysMode auto/fixed");
        s.PowerUnit = unit;
        s.SysMode = mode;
        s.StartIn = Num(b["startIn"]) ?? s.StartIn;
        s.StartOut = Num(b["startOut"]) ?? s.StartOut;
        s.StartPositionFlag = Flag(b["startPositionFlag"]) ?? s.StartPositionFlag;
        s.InertiaCompensationFlag = Flag(b["inertiaCompensationFlag"]) ?? s.InertiaCompensationFlag;
        s.InertiaCompensationLevel = Int(b, "inertiaCompensationLevel") ?? s.InertiaCompensationLevel;
        s.MaxPullPower = Str(b["maxPullPower"]) ?? s.MaxPullPower;
        s.PullPowerLevel = Str(b["pullPowerLevel"]) ?? s.PullPowerLevel;
        s.UpdateTime = Fmt(DateTime.Now);
        return Ok();
    }

    object Statistics(JsonObject b, HttpRequest r)
    {
        int userId = Int(b, "userId") ?? 0, planId = Int(b, "planId") ?? 0;
        if (Deny(r, userId) is { } denied) return denied;
        return Page(b, State.Statistics.Where(s => s.UserId == userId && s.PlanId == planId).OrderBy(s => s.StatisticsId)
            .Select(s => Wire(s, s.StatisticsId, ("isDel", "false"))));
    }

    /// <summary>History ({"recordFlag": true}) and the items of one group ({"planGroupId": n}) share this endpoint.</summary>
    object Plans(JsonObject b, HttpRequest r)
    {
        int userId = Int(b, "userId") ?? 0;
        if (Deny(r, userId) is { } denied) return denied;
        int? group = Int(b, "planGroupId");
        bool? trained = Flag(b["recordFlag"]);
        if (group != null && !State.PlanGroups.Any(x => x.PlanGroupId == group && x.UserId == userId && !x.IsDel)) return Page(b, []);
        return Page(b, State.Plans.Where(p => p.UserId == userId && (group == null || p.PlanGroupId == group) && (trained == null || p.RecordFlag == trained))
            .OrderBy(p => p.PlanId)
            .Select(p => Wire(p, p.PlanId, ("exerciseFlag", false), ("isDel", false), ("standardAvgPower", ""), ("standardPeakPower", ""),
                ("standardAvgSpeed", ""), ("standardPeakSpeed", ""), ("standardRfd", ""))));
    }

    object Groups(JsonObject b, HttpRequest r)
    {
        int userId = Int(b, "userId") ?? 0;
        if (Deny(r, userId) is { } denied) return denied;
        return Page(b, State.PlanGroups.Where(x => x.UserId == userId && !x.IsDel).OrderBy(x => x.PlanGroupId).Select(x =>
        {
            var items = State.Plans.Where(p => p.PlanGroupId == x.PlanGroupId).ToList();
            int done = items.Count(p => p.RecordFlag);
            string begin = items.Select(p => p.TrainingBeginTime).Where(t => t != "").DefaultIfEmpty("").Min()!;
            return Wire(x, x.PlanGroupId, ("planSchedule", done), ("planAmount", items.Count), ("trainingBeginTime", begin),
                ("recordFlag", Bool(items.Count > 0 && done == items.Count)), ("isDel", "false"));
        }));
    }

    object DeleteGroup(JsonObject b, HttpRequest r)
    {
        int userId = Int(b, "userId") ?? 0;
        if (Deny(r, userId) is { } denied) return denied;
        var x = State.PlanGroups.FirstOrDefault(x => x.PlanGroupId == Int(b, "planGroupId") && x.UserId == userId && !x.IsDel);
        if (x == null) return Fail(404, "plan group not found");
        x.IsDel = true;
        return Ok();
    }

    // ---- plumbing ----

    void Map(RouteGroupBuilder g, string method, string path, Func<JsonObject, HttpRequest, object> handler) =>
        g.MapMethods(path, [method], async (HttpContext c) =>
        {
            string text = await new StreamReader(c.Request.Body).ReadToEndAsync();
            object result;
            try
            {
                var body = text.Trim() == "" ? new JsonObject() : JsonNode.Parse(text);
                lock (State) result = handler(body as JsonObject ?? throw new JsonException("body is not an object"), c.Request);
            }
            catch (Exception e) when (e is JsonException or FormatException or InvalidOperationException)
            {
                result = Fail(400, "bad request: " + e.Message);
            }
            Log?.Invoke($"{method} {c.Request.Path}{c.Request.QueryString} -> {JsonSerializer.SerializeToNode(result, Json)?["success"]}");
            return Results.Json(result, Json);
        });

    static object Ok(object? data = null) => new { success = true, code = 200, message = "ok", data, traceId = "" };
    static object Fail(int code, string message) => new { success = false, code, message, data = (object?)null, traceId = "" };

    static object Page(JsonObject b, IEnumerable<JsonObject> rows)
    {
        var all = rows.ToList();
        int limit = Int(b, "limit") ?? 20, offset = Math.Max(0, Int(b, "offset") ?? 0);
        return new { success = true, code = 200, message = "ok", data = all.Skip(offset).Take(limit).ToList(),
            pageIndex = limit > 0 ? offset / limit : 0, pageSize = limit, total = all.Count, traceId = "" };
    }

    /// <summary>An entity as the API shows it: its fields in camelCase plus the audit fields every row carries.</summary>
    static JsonObject Wire(object entity, int primaryKey, params (string Key, JsonNode? Value)[] extra)
    {
        var n = JsonSerializer.SerializeToNode(entity, Json)!.AsObject();
        foreach (var k in new[] { "createTime", "updateTime", "createBy", "updateBy" }) n.TryAdd(k, "");
        foreach (var k in new[] { "operationUserDynamic", "dictDynamic", "fileDynamic" }) n[k] = new JsonObject();
        n["primaryKey"] = primaryKey;
        foreach (var (k, v) in extra) n[k] = v;
        return n;
    }

    /// <summary>The id whose valid (issued, unexpired) token the request carries, or null.</summary>
    static int? Holder(HttpRequest r, Dictionary<string, (int Id, DateTime Expires)> tokens) =>
        tokens.TryGetValue(r.Headers[TokenHeader].ToString(), out var t) && t.Expires > DateTime.Now ? t.Id : null;

    object? Deny(HttpRequest r, int userId) => Holder(r, userTokens) == userId ? null : Fail(401, "invalid user token");

    static string Fmt(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    static string Bool(bool v) => v ? "true" : "false";
    static string? Str(JsonNode? n) => n is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;
    static int? Int(JsonObject b, string key) => Num(b[key]) is double d ? (int)d : null;

    /// <summary>A number, or a numeric string (the client sends F1 strings in its own culture, so "12,5" is accepted).</summary>
    static double? Num(JsonNode? n) =>
        n is JsonValue v && (v.TryGetValue<double>(out var d) || double.TryParse(Str(v)?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) ? d : null;

    static bool? Flag(JsonNode? n) => n is JsonValue v ? (v.TryGetValue<bool>(out var f) ? f : bool.TryParse(Str(v), out f) ? f : null) : null;
}
