/*
 * Holds device system settings and mirrors them to the hardware through the shared P035Protocol
 * instance. Most setters store the value, send it to the device, and then raise a change
 * notification, so the device is written before bound views are told. UpdateSettingsToDevice
 * resends the whole set without raising notifications. PowerUnit does not touch the device; it
 * broadcasts a messenger message instead. CurrPos and RealPos are only stored and notified.
 */
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace WinPadTrainingApp.Model
{
    public class SystemSettingsModel : ObservableObject
    {
        /// <summary>
        /// The protocol singleton is taken when the model is created, and all device writes go
        /// through it.
        /// </summary>
        P035Protocol _protocol = P035Protocol.Instance;
        /// <summary>
        /// 重量单位：kg\lb
        /// </summary>
		private bool powerUnit = true;
        /// <summary>
        /// 系统模式
        /// </summary>
        private bool sysMode=true;//true: 恒力量模式   false:恒速度模式
        /// <summary>
        /// 当前位置
        /// </summary>
        private double currPos = 0;
        /// <summary>
        /// 向心开始位置
        /// </summary>
        private double conStartPoint = 50;
        /// <summary>
        /// 离心开始位置
        /// </summary>
        private double eccStartPoint = 2000;
        /// <summary>
        /// 训练前校准
        /// </summary>
        private bool autoCalibrate = false;
        /// <summary>
        /// 惯性补偿
        /// </summary>
        private bool inertia = true;
        /// <summary>
        /// 惯性补偿等级
        /// </summary>
        private int inertiaLevel = 3;
        private double realPos = 0;
        public SystemSettingsModel()
        {
        }

        public bool PowerUnit
        {
            get { return powerUnit; }
            // The unit message goes out before the field changes, so a receiver that reads
            // PowerUnit while handling it still sees the old value. CurrentDispatcher belongs to
            // the calling thread, so Invoke runs the send synchronously on that thread.
            set {
                //发送消息通知MainWindow参数切换
                Dispatcher.CurrentDispatcher.Invoke(()=> { Messenger.Default.Send(value, "Messenge_PowerUnitChange"); }); 
                powerUnit = value; base.RaisePropertyChanged(() => PowerUnit);
            }
        }


        public bool SysMode
        {
            get { return sysMode; }
            // Sends the mode to the device on every assignment, even when the value is unchanged.
            set { sysMode = value;   _protocol.SetSysMode(value);   base.RaisePropertyChanged(() => SysMode); }
        }
        public double CurrPos
        {
            get { return currPos; }
            set { currPos = value; base.RaisePropertyChanged(() => CurrPos); }
        }
        public double ConStartPoint
        {
            get { return conStartPoint; }
            // The position is narrowed to float for the protocol call.
            set { conStartPoint = value; _protocol.SetStartInPosition((float)value);  base.RaisePropertyChanged(() => ConStartPoint); }
        }
        public double EccStartPoint
        {
            get { return eccStartPoint; }
            set { eccStartPoint = value;  _protocol.SetStartOutPosition((float)value);  base.RaisePropertyChanged(() => EccStartPoint); }
        }
        public bool AutoCalibrate
        {
            get { return autoCalibrate; }
            set { autoCalibrate = value;  _protocol.SetCalibrateBeforeTraining(value);  base.RaisePropertyChanged(() => AutoCalibrate); }
        }
        public bool Inertia
        {
            get { return inertia; }
            // Turning compensation on sends the stored level. Turning it off sends level 0, while
            // inertiaLevel keeps its value for the next time compensation is turned on.
            set { inertia = value;
                if (value) _protocol.SetInertiaCompensation(true, inertiaLevel);
                else _protocol.SetInertiaCompensation(false,0);
                base.RaisePropertyChanged(() => Inertia);
            }
        }
        public int InertiaLevel
        {
            get { return inertiaLevel; }
            set {
                // A level change while compensation is off still sends an off command with 0. The
                // new level reaches the device only when Inertia is set to true or
                // UpdateSettingsToDevice runs.
                inertiaLevel = value;
                if (Inertia) _protocol.SetInertiaCompensation(true, inertiaLevel);
                else _protocol.SetInertiaCompensation(false, 0);
                base.RaisePropertyChanged(() => InertiaLevel);
            }
        }
        /// <summary>
        /// Like CurrPos, RealPos makes no protocol call.
        /// </summary>
        public double RealPos
        {
            get { return realPos; }
            set
            {

                realPos = value;

                base.RaisePropertyChanged(() => RealPos);

            }
        }
        public void UpdateSettingsToDevice()
        {
            _protocol.SetSysMode(SysMode);
            _protocol.SetStartInPosition(ConStartPoint);
            _protocol.SetStartOutPosition(EccStartPoint);
            _protocol.SetCalibrateBeforeTraining(AutoCalibrate);
            // Sends the stored level even when compensation is off, whereas the Inertia setter
            // sends 0 in that case.
            _protocol.SetInertiaCompensation(Inertia, InertiaLevel);

        }
        /// <summary>
        /// Leaves out CurrPos and RealPos.
        /// </summary>
        public override string ToString()
        {
            return
                $"PowerUnit:{PowerUnit}," +
                $"SysMode:{sysMode}," +
                $"ConStartPos:{ConStartPoint}," +
                $"EccStartPos:{EccStartPoint}," +
                $"AutoCalib:{AutoCalibrate}," +
                $"Inertia:{Inertia}," +
                $"InertiaLevel:{InertiaLevel}";
        }
    }
}
