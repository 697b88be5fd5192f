/*
 * Runs one full sync session between a QB company file and FENLERIO for a shell org whose expense
 * service is named by ExpenseType. syncImpl walks fixed phases in order: FENLERIO login, QB start
 * and file validation, replay of a stored recovery result, reading sync preferences into inherited
 * fields, migrating stored last-sync times, uploading the selected entity types, asking the
 * expense service to run its own sync and polling its status, downloading export batches into QB,
 * and finally sending sync_complete. Any exception aborts the remaining phases and is reported in
 * the catch block. The finally block then logs, uploads logs after an error, logs out and stops
 * QB. A fresh DivvySyncCounts object is shared with SyncUtil for the whole run, so counts recorded
 * elsewhere during the session feed the final error check.
 */
using NorviDex.Business.Import;
using NorviDex.Common;
using NorviDex.Common.Type;
using NorviDex.Data.FENLERIO;
using NorviDex.Data.Database;
using NorviDex.Data.QB;
using NorviDex.Resources;
using NorviDex.Source.Business.Sync;
using NorviDex.Source.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;

namespace NorviDex.Business.Sync
{
    /// <summary>
    /// Sync manager for shell orgs: the constructor forces _isShellOrg to true, and that flag is
    /// passed to every SyncType, ExportRequest and Writer built during syncImpl.
    /// </summary>
    public class DivvySyncManager : BaseSyncManager
    {
        /// <summary>
        /// Created anew at the start of each syncImpl run and handed to SyncUtil, so counts
        /// recorded during the run land in this object; getSyncCounts returns null until a run has
        /// started.
        /// </summary>
        protected DivvySyncCounts _syncCounts;
        /// <summary>
        /// Message names sent through QBDServiceManager.sendMsgToDivvy; the reply must equal
        /// SUCCESS exactly, since string.Equals here is ordinal and case-sensitive.
        /// </summary>
        private static string INITIATE_SYNC = "initiate_sync";
        private static string SYNC_COMPLETE = "sync_complete";
        private static string SUCCESS = "Success";
        /// <summary>
        /// Static, so every instance shares one value: constructing a second manager replaces the
        /// name that any earlier instance uses in its log and error messages.
        /// </summary>
        private static string _expenseType = "";

        /// <summary>
        /// Holds the display name that is put into log entries and user-facing error text. Only the
        /// card-transaction error replaces "&amp;&amp;" with "&amp;" before showing it.
        /// </summary>
        public static string ExpenseType
        {
            get
            {
                return _expenseType;
            }

            set
            {
                _expenseType = value;
            }
        }

        /// <summary>
        /// Stores the expense type in the shared static field, so the last manager constructed
        /// decides what ExpenseType returns.
        /// </summary>
        public DivvySyncManager(string companyPath, string milaniacompany, string expenseType) : base(companyPath, milaniacompany)
        {
            _isShellOrg = true;
            _expenseType = expenseType;
        }

        public override SyncCounts getSyncCounts()
        {
            return _syncCounts;
        }

        /// <summary>
        /// Called from syncImpl's finally block, so it runs on success, on failure and after a
        /// failed login. _syncCounts is set before the try, so it is never null at that point.
        /// </summary>
        protected override void logSyncSessionInfo()
        {
            Logger.Instance.logInfo(_syncCounts.getInfo());
            Logger.Instance.logInfo(DAOPersistent.getPlogInfo());
            Logger.Instance.logInfo(SystemProperties.getDiagnosticInfo());
        }

