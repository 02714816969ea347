using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using PlcStandIn;
using WinPadTrainingApp.Model;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    /// <summary>
    /// TrainingController started as MainViewModel starts it, against the controller stand-in on a
    /// free loopback port.
    /// </summary>
    public class ControllerTests : IDisposable
    {
        /// <summary>
        /// With no port given it listens on port 0; Port gives the real port only after Start.
        /// </summary>
        private readonly PlcServer plc = new PlcServer();
        private readonly P035Protocol protocol = P035Protocol.Instance;
        private readonly UserSettingsDataModel data = UserSettingsDataModel.Instance;
        private readonly TrainingController controller = new TrainingController();

        public ControllerTests()
        {
            plc.Start();
            Properties.Settings.Default["PlcHost"] = "127.0.0.1";
            Properties.Settings.Default["PlcPort"] = plc.Port;
            // No cloud here: its calls go to a closed loopback port.
            Properties.Settings.Default["ApiUrl"] = "http://127.0.0.1:9/api/fitness";
            Properties.Settings.Default["PingHost"] = "127.0.0.1";
            protocol.SetStartTraining(false);
            protocol.SetTrainingMode(TrainingMode.M100);
            controller.Protocol = protocol;
            controller.UserData = data;
            controller.Start();
            // The controller sends its command frame only once it is online.
            Assert.True(Until(() => plc.CommandCount > 0));
        }

        public void Dispose()
        {
            // Exit clears the loops' flag first; its Thread.Abort is not supported on .NET 10,
            // so the loops are left to end their current pass.
            try { controller.Exit(); } catch (PlatformNotSupportedException) { }
            Thread.Sleep(100);
            plc.Dispose();
            // Handlers are registered with this instance as recipient; unregistering keeps a
            // finished test's counters from catching later messages.
            Messenger.Default.Unregister(this);
        }

        private static bool Until(Func<bool> condition, int ms = 5000)
        {
            return SpinWait.SpinUntil(condition, ms);
        }

        [Fact]
        public void ThreeRepetitionsAreRecordedAndBroadcast()
        {
            // Each counter is bumped from a Messenger callback on whichever thread broadcasts.
            int realTime = 0, chart = 0, rising = 0, pullEnd = 0, bars = 0;
            Messenger.Default.Register<Dictionary<string, double>>(this, "Messenge_RealTimeData", d => realTime++);
            Messenger.Default.Register<RealTimeData>(this, "Messenge_ChartRealTimeData", d => chart++);
            Messenger.Default.Register<bool>(this, "Messenge_RisingSigle", b => rising++);
            Messenger.Default.Register<bool>(this, "OnePullEnd", b => pullEnd++);
            Messenger.Default.Register<BarChartData>(this, "Messenge_BarChartUpdate", b => bars++);

            // As MainViewModel.SetTrainingParams starts a training.
            data.CurrMode = TrainingMode.M01;
            data.Target.CountTarget = 3;
            protocol.SetTrainingMode(TrainingMode.M01);
            // Strengths of 20 and 25 kg and speeds of 0.5 m/s go out in 0.1 units, as the last
            // assertion shows: 200, 250, 5, 5, followed by mode 1.
            protocol.SetPOWERIN(20);
            protocol.SetPOWEROUT(25);
            protocol.SetSPEEDIN(0.5);
            protocol.SetSPEEDOUT(0.5);
            protocol.SetStartTraining(true);
            controller.ResetRecvData();
            controller.SetStartTraining();
            controller.SetTrainingMode(TrainingMode.M01);

            // Each repetition of the stand-in is 25 concentric and 25 eccentric frames.
            Assert.True(Until(() => bars == 3, 10000));
            UserTrainingResultModel result = controller.TrainingResultDataModel;
            // Zero-based index of the third and last repetition.
            Assert.Equal(2, result.AlreadyIndex);
            Assert.Equal(new[] { 0, 1, 2 }, result.BarChartResult.TimeCount.Keys);
            Assert.All(result.BarChartResult.TimeCount.Values, t => Assert.Equal(1.0, t, 3));
            // Each repetition records 25 concentric and 25 eccentric samples; the 5 gap frames add
            // none.
            Assert.Equal(new[] { 50, 50, 50 }, result.RealTimeDatas.GroupBy(d => d.Co).Select(g => g.Count()));
            // Force peaks near kg * (1 + 0.2 * sin), so 20 kg tops out just under 24 and 25 kg
            // just under 30; the upper bounds leave 0.1 of margin.
            Assert.InRange(result.RealTimeDatas.Where(d => d.TS == RealTimeDataType.Con).Max(d => d.St), 20f, 24.1f);
            Assert.InRange(result.RealTimeDatas.Where(d => d.TS == RealTimeDataType.Ecc).Max(d => d.St), 25f, 30.1f);
            // Each phase's peak RFD comes from that phase's samples; one repetition is one curve.
            List<RealTimeData> second = result.RealTimeDatas.Where(d => d.Co == 1).ToList();
            Assert.Equal(second.Where(d => d.TS == RealTimeDataType.Con).Max(d => d.RFD), result.BarChartResult.MaxConRFDResult[1], 3);
            Assert.Equal(second.Where(d => d.TS == RealTimeDataType.Ecc).Max(d => d.RFD), result.BarChartResult.MaxEccRFDResult[1], 3);
            Assert.Single(result.GetChartData(GetChartDataType.Once, ChartViewVeType.ChartStrength, ChartViewHoType.ChartTime, 1));
            Assert.Equal(3, pullEnd);
            // Three repetitions of 50 frames give at least 150 real-time and chart messages each.
            Assert.True(rising >= 3 && realTime >= 150 && chart >= 150);
            Assert.Equal(DeviceStatus.Training, data.DeviceStatus);

            int[] cmd = plc.LastCommand;
            Assert.Equal(1, cmd[1] & 1);
            Assert.Equal(new[] { 200, 250, 5, 5, 1 }, cmd.Skip(3).Take(5));
        }

        [Fact]
        public void CalibrationStoresBothStartPointsAndSendsThem()
        {
            var steps = new List<SetStartInOutStatus>();
            PropertyChangedEventHandler step = (s, e) =>
            {
                if (e.PropertyName == nameof(data.SetStartInOutStatus))
                    steps.Add(data.SetStartInOutStatus);
            };
            data.PropertyChanged += step;
            plc.RunCalibration(345, 1567);
            bool done = Until(() => plc.CalibrationStep == 0);
            data.PropertyChanged -= step;

            Assert.True(done);
            Assert.Equal(new[] { SetStartInOutStatus.SetStartIn, SetStartInOutStatus.SetStartInEnd, SetStartInOutStatus.SetStartOut,
                SetStartInOutStatus.SetStartOutEnd, SetStartInOutStatus.NotStartOrFinished }, steps);
            Assert.Equal(345, data.Settings.ConStartPoint);
            Assert.Equal(1567, data.Settings.EccStartPoint);
            int[] cmd = plc.LastCommand;
            // The stored points come back in command words D8 and D9.
            Assert.Equal(new[] { 345, 1567 }, new[] { cmd[8], cmd[9] });
            Assert.Equal(0, cmd[1] & (256 | 512));
        }

        [Fact]
        public void FaultBitsGiveTheirAlarmsAndOriginRequestIsCleared()
        {
            AlarmModel alarm = null;
            // Fault bits 0, 2 and 5 each give one alarm, listed in bit order.
            plc.SetFault(1 | 4 | 32);
            Assert.True(Until(() => (alarm = data.AlarmInfo).IsAlarm));
            Assert.Equal(new[] { "Alarm_DoorOpen", "Alarm_RopeLimit", "Alarm_EmergencyStop" }, alarm.AlarmNames);
            plc.SetFault(0);
            Assert.True(Until(() => !data.AlarmInfo.IsAlarm));

            protocol.SetOrig(true);
            Assert.True(Until(() => (plc.LastCommand[1] & 2048) != 0));
            Assert.True(Until(() => (plc.LastCommand[1] & 2048) == 0));
        }

        [Fact]
        public void SilentControllerGoesOfflineAndIsReconnected()
        {
            // The socket stays open but no frames arrive, so the controller must detect the
            // silence on its own within 8 s.
            plc.Silent = true;
            Assert.True(Until(() => !data.DeviceOnLine, 8000));
            Assert.True(Until(() => data.AlarmInfo.AlarmNames.Contains("Alarm_DeviceDisconnect")));
            plc.Silent = false;
            Assert.True(Until(() => data.DeviceOnLine && !data.AlarmInfo.IsAlarm));
            // A second accepted connection shows that the controller reconnected instead of
            // resuming the old socket.
            Assert.Equal(2, plc.ConnectionCount);
        }
    }
}
