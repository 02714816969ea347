namespace WinPadTrainingApp.Uti
{
    public static class AsynchUtils
    {
        /// <summary>
        /// Releases what the program keeps open for its whole run: the log file.
        /// </summary>
        public static void Dispose()
        {
            ToolClass.CloseLog();
        }
    }
}