        /// <summary>
        /// Runs the phases in a fixed order, and each one relies on what the previous phase set up:
        /// a session id, a running QB, preference fields. A login failure returns early and any
        /// exception jumps to the catch block, but the finally block runs in both cases.
        /// </summary>
        protected override void syncImpl()
        {
            Logger.Instance.logInfo(DAOPersistent.getPlogInfo());

            // The thread log is reset before it is captured so entries from an earlier run on this
            // thread are not shown again. The counts object is registered before any upload, so
            // every increment goes to this run.
            SyncUtil.resetThreadActionLog();
            _syncActionLog = SyncUtil.getThreadActionLog();
            _syncCounts = new DivvySyncCounts();
            SyncUtil.setDivvySyncCounts(_syncCounts);
            SyncPhase = SyncPhase.syncStart;
            // Declared outside the try so the catch and finally blocks can see them; while
            // soapSessionId is still null, no log is uploaded and no logout is attempted.
            QuickBookDispatcher fenlerioDispatcher = null;
            SoapSessionId soapSessionId = null;
            bool isLogUpload = false;


            try
            {
                SyncUtil.addThreadActionLogEntry("Sync Starting");
                NorviDex.Data.Database.PlogDataSetTableAdapters.SyncSettingTableAdapter syncSettingTableAdapter = new NorviDex.Data.Database.PlogDataSetTableAdapters.SyncSettingTableAdapter();
                syncSettingTableAdapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
                syncSettingTableAdapter.GetData();
                SyncUtil.addThreadActionLogEntry("Initializing Configuration");
                SyncPhase = Sync.SyncPhase.fenlerioInitStart;
                // The profile supplies the FENLERIO credentials and is also where
                // protectProfilePassword is applied later if the server asks for it.
                Profile profile = Profile.findProfileByQbFilePathAndMilaniaCompanyName(_companypath, _milaniacompany);
                Logger.Instance.logInfo(profile.getInfo());
               
                SyncUtil.addThreadActionLogEntry("Logging into " + _expenseType);
                fenlerioDispatcher = getFenlerioDispatcherInstance();
                // The dispatcher is passed by ref, so fenlerioLogin may replace it. A null session
                // sets _hasError and returns without an exception, so no message box or log upload
                // happens, yet the finally block still stops QB.
                soapSessionId = fenlerioLogin(ref fenlerioDispatcher, profile.Login, profile.Password, true);
                if (soapSessionId == null)
                {
                    SyncUtil.addThreadActionLogEntry("Login Failed");
                    _hasError = true;
                    return;
                }

                // From here on, log output is tied to the session id; Logger.reset in the finally
                // block undoes this.
                Logger.Instance.setUp(soapSessionId.id);
                Logger.Instance.logInfo("Session Id: " + soapSessionId.id);

                SyncUtil.addThreadActionLogEntry("Log in successful");
                SyncPhase = Sync.SyncPhase.fenlerioInitEnd;
                SyncUtil.addThreadActionLogEntry("Checking Organization type");

                // qb init
                SyncPhase = Sync.SyncPhase.qbInitStart;
                SyncUtil.addThreadActionLogEntry(
                    "Initializing QB...  this may take a few moments if QB is not currently running");
                // QB must be running before validateQbFile and any QB query or write later in the
                // run; qbStop in the finally block is the counterpart.
                SyncUtil.qbStart(_companypath);
                Logger.Instance.logInfo("QB Max API Version: " + DAOPersistent.GetSupportedXMLVersion());
                Logger.Instance.logInfo(DAOPersistent.GetQBDInfo(_companypath));

                SyncUtil.addThreadActionLogEntry("QB Initialized");
                SyncPhase = Sync.SyncPhase.qbInitEnd;
                SyncPhase = Sync.SyncPhase.validateQbFileStart;
                SyncUtil.addThreadActionLogEntry("Validating QuickBooks Company file");
                validateQbFile(soapSessionId.id);
                SyncPhase = Sync.SyncPhase.validateQbFileEnd;

                //recovery start
                SyncPhase = Sync.SyncPhase.recoveryStart;

                // A stored result exists when an earlier download batch was written to QB but its
                // confirmation never cleared it (see the store and clear calls in the download
                // loop). Resending it first keeps FENLERIO aware of what QB already holds, and a
                // failed resend aborts the whole run without clearing it, so the next run tries
                // again.
                string recovery = ErrorRecovery.find(_companypath, _milaniacompany);
                if (recovery != null)
                {
                    SyncUtil.addThreadActionLogEntry("recovery starting");
                    var updateExportResult = fenlerioDispatcher.updateExportResult(soapSessionId, recovery, "QbDesktopSync");
                    if (updateExportResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + updateExportResult.resultCode + ":" +
                                                         updateExportResult.errorDetail + ":" + updateExportResult.message);
                        SyncUtil.addThreadActionLogEntry("recovery failed");
                        throw new Exception("Error recovery Failed, aborting sync");
                    }

                    ErrorRecovery.clear(_companypath, _milaniacompany);
                    SyncUtil.addThreadActionLogEntry("recovery successfully completed");
                }

                SyncPhase = Sync.SyncPhase.recoveryEnd;

                //sync preferences
                SyncUtil.addThreadActionLogEntry("Getting sync preferences");
                // A nonzero resultCode means failure, as it does for every dispatcher call in this
                // method.
                var waiSyncPreferencesResult = fenlerioDispatcher.getSyncPreferences(soapSessionId);
                if (waiSyncPreferencesResult.resultCode != 0)
                {
                    SyncUtil.addThreadActionLogEntry("ERROR: " + waiSyncPreferencesResult.resultCode + ":" +
                                                     waiSyncPreferencesResult.errorDetail + ":" +
                                                     waiSyncPreferencesResult.message);
                    throw new Exception("Failed to get sync preferences, aborting sync");
                }

                Dictionary<string, string> syncPrefs = new Dictionary<string, string>();
                var stringBuilder = new StringBuilder();
                stringBuilder.Append("Sync Preferences: ").Append(Environment.NewLine);
                bool useProtectedData = false;
                // Each preference is compared with every known name and copied into the matching
                // field. Names that match nothing are still kept in syncPrefs and the logged
                // summary. A preference the server omits leaves its field with whatever value it
                // had before this loop.
                foreach (SoapNameValueS syncPref in waiSyncPreferencesResult.syncPreferences)
                {
                    if (ConstStrings.SyncQbTxnStartDate.Equals(syncPref.name))
                    {
                         _txnStartDate = syncPref.value;
                    }

                    if (ConstStrings.QBFxGainLossAccountId.Equals(syncPref.name))
                    {
                        _qbFxGainLossAccountId = syncPref.value;

                    }
                    if (ConstStrings.QBFundPaymentAccountId.Equals(syncPref.name))
                    {
                        _qbFundPaymentAccountId = syncPref.value;

                    }
                    if (ConstStrings.SyncBills2Way.Equals(syncPref.name))
                    {
                        // bool.Parse accepts only "true" or "false" in any letter case; any other
                        // value throws a FormatException, which aborts the sync through the catch
                        // block.
                        _syncBills2Way = bool.Parse(syncPref.value);
                    }
                    if (ConstStrings.ShowFixYourSync.Equals(syncPref.name))
                    {
                        _showFixYourSync = bool.Parse(syncPref.value);
                    }
                    if (ConstStrings.UseProtectedData.Equals(syncPref.name))
                    {
                        useProtectedData = bool.Parse(syncPref.value);
                    }
                    if (ConstStrings.SyncCardTransaction.Equals(syncPref.name))
                    {
                     
                        _syncCardTransaction = bool.Parse(syncPref.value);
                        
                    }
                    if (ConstStrings.AckPollCount.Equals(syncPref.name))
                    {
                        // TryParse writes 0 into the field when it fails, so the fallback
                        // assignment is needed. For example "abc" yields 6, while a valid "0" is
                        // kept as 0.
                        if (!int.TryParse(syncPref.value, out _ackPollCount))
                        {
                            _ackPollCount = 6;
                        }
                    }
                    if (ConstStrings.SyncStaleTimeInHour.Equals(syncPref.name))
                    {
                        if (!int.TryParse(syncPref.value, out _syncStaleTimeInHour))
                        {
                            _syncStaleTimeInHour = 3;
                        }
                    }
                    if (ConstStrings.SyncPollCount.Equals(syncPref.name))
                    {
                        if (!int.TryParse(syncPref.value, out _syncPollCount))
                        {
                            _syncPollCount = 60;
                        }
                    }
                    if (ConstStrings.IntervalMs.Equals(syncPref.name))
                    {
                        if (!int.TryParse(syncPref.value, out _intervalMs))
                        {
                            _intervalMs = 10000;
                        }
                    }

                    // Dictionary.Add throws on a repeated preference name, so a duplicate from the
                    // server aborts the run.
                    syncPrefs.Add(syncPref.name, syncPref.value);
                    stringBuilder.Append(syncPref.name).Append(": ").Append(syncPref.value).Append(Environment.NewLine);
                }                

                // Card transaction sync is required. If the server sent no such preference, the
                // value the field already held decides.
                if (!_syncCardTransaction)
                {
                    SyncUtil.addThreadActionLogEntry("ERROR: card transaction sync preference: " + _syncCardTransaction.ToString());
                    throw new Exception("Invalid configuration. Card transaction must be enabled on " + _expenseType.Replace("&&", "&") + " org. Aborting sync");
                }

                Logger.Instance.logInfo(stringBuilder.ToString());

                //query

                SyncPhase = Sync.SyncPhase.uploadQueryQb;

                //we need to do this check for our convenience, we would turn off protection
                //if people enable this option we would not ever have a chance to look at data
                //because they can not give us the admin password
                if (useProtectedData)
                {
                    // Runs only when the server sets UseProtectedData, after all preferences are
                    // read; the comment above gives the reason.
                    profile.protectProfilePassword();
                }

                // The list order (vendors, accounts, classes, jobs, card transactions) is also the
                // upload order, because the filter below keeps the order.
                List<SyncType> syncTypes = new List<SyncType>();

                syncTypes.Add(new VendorType().withShellOrg(_isShellOrg).Build());
                syncTypes.Add(new AccountType().withShellOrg(_isShellOrg).Build());
                syncTypes.Add(new ClassType().withShellOrg(_isShellOrg).Build());
                syncTypes.Add(new JobType().withShellOrg(_isShellOrg).Build());
                syncTypes.Add(new CardTransactionType().withShellOrg(_isShellOrg).Build());
                
                //migrate
                foreach (SyncType syncType in syncTypes)
                {
                    // Migration pushes a locally stored last-sync time for each type to the
                    // server. Empty values and times earlier than the 1990-1-2 cutoff are skipped.
                    // Convert.ToDateTime uses the current culture and throws on text it cannot
                    // parse. For example, "2020-05-01" is later than the cutoff, so it is sent and
                    // the type is then marked as migrated. Any failure aborts the sync.
                    var lastSyncTime = DAOPersistent.GetLastSyncTime(_companypath, syncType.getEntityName());

                    if (lastSyncTime == null || lastSyncTime.Length <= 0)
                    {
                        continue;
                    }

                    if (Convert.ToDateTime(lastSyncTime).CompareTo(Convert.ToDateTime("1990-1-2")) < 0)
                    {
                        continue;
                    }

                    if (!QBDServiceManager.UpdateLastSyncTime(soapSessionId.id, syncType, lastSyncTime))
                    {
                        throw new Exception("Error migrating entity : " + syncType.getEntityName());
                    }

                    if (!markEntityAsMigrated(syncType))
                    {
                        throw new Exception("Error marking entity as migrated: " + syncType.getEntityName());
                    }
                }
                //migrate end

                // strip names
                SyncUtil.addThreadActionLogEntry("Instructed to import: " + syncPrefs["importEntities"]);
                List<SyncType> filteredSyncTypes = new List<SyncType>();

                foreach (SyncType syncType in syncTypes)
                {
                    // The importEntities preference is matched as plain text with a trailing
                    // semicolon. For example, with "Vendor;Job;" a type whose FENLERIO name is
                    // "Vendor" is kept, but a last name written without its ";" matches nothing. A
                    // missing importEntities key makes the indexer throw and aborts the run.
                    if (syncPrefs["importEntities"].Contains(syncType.getFenlerioName() + ";"))
                    {
                        filteredSyncTypes.Add(syncType);
                        SyncUtil.addThreadActionLogEntry("Including to be imported: " + syncType.getFenlerioName());
                    }
                }

                SyncUtil.getCurrencies();
                SyncUtil.addThreadActionLogEntry("Querying QB for updates");
                // Captured once, before any upload, so all entity types are uploaded and marked
                // complete against the same timestamp.
                var curSyncTime = LastSyncTime.GetDateTime();

                SyncUtil.addThreadActionLogEntry("Getting QB closing date accounting preference");
                bool closingDateIsValid = true;
                // An empty string means no closing date is set. DateTime.Parse throws on an
                // unparsable date. Only a date after today withholds the SetQbClosingDate call
                // below; otherwise the preference, empty or not, is sent to FENLERIO.
                string prefClosingDate = getPreferenceClosingDate();
                if (!prefClosingDate.Equals(string.Empty) && DateTime.Parse(prefClosingDate) > DateTime.Today)
                {
                    SyncUtil.addThreadActionLogEntry("QB closing date " + prefClosingDate + " is later than today, upload to FENLERIO is not allowed.");
                    closingDateIsValid = false;
                }

                if (closingDateIsValid)
                {
                    QBDServiceManager.SetQbClosingDate(soapSessionId.id, prefClosingDate);
                    SyncUtil.addThreadActionLogEntry("FENLERIO closing date accounting preference updated.");
                }


                SyncQbdVersionTo1010(soapSessionId.id);

                // Fills the inherited multi-currency fields by ref, and those values are sent to
                // FENLERIO and later given to every Writer in the download loop.
                getMultiCurrencyPreferences(ref _multiCurrencyEnable, ref _homeCurrency);
                QBDServiceManager.SetQbCurrencyPreferences(soapSessionId.id, _multiCurrencyEnable, _homeCurrency);
                SyncUtil.addThreadActionLogEntry("FENLERIO external currency prefereneces updated.");

                // An empty home currency gives no warning; any other code than USD only logs a
                // warning and the sync continues.
                if (!string.Empty.Equals(_homeCurrency) && !ConstStrings.CurrencyCodeUSD.Equals(_homeCurrency))
                {
                    SyncUtil.addThreadActionLogEntry("*WARNING*: The home currency in QuickBooks is set to " + _homeCurrency + ". This may cause issues with payment and syncing. Please ensure your home currency in QuickBooks is set to USD.");
                }

                foreach (SyncType syncType in filteredSyncTypes)
                {
                    // Each type is uploaded twice, first with the flag false and then with it
                    // true, each time with its own empty nested dictionary. Only after both does
                    // markUploadComplete record curSyncTime for that type.
                    uploadEntity(fenlerioDispatcher, soapSessionId, syncType, curSyncTime, false, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());
                    uploadEntity(fenlerioDispatcher, soapSessionId, syncType, curSyncTime, true, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());

                    markUploadComplete(syncType, curSyncTime, soapSessionId.id);
                }


                SyncPhase = Sync.SyncPhase.uploadEnd;

                SyncPhase = Sync.SyncPhase.DivvySyncInitStart;
                // Checks the expense service's status before starting. InProgress goes through the
                // staleness test. Any status other than None is reset first. None, or a reply
                // without a results key, goes straight on to initiate_sync.
                Dictionary<String, String> dicResponse = QBDServiceManager.getDivvySyncStatus(soapSessionId.id);

                String status;
                
                if (dicResponse.TryGetValue(QBDServiceManager.RESP_RESULTS, out status)) {
                    if (((int)ResultStatus.InProgress).ToString().Equals(status)) {
                        // If the start time is missing or cannot be parsed, the age stays 0 and
                        // counts as a fresh run unless _syncStaleTimeInHour is 0 or less. For
                        // example, with a 3-hour limit, a start 4 hours ago gives 4 >= 3, so the
                        // status is reset and the sync continues; a start 2 hours ago aborts with
                        // error code 01.
                        double startedTimePeriodInHour = 0;
                        String startedDate;
                        DateTime startedDateTime;
                        if (dicResponse.TryGetValue(QBDServiceManager.RESP_LAST_SESSION_START_DATETIME, out startedDate) && DateTime.TryParse(startedDate, out startedDateTime))
                        {
                            startedTimePeriodInHour = (DateTime.Now - startedDateTime).TotalHours;
                        }

                        if (startedTimePeriodInHour >= _syncStaleTimeInHour)
                        {
                            SyncUtil.addThreadActionLogEntry("Sync is running longer than specified time. Resetting the status.");
                            QBDServiceManager.resetDivvySyncStatus(soapSessionId.id);
                        }
                        else
                        {
                            SyncUtil.addThreadActionLogEntry("Sync is already running");
                            throw new Exception("The sync is currently in progress.\n Please wait for 3 hours and try again after the current sync is complete (Error code: 01)");
                        }
                        
                    }
                    else if (!((int)ResultStatus.None).ToString().Equals(status)) {
                        // A failed reset is logged, then turned into the user-facing error code 02
                        // message.
                        try
                        {
                            QBDServiceManager.resetDivvySyncStatus(soapSessionId.id);
                        }
                        catch (Exception e)
                        {
                            SyncUtil.addThreadActionLogEntry("ERROR while resetting Expense Sync Status: " + e.Message);
                            throw new Exception("We could not initiate the " + _expenseType + " sync. Please wait a few minutes and try again (Error code: 02)");
                        }                                                
                    }
                }

                // Any reply other than the exact SUCCESS string aborts with error code 02 before
                // any polling starts.
                String initiateSyncResp = QBDServiceManager.sendMsgToDivvy(soapSessionId.id, INITIATE_SYNC);
                if (!SUCCESS.Equals(initiateSyncResp))
                {
                    SyncUtil.addThreadActionLogEntry("ERROR: Can't initiate Sync");
                    throw new Exception("We could not initiate the " + _expenseType + " sync. Please wait a few minutes and try again (Error code: 02)");
                }

                SyncUtil.addThreadActionLogEntry("initiate_sync message sent to " + _expenseType);


                // Acknowledgement poll: Locked or Considered means the service has accepted the
                // request. With 6 polls and 10000 ms, the run gives up after about 50 s, because
                // it throws on the sixth miss before sleeping. A response without a results key
                // counts as a miss the same way.
                int attempt = 0;
                // If _ackPollCount is 0 or negative, the loop body never runs and the sync goes on
                // to status polling with no acknowledgement.
                int maxAttempt = _ackPollCount;
                int intervalMs = _intervalMs;
                while (attempt < maxAttempt)
                {
                    Dictionary<String, String> dic = QBDServiceManager.getDivvySyncStatus(soapSessionId.id);
                    String result;
                    if (dic.TryGetValue(QBDServiceManager.RESP_RESULTS, out result))
                    {
                        // Statuses arrive as text, so each ResultStatus value is compared through
                        // its integer rendered as a string.
                        if (((int)ResultStatus.Locked).ToString().Equals(result) || ((int)ResultStatus.Considered).ToString().Equals(result))
                        {
                            SyncUtil.addThreadActionLogEntry("Received initiate_sync acknowledgement");
                            break;
                        }
                        else if (((int)ResultStatus.Failure).ToString().Equals(result))
                        {
                            SyncUtil.addThreadActionLogEntry("ERROR: Faild to start " + _expenseType + " Sync");
                            throw new Exception("We could not initiate the " + _expenseType + " sync. Please wait a few minutes and try again (Error code: 03)");
                        }
                        else
                        {
                            attempt++;
                            if (attempt == _ackPollCount)
                            {
                                SyncUtil.addThreadActionLogEntry("ERROR: No acknowledgement from " + _expenseType);
                                throw new Exception("We could not initiate the " + _expenseType + " sync. Please wait a few minutes and try again (Error code: 03)");
                            }
                            Thread.Sleep(intervalMs);
                        }
                    }
                    else
                    {
                        attempt ++;
                        if (attempt == _ackPollCount)
                        {
                            SyncUtil.addThreadActionLogEntry("ERROR: No acknowledgement from " + _expenseType);
                            throw new Exception("We could not initiate the " + _expenseType + " sync. Please wait a few minutes and try again (Error code: 03)");
                        }
                        Thread.Sleep(intervalMs);
                    }
                }
                SyncPhase = Sync.SyncPhase.DivvySyncInitEnd;

                SyncUtil.addThreadActionLogEntry( _expenseType + " Sync started");
                // Counters are reused for the completion poll. With 60 polls at 10000 ms, the run
                // throws on the 60th miss after 59 sleeps, about 590 s plus call time. A count of
                // 0 or less skips waiting altogether.
                attempt = 0;
                maxAttempt = _syncPollCount;

                while (attempt < maxAttempt)
                {
                    Dictionary<String, String> dicResp = QBDServiceManager.getDivvySyncStatus(soapSessionId.id);
                    String result;
                    if (dicResp.TryGetValue(QBDServiceManager.RESP_RESULTS, out result))
                    {
                        if (((int)ResultStatus.Success).ToString().Equals(result))
                        {
                            SyncUtil.addThreadActionLogEntry(_expenseType + "Sync complete");
                            break;
                        }
                        else if (((int)ResultStatus.Failure).ToString().Equals(result))
                        {
                            SyncUtil.addThreadActionLogEntry("ERROR: " + _expenseType + " Sync failed");
                            // The indexer throws KeyNotFoundException if the failure reply lacks
                            // the error or solution key; that still aborts the run, but with that
                            // exception's text.
                            SyncUtil.addThreadActionLogEntry("Error: " + dicResp[QBDServiceManager.RESP_ERROR]);
                            SyncUtil.addThreadActionLogEntry("Solution: " + dicResp[QBDServiceManager.RESP_SOLUTION]);
                            throw new Exception(_expenseType + " Sync failed: " + dicResp[QBDServiceManager.RESP_ERROR] + "\n Solution: " + dicResp[QBDServiceManager.RESP_SOLUTION]);
                        }
                        else
                        {
                            attempt ++;
                            if (attempt == _syncPollCount)
                            {
                                // On timeout the remote status is reset before throwing, so the
                                // next run's pre-check does not find a leftover InProgress status
                                // and refuse to start.
                                QBDServiceManager.resetDivvySyncStatus(soapSessionId.id);
                                SyncUtil.addThreadActionLogEntry("ERROR: " + _expenseType + " Sync request timed out.");
                                throw new Exception("The sync request timed out. Please wait a few minutes and try again (Error code: 04)");
                            }
                            Thread.Sleep(intervalMs);
                        }
                        
                    }
                    else
                    {
                        attempt ++;
                        if (attempt == _syncPollCount)
                        {
                            QBDServiceManager.resetDivvySyncStatus(soapSessionId.id);
                            SyncUtil.addThreadActionLogEntry("ERROR: " + _expenseType + " Sync request timed out.");
                            throw new Exception("The sync request timed out. Please wait a few minutes and try again (Error code: 04)");
                        }
                        Thread.Sleep(intervalMs);
                    }                    
                }
                SyncPhase = Sync.SyncPhase.DivvySyncEnd;
                SyncPhase = Sync.SyncPhase.downloadQueryFenlerio;


                //downloading 
                for (int i = 0; i < 20; i++)
                {
                    SyncUtil.addThreadActionLogEntry(i + ":Querying FENLERIO for updates to download ");
                    var getExportResult = fenlerioDispatcher.getExportActionsByBatch(soapSessionId, ConstStrings.PlugInIdQBXMLV8);
                    if (getExportResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry(i + ":ERROR: " + getExportResult.resultCode + ":" +
                                                         getExportResult.errorDetail + ":" + getExportResult.message +
                                                         ":" + getExportResult.content);

                        if (getExportResult.resultCode == (int)ErrorCodes.MilaniaResourceBusy)
                        {
                            // A busy-resource code shows a blocking warning box and ends the
                            // download loop; other error codes are only logged.
                            System.Windows.Forms.MessageBox.Show(getExportResult.message, "System Message",
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                        break;
                    }

                    var requestForDownload = getExportResult.content;

                    if (requestForDownload == null)
                    {
                        SyncUtil.addThreadActionLogEntry(i + ":No items found to download");
                        break;
                    }

                    var exportRequest = new ExportRequest(_companypath, _isShellOrg);
                    // The batch is split into single requests, which the Writer applies to QB in
                    // one ProcessExportRequest call.
                    var downloadRequestList = exportRequest.SplitToSingleRequest(requestForDownload);
                    SyncPhase = Sync.SyncPhase.downloadUpdateQb;

                    SyncUtil.addThreadActionLogEntry(i + ":updating QB ");

                    var writer = new Writer(soapSessionId, _companypath, _multiCurrencyEnable, _qbFxGainLossAccountId,_qbFundPaymentAccountId, _isShellOrg, false);
                    writer.ProcessExportRequest(downloadRequestList);

                    try
                    {
                        // Errors from re-marking last-sync times are ignored so that the batch
                        // result is still stored and confirmed.
                        remarkLastSyncTime(filteredSyncTypes, soapSessionId.id);
                    }
                    catch (Exception)
                    {
                    }

                    // The result is stored before it is sent, so if the confirmation fails or the
                    // process stops, the recovery step of the next run resends it. It is cleared
                    // only after FENLERIO accepts it.
                    var result = Writer.GetSyncResultByBatch(downloadRequestList);
                    try
                    {
                        ErrorRecovery.store(_companypath, _milaniacompany, result);
                    }
                    catch (Exception)
                    {
                    }

                    SyncPhase = Sync.SyncPhase.downloadConfirmFenlerio;
                    SyncUtil.addThreadActionLogEntry(i + ":updating QB completed ");

                    SyncUtil.addThreadActionLogEntry(i + ":sending download confirmation/results to FENLERIO ");
                    var exportResultResult =
                        fenlerioDispatcher.updateExportResult(soapSessionId, result, "QbDesktopSync");
                    if (exportResultResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + exportResultResult.resultCode + ":" +
                                                         exportResultResult.errorDetail + ":" +
                                                         exportResultResult.message);
                        // A rejected confirmation leaves the stored result in place and ends
                        // downloading for this run.
                        break;
                    }

                    try
                    {
                        ErrorRecovery.clear(_companypath, _milaniacompany);
                    }
                    catch (Exception)
                    {
                    }

                    SyncUtil.addThreadActionLogEntry(i + ":download completed ");
                } //end of export from fenlerio loop

                SyncPhase = Sync.SyncPhase.downloadEnd;

                // Updates start
                SyncPhase = Sync.SyncPhase.updatesStart;
                
                // Custom queries are optional: any failure is logged and the sync continues. The
                // server's query text is prefixed with ConstStrings.RequestHead, run in QB, and
                // the raw QB response is sent back.
                try
                {
                    SyncUtil.addThreadActionLogEntry("checking fenlerio for custom qb queries");
                    var getQueryAction = fenlerioDispatcher.getQueryActions(soapSessionId, "QbDesktopSync");

                    if (getQueryAction.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + getQueryAction.resultCode + ":" + getQueryAction.errorDetail + ":" + getQueryAction.message);
                    }
                    else
                    {
                        string requestForQuery = getQueryAction.content;
                        if (string.IsNullOrEmpty(requestForQuery))
                        {
                            SyncUtil.addThreadActionLogEntry("no custom qb queries found");
                        }
                        else
                        {
                            SyncUtil.addThreadActionLogEntry("running custom queries");
                            string qbResponse = SyncUtil.qbProcessXml(ConstStrings.RequestHead + requestForQuery);

                            SyncUtil.addThreadActionLogEntry("uploading custom queries results");
                            fenlerioDispatcher.updateSyncQueryResult(soapSessionId, qbResponse, "QbDesktopSync");

                            SyncUtil.addThreadActionLogEntry("custom queries complete");
                        }                      
                    }
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry("custom queries processing failed");
                    SyncUtil.addThreadActionLogEntry(e);
                }

                // On failure the inherited payments flag keeps its earlier value, and the run
                // continues.
                try
                {
                    var getQbSyncConfigResult = fenlerioDispatcher.getSyncConfig(soapSessionId);

                    if (getQbSyncConfigResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + getQbSyncConfigResult.resultCode + ":" + getQbSyncConfigResult.errorDetail + ":" + getQbSyncConfigResult.message);
                    }
                    else
                    {
                        _orgSyncPayments = getQbSyncConfigResult.syncConfig.syncBillsAndPayments;
                    }
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry("get sync config failed");
                    SyncUtil.addThreadActionLogEntry(e);
                }

