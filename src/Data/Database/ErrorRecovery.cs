/*
 * Saves, reads and deletes the response text held in the errorrecovery table under a (qbFile,
 * milaniacompany) key. Each method opens its own connection to SystemProperties.DataSource and
 * binds both key values as parameters. All three depend on the milaniacompany column that
 * changesForCohort1 adds.
 */
namespace NorviDex.Data.Database
{
    using NorviDex.Common;
    using System.Data.Common;
    using System.Data.SQLite;

    /// <summary>
    /// Keeps at most one saved service response per (company file, milaniacompany) pair, used to
    /// resume after an error.
    /// </summary>
    public class ErrorRecovery
    {
        /// <summary>
        /// This is a plain INSERT, so storing again under a key already present violates
        /// ERRORRECOVERY_PK and throws; clear must come first. The finally still closes the
        /// connection when that happens.
        /// </summary>
        public static void store(string qbFile, string milaniacompany, string response)
        {
            SQLiteConnection connection = new SQLiteConnection(SystemProperties.DataSource);

            connection.Open();
            SQLiteCommand command = connection.CreateCommand();

            command.CommandText = "INSERT INTO errorrecovery (qbfile, milaniacompany, response) values (@qbfile, @milaniacompany, @response)";
            command.Parameters.AddWithValue("@qbfile", qbFile);
            command.Parameters.AddWithValue("@milaniacompany", milaniacompany);
            command.Parameters.AddWithValue("@response", response);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Returns the response of the matching row, or null when no row matches; the pair is the
        /// primary key, so at most one row can match.
        /// </summary>
        public static string find(string qbFile, string milaniacompany)
        {
            string response = null;

            SQLiteConnection connection = new SQLiteConnection(SystemProperties.DataSource);

            connection.Open();
            SQLiteCommand command = connection.CreateCommand();

            command.CommandText = "SELECT * FROM errorrecovery WHERE qbfile = @qbfile and milaniacompany = @milaniacompany";
            command.Parameters.AddWithValue("@qbfile", qbFile);
            command.Parameters.AddWithValue("@milaniacompany", milaniacompany);
            SQLiteDataReader reader = command.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    response = (string)reader["response"];
                }
            }
            finally
            {
                reader.Close();
                connection.Close();
            }
            return response;
        }

        /// <summary>
        /// Clearing a key that has no row is not an error; the DELETE simply removes nothing.
        /// </summary>
        public static void clear(string qbFile, string milaniacompany)
        {
            SQLiteConnection connection = new SQLiteConnection(SystemProperties.DataSource);

            connection.Open();
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = "DELETE FROM errorrecovery WHERE qbfile = @qbfile and milaniacompany = @milaniacompany";
            command.Parameters.AddWithValue("@qbfile", qbFile);
            command.Parameters.AddWithValue("@milaniacompany", milaniacompany);

            command.ExecuteNonQuery();

            connection.Close();
        }
    }
}
