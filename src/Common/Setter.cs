/*
 * Holds the sync settings of one company file, stored in the SyncSetting table of the SQLite
 * database and keyed by its company path. The constructor prepares the database file and reads the
 * row for that path. The config file then overrides the host, help and domain values and the
 * timeout is checked, which can end the current process. Many values are kept as strings and
 * parsed in their property getters, and an empty string means unset. SaveSetting inserts or
 * updates the row from the fields, Remove deletes it, and GetAllCompanySettings builds one Setter
 * per stored row.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Windows.Forms;
using NorviDex.Data.Database;
using NorviDex.Data.Database.PlogDataSetTableAdapters;
using NorviDex.Resources;

namespace NorviDex.Common
{
    public class Setter
    {
        /// <summary>
        /// Assigned only when the config file exists; otherwise it stays null.
        /// </summary>
        private SystemProperties config;

        private string companypath = string.Empty;

        /// <summary>
        /// True only when the constructor finished without an exception; SaveSetting refuses to
        /// write while it is false.
        /// </summary>
        private bool loaded;

        public string CompanyPath
        {
            get { return companypath; }
        }

        /// <summary>
        /// Stored as the enum member name, in the same form as the database column.
        /// </summary>
        private string companystatus = CompanyFileStatus.Opened.ToString();

        public CompanyFileStatus CompanyStatus
        {
            get
            {
                // Enum.Parse throws when the stored text is not a CompanyFileStatus member name.
                return (CompanyFileStatus) Enum.Parse(typeof (CompanyFileStatus), companystatus);
            }
            set
            {
                companystatus = value.ToString();
            }
        }

        private string email = string.Empty;

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string password = string.Empty;

        /// <summary>
        /// Empty until loaded or set; TimeCounter's getter throws a FormatException while it is
        /// empty.
        /// </summary>
        private string timecount = string.Empty;

        /// <summary>
        /// This default is also restored when the config timeout cannot be converted.
        /// </summary>
        private int timeout = 900;

        public int TimeOut
        {
            get { return timeout; }
        }

        private string onlinehelp = string.Empty;

        public string OnlineHelp
        {
            get { return onlinehelp; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public int TimeCounter
        {
            get { return int.Parse(timecount); }
            set { timecount = value.ToString(); }
        }

        /// <summary>
        /// Labels matched against the lower-cased value in the IntervalTime setter.
        /// </summary>
        private const string NEVER = "never";
        private const string ONEMINUTE = "1 minute";
        private const string MINS30 = "30 minutes";
        private const string HOUR1 = "1 hour";
        private const string HALFDAY = "0.5 day";
        private const string DAY1 = "1 day";

        /// <summary>
        /// The label and its millisecond value are kept side by side. The IntervalTime setter keeps
        /// them in step, but loading and IntervalTimeInt's setter assign each one alone.
        /// </summary>
        private string intervalTime = NEVER;

        private int intervalTimeInt = 0;

        public string IntervalTime
        {
            get { return intervalTime; }
            set
            {
                // Matching uses the lower-cased label, but the value is stored as given: "1 Hour"
                // sets 3,600,000 ms and keeps "1 Hour". An unknown label maps to 0, the same as
                // never.
                switch (value.ToLower())
                {
                    case NEVER:
                        intervalTimeInt = 0;
                        break;
                    case ONEMINUTE:
                        intervalTimeInt = 1000 * 60;
                        break;
                    case MINS30:
                        intervalTimeInt = 1000 * 60 * 30;
                        break;
                    case HOUR1:
                        intervalTimeInt = 1000 * 3600;
                        break;
                    case HALFDAY:
                        // Twelve hours is 43,200,000 ms and one day is 86,400,000 ms; both fit in
                        // int.
                        intervalTimeInt = 1000 * 3600 * 12;
                        break;
                    case DAY1:
                        intervalTimeInt = 1000 * 3600 * 24;
                        break;
                    default:
                        intervalTimeInt = 0;
                        break;
                }
                intervalTime = value;
            }
        }

        public int IntervalTimeInt
        {
            get { return intervalTimeInt; }
            set { intervalTimeInt = value; }
        }

        /// <summary>
        /// Default address, replaced by the config file's host name when that file loads without
        /// error.
        /// </summary>
        private string hostName = Resources.ConstStrings.DefaultHostAddress;

        public string HostName
        {
            get
            {
                return hostName;
            }
        }

        private string qbCompany = string.Empty;

        public string QBCompany
        {
            get { return qbCompany; }
            set { qbCompany = value; }
        }

        private string milaniaCompany = string.Empty;

        public string MilaniaCompany
        {
            get { return milaniaCompany; }
            set { milaniaCompany = value; }
        }

        private string errorLog = string.Empty;

        public string ErrorLog
        {
            get { return errorLog; }
            set { errorLog = value; }
        }

        private string logFileName = string.Empty;

        private string preSessionId = string.Empty;

        public string PreSessionId
        {
            get { return preSessionId; }
            set { preSessionId = value; }
        }

        private string preSessionNumVer = String.Empty;
        /// <summary>
        /// True is stored as its ToString text and false as an empty string; the getter reads empty
        /// as false.
        /// </summary>
        public bool PreSessionNumVer
        {
            get
            {
                bool result = false;
                if (!String.IsNullOrEmpty(preSessionNumVer))
                {
                    result = Convert.ToBoolean(preSessionNumVer);
                }
                return result;
            }
            set
            {
                if (value)
                {
                    preSessionNumVer = value.ToString();
                }
                else
                {
                    preSessionNumVer = string.Empty;
                }
            }
        }

        private string preSessionNum = String.Empty;
        /// <summary>
        /// Zero is stored as an empty string, and the getter reads empty as 0.
        /// </summary>
        public int PreSessionNum
        {
            get
            {
                int result = 0;
                if (!String.IsNullOrEmpty(preSessionNum))
                {
                    result = Convert.ToInt32(preSessionNum);
                }
                return result;
            }
            set
            {
                if (value != 0)
                {
                    preSessionNum = value.ToString();
                }
                else
                {
                    preSessionNum = string.Empty;
                }
            }
        }

        private int errorCode = 0;

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public string MilaniaLogFileName
        {
            get { return logFileName; }
            set { logFileName = value; }
        }

        private string preSessionOrgName = string.Empty;

        public string PreSessionOrgName
        {
            get { return preSessionOrgName; }
            set { preSessionOrgName = value; }
        }

        private string preSessionAllowed = string.Empty;
        /// <summary>
        /// Unlike PreSessionNumVer, false is stored as its ToString text. Only an empty value, as
        /// before any set, reads as false.
        /// </summary>
        public bool PreSessionSyncAllowed
        {
            get
            {
                if (String.IsNullOrEmpty(preSessionAllowed))
                {
                    return false;
                }
                else
                {
                    return Convert.ToBoolean(preSessionAllowed);
                }
            }
            set
            {
                preSessionAllowed = value.ToString();
            }
        }

        private string preSessionAllowedVer = String.Empty;
        public bool PreSessionSyncAllowedVer
        {
            get
            {
                if (String.IsNullOrEmpty(preSessionAllowedVer))
                {
                    return false;
                }
                else
                {
                    return Convert.ToBoolean(preSessionAllowedVer);
                }
            }
            set
            {
                preSessionAllowedVer = value.ToString();
            }
        }

        private string preSessionBatchSize = String.Empty;
        /// <summary>
        /// Empty reads as -1, which tells an unset size apart from any stored size.
        /// </summary>
        public int PreSessionBatchSize
        {
            get
            {
                if (String.IsNullOrEmpty(preSessionBatchSize))
                {
                    return -1;
                }
                else
                {
                    return Convert.ToInt32(preSessionBatchSize);
                }
            }
            set
            {
                preSessionBatchSize = value.ToString();
            }
        }

        private string preSessionBatchSizeVer = String.Empty;
        public bool PreSessionBatchSizeVer
        {
            get
            {
                if (String.IsNullOrEmpty(preSessionBatchSizeVer))
                {
                    return false;
                }
                else
                {
                    return Convert.ToBoolean(preSessionBatchSizeVer);
                }
            }
            set
            {
                preSessionBatchSizeVer = value.ToString();
            }
        }

        private string domainAddress = string.Empty;
        public string DomainAddress
        {
            get { return domainAddress; }
        }

        /// <summary>
        /// Sent unchanged by SaveSetting on each insert or update.
        /// </summary>
        private string isshellorg = string.Empty;

        /// <summary>
        /// Every empty field is checked, but errorLog keeps only the last failure, so
        /// milaniaCompany wins over email when both are empty.
        /// </summary>
        private bool CheckFields()
        {
            bool result = true;
            if (string.IsNullOrEmpty(email))
            {
                errorLog = Resources.ConstStrings.ErrorFieldEmptyLeft + Resources.ConstStrings.Email + Resources.ConstStrings.ErrorFieldEmptyRight;
                result = false;
            }
            if (string.IsNullOrEmpty(password))
            {
                errorLog = Resources.ConstStrings.ErrorFieldEmptyLeft + Resources.ConstStrings.Password + Resources.ConstStrings.ErrorFieldEmptyRight;
                result = false;
            }
            if (string.IsNullOrEmpty(intervalTime))
            {
                errorLog = Resources.ConstStrings.ErrorFieldEmptyLeft + Resources.ConstStrings.IntervalTime + Resources.ConstStrings.ErrorFieldEmptyRight;
                result = false;
            }
            if (string.IsNullOrEmpty(timecount))
            {
                errorLog = Resources.ConstStrings.ErrorFieldEmptyLeft + Resources.ConstStrings.TimeCount + Resources.ConstStrings.ErrorFieldEmptyRight;
                result = false;
            }
            if (string.IsNullOrEmpty(qbCompany))
            {
                errorLog = Resources.ConstStrings.ErrorFieldEmptyLeft + Resources.ConstStrings.QBCompany + Resources.ConstStrings.ErrorFieldEmptyRight;
                result = false;
            }
            if (string.IsNullOrEmpty(milaniaCompany))
            {
                errorLog = Resources.ConstStrings.ErrorFieldEmptyLeft + Resources.ConstStrings.MilaniaCompany + Resources.ConstStrings.ErrorFieldEmptyRight;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Opens a new connection from SystemProperties.DataSource and loads the whole table to
        /// find one row.
        /// </summary>
        private void LoadSettingFromPlog()
        {
            var adapter = new SyncSettingTableAdapter();
            adapter.Connection = new SQLiteConnection(SystemProperties.DataSource);

            PlogDataSet.SyncSettingDataTable syncSettings = adapter.GetData();

            // With an empty path, or no row for it, every field keeps its default.
            if (String.Empty != companypath)
            {
                DataRow dataRow = syncSettings.FindBycompanypath(companypath);
                if (dataRow != null)
                {
                    // Convert.ToString turns a DBNull column into an empty string, which the
                    // string-backed properties read as unset. The two Convert.ToInt32 reads throw
                    // on DBNull instead; the constructor swallows that exception and loaded stays
                    // false.
                    companystatus = Convert.ToString(dataRow[Resources.ConstStrings.CompanyStatus]);
                    milaniaCompany = Convert.ToString(dataRow[Resources.ConstStrings.MilaniaCompany]);
                    email = Convert.ToString(dataRow[Resources.ConstStrings.Email]);
                    errorCode = Convert.ToInt32(dataRow[Resources.ConstStrings.ErrorCode]);
                    timecount = Convert.ToString(dataRow[Resources.ConstStrings.TimeCount]);
                    // intervalTime and intervalTimeInt come from separate columns and are assigned
                    // directly, so the IntervalTime setter's mapping is not applied here.
                    intervalTime = Convert.ToString(dataRow[Resources.ConstStrings.IntervalTime]);
                    // Decoded from the column here; SaveSetting encodes it again before writing.
                    password = EncryptDecrypt.DecodeString(Convert.ToString(dataRow[Resources.ConstStrings.Password]));
                    qbCompany = Convert.ToString(dataRow[Resources.ConstStrings.QBCompany]);
                    preSessionId = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionId]);
                    preSessionNum = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionOrgNum]);
                    preSessionNumVer = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionOrgNumVer]);
                    preSessionOrgName = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionOrgName]);
                    logFileName = Convert.ToString(dataRow[Resources.ConstStrings.CurrentLogFile]);
                    intervalTimeInt = Convert.ToInt32(dataRow[Resources.ConstStrings.MSeconds]);
                    preSessionBatchSize = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionBatchSize]);
                    preSessionBatchSizeVer = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionBatchSizeVer]);
                    preSessionAllowed = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionAllowed]);
                    preSessionAllowedVer = Convert.ToString(dataRow[Resources.ConstStrings.PreSessionAllowedVer]);
                }
            }
            // config is assigned only when the config file exists. Otherwise config stays null and
            // the config values keep their defaults.
            if (SystemProperties.IsConfigFileExisting())
            {
                config = new SystemProperties();
            }
            // A missing config file also takes this branch, and the two calls each check again
            // that the file exists. A file that loaded with errors only sets the error code here,
            // without ending the process.
            if (config == null || !config.IsErrorOccurs)
            {
                GetValuesFromConfigFileToReplace();
                CheckRecoverConfigAndGetTimeout();
            }
            else
            {
                errorCode = (int)ErrorCodes.ConfigFileBroken;
            }
        }

        /// <summary>
        /// Reads the timeout from the config file. A value out of range shows an error box, records
        /// ConfigFileBroken and ends the current process unless that process is the listener. The
        /// listener goes on with the out-of-range value stored.
        /// </summary>
        private void CheckRecoverConfigAndGetTimeout()
        {
            try
            {
                if (SystemProperties.IsConfigFileExisting())
                {

                    if (!config.IsErrorOccurs)
                    {
                        timeout = Convert.ToInt32(SystemProperties.TimeOut);
                        // Accepts 1 to 2147483, the largest value whose product with 1000 stays
                        // within int.MaxValue (2,147,483,647).
                        if (timeout <= 0 || timeout > 2147483)
                        {
                            MessageBox.Show(Resources.ConstStrings.ErrorInConfigFile + "\r\n" + Resources.ConstStrings.TimeOutRangeError, Resources.ConstStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            errorCode = (int)ErrorCodes.ConfigFileBroken;
                            KillCurrentProcessExceptListener();
                        }
                    }
                    else
                    {
                        errorCode = (int)ErrorCodes.ConfigFileBroken;
                        KillCurrentProcessExceptListener();
                    }
                }
            }
            catch
            {
                // A conversion failure, such as a non-numeric value, falls back to the default
                // without setting an error code.
                timeout = 900;
            }
        }

        /// <summary>
        /// Replaces the defaults with the config file's host name, online help and domain address
        /// when the file exists and loaded without error.
        /// </summary>
        private void GetValuesFromConfigFileToReplace()
        {
            if (SystemProperties.IsConfigFileExisting() && !config.IsErrorOccurs)
            {
                hostName = SystemProperties.HostName;
                onlinehelp = SystemProperties.OnlineHelp;
                domainAddress = SystemProperties.DomainAddress;
            }
        }

        /// <summary>
        /// Every failure is swallowed, so a Setter can be returned with defaults or half-loaded
        /// values; such a Setter does not save them over the stored settings.
        /// </summary>
        public Setter(string companyPath)
        {
            try
            {
                companypath = companyPath;
                // The database file is initialized before its row is read.
                DBFile.InitializeDBFile();
                LoadSettingFromPlog();
                // Reached only when loading and every config check finished, so an exception
                // leaves loaded false.
                loaded = true;
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Builds one Setter per row, and each Setter reloads the table to find its own row. An
        /// empty table gives an empty array. Exceptions from the GetData call here are not caught.
        /// </summary>
        public static Setter[] GetAllCompanySettings()
        {
            var adapter = new SyncSettingTableAdapter();
            adapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
            PlogDataSet.SyncSettingDataTable syncSettings = adapter.GetData();

            DataRowCollection dataRows = syncSettings.Rows;
            int count = dataRows.Count;
            var settings = new Setter[count];
            for (int i = 0; i < count; i++)
            {
                settings[i] = new Setter(Convert.ToString(dataRows[i][ConstStrings.CompanyPath]));
            }
            return settings;
        }
        
        /// <summary>
        /// Counts one tick down. When unitTime exceeds the interval (for example, interval 0 for
        /// never), the result is false and the short-circuit &amp;&amp; skips the save. Otherwise a
        /// counter at or below zero is reset to the interval, and any other counter is reduced by
        /// unitTime. With interval 60,000 and unitTime 1,000, a counter of 0 becomes 60,000, then
        /// 59,000 on the next call. The result is true only when the save succeeds, and any
        /// exception, such as an empty counter, gives false.
        /// </summary>
        private static bool CountForOneSetter(Setter setter, int unitTime)
        {
            bool result = true;
            try
            {
                if (unitTime > setter.IntervalTimeInt)
                {
                    result = false;
                }
                else
                {
                    if (setter.TimeCounter <= 0)
                    {
                        setter.TimeCounter = setter.IntervalTimeInt;
                    }
                    else
                    {
                        setter.TimeCounter = setter.TimeCounter - unitTime;
                    }
                }
                result = result && setter.SaveSetting();
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Inserts or updates the row keyed by companypath; an empty path writes nothing. The
        /// password is stored encoded. Returns false when the write fails or the settings were not
        /// loaded.
        /// </summary>
        public bool SaveSetting()
        {
            // A Setter that did not load returns false without writing. With an empty path it
            // returns true, although nothing is written.
            bool result = loaded;
            try
            {
                string psw = EncryptDecrypt.EncodeString(password);

                var adapter = new SyncSettingTableAdapter();
                adapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
                PlogDataSet.SyncSettingDataTable syncSettings = adapter.GetData();

                if (loaded && String.Empty != companypath)
                {
                    if (syncSettings.FindBycompanypath(companypath) == null)
                    {
                        // Insert takes companypath among the values, while UpdateRecord takes it
                        // last as the key of the row to change; the other arguments are in the
                        // same order in both calls.
                        adapter.Insert(milaniaCompany, email, errorCode, intervalTime,
                            intervalTimeInt, psw, qbCompany, preSessionNum, preSessionId, preSessionNumVer, logFileName,
                            preSessionOrgName, preSessionAllowed, preSessionAllowedVer, preSessionBatchSize, preSessionBatchSizeVer,
                            companypath, companystatus, timecount, isshellorg);
                    }
                    else
                    {
                        adapter.UpdateRecord(milaniaCompany, email, errorCode, intervalTime,
                            intervalTimeInt, psw, qbCompany, preSessionNum, preSessionId, preSessionNumVer, logFileName,
                            preSessionOrgName, preSessionAllowed, preSessionAllowedVer, preSessionBatchSize, preSessionBatchSizeVer,
                            companystatus, timecount, isshellorg, companypath);
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        private void KillCurrentProcessExceptListener()
        {
            // Process names are compared ignoring case, so the listener keeps running while any
            // other process is killed at once.
            var currentProcess = Process.GetCurrentProcess();
            if (currentProcess.ProcessName.ToLower() != Resources.ConstStrings.ListenerProcess.ToLower())
            {
                currentProcess.Kill();
            }
        }

        /// <summary>
        /// Marks the row deleted and commits it through adapter.Update. Returns true also when no
        /// row existed, false when the delete failed.
        /// </summary>
        public bool Remove()
        {
            bool result = true;
            try
            {
                var adapter = new SyncSettingTableAdapter();
                adapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
                PlogDataSet.SyncSettingDataTable syncSettings = adapter.GetData();

                if (String.Empty != companypath)
                {
                    DataRow dataRow = syncSettings.FindBycompanypath(companypath);

                    if (dataRow != null)
                    {
                        dataRow.Delete();
                    }
                }
                // Update runs even when no row was marked, and in that case sends no change.
                adapter.Update(syncSettings);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
