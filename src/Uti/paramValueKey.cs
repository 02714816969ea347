namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// Keys of the real-time value dictionary.
    /// </summary>
    public enum paramValueKey { power, strength, movement, speed, rfd, energy, count, time }
}
