/*
 * Runs SQL against a local SQLite file, TrainingHistory.db in the program's base directory,
 * opening a new connection for each call and disposing it on return. The first Open in the process
 * runs the schema script. After that, the created flag, read and set under a lock, stops later
 * opens from running it again. The if-not-exists clauses leave the tables of an existing file
 * untouched.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// The local training history database, a file in the program's folder. It is created with
    /// its tables on first use.
    /// </summary>
    public static class Sqlite
    {
        /// <summary>
        /// One command text holding two create statements, each skipped when its table already
        /// exists.
        /// </summary>
        private const string Schema =
            "create table if not exists TrainingSummaryData (trainingID varchar(36) primary key, trainingMode int, "
            + "trainingStartTime datetime, trainingStopTime datetime, userId int, trainingResult bit, resultJson text, "
            + "targetCount int, trainingCount int);"
            + "create table if not exists TrainingDetailData (TrainingID varchar(36), dataIndex int, trainingDetailData text);";

        private static readonly string connectionString =
            "Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TrainingHistory.db");
        private static readonly object obj = new object();
        private static bool created;

        internal static SQLiteConnection Open()
        {
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            connection.Open();
            lock (obj)
            {
                // If the schema command throws, created stays false and the next Open runs it
                // again.
                if (!created)
                {
                    using (SQLiteCommand command = new SQLiteCommand(Schema, connection))
                        command.ExecuteNonQuery();
                    created = true;
                }
            }
            return connection;
        }

        /// <summary>
        /// Returns the row count that the provider reports for the statement.
        /// </summary>
        public static int ExecuteNonQuery(string sql)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// The filled DataSet stays usable after its connection is disposed on return.
        /// </summary>
        public static DataSet ExecuteDataset(string sql)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, connection))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }
    }
}
