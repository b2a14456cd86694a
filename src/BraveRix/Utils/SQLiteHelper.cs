/*
 * Keeps a log of tag IDs in an SQLite file. The constructor builds the connection string and
 * creates the file and the tagrecords table when the file is missing. Every other method opens its
 * own connection, runs one statement and disposes it, so calls need no order beyond construction.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace BraveRix.Utils
{
    public class SQLiteHelper
    {
        private string _connectionString;

        public SQLiteHelper(string databasePath)
        {
            _connectionString = $"Data Source={databasePath};Version=3;";
            InitializeDatabase(databasePath);
        }

        private void InitializeDatabase(string filepath)
        {
            // An existing file is used as it is; the table is created only together with a new
            // file.
            if (!File.Exists(filepath))
            {
                SQLiteConnection.CreateFile(filepath);
                CreateDatabaseAndTable();

            }
        }

        private void CreateDatabaseAndTable()
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                // SQLite fills ctime with CURRENT_TIMESTAMP, which is UTC text, and AUTOINCREMENT
                // keeps ids from being reused.
                string createTableQuery = @"
                    CREATE TABLE IF NOT EXISTS tagrecords (
                        id INTEGER PRIMARY KEY AUTOINCREMENT,
                        tagid TEXT NOT NULL,
                        ctime DATETIME DEFAULT CURRENT_TIMESTAMP
                    )";
                using (var command = new SQLiteCommand(createTableQuery, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        public void InsertRecord(string tagid)
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                // tagid has no unique constraint, so inserting the same ID twice adds two rows;
                // DoesTagIdExist can check first.
                string insertCommand = "INSERT INTO tagrecords (tagid) VALUES (@tagid)";
                using (var command = new SQLiteCommand(insertCommand, connection))
                {
                    command.Parameters.AddWithValue("@tagid", tagid);
                    command.ExecuteNonQuery();
                }
            }
        }

        public void ReadRecords()
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                string selectQuery = "SELECT id, tagid, ctime FROM tagrecords";
                using (var command = new SQLiteCommand(selectQuery, connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Rows are written to the console only; nothing is returned to the
                            // caller.
                            Console.WriteLine(
                                $"ID: {reader["id"]}, TagID: {reader["tagid"]}, CTime: {reader["ctime"]}");
                        }
                    }
                }
            }
        }

        public bool DoesTagIdExist(string tagid)
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                string checkQuery = "SELECT COUNT(1) FROM tagrecords WHERE tagid = @tagid";
                using (var command = new SQLiteCommand(checkQuery, connection))
                {
                    command.Parameters.AddWithValue("@tagid", tagid);
                    var result = command.ExecuteScalar();
                    // COUNT(1) comes back as a 64-bit integer; any match, duplicates included,
                    // gives true.
                    return Convert.ToInt32(result) > 0;
                }
            }
        }

        public void ClearRecord()
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                // Deletes every row but keeps the AUTOINCREMENT counter, so new ids continue after
                // the highest one used.
                string delCommand = "Delete from tagrecords ";
                using (var command = new SQLiteCommand(delCommand, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
