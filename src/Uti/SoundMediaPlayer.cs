using System;
using System.Threading.Tasks;

namespace WinPadTrainingApp.Uti
{
    public static class SoundMediaPlayer
    {
        /// <summary>
        /// A short beep on a pool thread, so any thread may call it without waiting.
        /// </summary>
        public static void PlayBeepSound()
        {
            Task.Run(() =>
            {
                try
                {
                    Console.Beep();
                }
                catch (Exception ex)
                {
                    ToolClass.printErrorMessage("Beep: " + ex.Message);
                }
            });
        }
    }
}
