using System;
using System.IO;
using System.Net.Sockets;

namespace WinPadTrainingApp
{
    /// <summary>
    /// The controller protocol: holds the command frame that goes to the controller and the
    /// stream of the current connection. Each Set… writes its field or bit of the frame, which
    /// reaches the controller with the next WriteData.
    /// </summary>
    public class P035Protocol : Protocol
    {
        private static readonly object obj = new object();
        private static P035Protocol instance;

        /// <summary>Bytes of one command frame (14 values) and of one controller frame (19 values).</summary>
        private const int SendLength = 56;
        private const int RecvLength = 76;

        private readonly SendToPlcRealTimeData sendData = new SendToPlcRealTimeData();
        private readonly object sendLock = new object();

        private P035Protocol()
        {
        }

        public static P035Protocol Instance
        {
            get
            {
                lock (obj)
                {
                    if (instance == null)
                        instance = new P035Protocol();
                    return instance;
                }
            }
        }

        /// <summary>
        /// The connection's stream; replaced after every reconnect.
        /// </summary>
        public NetworkStream Stream { get; set; }

        /// <summary>
        /// Whether a controller frame is waiting to be read.
        /// </summary>
        public bool CanRead
        {
            get
            {
                NetworkStream stream = Stream;
                return stream != null && stream.DataAvailable;
            }
        }

        /// <summary>
        /// Reads one controller frame.
        /// </summary>
        public void ReadData(out RecvFromPlcRealTimeData data)
        {
            byte[] buffer = new byte[RecvLength];
            int read = 0;
            while (read < RecvLength)
            {
                int n = Stream.Read(buffer, read, RecvLength - read);
                if (n == 0)
                    throw new IOException("The controller closed the connection");
                read += n;
            }
            data = new RecvFromPlcRealTimeData();
            data.ReceiveFromPlcData(buffer);
        }

        /// <summary>
        /// Writes the command frame to the controller and hands it out.
        /// </summary>
        public void WriteData(out SendToPlcRealTimeData data)
        {
            byte[] bytes;
            lock (sendLock)
            {
                bytes = sendData.GetWriteBytes(SendLength);
            }
            Stream.Write(bytes, 0, bytes.Length);
            data = sendData;
        }

        public TrainingMode GetTargetTrainingMode()
        {
            return (TrainingMode)sendData.iD7TrainingMode;
        }

        private void Change(Action<SendToPlcRealTimeData> change)
        {
            lock (sendLock)
            {
                change(sendData);
            }
        }

        /// <summary>Strengths and speeds go in tenths, ratios and positions as whole numbers.</summary>
        private static int Tenths(double value)
        {
            return (int)Math.Round(value * 10);
        }

        public void SetTrainingMode(TrainingMode mode) { Change(d => d.iD7TrainingMode = (int)mode); }
        public void SetStartTraining(bool start) { Change(d => d.bStart = start); }
        public void SetOrig(bool set) { Change(d => d.bSetOrig = set); }
        public void SetMotorOrig(bool set) { Change(d => d.bSetMotorOrig = set); }
        public void SetStartInEnd(bool end) { Change(d => d.bStartInEnd = end); }
        public void SetStartOutEnd(bool end) { Change(d => d.bStartOutEnd = end); }
        public void SetStartInPosition(double pos) { Change(d => d.iD8StartInPos = (int)Math.Round(pos)); }
        public void SetStartOutPosition(double pos) { Change(d => d.iD9StartOutPos = (int)Math.Round(pos)); }
        public void SetSysMode(bool auto) { Change(d => d.bSysMode = auto); }
        public void SetCalibrateBeforeTraining(bool calibrate) { Change(d => d.bStartPositionFlag = calibrate); }

        public void SetInertiaCompensation(bool on, int level)
        {
            Change(d =>
            {
                d.bInertiaCompensationFlag = on;
                d.iD11inertiaCompensationLevel = level;
            });
        }

        /// <summary>
        /// Test mode: 1 speed, 2 strength, 3 power (Protocol.ModeType); any other value clears it.
        /// </summary>
        public void SetFitnessMode(int mode)
        {
            Change(d =>
            {
                d.bTestMode_Speed = mode == (int)ModeType.SpeedMode;
                d.bTestMode_Strength = mode == (int)ModeType.TransmissionMode;
                d.bTestMode_Power = mode == (int)ModeType.FitnessMode;
            });
        }

        public void SetPOWERIN(double kg) { Change(d => d.iD3StrengthIn = Tenths(kg)); }
        public void SetPOWEROUT(double kg) { Change(d => d.iD4StrengthOut = Tenths(kg)); }
        public void SetSPEEDIN(double speed) { Change(d => d.iD5SpeedIn = Tenths(speed)); }
        public void SetSPEEDOUT(double speed) { Change(d => d.iD6SpeedOut = Tenths(speed)); }
        public void SetELASTICRATIO(double ratio) { Change(d => d.iD12ElasticRatio = (int)Math.Round(ratio)); }
        public void SetRESISTANCERATIO(double ratio) { Change(d => d.iD13ResistanceRatio = (int)Math.Round(ratio)); }
    }
}
