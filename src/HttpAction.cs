/*
 * Wraps every call the app makes to a remote REST service: getting a scan id and then the login it
 * leads to, device register and login, uploading training data, closing a plan, reading and saving
 * user settings, and listing history, history statistics, plan groups and plan items. Each method
 * builds a fresh RestSharp client for one request, sends hand-built or serialized JSON, parses the
 * reply's "success" flag with Json.NET and maps any "data" payload onto the app's model objects.
 * Errors are caught, logged and turned into a false result or an unchanged input object, so
 * callers must check Result or the returned bool. The static _NetworkStatus flag and MaxTimeOut
 * are shared by all calls. HttpGetLoginResult needs the ScanId that HttpGetScanId filled in, and
 * HttpSetSystemDetail needs the SettingApiData that HttpGetSystemDetail stored.
 */
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Model.httpDataModel;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp
{
    /// <summary>
    /// Static-only helper class; it keeps no per-request state, and every method returns either a
    /// new result object or the same instance it was given, updated in place.
    /// </summary>
    public class HttpAction
    {
        public static object _object = new object();
        /// <summary>
        /// Starts false, so the methods that test it return their input untouched, sending nothing,
        /// until other code sets it to true; the settings, history, plan and register methods do
        /// not test it.
        /// </summary>
        public static bool _NetworkStatus = false;
        /// <summary>
        /// Passed to RestClientOptions.MaxTimeout, which RestSharp reads as milliseconds, so each
        /// request is given one second.
        /// </summary>
        private static int MaxTimeOut = 1000;
        /// <summary>
        /// Asks the server for a new scan id and fills ScanId, Status and ExpiresTime on the
        /// instance passed in, returning that same instance. If "success" is false the payload is
        /// ignored. On any exception ScanId becomes -1 and Status "NO_WIFI" so callers can spot the
        /// failure.
        /// </summary>
        public static async Task<GetScanIdDataType> HttpGetScanId(GetScanIdDataType _data, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            ToolClass.printDebugMessage("HttpGetScanId");
            GetScanIdDataType data = _data;
            // Offline shortcut: the caller's object comes back unchanged, so its ScanId keeps
            // whatever value it had before the call.
            if (_NetworkStatus == false)
            {
                ToolClass.printDebugMessage("网络错误");
                return data;
            }

            // ThrowOnAnyError makes RestSharp throw on transport errors and non-success HTTP
            // codes, which sends those cases into the catch block below instead of into
            // JObject.Parse.
            var options = new RestClientOptions(commonUrl + "/generate/scan/id")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            var request = new RestRequest();
            request.Method = Method.Get;
            // Asks the server to close the socket after replying; each call creates its own
            // client, so no connection is reused anyway.
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            try
            {
                var response = await client.ExecuteAsync(request);
                string content = response.Content;

                // A reply that is not a JSON object makes Parse throw, and the catch then marks
                // the scan id as failed.
                JObject jobject = JObject.Parse(content);
                // When the key is missing, Result keeps the value the caller set, so a stale true
                // could carry over.
                if (jobject.ContainsKey("success"))
                    data.Result = (bool)jobject["success"];

                if (data.Result)
                {
                    if (jobject.ContainsKey("data"))
                    {
                        JObject tempObj = (JObject)jobject["data"];
                        if (tempObj.ContainsKey("scanId"))
                            data.ScanId = (int)tempObj["scanId"];

                        if (tempObj.ContainsKey("status"))
                            data.Status = (string)tempObj["status"];

                        // DateTime.Parse uses the current culture; if it throws here, ScanId and
                        // Status were already set but the catch overwrites them with -1 and
                        // "NO_WIFI".
                        if (tempObj.ContainsKey("expiresTime"))
                            data.ExpiresTime = DateTime.Parse((string)tempObj["expiresTime"]);
                        return data;
                    }
                }
            }
            catch (Exception ex)
            {
                // -1 and "NO_WIFI" are the failure markers callers can test, as distinct from a
                // server that answered with success false.
                data.ScanId = -1;
                data.Status = "NO_WIFI";
                ToolClass.printDebugMessage("获取扫描ID失败，" + ex.ToString());
                return data;
            }


            return data;
        }

        /// <summary>
        /// Posts the ScanId from HttpGetScanId and, only when the server reports status
        /// "LOGIN_SUCCESS", copies the user token, user id, nickname and the user's training
        /// settings into data.DeviceInfo and data.SystemSettings. Returns the same instance;
        /// exceptions are logged and leave it as it was at that point.
        /// </summary>
        public static async Task<GetLoginResultDataType> HttpGetLoginResult(GetLoginResultDataType _data, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            GetLoginResultDataType data = _data;
            // Empty default, so a "data" object without "status" counts as not logged in.
            string status = "";
            ToolClass.printDebugMessage("HttpGetLoginResult");
            if (_NetworkStatus == false)
            {
                ToolClass.printDebugMessage("网络错误");
                return data;
            }
            var options = new RestClientOptions(commonUrl + "/query/login/info")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            var request = new RestRequest();
            // The braces are passed as format arguments instead of being escaped; a ScanId of 42
            // gives {"scanId": 42}.
            var bodyStr = string.Format("{1}\"scanId\": {0}{2}", data.ScanId, "{", "}");
            request.Method = Method.Post;
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            request.AddBody(bodyStr);
            try
            {
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                // Kept local, so when the server says success false, data.Result keeps its
                // incoming value instead of being cleared.
                bool httpResult = false;
                if (jobject.ContainsKey("success"))
                    httpResult = (bool)jobject["success"];

                if (httpResult)
                {
                    if (jobject.ContainsKey("data"))
                    {
                        JObject tempObj = (JObject)jobject["data"];
                        if (tempObj.ContainsKey("status"))
                            status = (string)tempObj["status"];
                        // Any other status, such as a scan that has not been confirmed yet, sets
                        // Result false and returns before any fields are touched.
                        if (status != "LOGIN_SUCCESS")
                        {
                            data.Result = false;
                            return data;
                        }
                        data.Result = true;
                        // The whole reply is parsed a second time into the typed HttpLoginInfo
                        // model so the nested token, settingInfo and userInfo can be read as
                        // properties.
                        HttpLoginInfo loginInfo = JsonConvert.DeserializeObject<HttpLoginInfo>(content);
                        data.DeviceInfo.Cert_User = loginInfo.data.token;
                        data.DeviceInfo.LoginUserID = loginInfo.data.settingInfo.userId;
                        data.DeviceInfo.LoginUserName = loginInfo.data.userInfo.nickname;

                        data.SystemSettings.ConStartPoint = loginInfo.data.settingInfo.startIn;
                        data.SystemSettings.EccStartPoint = loginInfo.data.settingInfo.startOut;
                        // True means kilograms; any other value, including a missing one, maps to
                        // false. Likewise sysMode "auto" maps to true and everything else to
                        // false.
                        data.SystemSettings.PowerUnit = loginInfo.data.settingInfo.powerUnit == "kg" ? true : false;
                        data.SystemSettings.SysMode = loginInfo.data.settingInfo.sysMode == "auto" ? true : false;
                        data.SystemSettings.Inertia = loginInfo.data.settingInfo.inertiaCompensationFlag;
                        data.SystemSettings.InertiaLevel = loginInfo.data.settingInfo.inertiaCompensationLevel;
                        data.SystemSettings.AutoCalibrate = loginInfo.data.settingInfo.startPositionFlag;

                        return data;
                    }
                }
                // Reached when success is false or "data" is absent; Result is not changed on this
                // path.
                return data;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取登录状态失败");
                ToolClass.printErrorMessage(ex.ToString());
                return data;
            }
        }

        /// <summary>
        /// Posts a register request with an empty cert and returns a new object holding the raw
        /// reply text in LoginInfo and the "success" flag in Result.
        /// </summary>
        public static async Task<RegisterAndLoginDataType> HttpRegister(string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            RegisterAndLoginDataType data = new RegisterAndLoginDataType();
            ToolClass.printDebugMessage("http register");
            var options = new RestClientOptions(commonUrl + "/device/register")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            // Literal JSON body {"cert":""}; no device data is sent.
            var bodyStr = "{\"cert\":\"\"}";
            var request = new RestRequest();
            request.Method = Method.Post;
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            request.AddBody(bodyStr);
            try
            {
                var response = await client.ExecuteAsync(request);
                // The raw JSON is stored before parsing so the caller can read fields from it even
                // though only "success" is extracted here.
                data.LoginInfo = response.Content;

                JObject jobject = JObject.Parse(data.LoginInfo);
                if (jobject.ContainsKey("success"))
                    data.Result = (bool)jobject["success"];

                ToolClass.printDebugMessage(string.Format("设备重新注册信息({0}):{1}", data.Result, data.LoginInfo));

                return data;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("设备注册报错");
                ToolClass.printErrorMessage(ex.Message);
                return data;
            }
        }

        /// <summary>
        /// Blocking twin of HttpLoginAsync: the same request and result handling, but
        /// client.Execute holds the calling thread for up to MaxTimeOut.
        /// </summary>
        public static RegisterAndLoginDataType HttpLogin(int deviceId, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            RegisterAndLoginDataType data = new RegisterAndLoginDataType();
            ToolClass.printDebugMessage("http login");

            if (_NetworkStatus == false)
            {
                ToolClass.printDebugMessage("网络错误");
                return data;
            }


            var options = new RestClientOptions(commonUrl + "/device/login")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            // With deviceId 7 this yields {"cert": "","deviceId":7}.
            var bodyStr = string.Format("{1}\"cert\": \"\",\"deviceId\":{0}{2}", deviceId.ToString(), "{", "}");
            var request = new RestRequest();
            request.Method = Method.Post;
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            request.AddBody(bodyStr);
            try
            {
                // Synchronous call; running it on a UI thread freezes that thread until the reply
                // or the one-second timeout.
                var response = client.Execute(request);
                data.LoginInfo = response.Content;

                JObject jobject = JObject.Parse(data.LoginInfo);
                if (jobject.ContainsKey("success"))
                    data.Result = (bool)jobject["success"];

                ToolClass.printDebugMessage(string.Format("设备登录信息({0}):{1}", data.Result, data.LoginInfo));
                return data;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage(ex.Message);
                return data;
            }
        }

        /// <summary>
        /// Awaitable device login; posts the device id and returns a new object with the raw reply
        /// in LoginInfo and the "success" flag in Result, or a default object when offline or on
        /// error.
        /// </summary>
        public static async Task<RegisterAndLoginDataType> HttpLoginAsync(int deviceId, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            RegisterAndLoginDataType data = new RegisterAndLoginDataType();
            ToolClass.printDebugMessage("http login");

            if (_NetworkStatus == false)
            {
                ToolClass.printDebugMessage("网络错误");
                return data;
            }


            var options = new RestClientOptions(commonUrl + "/device/login")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            var bodyStr = string.Format("{1}\"cert\": \"\",\"deviceId\":{0}{2}", deviceId.ToString(), "{", "}");
            var request = new RestRequest();
            request.Method = Method.Post;
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            request.AddBody(bodyStr);
            try
            {
                var response = await client.ExecuteAsync(request);
                data.LoginInfo = response.Content;
                JObject jobject = JObject.Parse(data.LoginInfo);
                if (jobject.ContainsKey("success"))
                    data.Result = (bool)jobject["success"];

                ToolClass.printDebugMessage(string.Format("设备登录信息({0}):{1}", data.Result, data.LoginInfo));
                return data;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage(ex.Message);
                return data;
            }
        }


        /// <summary>
        /// Posts an already-built JSON string to the device data endpoint and returns the server's
        /// "success" flag; it returns false when offline, when the flag is missing, or on any
        /// exception.
        /// </summary>
        public static async Task<bool> HttpSendData(string sendMessage, DeviceInfoMode settings, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            if (_NetworkStatus == false)
            {
                ToolClass.printDebugMessage("网络错误");
                return false;
            }

            ToolClass.printDebugMessage("训练计划数据上传");
            var request = new RestRequest();
            request.Method = Method.Post;
            var options = new RestClientOptions(commonUrl + "/device/data")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            // Authenticates with the device certificate, while the plan, settings and history
            // calls send the user token Cert_User.
            request.AddHeader("x-unicorn-token", settings.Cert_Device);
            request.AddBody(sendMessage);

            // Writes both the request body and the reply to the console, so payloads appear in
            // console output.
            Console.WriteLine(sendMessage);

            try
            {
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                Console.WriteLine(content);
                JObject jobject = JObject.Parse(content);
                bool ret = false;
                if (jobject.ContainsKey("success"))
                    ret = (bool)jobject["success"];
                return ret;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("训练计划数据上传失败");
                ToolClass.printErrorMessage(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Converts a finished training summary to JSON through SummaryTypeConvert and posts it
        /// synchronously to the close endpoint, returning the server's "success" flag or false on
        /// any failure.
        /// </summary>
        public static bool HttpTrainingPlanClose(DeviceInfoMode settings, TrainingResultSummaryData trainingResult, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            if (_NetworkStatus == false)
            {
                ToolClass.printDebugMessage("网络错误");
                return false;
            }

            ToolClass.printDebugMessage("训练计划训练完成关闭命令");
            var summaryData = SummaryTypeConvert.ResultDataToHttpServer(settings, trainingResult);
            // Every JSON string value that is exactly "-" becomes a JSON null, so "maxVal":"-" is
            // sent as "maxVal":null; other strings are left alone.
            var jsonString = summaryData.Replace("\"-\"", "null");

            var request = new RestRequest();
            request.Method = Method.Post;
            var options = new RestClientOptions(commonUrl + "/TrainingAction/close")
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);
            request.AddHeader("Connection", "Close");
            request.AddHeader("Content-Type", "application/json;charset=utf-8");
            // Authenticates with the user token, so this call needs a completed login.
            request.AddHeader("x-unicorn-token", settings.Cert_User);


            request.AddBody(jsonString);
            try
            {
                // Blocking call; the calling thread waits up to MaxTimeOut.
                var response = client.Execute(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                bool ret = false;
                if (jobject.ContainsKey("success"))
                    ret = (bool)jobject["success"];
                return ret;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("训练计划关闭失败");
                ToolClass.printErrorMessage(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Loads a user's saved settings with a GET, keeps the raw payload in SettingApiData and
        /// maps it onto SystemSettingsModel and DeviceInfo.LoginUserID. Returns the same instance,
        /// with Result set true only on a full success.
        /// </summary>
        public static async Task<SystemSettingDataType> HttpGetSystemDetail(SystemSettingDataType _settingDataType, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            SystemSettingDataType settingDataType = _settingDataType;
            // No logged-in user (an id of zero or below) means no request is made and the input
            // comes back unchanged.
            if (settingDataType.DeviceInfo.LoginUserID <= 0)
                return settingDataType;
            ToolClass.printDebugMessage("http HttpGetSystemDetail");

            var request = new RestRequest();
            request.Method = Method.Get;
            // The user id goes in the query string, so a LoginUserID of 15 requests
            // .../sys/setting/detail?userId=15.
            var options = new RestClientOptions(string.Format("{0}/sys/setting/detail?userId={1}", commonUrl, settingDataType.DeviceInfo.LoginUserID))
            {
                ThrowOnAnyError = true,
                MaxTimeout = MaxTimeOut
            };
            var client = new RestClient(options);

            // Only the token header is added; a GET here sends no body, so no Content-Type is set.
            request.AddHeader("x-unicorn-token", settingDataType.DeviceInfo.Cert_User);

            try
            {
                var response = await client.ExecuteAsync(request);
                var content = response.Content;
                JObject jobject = JObject.Parse(content);
                bool ret = false;
                if (jobject.ContainsKey("success"))
                    ret = (bool)jobject["success"];
                if (ret)
                {
                    if (jobject.ContainsKey("data"))
                    {
                        JObject tempObj = (JObject)jobject["data"];
                        settingDataType.Result = true;

                        // The typed payload is stored whole in SettingApiData so
                        // HttpSetSystemDetail can send it back later with only the edited fields
                        // changed.
                        HttpSettingsInfo loginInfo = JsonConvert.DeserializeObject<HttpSettingsInfo>(content);

                        settingDataType.SettingApiData = loginInfo.data;

                        settingDataType.DeviceInfo.LoginUserID = loginInfo.data.userId;

                        settingDataType.SystemSettingsModel.ConStartPoint = loginInfo.data.startIn;
                        settingDataType.SystemSettingsModel.EccStartPoint = loginInfo.data.startOut;
                        settingDataType.SystemSettingsModel.PowerUnit = loginInfo.data.powerUnit == "kg" ? true : false;
                        settingDataType.SystemSettingsModel.SysMode = loginInfo.data.sysMode == "auto" ? true : false;

                        // In this payload the flags arrive as text, so only the exact string
                        // "true" gives true; "True" or a missing value gives false.
                        settingDataType.SystemSettingsModel.Inertia = loginInfo.data.inertiaCompensationFlag == "true" ? true : false;

                        settingDataType.SystemSettingsModel.InertiaLevel = loginInfo.data.inertiaCompensationLevel;
                        settingDataType.SystemSettingsModel.AutoCalibrate = loginInfo.data.startPositionFlag == "true" ? true : false;


                        return settingDataType;
                    }
                }
                return settingDataType;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取用户系统设置失败");
                ToolClass.printErrorMessage(ex.ToString());
                return settingDataType;
            }
        }

        /// <summary>
        /// Writes the UI settings back into SettingApiData, stamps updateTime, posts the whole
        /// object to the save endpoint and sets Result from the reply. It expects
        /// HttpGetSystemDetail to have filled SettingApiData first; if that is null the first
        /// assignment throws and the catch returns the input unchanged.
        /// </summary>
        public static async Task<SystemSettingDataType> HttpSetSystemDetail(SystemSettingDataType _settingDataType, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            SystemSettingDataType settingDataType = _settingDataType;
            try
            {
                ToolClass.printDebugMessage("HttpSetSystemDetail");
                // Same guard as the read call: without a positive user id nothing is sent and
                // Result is left as it was.
                if (settingDataType.DeviceInfo.LoginUserID <= 0)
                    return settingDataType;

                settingDataType.SettingApiData.updateTime = ToolClass.DateTimeToDBStr2(DateTime.Now);
                // The inverse of the read mapping: true becomes "kg" and false "lb"; SysMode true
                // becomes "auto" and false "fixed".
                settingDataType.SettingApiData.powerUnit = settingDataType.SystemSettingsModel.PowerUnit ? "kg" : "lb";
                settingDataType.SettingApiData.sysMode = settingDataType.SystemSettingsModel.SysMode ? "auto" : "fixed";

                // The API field is an int, so any fractional part of the start point is dropped by
                // the cast.
                settingDataType.SettingApiData.startIn = (int)settingDataType.SystemSettingsModel.ConStartPoint;
                settingDataType.SettingApiData.startOut = (int)settingDataType.SystemSettingsModel.EccStartPoint;
                settingDataType.SettingApiData.startPositionFlag = settingDataType.SystemSettingsModel.AutoCalibrate ? "true" : "false";
                settingDataType.SettingApiData.inertiaCompensationFlag = settingDataType.SystemSettingsModel.Inertia ? "true" : "false";
                settingDataType.SettingApiData.inertiaCompensationLevel = settingDataType.SystemSettingsModel.InertiaLevel;

                // The complete settings object is serialized, so fields this method does not touch
                // are sent back with the values last loaded.
                string sendMessage = JsonConvert.SerializeObject(settingDataType.SettingApiData);
                var request = new RestRequest();
                request.Method = Method.Post;
                var options = new RestClientOptions(commonUrl + "/sys/setting/save")
                {
                    ThrowOnAnyError = true,
                    MaxTimeout = MaxTimeOut
                };
                var client = new RestClient(options);
                request.AddHeader("Connection", "Close");
                request.AddHeader("Content-Type", "application/json;charset=utf-8");
                request.AddHeader("x-unicorn-token", settingDataType.DeviceInfo.Cert_User);

                request.AddBody(sendMessage);
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                // If the reply lacks "success", Result keeps whatever value it had before the
                // save.
                if (jobject.ContainsKey("success"))
                    settingDataType.Result = (bool)jobject["success"];
                return settingDataType;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取用户系统设置失败");
                ToolClass.printErrorMessage(ex.ToString());
                return settingDataType;
            }

        }
        /// <summary>
        /// Fetches the first page of a user's plan records, converts each one into a
        /// TrainingHistoryModel and returns them newest first. Result mirrors "success"; on error
        /// the returned object keeps its defaults.
        /// </summary>
        public static async Task<GetHistoryModelDataType> HttpGetHistoryOnLine(DeviceInfoMode settings, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            GetHistoryModelDataType historyModel = new GetHistoryModelDataType();
            try
            {
                ToolClass.printDebugMessage("HttpGetHistoryOnLine");

                // A fixed page of at most 20 records from offset 0, with recordFlag true; for user
                // 15 the body ends with "userId": 15}.
                var message = "{\"limit\": 20," +
                    "  \"offset\": 0," +
                    "  \"recordFlag\": true,  " +
                    string.Format("\"userId\": {0}", settings.LoginUserID) + "}";
                var request = new RestRequest();
                request.Method = Method.Post;
                var options = new RestClientOptions(commonUrl + "/fitnessPlan/list/limit")
                {
                    ThrowOnAnyError = true,
                    MaxTimeout = MaxTimeOut
                };
                var client = new RestClient(options);
                request.AddHeader("Connection", "Close");
                request.AddHeader("Content-Type", "application/json;charset=utf-8");
                request.AddHeader("x-unicorn-token", settings.Cert_User);

                request.AddBody(message);
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                if (jobject.ContainsKey("success"))
                {
                    historyModel.Result = (bool)jobject["success"];

                    if (historyModel.Result)
                    {
                        var trainingHistoryModels = new System.Collections.Generic.List<TrainingHistoryModel>();
                        var historyData = JsonConvert.DeserializeObject<HttpHistoryDataModel>(content);
                        foreach (var item in historyData.data)
                        {
                            TrainingHistoryModel trainData = new TrainingHistoryModel();
                            // Each conversion is awaited in turn, so items are converted one after
                            // another, not in parallel.
                            TrainingHistoryModel model = await trainData.ConvertHttpDataToHistoryModel(item);
                            trainingHistoryModels.Add(model);
                        }
                        // Sorted by TrainingTime in descending order, so the most recent session
                        // comes first whatever order the server used.
                        historyModel.HistoryModel = new System.Collections.ObjectModel.ObservableCollection<TrainingHistoryModel>(trainingHistoryModels.OrderByDescending(o => o.TrainingTime));
                    }
                }
                return historyModel;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取历史记录列表失败");
                ToolClass.printErrorMessage(ex.ToString());
                return historyModel;
            }
        }
        /// <summary>
        /// Loads the statistics rows for one plan, up to 10, and copies each row into the matching
        /// SummaryItem of historySummary.HistorySummary. Rows are matched by their type string;
        /// Result mirrors "success".
        /// </summary>
        public static async Task<GetHistorySummaryDataType> HttpGetHistorySummaryOnLine(DeviceInfoMode deviceInfo, HistoryDataItem historyInfo, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            GetHistorySummaryDataType historySummary = new GetHistorySummaryDataType();
            try
            {
                // planId and userId come from the chosen history item, not from deviceInfo; for
                // plan 3 and user 15 the body ends "planId": 3,  "userId": 15}.
                var message = "{\"limit\": 10," +
                  "  \"offset\": 0,  " +
                  string.Format("\"planId\": {0},  ", historyInfo.planId) +
                  string.Format("\"userId\": {0}", historyInfo.userId) + "}";
                var request = new RestRequest();
                request.Method = Method.Post;
                var options = new RestClientOptions(commonUrl + "/recordStatistics/list/limit")
                {
                    ThrowOnAnyError = true,
                    MaxTimeout = MaxTimeOut
                };
                var client = new RestClient(options);
                request.AddHeader("Connection", "Close");
                request.AddHeader("Content-Type", "application/json;charset=utf-8");
                request.AddHeader("x-unicorn-token", deviceInfo.Cert_User);

                request.AddBody(message);
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                if (jobject.ContainsKey("success"))
                {
                    historySummary.Result = (bool)jobject["success"];

                    if (historySummary.Result)
                    {
                        var historyData = JsonConvert.DeserializeObject<HttpHistoryDataSummaryModel>(content);

                        // Each known type string fills one slot; a type not listed is skipped, and
                        // a second row of the same type overwrites the first.
                        foreach (var item in historyData.data)
                        {
                            if (item.type == "power")
                            {
                                UpdateData(historySummary.HistorySummary.Power, item);
                            }
                            else if (item.type == "pull")
                            {
                                UpdateData(historySummary.HistorySummary.Strength, item);
                            }
                            else if (item.type == "speed")
                            {
                                UpdateData(historySummary.HistorySummary.Speed, item);
                            }
                            else if (item.type == "pos")
                            {
                                UpdateData(historySummary.HistorySummary.Pos, item);
                            }
                            else if (item.type == "rfd")
                            {
                                UpdateData(historySummary.HistorySummary.RFD, item);
                            }
                            else if (item.type == "energe")
                            {
                                UpdateData(historySummary.HistorySummary.Energe, item);
                            }
                            else if (item.type == "coast")
                            {
                                // Rows of type "coast" fill the Time slot.
                                UpdateData(historySummary.HistorySummary.Time, item);
                            }
                            else if (item.type == "count")
                            {
                                UpdateData(historySummary.HistorySummary.Count, item);
                            }
                        }
                    }
                }
                return historySummary;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取历史记录详细信息失败");
                ToolClass.printErrorMessage(ex.ToString());
                return historySummary;
            }
        }
        /// <summary>
        /// Copies one statistics row into a SummaryItem, turning every missing numeric value into 0
        /// and rounding the rest to one decimal place.
        /// </summary>
        static void UpdateData(SummaryItem item, HttpHistorySummaryItem httpItems)
        {
            // Math.Round to one digit, so a maxVal of 12.37 is stored as 12.4, and a null maxVal
            // becomes 0.
            item.MaxValue = httpItems.maxVal.HasValue ? Math.Round((double)httpItems.maxVal.Value, 1) : 0;
            item.AvgValue = httpItems.avgVal.HasValue ? Math.Round((double)httpItems.avgVal.Value, 1) : 0;
            // Cast to int, so any fractional target is truncated toward zero.
            item.Tartget = httpItems.targetVal.HasValue ? (int)httpItems.targetVal.Value : 0;
            // Only the exact text "yes" marks the item finished; any other value or null leaves it
            // unfinished.
            item.FinishedFlag = httpItems.finishVal == "yes" ? true : false;
            item.ConCount = httpItems.inVal.HasValue ? Math.Round((double)httpItems.inVal.Value, 1) : 0;
            item.EccCount = httpItems.outVal.HasValue ? Math.Round((double)httpItems.outVal.Value, 1) : 0;
            item.CountAll = httpItems.allVal.HasValue ? Math.Round((double)httpItems.allVal.Value, 1) : 0;
        }

        /// <summary>
        /// Lists up to 100 plan groups for the logged-in user and converts each into a
        /// PlanGroupListModel. PlanGroups is created empty and Result starts false, so callers
        /// always get a usable collection, even after a failure.
        /// </summary>
        public static async Task<GetTrainPlanGroupDataType> HttpGetTrainPlanGroupOnLine(DeviceInfoMode settings, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            GetTrainPlanGroupDataType retData = new GetTrainPlanGroupDataType();
            retData.PlanGroups = new System.Collections.ObjectModel.ObservableCollection<PlanGroupListModel>();
            retData.Result = false;
            try
            {
                ToolClass.printErrorMessage("获取训练计划组");
                // The doubled brace is a literal brace in string.Format; for user 15 the message
                // is {"limit": 100,"offset": 0,"userId": 15}.
                var messge = string.Format("{{\"limit\": {0},", 100) +
                    string.Format("\"offset\": {0},", 0) +
                    string.Format("\"userId\": {0}", settings.LoginUserID) + "}";
                var request = new RestRequest();
                request.Method = Method.Post;
                var options = new RestClientOptions(commonUrl + "/fitnessPlanGroup/list/limit")
                {
                    ThrowOnAnyError = true,
                    MaxTimeout = MaxTimeOut
                };
                var client = new RestClient(options);
                request.AddHeader("Connection", "Close");
                request.AddHeader("Content-Type", "application/json;charset=utf-8");
                request.AddHeader("x-unicorn-token", settings.Cert_User);

                request.AddBody(messge);
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                if (jobject.ContainsKey("success"))
                {
                    retData.Result = (bool)jobject["success"];

                    if (retData.Result)
                    {
                        var httpPlanGroupData = JsonConvert.DeserializeObject<HttpPlanGroupListModel>(content);
                        foreach (var item in httpPlanGroupData.data)
                        {
                            var data = item;
                            PlanGroupListModel groupInfo = new PlanGroupListModel();
                            // Each group model is filled from the server item by its own
                            // conversion method, then added in server order.
                            groupInfo.ConvertHttpDataToPlanGroupViewModel(item);
                            retData.PlanGroups.Add(groupInfo);
                        }
                    }
                }
                return retData;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取训练计划组失败");
                ToolClass.printErrorMessage(ex.ToString());
                return retData;
            }
        }
        /// <summary>
        /// Lists up to 100 plan items inside one plan group and returns them sorted by
        /// TrainingModeNo. It uses the same list endpoint as the history call, filtered by
        /// planGroupId instead of recordFlag. PlanItems starts empty and Result false.
        /// </summary>
        public static async Task<GetTrainPlanItemsDataType> HttpGetTrainPlanItemsOnLine(DeviceInfoMode settings, PlanGroupListModel planGroupInfo, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            GetTrainPlanItemsDataType retData = new GetTrainPlanItemsDataType();
            retData.PlanItems = new System.Collections.ObjectModel.ObservableCollection<PlanItemListModel>();
            retData.Result = false;
            try
            {
                ToolClass.printErrorMessage("获取训练计划组->训练项目");
                // For group 4 and user 15 this builds {"limit": 100,"offset": 0,"planGroupId":
                // 4,"userId": 15}.
                var messge = string.Format("{{\"limit\": {0},", 100) +
                    "\"offset\": 0," +
                    string.Format("\"planGroupId\": {0},", planGroupInfo.GroupID) +
                    string.Format("\"userId\": {0}", settings.LoginUserID) + "}";
                var request = new RestRequest();
                request.Method = Method.Post;
                var options = new RestClientOptions(commonUrl + "/fitnessPlan/list/limit")
                {
                    ThrowOnAnyError = true,
                    MaxTimeout = MaxTimeOut
                };
                var client = new RestClient(options);
                request.AddHeader("Connection", "Close");
                request.AddHeader("Content-Type", "application/json;charset=utf-8");
                request.AddHeader("x-unicorn-token", settings.Cert_User);

                request.AddBody(messge);
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                if (jobject.ContainsKey("success"))
                {
                    retData.Result = (bool)jobject["success"];

                    if (retData.Result)
                    {
                        var httpPlanGroupData = JsonConvert.DeserializeObject<HttpPlanItemListModel>(content);
                        foreach (var item in httpPlanGroupData.data)
                        {
                            var data = item;
                            PlanItemListModel planItemInfo = new PlanItemListModel();
                            planItemInfo.ConvertHttpDataToPlanItemViewModel(item);
                            retData.PlanItems.Add(planItemInfo);
                        }
                        // The collection is rebuilt, not sorted in place, so the returned
                        // PlanItems is a new instance ordered by ascending TrainingModeNo.
                        retData.PlanItems = new System.Collections.ObjectModel.ObservableCollection<PlanItemListModel>(retData.PlanItems.OrderBy(o => o.TrainingModeNo));
                    }
                }
                return retData;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("获取训练计划组->训练项目失败");
                ToolClass.printErrorMessage(ex.ToString());
                return retData;
            }
        }

        /// <summary>
        /// Posts the user id and group id to the group delete endpoint and returns the server's
        /// "success" flag, or false on any exception; it sends no request for individual items.
        /// </summary>
        public static async Task<bool> HttpDelTrainPlanItemsOnLine(DeviceInfoMode settings, PlanGroupListModel planGroupInfo, string commonUrl = "https://api.fitness-cloud.example/api/fitness")
        {
            try
            {
                ToolClass.printErrorMessage("删除训练计划组");
                // For user 15 and group 4 the body is {"userId": 15,"planGroupId": 4}.
                var messge = string.Format("{{\"userId\": {0},", settings.LoginUserID) +
                    string.Format("\"planGroupId\": {0}", planGroupInfo.GroupID) + "}";
                var request = new RestRequest();
                request.Method = Method.Post;
                var options = new RestClientOptions(commonUrl + "/fitnessPlanGroup/delete")
                {
                    ThrowOnAnyError = true,
                    MaxTimeout = MaxTimeOut
                };
                var client = new RestClient(options);
                request.AddHeader("Connection", "Close");
                request.AddHeader("Content-Type", "application/json;charset=utf-8");
                request.AddHeader("x-unicorn-token", settings.Cert_User);

                request.AddBody(messge);
                var response = await client.ExecuteAsync(request);
                var content = response.Content;

                JObject jobject = JObject.Parse(content);
                bool ret = false;
                if (jobject.ContainsKey("success"))
                {
                    ret = (bool)jobject["success"];
                }
                // A reply without "success" counts as a failed delete.
                return ret;
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("删除训练计划组");
                ToolClass.printErrorMessage(ex.ToString());
                return false;
            }
        }

    }

}
