using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;

namespace WinPadTrainingApp.Uti
{
    public static class ToolClass
    {
        private static readonly object logLock = new object();
        private static TextWriterTraceListener logListener;

        /// <summary>
        /// Log lines go to log\yyyyMMdd.log under the current directory, which MainView prunes by
        /// age. The file stays open until AsynchUtils.Dispose closes it.
        /// </summary>
        private static void WriteLog(string level, string message)
        {
            lock (logLock)
            {
                try
                {
                    if (logListener == null)
                    {
                        string folder = Path.Combine(Environment.CurrentDirectory, "log");
                        Directory.CreateDirectory(folder);
                        logListener = new TextWriterTraceListener(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"));
                        Trace.Listeners.Add(logListener);
                        Trace.AutoFlush = true;
                    }
                    Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, message));
                }
                catch (IOException)
                {
                }
            }
        }

        internal static void CloseLog()
        {
            lock (logLock)
            {
                if (logListener == null)
                    return;
                Trace.Listeners.Remove(logListener);
                logListener.Close();
                logListener = null;
            }
        }

        public static void printDebugMessage(string message)
        {
            WriteLog("DEBUG", message);
        }

        public static void printErrorMessage(string message)
        {
            WriteLog("ERROR", message);
        }

        /// <summary>
        /// Milliseconds from t to now; negative for a time in the future.
        /// </summary>
        public static int TimeDiff(DateTime t)
        {
            return (int)(DateTime.Now - t).TotalMilliseconds;
        }

        public static double KgToLb(double kg)
        {
            return kg * 2.20462262;
        }

        public static double LbToKg(double lb)
        {
            return lb / 2.20462262;
        }

        /// <summary>
        /// Deep copy through JSON.
        /// </summary>
        public static T Clone<T>(T obj)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
        }

        public static string ReadStringFromFile(string path)
        {
            return File.ReadAllText(path);
        }

        public static void CheckFolderExist(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes the files in folder last written before now plus days (days is negative).
        /// </summary>
        public static void DeleteFile(int days, string folder)
        {
            if (!Directory.Exists(folder))
                return;
            DateTime limit = DateTime.Now.AddDays(days);
            foreach (string file in Directory.GetFiles(folder))
            {
                try
                {
                    if (File.GetLastWriteTime(file) < limit)
                        File.Delete(file);
                }
                catch (IOException ex)
                {
                    printErrorMessage("DeleteFile " + file + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads the buffer as little-endian 32-bit values, four bytes each.
        /// </summary>
        public static int[] bytesToIntArray(byte[] bytes)
        {
            int[] values = new int[bytes.Length / 4];
            for (int i = 0; i < values.Length; i++)
                values[i] = BitConverter.ToInt32(bytes, i * 4);
            return values;
        }

        /// <summary>
        /// Time as the cloud API expects it.
        /// </summary>
        public static string DateTimeToDBStr2(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Time as stored in the local database, comparable with DateTime.ToString("s").
        /// </summary>
        public static string DateTimeToDBStr(this DateTime time)
        {
            return time.ToString("s");
        }
    }
}
