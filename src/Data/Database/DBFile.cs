/*
 * Creates the application's SQLite file when it is missing and brings its schema forward on
 * start-up. InitializeDBFile builds a new file from a script if needed and ensures errorrecovery
 * exists. It then adds lastsynctime and isshellorg to setting wherever a probing SELECT fails, and
 * finally calls changesForCohort1 to rebuild setting and errorrecovery with two-column keys. Every
 * probe and schema step opens and closes its own connection to SystemProperties.DataSource, and
 * none runs inside a transaction, so a failure leaves all earlier steps applied. The column
 * additions must come first, because changesForCohort1 copies setting by selecting lastsynctime
 * and isshellorg.
 */
namespace NorviDex.Data.Database
{
    using NorviDex.Common;
    using NorviDex.Resources;
    using System;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.IO;
    using System.Windows.Forms;

    public class DBFile
    {
        /// <summary>
        /// Joins the exception message and its stack trace in the error box.
        /// </summary>
        private const string ENTER = "\r\n";

        /// <summary>
        /// Checks only that a file exists at the configured path; its contents are not examined, so
        /// an empty file still counts as present.
        /// </summary>
        private static bool IsDBFileExisting()
        {
            bool result = false;

            if (File.Exists(SystemProperties.DBFilePath))
            {
                result = true;
            }

            return result;
        }

        private static bool CreateDBFile()
        {
            // CreateFile makes only the file itself, so the workspace folder has to exist before
            // it is called.
            if (!Directory.Exists(SystemProperties.WorkSpaceDirectory))
            {
                Directory.CreateDirectory(SystemProperties.WorkSpaceDirectory);
            }

            // Creates an empty database file; the schema comes from the script run next.
            SQLiteConnection.CreateFile(SystemProperties.DBFilePath);

            SQLiteConnection con = new SQLiteConnection(SystemProperties.DataSource);
            con.Open();

            DbCommand command = con.CreateCommand();
            command.CommandText = ConstStrings.CreatingSQLScript;

            // ExecuteNonQuery returns the number of rows the script inserted, updated or deleted,
            // so true means the script changed no rows, not that it created its tables.
            int ret = command.ExecuteNonQuery();

            con.Close();
            return ret == 0;
        }
        
        /// <summary>
        /// Safe to run on every start: each schema change is guarded by a probe, so an
        /// already-upgraded file is left as it is. Any failure is shown with its message and stack
        /// trace, and the rest of the upgrade is skipped.
        /// </summary>
        public static void InitializeDBFile()
        {
            try
            {
                // A fresh file gets its schema from CreatingSQLScript; the probes below then
                // either find their columns or add them, depending on what that script defines.
                if (!IsDBFileExisting())
                {
                    CreateDBFile();
                }

                SQLiteConnection con = new SQLiteConnection(SystemProperties.DataSource);
                con.Open();

                DbCommand command = con.CreateCommand();
                // Creates the old single-key layout. changesForCohort1 later replaces it with the
                // (qbfile, milaniacompany) layout, so this only matters for files that never had
                // the table.
                string query = @"CREATE TABLE IF NOT EXISTS errorrecovery (qbfile[text] NOT NULL, response[text] NOT NULL, PRIMARY KEY(qbfile) );";

                command.CommandText = query;
                command.ExecuteNonQuery();

                con.Close();

                // Set when selecting the column throws; any SQLiteException, not only a missing
                // column, leads to the ALTER below.
                bool notExistColumnLastSyncTime = false;
                try
                {

                    con = new SQLiteConnection(SystemProperties.DataSource);
                    con.Open();

                    command = con.CreateCommand();
                    query = "SELECT lastsynctime FROM setting";

                    command.CommandText = query;
                    // SQLite prepares the statement before running it, so a missing column throws
                    // here; the result rows are never read.
                    command.ExecuteNonQuery();

                    con.Close();

                }
                catch (SQLiteException)
                {
                    con.Close();
                    notExistColumnLastSyncTime = true;
                }

                // ADD COLUMN gives every existing row a NULL lastsynctime.
                if (notExistColumnLastSyncTime)
                {
                    con = new SQLiteConnection(SystemProperties.DataSource);
                    con.Open();

                    command = con.CreateCommand();
                    query = "ALTER TABLE setting ADD COLUMN lastsynctime text;";

                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    con.Close();


                }

                // Same probe-then-ALTER pattern for isshellorg, followed by a default for existing
                // rows.
                bool notExistColumnIsShellOrg = false;
                try
                {

                    con = new SQLiteConnection(SystemProperties.DataSource);
                    con.Open();

                    command = con.CreateCommand();
                    query = "SELECT isshellorg FROM setting";

                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    con.Close();

                }
                catch (SQLiteException)
                {
                    con.Close();
                    notExistColumnIsShellOrg = true;
                }

                if (notExistColumnIsShellOrg)
                {
                    con = new SQLiteConnection(SystemProperties.DataSource);
                    con.Open();

                    command = con.CreateCommand();
                    query = "ALTER TABLE setting ADD COLUMN isshellorg text;";

                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    con.Close();

                    //Default it to "False"
                    con = new SQLiteConnection(SystemProperties.DataSource);
                    con.Open();

                    command = con.CreateCommand();
                    // Runs only in the start that added the column, so values written later are
                    // never reset. With no WHERE it covers every existing row, which ADD COLUMN
                    // would otherwise leave NULL.
                    query = "UPDATE setting SET isshellorg='False';";

                    command.CommandText = query;
                    command.ExecuteNonQuery();

                    con.Close();


                }

                // Exceptions from it, including a failed copy of setting, land in the catch below.
                changesForCohort1();
            }
            catch(Exception ex)
            {
                // Errors are only shown, not rethrown, so start-up continues against whatever
                // schema the file now has.
                MessageBox.Show(ex.Message + ENTER + ex.StackTrace);
            }
        }

