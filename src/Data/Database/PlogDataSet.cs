/*
 * Holds in-memory copies of the local SQLite store's setting and synctime tables, and reads and
 * writes synctime rows through a SQLite adapter. SyncTimeTableAdapter.Connection must be set
 * before any call. Each write opens that connection and closes it again, so it has to be closed
 * when a write starts. Fill works on a closed connection as well.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace NorviDex.Data.Database
{
    /// <summary>
    /// Typed data set of the local store: the setting rows keyed by company path and the sync
    /// time rows keyed by type name and company, in that order.
    /// </summary>
    public class PlogDataSet : DataSet
    {
        /// <summary>
        /// Column order follows the name list below, not the column order of the store's setting
        /// table; rows are matched to columns by name.
        /// </summary>
        public class SyncSettingDataTable : DataTable
        {
            public SyncSettingDataTable() : base("SyncSetting")
            {
                foreach (string name in new string[] { "milaniacompany", "email", "errorcode", "intervaltime", "mseconds", "password", "qbcompany",
                    "preseesionorgnum", "presessionid", "presessionorgnumver", "currentlogfile", "presessionorgname", "presessionallowed",
                    "presessionallowedver", "presessionbatchsize", "presessionbatchsizever", "companypath", "companystatus", "timecount", "isshellorg" })
                {
                    // Only errorcode and mseconds hold numbers (long); every other column,
                    // including intervaltime and timecount, holds text.
                    this.Columns.Add(name, name == "errorcode" || name == "mseconds" ? typeof(long) : typeof(string));
                }
                // The key is companypath alone, so adding a second row with the same path throws a
                // ConstraintException; FindBycompanypath needs this key to exist.
                this.PrimaryKey = new DataColumn[] { this.Columns["companypath"] };
            }

            public DataRow FindBycompanypath(string companypath)
            {
                // Returns null when no row has that path.
                return this.Rows.Find(companypath);
            }
        }

        public class SyncTimeDataTable : DataTable
        {
            public SyncTimeDataTable() : base("SyncTime")
            {
                foreach (string name in new string[] { "objtype", "company", "lastsynctime", "currentstarttime", "issynced", "isdaylightsaving" })
                {
                    this.Columns.Add(name, typeof(string));
                }
                // Two-part key: for one company, the rows for objtype "Vendor" and "Bill" are
                // separate, and only the pair must be unique.
                this.PrimaryKey = new DataColumn[] { this.Columns["objtype"], this.Columns["company"] };
            }
        }
    }
}

namespace NorviDex.Data.Database.PlogDataSetTableAdapters
{
    /// <summary>
    /// Reads and writes the synctime table of the local store.
    /// </summary>
    public class SyncTimeTableAdapter
    {
        public SQLiteConnection Connection { get; set; }

        public int Fill(PlogDataSet.SyncTimeDataTable dataTable)
        {
            // Clearing first means rows from an earlier fill cannot linger or collide on the key.
            // The return value is the number of rows read.
            dataTable.Clear();
            return new SQLiteDataAdapter("SELECT objtype, company, lastsynctime, currentstarttime, issynced, isdaylightsaving FROM synctime", this.Connection).Fill(dataTable);
        }

        public int Insert(string objtype, string company, string lastsynctime, string currentstarttime, string issynced, string isdaylightsaving)
        {
            return this.Execute("INSERT INTO synctime (objtype, company, lastsynctime, currentstarttime, issynced, isdaylightsaving) VALUES (@objtype, @company, @lastsynctime, @currentstarttime, @issynced, @isdaylightsaving)",
                objtype, company, lastsynctime, currentstarttime, issynced, isdaylightsaving);
        }

        /// <summary>
        /// The arguments are passed on in Execute's order. Parameters bind by name, so their order
        /// in the SET clause does not matter.
        /// </summary>
        public int UpdateLastSyncTime(string lastsynctime, string currentstarttime, string issynced, string isdaylightsaving, string objtype, string company)
        {
            return this.Execute("UPDATE synctime SET lastsynctime = @lastsynctime, currentstarttime = @currentstarttime, issynced = @issynced, isdaylightsaving = @isdaylightsaving WHERE objtype = @objtype AND company = @company",
                objtype, company, lastsynctime, currentstarttime, issynced, isdaylightsaving);
        }

        public int DeleteRecord(string company)
        {
            // Only @company appears in the SQL, so the null parameters are ignored. Every object
            // type's row for that company is deleted, and the count of deleted rows is returned.
            return this.Execute("DELETE FROM synctime WHERE company = @company", null, company, null, null, null, null);
        }

        /// <summary>
        /// All six parameters are added on every call, whether or not the SQL names them, so each
        /// statement can use any subset.
        /// </summary>
        private int Execute(string sql, string objtype, string company, string lastsynctime, string currentstarttime, string issynced, string isdaylightsaving)
        {
            SQLiteCommand command = new SQLiteCommand(sql, this.Connection);
            command.Parameters.AddWithValue("@objtype", objtype);
            command.Parameters.AddWithValue("@company", company);
            command.Parameters.AddWithValue("@lastsynctime", lastsynctime);
            command.Parameters.AddWithValue("@currentstarttime", currentstarttime);
            command.Parameters.AddWithValue("@issynced", issynced);
            command.Parameters.AddWithValue("@isdaylightsaving", isdaylightsaving);
            // Open throws if the connection is already open. The finally block closes it even when
            // ExecuteNonQuery throws.
            this.Connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                this.Connection.Close();
            }
        }
    }
}
