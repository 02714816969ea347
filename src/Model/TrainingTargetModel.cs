/*
 * Two models of per-quantity target values for training results, where every target raises a
 * change notification when set. TrainingTargetModel is a single shared instance reached through
 * Instance, so every view bound to it reads and edits the same targets. TempTargetModel is
 * constructed freely, carries the same targets plus a SaveData flag, and serves for one round's
 * data when a PDF is sent over HTTP. The two start from the same defaults except the RFD target,
 * 480 versus 2700.
 */
using GalaSoft.MvvmLight;

namespace WinPadTrainingApp.Model
{
    public class TrainingTargetModel:ObservableObject
    {
        /// <summary>
        /// instance is created lazily on first access, and obj is used only as the lock object.
        /// </summary>
        private static TrainingTargetModel instance = null;
        private static readonly object obj = new object();

        /// <summary>
        /// These defaults apply until a caller changes them. This class does not store changes
        /// anywhere.
        /// </summary>
        private int powerTarget = 3500;
        private int strengthTarget = 120;
        private int speedTarget = 6;
        private int movementTarget = 60;
        private int energyTarget = 600;
        private int rfdTarget = 480;
        private int timeTarget = 10;
        private int countTarget = 16;

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain this model.
        /// </summary>
        private TrainingTargetModel() { }

        public static TrainingTargetModel Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops a
                // thread that waited on the lock from building a second instance.
                if (null == instance)
                {
                    lock (obj)
                    {
                        if (null == instance)
                        {
                            instance = new TrainingTargetModel();
                        }
                    }
                }
                return instance;
            }
        }

        public int PowerTarget
        {
            get { return powerTarget; }
            set { powerTarget = value; base.RaisePropertyChanged(() => PowerTarget); }
        }
        public int StrengthTarget
        {
            get { return strengthTarget; }
            set { strengthTarget = value; base.RaisePropertyChanged(() => StrengthTarget); }
        }
        public int SpeedTarget
        {
            get { return speedTarget; }
            set { speedTarget = value; base.RaisePropertyChanged(() => SpeedTarget); }
        }
        public int MovementTarget
        {
            get { return movementTarget; }
            set { movementTarget = value; base.RaisePropertyChanged(() => MovementTarget); }
        }
        public int EnergyTarget
        {
            get { return energyTarget; }
            set { energyTarget = value; base.RaisePropertyChanged(() => EnergyTarget); }
        }
        public int RfdTarget
        {
            get { return rfdTarget; }
            set { rfdTarget = value; base.RaisePropertyChanged(() => RfdTarget); }
        }
        public int TimeTarget
        {
            get { return timeTarget; }
            set { timeTarget = value; base.RaisePropertyChanged(() => TimeTarget); }
        }
        public int CountTarget
        {
            get { return countTarget; }
            set { countTarget = value; base.RaisePropertyChanged(() => CountTarget); }
        }
    }
    /// <summary>
    /// HTTP传网络PDF时的单回合数据
    /// </summary>
    public class TempTargetModel:ObservableObject
    {
        public TempTargetModel()
        {
            // SaveData starts false and raises no change notification.
            this.SaveData = false;
        }
        private int powerTarget = 3500;
        private int strengthTarget = 120;
        private int speedTarget = 6;
        private int movementTarget = 60;
        private int energyTarget = 600;
        /// <summary>
        /// The RFD default here is 2700, not the singleton's 480, so a new TempTargetModel does not
        /// match the singleton's RFD target.
        /// </summary>
        private int rfdTarget = 2700;
        private int timeTarget = 10;
        private int countTarget = 16;

        public bool SaveData { get; set; }
        public int PowerTarget
        {
            get { return powerTarget; }
            set { powerTarget = value; base.RaisePropertyChanged(() => PowerTarget); }
        }
        public int StrengthTarget
        {
            get { return strengthTarget; }
            set { strengthTarget = value; base.RaisePropertyChanged(() => StrengthTarget); }
        }
        public int SpeedTarget
        {
            get { return speedTarget; }
            set { speedTarget = value; base.RaisePropertyChanged(() => SpeedTarget); }
        }
        public int MovementTarget
        {
            get { return movementTarget; }
            set { movementTarget = value; base.RaisePropertyChanged(() => MovementTarget); }
        }
        public int EnergyTarget
        {
            get { return energyTarget; }
            set { energyTarget = value; base.RaisePropertyChanged(() => EnergyTarget); }
        }
        public int RfdTarget
        {
            get { return rfdTarget; }
            set { rfdTarget = value; base.RaisePropertyChanged(() => RfdTarget); }
        }
        public int TimeTarget
        {
            get { return timeTarget; }
            set { timeTarget = value; base.RaisePropertyChanged(() => TimeTarget); }
        }
        public int CountTarget
        {
            get { return countTarget; }
            set { countTarget = value; base.RaisePropertyChanged(() => CountTarget); }
        }
    }
}
