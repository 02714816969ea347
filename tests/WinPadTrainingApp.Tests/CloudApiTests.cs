/*
 * Runs the program's cloud calls (QR login, device register and login, settings, plan groups and
 * items, history, plan close and repetition upload) against an in-process CloudServer, and checks
 * both the replies and what the server stored. Each test gets its own server and its own
 * controller-link listener, and the constructor points the settings at both before any call reads
 * them. The server's Log callback fills a request list that Succeeded counts. Tests that start a
 * TrainingController cannot await its background work, so they poll with SpinWait.SpinUntil.
 * Dispose stops the controller, clears the stored device login and shuts both endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FitnessCloudServer;
using Newtonsoft.Json;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Model.httpDataModel;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    /// <summary>
    /// The cloud jobs against the stand-in on a free loopback port. Every address setting points
    /// at 127.0.0.1; the controller's TCP link goes to a listener that never answers.
    /// </summary>
    public class CloudApiTests : IDisposable
    {
        /// <summary>
        /// Started synchronously in the field initializer so that BaseUrl exists when the
        /// constructor writes it into ApiUrl.
        /// </summary>
        private readonly CloudServer server = CloudServer.StartAsync().GetAwaiter().GetResult();
        /// <summary>
        /// Port 0 lets the system pick a free port; the constructor reads the chosen port back from
        /// LocalEndpoint.
        /// </summary>
        private readonly TcpListener plc = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// The server's log callback may run on other threads, so every read and write locks the
        /// list itself.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        private readonly DeviceInfoMode user = new DeviceInfoMode { LoginUserID = 7 };
        /// <summary>
        /// Null until StartController runs; each later call exits the previous controller before
        /// creating the next one.
        /// </summary>
        private TrainingController controller;

        // The program passes this setting to every cloud call; the tests do the same.
        private static string Url => Properties.Settings.Default.ApiUrl;

        public CloudApiTests()
        {
            plc.Start();
            server.Log = line => { lock (requests) requests.Add(line); };
            Properties.Settings.Default["ApiUrl"] = server.BaseUrl;
            Properties.Settings.Default["PingHost"] = "127.0.0.1";
            Properties.Settings.Default["PlcHost"] = "127.0.0.1";
            Properties.Settings.Default["PlcPort"] = ((IPEndPoint)plc.LocalEndpoint).Port;
            // An empty stored login means no known device, so a started controller registers
            // first; the register test waits for this setting to become non-empty.
            Properties.Settings.Default.DeviceLoginInfo = "";
            HttpAction._NetworkStatus = true;
            // A token the server issued for user 7, so calls made with this user are accepted;
            // WrongTokenIsRefused overwrites it.
            user.Cert_User = server.IssueUserToken(7);
        }

        public void Dispose()
        {
            StopController();
            Properties.Settings.Default.DeviceLoginInfo = "";
            // Saving persists the cleared login, so a stored device from this test is not picked
            // up by a later start.
            Properties.Settings.Default.Save();
            plc.Stop();
            server.Dispose();
        }

        // Exit clears the loops' flag first; its Thread.Abort is not supported on .NET 10.
        private void StopController()
        {
            try { controller?.Exit(); } catch (PlatformNotSupportedException) { }
        }

        private void StartController()
        {
            StopController();
            controller = new TrainingController();
            controller.Start();
        }

        private int Succeeded(string path)
        {
            // Counts log lines that mention the path and end in "true"; for example, one register
            // followed by one login gives Succeeded("/device/register") == 1.
            lock (requests) return requests.Count(l => l.Contains(path) && l.EndsWith("true"));
        }

        private static GetLoginResultDataType Poll(int scanId)
        {
            // The DeviceInfo and SystemSettings objects start empty, so a refused login leaves
            // LoginUserID at 0, as the expired case checks.
            return new GetLoginResultDataType { ScanId = scanId, DeviceInfo = new DeviceInfoMode(), SystemSettings = new SystemSettingsModel() };
        }

        [Fact]
        public async Task QrLoginFillsDeviceInfoAndSettings()
        {
            GetScanIdDataType scan = await HttpAction.HttpGetScanId(new GetScanIdDataType(), Url);
            Assert.True(scan.Result && scan.Status == "WAIT" && scan.ExpiresTime > DateTime.Now);
            // The scan stays in WAIT until the server-side approval ties it to user 7; only then
            // does the poll return that user.
            Assert.True(server.ApproveScan(scan.ScanId, 7));

            GetLoginResultDataType login = await HttpAction.HttpGetLoginResult(Poll(scan.ScanId), Url);
            Assert.True(login.Result);
            Assert.Equal((7, "Alice"), (login.DeviceInfo.LoginUserID, login.DeviceInfo.LoginUserName));
            Assert.Equal((50.0, 2000.0), (login.SystemSettings.ConStartPoint, login.SystemSettings.EccStartPoint));
            // The PowerUnit setter that follows needs WPF's Dispatcher, so the remaining settings
            // are not filled off Windows. The token is the user's.
            Assert.True((await HttpAction.HttpGetTrainPlanGroupOnLine(login.DeviceInfo, Url)).Result);
        }

        [Fact]
        public async Task UnknownOrExpiredScanIdGivesNoLogin()
        {
            // No scan with id 999 was ever issued.
            Assert.False((await HttpAction.HttpGetLoginResult(Poll(999), Url)).Result);

            GetScanIdDataType scan = await HttpAction.HttpGetScanId(new GetScanIdDataType(), Url);
            server.ApproveScan(scan.ScanId, 7);
            // Expiry comes after approval, so the test shows that an expired scan gives no login
            // even once it has been approved.
            server.ExpireScan(scan.ScanId);
            GetLoginResultDataType expired = await HttpAction.HttpGetLoginResult(Poll(scan.ScanId), Url);
            Assert.False(expired.Result);
            Assert.Equal(0, expired.DeviceInfo.LoginUserID);
        }

        [Fact]
        public void DeviceRegistersThenLogsInWithTheStoredIdOnTheNextStart()
        {
            UserSettingsDataModel data = UserSettingsDataModel.Instance;
            data.DeviceInfo = new DeviceInfoMode();
            StartController();
            // On the first start with no stored login, the controller registers and stores the
            // reply JSON, whose deviceId it also copies into DeviceInfo.
            Assert.True(SpinWait.SpinUntil(() => Properties.Settings.Default.DeviceLoginInfo != "", 5000));
            LoginData registered = JsonConvert.DeserializeObject<HttpDeviceLoginInfo>(Properties.Settings.Default.DeviceLoginInfo).data;
            Assert.Equal(registered.deviceId, data.DeviceInfo.DeviceId);

            data.DeviceInfo = new DeviceInfoMode();
            StartController();
            // Checked right after Start with no wait, so the id is restored from the stored login
            // synchronously, before any network call.
            Assert.Equal(registered.deviceId, data.DeviceInfo.DeviceId);
            Assert.True(SpinWait.SpinUntil(() => Succeeded("/device/login") == 1, 5000));
            // The login replaces the stored token with a new one, which must also be the device
            // certificate; the register count stays at 1.
            Assert.True(SpinWait.SpinUntil(() => !Properties.Settings.Default.DeviceLoginInfo.Contains(registered.token), 5000));
            Assert.Equal(data.DeviceInfo.Cert_Device, JsonConvert.DeserializeObject<HttpDeviceLoginInfo>(Properties.Settings.Default.DeviceLoginInfo).data.token);
            Assert.Equal(1, Succeeded("/device/register"));
        }

        [Fact]
        public void EachRepetitionOfAPlanIsUploaded()
        {
            UserSettingsDataModel data = UserSettingsDataModel.Instance;
            data.DeviceInfo = new DeviceInfoMode { LoginUserID = 7, PlanID = 56 };
            StartController();
            // Waits until the device has logged in before feeding data.
            Assert.True(SpinWait.SpinUntil(() => data.DeviceInfo.Cert_Device != "", 5000));
            controller.ResetRecvData();

            // Pull in, pull out, rest: the rest frame ends repetition 0.
            foreach (int word in new[] { 1, 2, 0 })
                controller.AddRealDataToQueue(new RecvFromPlcRealTimeData { iD1_ControlWord = word, iD6_Power = 500 });
            // The upload runs on a controller thread, so the test polls the server's state under
            // its lock.
            Assert.True(SpinWait.SpinUntil(() => { lock (server.State) return server.State.DeviceData.Count == 1; }, 5000));
            lock (server.State)
            {
                DeviceDataRow row = server.State.DeviceData[0];
                Assert.Equal((data.DeviceInfo.DeviceId, 56, "PlanInfo", 1), (row.DeviceId, row.PlanId, row.DataType, row.CountPlan));
                // The frames carried iD6_Power 500, and power is read as D6 * 0.1 W, which gives
                // the 50.0 in the uploaded rule.
                Assert.Contains("\"maxPowerIn\":50.0", row.Rule);
                Assert.Equal(1, server.State.Plans.First(p => p.PlanId == 56).CurrentCount);
            }
        }

        [Fact]
        public async Task SettingsAreReadThenSaved()
        {
            SystemSettingDataType settings = await HttpAction.HttpGetSystemDetail(new SystemSettingDataType { DeviceInfo = user }, Url);
            Assert.True(settings.Result);
            // The reply carries the server's stored start points and its inertia compensation
            // flag, kept as a string.
            Assert.Equal((50.0, 2000.0, "true"), (settings.SystemSettingsModel.ConStartPoint, settings.SystemSettingsModel.EccStartPoint, settings.SettingApiData.inertiaCompensationFlag));

            settings.SystemSettingsModel.ConStartPoint = 120;
            settings.SystemSettingsModel.SysMode = false;
            Assert.True((await HttpAction.HttpSetSystemDetail(settings, Url)).Result);
            lock (server.State)
            {
                UserSettings saved = server.State.Users.First(u => u.UserId == 7).Settings;
                // Only ConStartPoint and SysMode were changed: StartIn becomes 120, StartOut keeps
                // 2000, SysMode false is stored as "fixed" and PowerUnit stays "kg".
                Assert.Equal((120.0, 2000.0, "fixed", "kg"), (saved.StartIn, saved.StartOut, saved.SysMode, saved.PowerUnit));
            }
        }

        [Fact]
        public async Task PlanGroupsThenItemsThenDeletingAGroup()
        {
            GetTrainPlanGroupDataType groups = await HttpAction.HttpGetTrainPlanGroupOnLine(user, Url);
            Assert.True(groups.Result);
            // Each entry joins the group id, name, GroupFinishProgress and GroupFinishProgressD
            // exactly as the server seeds them.
            Assert.Equal(new[] { "9 Week 1 1/4 25", "10 Week 2 0/2 0" }, groups.PlanGroups.Select(g => $"{g.GroupID} {g.PlanGroupName} {g.GroupFinishProgress} {g.GroupFinishProgressD}"));
            // Each item's TrainingModeNo setter reads Application.Current (WPF), so off Windows
            // only the request is checked, not the list.
            Assert.True((await HttpAction.HttpGetTrainPlanItemsOnLine(user, groups.PlanGroups[0], Url)).Result);

            Assert.True(await HttpAction.HttpDelTrainPlanItemsOnLine(user, groups.PlanGroups[0], Url));
            // After group 9 is deleted, only group 10 remains in a fresh listing.
            Assert.Equal(new[] { 10 }, (await HttpAction.HttpGetTrainPlanGroupOnLine(user, Url)).PlanGroups.Select(g => g.GroupID));
        }

        [Fact]
        public async Task ClosedPlanShowsInHistoryWithItsStatistics()
        {
            user.PlanID = 56;
            TrainingResultSummaryData summary = new TrainingResultSummaryData();
            summary.Count.MaxValue = 16;
            summary.Count.Tartget = 16;
            summary.Count.FinishedFlag = true;
            summary.Power.MaxValue = 350.2;
            // Plan close is a synchronous call that returns a bool; the summary sent here is what
            // the statistics request reads back below.
            Assert.True(HttpAction.HttpTrainingPlanClose(user, summary, Url));

            // Each history item's TrainingModeNo setter reads Application.Current (WPF), so off
            // Windows the list request is checked, then the statistics request each item makes.
            Assert.True((await HttpAction.HttpGetHistoryOnLine(user, Url)).Result);
            GetHistorySummaryDataType stats = await HttpAction.HttpGetHistorySummaryOnLine(user, new HistoryDataItem { planId = 56, userId = 7 }, Url);
            Assert.True(stats.Result);
            Assert.Equal((16.0, 16, true, 350.2), (stats.HistorySummary.Count.MaxValue, stats.HistorySummary.Count.Tartget, stats.HistorySummary.Count.FinishedFlag, stats.HistorySummary.Power.MaxValue));
        }

        [Fact]
        public async Task UnreachableServiceGivesFailureNotAnException()
        {
            // Nothing listens at this address, so the connection is refused; both calls must
            // report failure through their return values instead of throwing.
            string closed = "http://127.0.0.1:9/api/fitness";
            user.PlanID = 56;
            Assert.False(HttpAction.HttpTrainingPlanClose(user, new TrainingResultSummaryData(), closed));
            Assert.False((await HttpAction.HttpGetSystemDetail(new SystemSettingDataType { DeviceInfo = user }, closed)).Result);
        }

        [Fact]
        public void RegisterReplyWithoutDataDoesNotEndTheProgram()
        {
            // A service that answers the device's register request with success and no data.
            TcpListener api = new TcpListener(IPAddress.Loopback, 0);
            api.Start();
            Properties.Settings.Default["ApiUrl"] = $"http://127.0.0.1:{((IPEndPoint)api.LocalEndpoint).Port}/api/fitness";
            UserSettingsDataModel.Instance.DeviceInfo = new DeviceInfoMode();
            StartController();
            // Pending turns true once the controller has opened its register connection.
            Assert.True(SpinWait.SpinUntil(api.Pending, 5000));
            using (TcpClient client = api.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                Assert.True(stream.Read(new byte[4096], 0, 4096) > 0);
                // Content-Length 16 is the byte count of the body {"success":true}; Connection:
                // close ends the reply after it.
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 16\r\nConnection: close\r\n\r\n{\"success\":true}");
                stream.Write(reply, 0, reply.Length);
            }
            // The missing data must not end the process (as an exception thrown there would).
            Thread.Sleep(500);
            api.Stop();
            // Because the reply had no data, no device login was stored.
            Assert.Equal("", Properties.Settings.Default.DeviceLoginInfo);
        }

        [Fact]
        public async Task WrongTokenIsRefused()
        {
            user.Cert_User = "wrong";
            GetTrainPlanGroupDataType groups = await HttpAction.HttpGetTrainPlanGroupOnLine(user, Url);
            Assert.False(groups.Result);
            // A refused request still returns an empty list rather than null.
            Assert.Empty(groups.PlanGroups);
        }
    }
}
