/*
 * Builds a SQLite database at path by running each StreamingAssets .sql script in one transaction.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace jalriNor.Datas.Sqlites.Orm
{
    /// <summary>
    /// Makes the game's database from the shipped SQL text (StreamingAssets/*.sql, in name order:
    /// the schema, then the rows).
    /// </summary>
    public class Generator
    {
        public void Generate(string path)
        {
            string[] files = Directory.GetFiles(Application.streamingAssetsPath, "*.sql");
            // Ordinal sort makes the run order depend only on file names, so the schema script
            // must sort before the row scripts that fill its tables.
            Array.Sort(files, StringComparer.Ordinal);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string file in files)
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.CommandText = File.ReadAllText(file);
                            command.ExecuteNonQuery();
                        }
                    }
                    // Nothing is kept unless every script ran: an exception skips this commit, and
                    // disposing the open transaction rolls it back.
                    transaction.Commit();
                }
            }
        }
    }
}
