/*
 * Links the app to a PLC over TCP and to an HTTP backend, using four background threads that Start
 * creates and Exit stops. The exchange thread reconnects when the socket drops or goes quiet for
 * six seconds. It reads frames and queues each valid one, updates alarm, calibration and
 * device-status state, sends a heartbeat and drives device registration and login. The real-time
 * thread drains that queue, building per-pull records and chart values, and each finished pull can
 * queue a JSON plan message for the HTTP thread to send. A fourth thread pings a host with growing
 * gaps and publishes the network status that login consults.
 */
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Model.httpDataModel;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp
{
    /// <summary>
    /// Its instance fields are shared by all four worker threads. Only the two queues and the
    /// network flag are guarded by locks here.
    /// </summary>
    public class TrainingController
    {
        //生产

        private static string HttpUrl => Properties.Settings.Default.ApiUrl;


        #region private filed
        /// <summary>
        /// Created only in Start; Exit aborts and joins them, so Exit needs Start to have run
        /// first.
        /// </summary>
        private Thread DataExchangeThread;
        private Thread HttpMessageThread;
        private Thread InternetCheckThread;
        private Thread RealTimeDataProcessThread;

        private UserSettingsDataModel userData;
        private UserTrainingResultModel _trainingResultDataModel;
        private HttpDeviceLoginInfo loginInfo;

        /// <summary>
        /// Loop condition for all four threads; Exit clears it before aborting them.
        /// </summary>
        private bool _start = true;
        /// <summary>
        /// Replaced with a fresh client on every reconnect, because a disposed client cannot be
        /// reused.
        /// </summary>
        private System.Net.Sockets.TcpClient _tcpClient = new System.Net.Sockets.TcpClient();
        private P035Protocol _protocal = P035Protocol.Instance;
        /// <summary>
        /// Last exception message printed by the exchange loop or UpdateDeviceLogin. An error that
        /// repeats on every pass is logged once, until a different message appears.
        /// </summary>
        private string _lastError = null;
        private string _lastInternetError = null;
        private bool LoggedIn = false;

        private Queue<string> httpMessageQueue = new Queue<string>();
        private Queue<RecvFromPlcRealTimeData> realDataQueue = new Queue<RecvFromPlcRealTimeData>();

        /// <summary>
        /// Set five minutes in the past so the first registration attempt, which needs more than 60
        /// s since this time, can go out at once.
        /// </summary>
        private DateTime realTimeRegist = DateTime.Now.AddMinutes(-5);
        /// <summary>
        /// Both start an hour back so the first login attempt passes the 60 s gate whether or not
        /// the network is up.
        /// </summary>
        private DateTime realTimeLogin = DateTime.Now.AddHours(-1);
        private DateTime noNetworkLogin = DateTime.Now.AddHours(-1);

        /// <summary>
        /// Throttles RealPos updates in SetRtData to at most one per second; the first update comes
        /// a second after construction.
        /// </summary>
        private DateTime LastGetRealPos = DateTime.Now;

        /// <summary>
        /// Calibration state for UpdateStartInOutStatus: 0 idle, 1 start-in pressed, 2 start-in
        /// done, 3 start-out pressed, 4 start-out done.
        /// </summary>
        private int step = 0; //标定流程1、2、3、4
        #endregion

        #region public
        public TrainingController()
        {
            userData = UserSettingsDataModel.Instance;
            _trainingResultDataModel = UserTrainingResultModel.Instance;

        }

        public UserSettingsDataModel UserData { get => userData; set => userData = value; }
        public UserTrainingResultModel TrainingResultDataModel { get => _trainingResultDataModel; set => _trainingResultDataModel = value; }
        public P035Protocol Protocol { get => _protocal; set => _protocal = value; }

        /// <summary>
        /// Loads the saved login before the threads start, so the first exchange pass takes the
        /// login path rather than registering again.
        /// </summary>
        public void Start()
        {
            InitDevicLogin();
            DataExchangeThread = new Thread(Thread_DataExchangeAdv);
            HttpMessageThread = new Thread(httpWorkThread);
            InternetCheckThread = new Thread(DoInternetCheckThread);
            RealTimeDataProcessThread = new Thread(DoRealTimeData);

            DataExchangeThread.Start();
            RealTimeDataProcessThread.Start();
            HttpMessageThread.Start();
            InternetCheckThread.Start();

        }

        /// <summary>
        /// Restores the login reply saved by UpdateDeviceLogin, but only when its "success" field
        /// is true. Malformed saved text makes JObject.Parse throw, and nothing here catches it, so
        /// the exception leaves Start before any thread is created.
        /// </summary>
        private void InitDevicLogin()
        {
            string jsonInfo = Properties.Settings.Default.DeviceLoginInfo;
            ToolClass.printDebugMessage("读取保存设备信息:##" + jsonInfo + "##");
            if (jsonInfo != null && jsonInfo != "")
            {
                JObject jsonObj = JObject.Parse(jsonInfo);
                bool ret = false;
                if (jsonObj.ContainsKey("success"))
                {
                    ret = (bool)jsonObj["success"];
                    if (ret)//登录返回成功，有设备ID
                    {
                        loginInfo = JsonConvert.DeserializeObject<HttpDeviceLoginInfo>(jsonInfo);
                        UserData.DeviceInfo.DeviceId = loginInfo.data.deviceId;
                        UserData.DeviceInfo.Cert_Device = loginInfo.data.token;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every exchange-loop pass, and timers decide whether a request is sent. With no
        /// saved login it registers at most once per 60 s. Otherwise it logs in again after an hour
        /// while logged in, or every 60 s while not. Either reply, when successful, is parsed,
        /// copied into the shared device info and persisted.
        /// </summary>
        private async void UpdateDeviceLogin()
        {
            // An exception here would not reach the exchange loop's catch: this method is async
            // void, so it is caught and logged here, once per message like the loop does.
            try
            {
                RegisterAndLoginDataType loginResult = new RegisterAndLoginDataType();
                if (loginInfo == null)
                {
                    if (ToolClass.TimeDiff(realTimeRegist) > 60000)//设备没ID
                    {
                        // Set before the awaited call. Because this method is async void, the
                        // exchange loop keeps running during the request, and later passes within
                        // 60 s return early instead of registering again.
                        realTimeRegist = DateTime.Now;
                        loginResult = await HttpAction.HttpRegister(HttpUrl);
                        if (!loginResult.Result)
                            return;
                    }
                    else
                        return;
                }
                else
                {
                    int dId = loginInfo.data.deviceId;
                    //已登录：登录超过1小时且网络正常时重新登录
                    //未登录：网络正常时每1分钟尝试一次，网络断开时也每1分钟尝试一次
                    if ((LoggedIn && ToolClass.TimeDiff(realTimeLogin) > 3600000 && HttpAction._NetworkStatus) ||
                          (!LoggedIn && ToolClass.TimeDiff(realTimeLogin) > 60000 && HttpAction._NetworkStatus) ||
                          (!LoggedIn && ToolClass.TimeDiff(noNetworkLogin) > 60000 && !HttpAction._NetworkStatus))
                    {
                        loginResult = HttpAction.HttpLogin(dId, HttpUrl);
                        noNetworkLogin = DateTime.Now;//update this whenever, because "noNetworkLogin" only used if LoggedIn not true, it can be updated whenever
                        ToolClass.printDebugMessage("Device Login In:" + loginResult.LoginInfo);
                        if (!loginResult.Result)
                        {
                            LoggedIn = false;
                            ToolClass.printErrorMessage("设备登录报错");
                            return;
                        }
                        realTimeLogin = DateTime.Now;
                        LoggedIn = true;
                    }
                    else
                        return;
                }

                // A reply whose "success" is missing or false leaves the previous device id and
                // token in place.
                JObject jsonObj = JObject.Parse(loginResult.LoginInfo);
                bool ret = false;
                if (jsonObj.ContainsKey("success"))
                {
                    ret = (bool)jsonObj["success"];

                    if (ret)//登录返回成功，有设备ID
                    {
                        loginInfo = JsonConvert.DeserializeObject<HttpDeviceLoginInfo>(loginResult.LoginInfo);
                        UserData.DeviceInfo.DeviceId = loginInfo.data.deviceId;
                        UserData.DeviceInfo.Cert_Device = loginInfo.data.token;
                        // Persisted so InitDevicLogin can restore this login on the next start.
                        Properties.Settings.Default.DeviceLoginInfo = loginResult.LoginInfo;
                        Properties.Settings.Default.Save();
                    }
                }
            }
            catch (Exception e)
            {
                if (_lastError != e.Message)
                    ToolClass.printErrorMessage(e.Message);
                _lastError = e.Message;
            }
        }

        public void Exit()
        {
            // Clearing the flag first lets any loop that is between iterations leave on its own.
            // Join then waits for each thread in turn.
            _start = false;
            HttpMessageThread.Abort();
            DataExchangeThread.Abort();
            InternetCheckThread.Abort();
            RealTimeDataProcessThread.Abort();
            HttpMessageThread.Join();
            DataExchangeThread.Join();
            InternetCheckThread.Join();
            RealTimeDataProcessThread.Join();
        }

        /// <summary>
        /// Waits at most one second for the connection. If the client is still not connected,
        /// GetStream throws InvalidOperationException and this returns false. A connect that faults
        /// within that second surfaces as an AggregateException from Wait, which reaches the
        /// exchange loop's catch instead.
        /// </summary>
        private bool ReConnectDevice()
        {
            try
            {
                _tcpClient = new System.Net.Sockets.TcpClient();
                _tcpClient.ReceiveTimeout = 5000;
                _tcpClient.SendTimeout = 5000;
                _tcpClient.ConnectAsync(Properties.Settings.Default.PlcHost, Properties.Settings.Default.PlcPort).Wait(1000);
                // The protocol reads and writes through this stream, so it must point at the new
                // client every time the client is replaced.
                Protocol.Stream = _tcpClient.GetStream();//必须
                return true;

            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Errors are logged and swallowed so the reconnect that follows in the exchange loop still
        /// runs.
        /// </summary>
        private void DisconnectPlc()
        {
            try
            {
                _tcpClient.Client.Close();
                _tcpClient.Dispose();
            }
            catch (Exception ex)
            {
                ToolClass.printErrorMessage("DisconnectPlc Error:" + ex.StackTrace);
            }

        }

        /// <summary>
        /// Poll waits 1000 microseconds. Readable with zero bytes available means the peer closed
        /// the connection, so online requires that case to be absent and Connected to be true.
        /// </summary>
        private bool IsOnline()
        {
            bool blpConn = false;
            blpConn = !(_tcpClient.Client.Poll(1000, System.Net.Sockets.SelectMode.SelectRead) && _tcpClient.Client.Available == 0) && _tcpClient.Client.Connected;
            return blpConn;
        }

        //单独写成一个线程处理 网络检查
        //状态变化时间隔重置为0，之后状态不变时每次间隔加1
        //间隔不超过5时按秒延后，超过5后按分钟延后
        private void DoInternetCheckThread()
        {
            // The next check is due when "last" has passed. "last" is advanced from its previous
            // value, not from now, and a thrown exception leaves it unchanged, so the check
            // retries after the 500 ms sleep.
            DateTime last = DateTime.Now;
            int intervalSeconds = 0;
            bool currentStatus = false;
            while (_start)
            {
                if (ToolClass.TimeDiff(last) > 0)
                {
                    try
                    { 
                        bool needCheck = Walkthrough.InternetCheck.PingIpOrDomainName(Properties.Settings.Default.PingHost);
                        // Worked case with a steady status: the gaps grow 1, 2, 3, 4, 5 seconds,
                        // then 6, 7, 8 minutes and so on. A change resets the gap to 0, so the
                        // next check runs after the 500 ms sleep.
                        if (currentStatus != needCheck)
                        {
                            intervalSeconds = 0;
                        }
                        else
                        {
                            intervalSeconds += 1;
                        }
                        if (intervalSeconds <= 5)
                            last = last.AddSeconds(intervalSeconds);
                        else
                            last = last.AddMinutes(intervalSeconds);
                        currentStatus = needCheck;

                        // Published under the shared lock of HttpAction, because UpdateDeviceLogin
                        // reads this flag from the exchange thread.
                        lock (HttpAction._object)
                        {
                            HttpAction._NetworkStatus = needCheck;
                        }
                    }
                    catch (Exception ex)
                    {
                        ToolClass.printErrorMessage("网络检查异常:" + ex.ToString());
                    }
                }
                Thread.Sleep(500);
            }
        }
        /// <summary>
        /// 处理实时数据，存入队列中，到实时时更新训练数据和控制数据
        /// </summary>
        private void DoRealTimeData()
        {
            // Consumer of realDataQueue. It takes one frame per pass with a 5 ms sleep, updating
            // the training record before the live chart values for that frame. This loop has no
            // catch, so an exception from either call ends the thread.
            while (_start)
            {
                RecvFromPlcRealTimeData realData = GetRealDataFromQueue();
                if (realData != null)
                {
                    UpdateTraingingData(realData);
                    SetRtData(realData);

                }
                Thread.Sleep(5);
            }
        }
        /// <summary>
        /// Producer loop for the PLC link. Each pass triggers login, reconnects if needed, reads
        /// one frame when data is waiting and sends a heartbeat. It sleeps 2 ms while the device is
        /// online and 1 s while it is not.
        /// </summary>
        private void Thread_DataExchangeAdv()
        {
            DateTime lasttime = DateTime.Now;
            DateTime lasttimeSendMessage = DateTime.Now;//date for last data received from plc
            DateTime lasttimeSendHeartbeat = DateTime.Now;//date for heartbeat
            RecvFromPlcRealTimeData recvData;

            int timediff = 0;
            while (_start)
            {
                try
                {
                    UpdateDeviceLogin();

                    // A socket that is down, or no frame read for more than 6 s, triggers the
                    // reconnect path. The timer is reset here so a silent but open socket is not
                    // reconnected again on the very next pass.
                    if (!IsOnline() || ToolClass.TimeDiff(lasttimeSendMessage) > 6000)
                    {
                        string msg = timediff > 6000 ? "超时未收到PLC数据" : "PLC断开连接";
                        UserData.DeviceOnLine = false;//直接改UI可能出现线程不安全
                        // A blank frame carries no fault bits, so the alarm is the disconnect alone.
                        UpdateAlarmInfo(new RecvFromPlcRealTimeData());
                        lasttimeSendMessage = DateTime.Now;
                        // The old client is closed before a new one is made, so at most one
                        // connection is kept open.
                        DisconnectPlc();
                        if (!ReConnectDevice())
                        {
                            Thread.Sleep(1000);
                            continue;
                        }
                    }

                    /************ 读取plc数据 ************/
                    //读plc数据
                    if (Protocol.CanRead)
                    {
                        lasttimeSendMessage = DateTime.Now;//只有收到plc数据才更新
                        Protocol.ReadData(out recvData);
                        // A frame whose header doesn't match this value is dropped. It still
                        // resets the 6 s timer above, because any readable data counts as contact.
                        if (recvData.iD0_Header == 0x7F7F7F7F)
                        {
                            UserData.DeviceOnLine = true;

                            AddRealDataToQueue(recvData);//每次都进队列

                            // These run on every valid frame on this thread, while training
                            // records are built from the queued copy on the real-time thread.
                            UpdateAlarmInfo(recvData);
                            ResetSetOrigBit(recvData);
                            ResetMotorSetOrigBit(recvData);
                            UpdateStartInOutStatus(recvData);
                            UpdateDeviceStatus(recvData);
                        }
                    }

                    //发送心跳包
                    if (UserData.DeviceOnLine)
                    {
                        int timeDiff = ToolClass.TimeDiff(lasttimeSendHeartbeat);
                        // One heartbeat at most every 500 ms, and only while online; the outgoing
                        // frame that WriteData returns is not used.
                        if ((timeDiff > 500))
                        {
                            lasttimeSendHeartbeat = DateTime.Now;
                            Protocol.WriteData(out SendToPlcRealTimeData sendData);
                        }


                    }

                    if (UserData.DeviceOnLine == false)
                        Thread.Sleep(1000);
                    else
                        Thread.Sleep(2);

                }
                catch (Exception e)
                {
                    if (_lastError != e.Message)
                        ToolClass.printErrorMessage(e.Message);
                    _lastError = e.Message;
                    Thread.Sleep(2);
                }
            }
            ToolClass.printDebugMessage("Plc Comunication Thread Stoped!");
        }


        /// <summary>
        /// A new model replaces UserData.AlarmInfo on every call. The alarm flag is set by a
        /// nonzero exception word or a lost device, and each named fault flag adds its own key.
        /// </summary>
        private void UpdateAlarmInfo(RecvFromPlcRealTimeData data)
        {
            AlarmModel alarm = new AlarmModel();
            alarm.IsAlarm = data.iD2_Exception > 0 | !UserData.DeviceOnLine;
            if (!alarm.IsAlarm)
            {
                alarm.AlarmNames.Clear();
            }
            else
            {
                if (!userData.DeviceOnLine)
                    alarm.AlarmNames.Add("Alarm_DeviceDisconnect");
                if (data.bDoorOpened)
                    alarm.AlarmNames.Add("Alarm_DoorOpen");
                if (data.bEthercatCommunicationAbnormal)
                    alarm.AlarmNames.Add("Alarm_EtherCatError");
                if (data.bPlcDataException)
                    alarm.AlarmNames.Add("Alarm_DataError");
                if (data.bRopeOverStroke)
                    alarm.AlarmNames.Add("Alarm_RopeLimit");
                if (data.bStrengthBeyondLimit)
                    alarm.AlarmNames.Add("Alarm_StrengthLimit");
                if (data.EmergencyStop)
                    alarm.AlarmNames.Add("Alarm_EmergencyStop");
            }
            UserData.AlarmInfo = alarm;
        }

        //复位设置位置标志，只有亭终止这个才为false
        private void ResetSetOrigBit(RecvFromPlcRealTimeData data)
        {
            if (data.bSetOrigFinished)
            {
                Protocol.SetOrig(false);
            }
        }
        private void ResetMotorSetOrigBit(RecvFromPlcRealTimeData data)
        {
            if (data.bSetMotorOrigFinished)
            {
                Protocol.SetMotorOrig(false);
            }
        }
        /// <summary>
        /// The live values shown depend on TS. While TS is 0 the previous values stay on screen,
        /// and only RealPos keeps refreshing, at most once per second.
        /// </summary>
        private void SetRtData(RecvFromPlcRealTimeData data)
        {
            Dictionary<string, double> rtDatas = new Dictionary<string, double>();
            data.ToRealTimeData(out RealTimeData realData);
            if (ToolClass.TimeDiff(LastGetRealPos) > 1000)//大于1s
            {
                LastGetRealPos = DateTime.Now;
                UserData.Settings.RealPos = data.GetRealPos();
            }
            //训练时间不为0时更新实时数据
            if (realData.TS != 0)
            {
                rtDatas.Add(Enum.GetName(typeof(paramValueKey), paramValueKey.power), realData.Po);
                rtDatas.Add(paramValueKey.energy.ToString(), realData.En);
                rtDatas.Add(paramValueKey.strength.ToString(), realData.St);
                // Shown one-based, so a raw count of 0 displays as 1.
                rtDatas.Add(paramValueKey.count.ToString(), realData.Co + 1);
                rtDatas.Add(paramValueKey.rfd.ToString(), realData.RFD);
                rtDatas.Add(paramValueKey.speed.ToString(), realData.Sp);
                rtDatas.Add(paramValueKey.time.ToString(), realData.Ti);
                rtDatas.Add(paramValueKey.movement.ToString(), realData.Pos);
                UserData.RtDatas.Clear();
                UserData.RtDatas = rtDatas;
                UserData.ChartRtData = realData;

            }

        }
        /// <summary>
        /// 底层设备状态和按钮状态切换
        /// 1、上一步推拉，推了拉，上一步拉推
        /// 2、标定开始按钮按下到完成
        /// PLC总是存向心位置
        /// </summary>
        /// <param name="data"></param>
        private void UpdateStartInOutStatus(RecvFromPlcRealTimeData data)
        {
            // Each branch fires only at its own step, so repeated frames in the same PLC state
            // don't advance twice. At steps 1 and 3 the current position becomes the start point
            // and is written back to the PLC with its end flag. At step 4, once the PLC clears all
            // four flags, the end flags are cleared, the step returns to 0 and the settings are
            // uploaded.
            if (data.bSetStartIn && !data.bSetStartInEnd && step == 0)
            {
                UserData.SetStartInOutStatus = SetStartInOutStatus.SetStartIn;
                step++;
            }
            else if (data.bSetStartIn && data.bSetStartInEnd && step == 1)
            {
                step++;
                UserData.SetStartInOutStatus = SetStartInOutStatus.SetStartInEnd;
                UserData.Settings.ConStartPoint = data.GetRealPos();
                Protocol.SetStartInPosition(UserData.Settings.ConStartPoint);
                Protocol.SetStartInEnd(true);
            }
            else if (data.bSetStartOut && !data.bSetStartOutEnd && step == 2)
            {
                step++;
                UserData.SetStartInOutStatus = SetStartInOutStatus.SetStartOut;
            }
            else if (data.bSetStartOut && data.bSetStartOutEnd && step == 3)
            {
                step++;
                UserData.SetStartInOutStatus = SetStartInOutStatus.SetStartOutEnd;
                UserData.Settings.EccStartPoint = data.GetRealPos();
                Protocol.SetStartOutPosition(UserData.Settings.EccStartPoint);
                Protocol.SetStartOutEnd(true);
            }
            else if (step == 4 && !data.bSetStartIn && !data.bSetStartInEnd && !data.bSetStartOut && !data.bSetStartOutEnd)
            {
                UserData.SetStartInOutStatus = SetStartInOutStatus.NotStartOrFinished;
                Protocol.SetStartInEnd(false);
                Protocol.SetStartOutEnd(false);
                step = 0;
                //更新数据库
                UpdateUserSystemSetting(UserData.Settings);
            }
        }

        //标定完成后，将标定值上传到服务器
        private async void UpdateUserSystemSetting(SystemSettingsModel model)
        {

            if (UserData.DeviceInfo.LoginUserID > 0)
            {
                SystemSettingDataType settingData = new SystemSettingDataType();
                settingData.SystemSettingsModel = model;
                settingData.DeviceInfo = UserData.DeviceInfo;
                settingData.SettingApiData = UserData.HttpApiSettings;
                settingData.SystemSettingsModel.ConStartPoint = model.ConStartPoint;
                settingData.SystemSettingsModel.EccStartPoint = model.EccStartPoint;

                ToolClass.printDebugMessage(string.Format("新标定向心起点：{0}", model.ConStartPoint));
                SystemSettingDataType ret = await HttpAction.HttpSetSystemDetail(settingData, HttpUrl);
                ToolClass.printDebugMessage(string.Format("写入系统设置 {0} ，新向心起点：{1}", ret.Result, model.ConStartPoint));
            }
        }
        /// <summary>
        /// 获取控制器状态
        /// 
        /// </summary>
        /// <param name="data"></param>
        private void UpdateDeviceStatus(RecvFromPlcRealTimeData data)
        {
            // Maps target mode against reported mode. With target M100, a matching report means
            // StandBy and a different one means Stoping. A target whose integer value is below 100
            // gives Training when the report matches and Starting when it differs. Any other
            // target changes nothing.
            lock (UserData)
            {
                TrainingMode target = Protocol.GetTargetTrainingMode();
                if (data.iD7_TrainingMode == (int)target && target == TrainingMode.M100)//M100对应一种状态，其他是谁对应运动状态和系统标定
                {
                    UserData.DeviceStatus = DeviceStatus.StandBy;
                }
                else if (data.iD7_TrainingMode == (int)target && (int)target < 100)//M100对应一种状态，其他是谁对应运动状态和系统标定
                {

                    UserData.DeviceStatus = DeviceStatus.Training;
                }
                else if (data.iD7_TrainingMode != (int)target && (int)target < 100)
                {
                    UserData.DeviceStatus = DeviceStatus.Starting;
                }
                else if (data.iD7_TrainingMode != (int)target && target == TrainingMode.M100)
                {
                    UserData.DeviceStatus = DeviceStatus.Stoping;
                }
            }
        }

        /// <summary>
        /// 从PLC中获取的数据到训练历史记录中，含高频数据存储
        /// 直接将实时数据记录（1秒60条）插入到高频数据存储中，
        /// 正在训练的数据计算采用统计方式，一次性更新
        /// </summary>
        /// <param name="data"></param>
        private int lastIndex = -1;//上一次插入的下标，可由训练次数替代，
        bool InTraining = false;
        bool PrevOutMode = false;//是否上次拉
        /// <summary>
        /// Tracks pulls from the in and out flags. The first active frame starts a pull, and an in
        /// frame right after an out phase ends one pull and starts the next. A frame with both
        /// flags clear ends the current pull.
        /// </summary>
        private void UpdateTraingingData(RecvFromPlcRealTimeData data)
        {
            //只有一边有值才开始插入数据
            if (data.bIn || data.bOut)
            {
                //一次训练开始
                if (!InTraining)
                {
                    NewPullBegin();
                }

                //上次拉，这次推，表示一次结束
                if (data.bIn && PrevOutMode)
                {
                    OncePullEnd();
                    PrevOutMode = false;
                    NewPullBegin();
                }

                RealTimeData realData;
                data.ToRealTimeData(out realData);

                // A frame is kept while the current list has entries or the plan count has
                // changed. Right after a reset (lastIndex -1), a first frame with count 0 is
                // stored and lastIndex becomes 0. A first frame with count 3 is rejected and
                // lastIndex stays -1.
                if ((TrainingResultDataModel.RealTimeDatas_Current.Count != 0) || (lastIndex != data.iD14_CountPlan))
                {
                    InTraining = true;
                    if (lastIndex == -1 && data.iD14_CountPlan > 0)
                    {
                        ToolClass.printDebugMessage("###########PLC数据错误1，删除##############");
                    }
                    else
                    {
                        TrainingResultDataModel.RealTimeDatas_Current.Add(realData);//向历史数据中添加记录
                        lastIndex = data.iD14_CountPlan;
                        PrevOutMode = data.bOut ? true : false;//本次是否处于拉运动
                    }
                }
                else
                {
                    ToolClass.printDebugMessage("###########PLC数据错误2，删除##############");
                }
            }
            else if (!data.bIn && !data.bOut)
            {
                //一次训练结束
                if (InTraining)
                {
                    OncePullEnd();
                }
                InTraining = false;
                PrevOutMode = false;
            }
        }

        /// <summary>
        /// 设备状态回到待机的时候，重新接受数据
        /// </summary>
        public void ResetRecvData()
        {
            lastIndex = -1;
            UserData.TrainingResult.ClearHistoryData();
        }

        /// <summary>
        /// 处理新一轮训练开始
        ///  
        /// </summary>
        private void NewPullBegin()
        {
            // Delivered through the MVVM Light messenger to recipients registered on this exact
            // token string.
            Messenger.Default.Send<bool>(true, "Messenge_RisingSigle");
        }
        #region 一次运动处理函数
        /// <summary>
        /// 处理一次运动的结束，计算这次运动的参数
        /// </summary>
        private void OncePullEnd()
        {
            // The histogram is refreshed before the plan message is built from the bar-chart
            // result arrays. The beep plays when the finished pull is the last planned one, for
            // example AlreadyIndex 9 with a CountTarget of 10.
            ToolClass.printDebugMessage(string.Format("OnePullEnd Index:{0}", UserData.TrainingResult.CurrentIndex));
            Messenger.Default.Send<bool>(true, "OnePullEnd");
            UpdateHistogramData();
            GenPlanInfoMessage();
            //If final pull, then play the beep sound
            if ((UserData.TrainingResult.AlreadyIndex + 1) == UserData.Target.CountTarget)
            {
                WinPadTrainingApp.Uti.SoundMediaPlayer.PlayBeepSound();
            }
        }

        void UpdateHistogramData()
        {
            TrainingResultDataModel.UpdateHistogramData();
            Messenger.Default.Send<BarChartData>(TrainingResultDataModel.BarChartResult, "Messenge_BarChartUpdate");
        }

        #endregion

        /// <summary>
        /// Snapshots the current settings into the result record. Math.Round uses
        /// round-half-to-even, so an elasticity of 2.5 is stored as 2 and 3.5 as 4.
        /// </summary>
        public void SetStartTraining()
        {
            TrainingResultDataModel.StartTime = DateTime.Now;
            TrainingResultDataModel.UsedConStrength = UserData.powerIn;
            TrainingResultDataModel.UsedEccStrength = UserData.powerOut;
            TrainingResultDataModel.UsedConSpeed = UserData.speedIn;
            TrainingResultDataModel.UsedEccSpeed = UserData.speedOut;
            TrainingResultDataModel.UsedElasticity = (int)Math.Round(UserData.elasticRatio, 0);
            TrainingResultDataModel.UsedResistance = (int)Math.Round(UserData.resistanceRatio);
        }
        public void SetStopTime()
        {
            TrainingResultDataModel.StopTime = DateTime.Now;
        }

        public void SetTrainingMode(TrainingMode mode)
        {
            TrainingResultDataModel.TrainingMode = (int)mode;
        }

        /// <summary>
        /// Builds a message only when device, user and plan ids are all positive. With AlreadyIndex
        /// 2, countPlan is 3 and every metric is read from element 2, so each result array must
        /// hold at least curIndex + 1 entries.
        /// </summary>
        private void GenPlanInfoMessage()
        {
            HttpTrainingPlanDataModel submitData = new HttpTrainingPlanDataModel();
            string submitJson = "";
            if (UserData.DeviceInfo.DeviceId > 0 && UserData.DeviceInfo.LoginUserID > 0 && UserData.DeviceInfo.PlanID > 0)
            {
                var result = UserData.TrainingResult.BarChartResult;
                var curIndex = UserData.TrainingResult.AlreadyIndex;
                submitData.userId = UserData.DeviceInfo.LoginUserID;
                submitData.planId = UserData.DeviceInfo.PlanID;
                submitData.deviceId = UserData.DeviceInfo.DeviceId;
                submitData.data = new TrainingPlanData();
                submitData.data.rule = new Rule();
                submitData.dataType = "PlanInfo";
                submitData.data.rule.countPlan = curIndex + 1;
                submitData.data.rule.coast = result.TimeCount[curIndex];
                submitData.data.rule.energe = result.EnergeCount[curIndex];
                submitData.data.rule.maxPowerIn = result.MaxConPowerResult[curIndex];
                submitData.data.rule.maxPowerOut = result.MaxEccPowerResult[curIndex];
                submitData.data.rule.maxRfdIn = result.MaxConRFDResult[curIndex];
                submitData.data.rule.maxRfdOut = result.MaxEccRFDResult[curIndex];
                submitData.data.rule.maxSpeedIn = result.MaxConSpeedResult[curIndex];
                submitData.data.rule.maxSpeedOut = result.MaxEccSpeedResult[curIndex];
                submitData.data.rule.avgPowerIn = result.AvgConPowerResult[curIndex];
                submitData.data.rule.avgPowerOut = result.AvgEccPowerResult[curIndex];
                submitData.data.rule.avgSpeedIn = result.AvgConSpeedResult[curIndex];
                submitData.data.rule.avgSpeedOut = result.AvgEccSpeedResult[curIndex];

                //发送数据
                submitJson = JsonConvert.SerializeObject(submitData);
                AddMessageToQueue(submitJson);
            }

        }
        /// <summary>
        /// Public, so other code can queue messages for the HTTP thread. The queue has no size
        /// limit.
        /// </summary>
        public void AddMessageToQueue(string message)
        {
            lock (httpMessageQueue)
            {
                httpMessageQueue.Enqueue(message);
            }
        }
        /// <summary>
        /// Returns null on an empty queue, which the HTTP loop treats as the signal to idle for 500
        /// ms.
        /// </summary>
        private string GetMessageFromQueue()
        {
            lock (httpMessageQueue)
            {
                if (httpMessageQueue.Count > 0)
                    return httpMessageQueue.Dequeue();
                else
                    return null;
            }
        }
        /// <summary>
        /// Called by the exchange thread once per valid frame; DoRealTimeData takes frames out in
        /// arrival order.
        /// </summary>
        public void AddRealDataToQueue(RecvFromPlcRealTimeData message)
        {
            lock (realDataQueue)
            {
                realDataQueue.Enqueue(message);
            }
        }
        private RecvFromPlcRealTimeData GetRealDataFromQueue()
        {
            lock (realDataQueue)
            {
                if (realDataQueue.Count > 0)
                    return realDataQueue.Dequeue();
                else
                    return null;
            }
        }



        /// <summary>
        /// A message is dequeued before it is sent and is never put back, so a send that returns
        /// false or throws loses that message. After a failure the loop pauses 500 ms before taking
        /// the next one.
        /// </summary>
        private async void httpWorkThread()
        {
            while (_start)
            {
                try
                {
                    string message = GetMessageFromQueue();
                    if (message != null)
                    {
                        bool ret = await HttpAction.HttpSendData(message, UserData.DeviceInfo, HttpUrl);
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                    Thread.Sleep(2);
                }
                catch (Exception ex)
                {
                    ToolClass.printDebugMessage("Http Error :" + ex.ToString());
                    Thread.Sleep(500);
                }
            }
            ToolClass.printDebugMessage("Http SendData To Server Thread Stoped!");
        }

        #endregion

    }
}
