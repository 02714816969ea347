namespace WinPadTrainingApp
{
    /// <summary>
    /// Base of the controller protocols.
    /// </summary>
    public class Protocol
    {
        /// <summary>
        /// Test mode passed to SetFitnessMode.
        /// </summary>
        public enum ModeType { SpeedMode = 1, TransmissionMode = 2, FitnessMode = 3 }
    }
}