                SyncPhase = Sync.SyncPhase.updatesEnd;

                //get Sync preferences Url
                if (!OrgSyncPayments)
                {
                    try
                    {
                        SyncPrefsPage = QBDServiceManager.GetQbPreferencesUrl(soapSessionId.id);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.logInfo("Failed to get Qb Sync Preferences Url");
                        SyncUtil.addThreadActionLogEntry(e);
                    }                    
                }

                // Send sync_complete 
                String syncCompleteResp = QBDServiceManager.sendMsgToDivvy(soapSessionId.id, SYNC_COMPLETE);
                // sync_complete goes out only after download and updates, and a reply other than
                // SUCCESS is reported as error code 05.
                if (!SUCCESS.Equals(syncCompleteResp))
                {
                    SyncUtil.addThreadActionLogEntry("ERROR: Sending sync_complete to " + _expenseType + " failed.");
                    throw new Exception("We were unable to sync all transactions. Please try again (Error code: 05)");
                }

                SyncUtil.addThreadActionLogEntry(_expenseType + " Sync completed");               
            }
            catch (Exception exception)
            {
                // Every exception from the try block ends here: it is logged, shown in a blocking
                // error box, and sets _hasError. A log upload is queued only if login had produced
                // a session.
                SyncUtil.addThreadActionLogEntry("Exception Occurred while processing:" + Environment.NewLine +
                                                 exception.ToString());

                System.Windows.Forms.MessageBox.Show(getExceptionCustomMessage(exception, _companypath), "Error Occurred",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                _hasError = true;

                if (soapSessionId != null)
                {
                    isLogUpload = true;
                }
            }
            finally
            {
                // Order matters here. Session info is logged, then the log is uploaded, then
                // counts are finalized and folded into _hasError, and that combined flag decides
                // whether the error page is fetched before logout.
                logSyncSessionInfo();

                if (isLogUpload)
                {
                    // The session id is passed twice, for both identifying arguments of UploadLog.
                    UploadLogManager.UploadLog(_companypath, _milaniacompany, soapSessionId.id, soapSessionId.id, false);
                }
                _syncCounts.finalizeErrorCount();
                // Errors counted during upload or download mark the run as failed even when no
                // exception was thrown.
                _hasError = _hasError || _syncCounts.errorTotal > 0;

                SyncPhase = Sync.SyncPhase.shutdownStart;
                if (fenlerioDispatcher != null && soapSessionId != null)
                {
                    if (_hasError)
                    {
                        try
                        {
                            // Fetched only for a failed run, and only while the session is still
                            // logged in, which is why it comes before fenlerioLogout.
                            _errorPage = fenlerioDispatcher.getErrorPage(soapSessionId).content;
                        }
                        catch (Exception e)
                        {
                            SyncUtil.addThreadActionLogEntry("Failed to get Error Page: " + e.Message);
                        }
                    }

                    try
                    {
                        SyncUtil.addThreadActionLogEntry("Logging out");

                        if (fenlerioLogout(fenlerioDispatcher, soapSessionId))
                        {
                            SyncUtil.addThreadActionLogEntry("logout successful");
                        }
                        else
                        {
                            SyncUtil.addThreadActionLogEntry("logout failed");
                        }
                    }
                    catch (Exception e)
                    {
                        SyncUtil.addThreadActionLogEntry("Failed to Log out: " + e.Message);
                    }

                }

                try
                {
                    // Runs even when QB was never started, for example after a failed login; any
                    // exception is logged so the remaining shutdown steps still run.
                    SyncUtil.qbStop();
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry("Failed stop Qb: " + e.Message);
                }
                SyncUtil.addThreadActionLogEntry("sync done");

                SyncPhase = Sync.SyncPhase.shutdownEnd;
                SyncPhase = Sync.SyncPhase.syncEnd;
                // Set after logout and QB shutdown, so anything waiting on it sees the session
                // fully closed.
                _isSyncingDone = true;

                soapSessionId = null;

                
                // Clears the session-id setup made after login so later logging is not tied to
                // this session.
                Logger.Instance.reset();
            }
        }
    }
}