        /// <summary>
        /// Migrates setting to a (companypath, milaniacompany) key and rebuilds errorrecovery with
        /// a milaniacompany column. Each migration is skipped once its target shape is present.
        /// </summary>
        public static void changesForCohort1()
        {
            SQLiteConnection connection = new SQLiteConnection(SystemProperties.DataSource);

            // Opened once outside any try, so a connection failure reaches the caller before any
            // probe runs.
            connection.Open();
            connection.Close();

            bool needsCompositeKeyMigration = false;

            //Check if the milaniacompany is a part of the primary key, else migrate
            try
            {

                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open(); 
                
                SQLiteCommand command = connection.CreateCommand();
                string query = "PRAGMA table_info(setting); ";

                command.CommandText = query;
                SQLiteDataReader reader = command.ExecuteReader();
                // In table_info, pk is 0 for a column outside the primary key and its 1-based
                // position inside it; after migration, companypath reads 1 and milaniacompany
                // reads 2. System.Data.SQLite returns SQLite integers as long, hence the cast.
                long isPartOfPk = 0;
                while (reader.Read())
                {
                    string columnName = (string)reader["name"];
                    if ("milaniacompany".Equals(columnName)){
                        isPartOfPk = (long)reader["pk"];
                        break;
                    }
                }

                reader.Close();
                connection.Close();

                // Also true when no milaniacompany column is found at all, because isPartOfPk
                // stays 0; the copy below then fails on the missing column.
                if (isPartOfPk == 0)
                {
                    needsCompositeKeyMigration = true;
                }


            }
            catch (SQLiteException)
            {
            }

            if (needsCompositeKeyMigration)
            {
                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                DbCommand command = connection.CreateCommand();
                // The column list must match the INSERT below and the current setting columns. A
                // row whose (companypath, milaniacompany) pair repeats makes the INSERT fail; a
                // setting_copy left by such a failure is dropped first on the next run.
                string query = "DROP TABLE IF EXISTS setting_copy; CREATE TABLE setting_copy (companypath TEXT,companystatus TEXT,milaniacompany TEXT,email TEXT,errorcode INTEGER,timecount TEXT,intervaltime TEXT,mseconds INTEGER,password TEXT,qbcompany TEXT,preseesionorgnum TEXT,presessionid TEXT,presessionorgnumver TEXT,currentlogfile TEXT,presessionorgname TEXT,presessionbatchsize TEXT,presessionbatchsizever TEXT,presessionallowed TEXT,presessionallowedver TEXT,lastsynctime TEXT, isshellorg text,CONSTRAINT SETTING_PK PRIMARY KEY (companypath, milaniacompany));";

                command.CommandText = query;
                // The command text holds two statements, and System.Data.SQLite runs them in
                // order.
                command.ExecuteNonQuery();

                connection.Close();

                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                command = connection.CreateCommand();
                // Columns are matched by name in both lists, so their order inside the old setting
                // table does not matter.
                query = "INSERT INTO setting_copy (companypath, companystatus,milaniacompany, email, errorcode, timecount, intervaltime, mseconds, password,qbcompany, preseesionorgnum, presessionid, presessionorgnumver, currentlogfile,presessionorgname, presessionbatchsize, presessionbatchsizever, presessionallowed,presessionallowedver, lastsynctime, isshellorg) SELECT companypath, companystatus, milaniacompany, email, errorcode, timecount, intervaltime,mseconds, password, qbcompany, preseesionorgnum, presessionid, presessionorgnumver, currentlogfile,presessionorgname, presessionbatchsize, presessionbatchsizever, presessionallowed,presessionallowedver, lastsynctime, isshellorg FROM setting; ";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();


                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                command = connection.CreateCommand();
                // Dropped only after the copy succeeded; if the copy throws, both setting and
                // setting_copy remain and the next run builds setting_copy anew.
                query = "DROP TABLE setting; ";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();

                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                command = connection.CreateCommand();
                query = "ALTER TABLE setting_copy RENAME TO setting; ";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();



            }


            // Set when selecting milaniacompany from errorrecovery throws, as it does for the
            // single-key table that InitializeDBFile creates.
            bool notExistColumnMilaniaCompany = false;
            try
            {

                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                DbCommand command = connection.CreateCommand();
                string query = "SELECT milaniacompany FROM errorrecovery";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();

            }
            catch (SQLiteException)
            {
                connection.Close();
                notExistColumnMilaniaCompany = true;
            }

            if (notExistColumnMilaniaCompany)
            {
                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                DbCommand command = connection.CreateCommand();
                // Existing saved responses are not copied; the old table's rows are discarded by
                // the DROP below. The new key lets one company file hold one response per
                // milaniacompany.
                string query = "DROP TABLE IF EXISTS errorrecovery_copy; CREATE TABLE errorrecovery_copy (qbfile TEXT, milaniacompany TEXT, response TEXT, CONSTRAINT ERRORRECOVERY_PK PRIMARY KEY(qbfile, milaniacompany) ); ";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();

                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                command = connection.CreateCommand();
                // The old table must be gone before the rename, since RENAME TO fails while a
                // table named errorrecovery still exists.
                query = "DROP TABLE errorrecovery; ";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();

                connection = new SQLiteConnection(SystemProperties.DataSource);
                connection.Open();

                command = connection.CreateCommand();
                // From then on, the CREATE TABLE IF NOT EXISTS in InitializeDBFile finds
                // errorrecovery present and leaves this two-key layout alone.
                query = "ALTER TABLE errorrecovery_copy RENAME TO errorrecovery; ";

                command.CommandText = query;
                command.ExecuteNonQuery();

                connection.Close();



            }
        }
    }
}
