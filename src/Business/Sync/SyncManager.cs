/*
 * Runs one complete sync session between FENLERIO and QB on the calling thread and records its
 * outcome in fields read after it returns. syncImpl moves through a fixed order: log in to
 * FENLERIO, start and validate QB, replay any unconfirmed download results, read sync preferences,
 * upload changed QB entities, download FENLERIO actions in batches, run custom queries and
 * reports, and read the sync config. SyncPhase is advanced at each stage, and progress is written
 * to the thread action log shared through SyncUtil. A fresh FENLERIOSyncCounts is handed to
 * SyncUtil for each run, and its totals decide, in the finally block, whether the run counts as
 * failed.
 */
using NorviDex.Business.Import;
using NorviDex.Common.Type;
using NorviDex.Data.FENLERIO;
using NorviDex.Data.Database;
using PlogDataSetTableAdapters = NorviDex.Data.Database.PlogDataSetTableAdapters;
using NorviDex.Data.QB;
using NorviDex.Resources;
using NorviDex.Source.Business.Report;
using NorviDex.Source.Business.Sync;
using NorviDex.Source.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace NorviDex.Business.Sync
{
    /// <summary>
    /// Synchronize FENLERIO data and Quickbooks data
    /// </summary>
    public class SyncManager : BaseSyncManager
    {
        /// <summary>
        /// Per-run counters, also handed to SyncUtil so other threads add to the same object;
        /// syncImpl replaces it at the start of every run.
        /// </summary>
        protected FENLERIOSyncCounts _syncCounts;

        /// <summary>
        /// Both values are kept by the base class and used as _companypath and _milaniacompany to
        /// find the profile, start QB and store recovery data.
        /// </summary>
        public SyncManager(string companyPath, string milaniacompany) : base(companyPath, milaniacompany)
        {
            // This flag is passed on to ExportRequest and Writer during the download phase.
            _isShellOrg = false;
        }
    
        /// <summary>
        /// Sync manager for FENLERIO org
        /// </summary>
        /// <returns></returns>
        public override SyncCounts getSyncCounts()
        {
            // Returns whatever syncImpl last created, so callers see the counts of the current or
            // most recent run.
            return _syncCounts;
        }


        /// <summary>
        /// Called from syncImpl's finally block, so the summary is logged on every exit, including
        /// a failed login or an exception.
        /// </summary>
        protected override void logSyncSessionInfo()
        {
            Logger.Instance.logInfo(_syncCounts.getInfo());
            Logger.Instance.logInfo(DAOPersistent.getPlogInfo());
            Logger.Instance.logInfo(NorviDex.Common.SystemProperties.getDiagnosticInfo());
        }

        /// <summary>
        /// Perform the sync: 
        /// This is the private implementancion of the run, main thread logic run() discussion
        /// </summary>
        protected override void syncImpl()
        {
            // Written before Logger.setUp opens the per-session log, so this entry goes to
            // whatever log is active before login.
            Logger.Instance.logInfo(DAOPersistent.getPlogInfo());

            // new threads created and ready for action logs
            SyncUtil.resetThreadActionLog();

            // new reference to the reset tread action logs
            _syncActionLog = SyncUtil.getThreadActionLog();


            // Reset the sync counts
            _syncCounts = new FENLERIOSyncCounts();

            // Reset the sync counts for all the threads
            SyncUtil.setSyncCounts(_syncCounts);

            // SyncPhase is set at each start and end point below; after a failure its last value
            // shows which stage was reached.
            SyncPhase = SyncPhase.syncStart;


            // These are declared outside the try so the finally block can test them; a null
            // sessionId means login never succeeded.
            QuickBookDispatcher fenlerioDispatcher = null;
            SoapSessionId sessionId = null;
            // Set only in the catch when a session exists, so the finally block uploads the log
            // only after an exception with a live session.
            bool uploadLogged = false;


            // Any exception thrown by a step in this block skips every later step and lands in the
            // catch below, which marks the run as failed.
            try
            {
                SyncUtil.addThreadActionLogEntry("Sync Starting");


                // InitDataSource
                new PlogDataSetTableAdapters.SyncSettingTableAdapter
                {
                    // The returned table is not kept; the query against the configured SQLite data
                    // source runs here, so a data source that cannot be opened throws before
                    // login.
                    Connection = new System.Data.SQLite.SQLiteConnection(NorviDex.Common.SystemProperties.DataSource)
                }.GetData();
                SyncUtil.addThreadActionLogEntry("Initializaing Configuration");


                // 5/27/2012 Retrieve connection profile
                SyncPhase = SyncPhase.fenlerioInitStart;
                // The profile's Login and Password feed the FENLERIO login, and it is the profile
                // whose password is protected later when the UseProtectedData preference is true.
                Profile configProfile = Profile.findProfileByQbFilePathAndMilaniaCompanyName(_companypath, _milaniacompany);
                Logger.Instance.logInfo(configProfile.getInfo());



                // Init FENLERIO
                SyncUtil.addThreadActionLogEntry("Logging into BILL");
                fenlerioDispatcher = getFenlerioDispatcherInstance();
                // The dispatcher is passed by ref, so fenlerioLogin may replace it, and the
                // instance used for the rest of the run is the one it leaves behind.
                sessionId = fenlerioLogin(ref fenlerioDispatcher, configProfile.Login, configProfile.Password, true);
                {
                    if (sessionId == null)
                    {
                        SyncUtil.addThreadActionLogEntry("Login Failed");
                        _hasError = true;
                        // Returning from inside the try still runs the finally block; with a null
                        // sessionId it skips the log upload, the error page and the logout, but
                        // still stops QB.
                        return;
                    }
                }


                // Start a new log file for this session
                Logger.Instance.setUp(sessionId.id);
                // The session id also names the log opened by setUp just above and is later used
                // for the log upload.
                Logger.Instance.logInfo("Session Id: " + sessionId.id);

                SyncUtil.addThreadActionLogEntry("Log in successful");
                SyncPhase = SyncPhase.fenlerioInitEnd;
                SyncUtil.addThreadActionLogEntry("Checking Organization type");


                // Init Quick Books
                SyncPhase = SyncPhase.qbInitStart;
                SyncUtil.addThreadActionLogEntry("Initializing QB...  this may take a few moments if QB is not currently running");
                // The finally block calls qbStop on every exit, including runs that fail before
                // this point.
                SyncUtil.qbStart(_companypath);
                Logger.Instance.logInfo("QB Max API Version: " + DAOPersistent.GetSupportedXMLVersion());
                Logger.Instance.logInfo(DAOPersistent.GetQBDInfo(_companypath));
                SyncUtil.addThreadActionLogEntry("QB Initialized");
                SyncPhase = SyncPhase.qbInitEnd;

                SyncPhase = SyncPhase.validateQbFileStart;
                SyncUtil.addThreadActionLogEntry("Validating QuickBooks Company file");
                validateQbFile(sessionId.id);
                SyncPhase = SyncPhase.validateQbFileEnd;


                // Check error recovery
                SyncPhase = SyncPhase.recoveryStart;
                // A non-null buffer holds download results that a previous run stored before
                // confirming; they are resent before any new work, and a failed resend aborts the
                // whole sync.
                String buffer = ErrorRecovery.find(_companypath, _milaniacompany);
                if (buffer != null)
                {
                    SyncUtil.addThreadActionLogEntry("recovery starting");
                    WaiStringResult recoveryResult = fenlerioDispatcher.updateExportResult(sessionId, buffer, "QbDesktopSync");
                    if (recoveryResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + recoveryResult.resultCode + ":" + recoveryResult.errorDetail + ":" + recoveryResult.message);
                        SyncUtil.addThreadActionLogEntry("recovery failed");
                        throw new Exception("Error recovery Failed, aborting sync");
                    }
                    // Cleared only after the server accepted the resend, so a failed attempt
                    // leaves the buffer for the next run.
                    ErrorRecovery.clear(_companypath, _milaniacompany);
                    SyncUtil.addThreadActionLogEntry("recovery successfully completed");
                }
                SyncPhase = SyncPhase.recoveryEnd;


                // Get sync preferences
                SyncUtil.addThreadActionLogEntry("Getting sync preferences");
                WaiSyncPreferencesResult syncPrefRetVal = fenlerioDispatcher.getSyncPreferences(sessionId);
                // Preferences are required: a non-zero result code throws and aborts the sync
                // before any upload.
                if (syncPrefRetVal.resultCode != 0)
                {
                    SyncUtil.addThreadActionLogEntry("ERROR: " + syncPrefRetVal.resultCode + ":" + syncPrefRetVal.errorDetail + ":" + syncPrefRetVal.message);
                    throw new Exception("Failed to get sync preferences, aborting sync");
                }
                Dictionary<String, String> syncPrefs = new Dictionary<String, String>(); // Used in the data upload phase
                StringBuilder syncPrefValues = new StringBuilder();
                syncPrefValues.Append("Sync Preferences: ").Append(Environment.NewLine);
                Boolean useProtectedData = false;
                // Every preference is copied into syncPrefs and the log text, and the known names
                // also set fields. Boolean.Parse throws on anything other than true or false in
                // any letter case, and a repeated name makes Dictionary.Add throw; either one
                // aborts the sync.
                foreach (SoapNameValueS syncPref in syncPrefRetVal.syncPreferences)
                {
                    // Fill in txn start date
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
                        _syncBills2Way = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.ShowFixYourSync.Equals(syncPref.name))
                    {
                        _showFixYourSync = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.UseProtectedData.Equals(syncPref.name))
                    {
                        useProtectedData = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.SyncCardTransaction.Equals(syncPref.name))
                    {
                        _syncCardTransaction = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.syncPurchaseOrder.Equals(syncPref.name))
                    {
                        _syncPurchaseOrder = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.enabled3WayMatch.Equals(syncPref.name))
                    {
                        _enabled3WayMatch = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.enableSyncTrialBalanceReport.Equals(syncPref.name))
                    {
                        _enableSyncTrialBalanceReport = Boolean.Parse(syncPref.value);
                    }
                    if (ConstStrings.qbdTrialBalanceReportSize.Equals(syncPref.name))
                    {
                        // int.TryParse sets the field to 0 when the value is not a valid integer,
                        // so a bad value gives a report size of 0 rather than an error.
                        int.TryParse(syncPref.value, out _trialBalanceReportSize);
                    }
                    if (ConstStrings.lastSyncBankBalanceDate.Equals(syncPref.name))
                    {
                        _lastSyncBankBalanceDate = syncPref.value;
                    }
                    if (ConstStrings.TrialBalanceQbRequestSize.Equals(syncPref.name))
                    {
                        int.TryParse(syncPref.value, out _trialBalanceQueryRequestSize);
                    }
                    syncPrefs.Add(syncPref.name, syncPref.value);
                    syncPrefValues.Append(syncPref.name).Append(": ").Append(syncPref.value).Append(Environment.NewLine);
                }
                Logger.Instance.logInfo(syncPrefValues.ToString());

                // Sync QB to FENLERIO
                SyncPhase = SyncPhase.uploadQueryQb;

                if (useProtectedData)
                {
                    // Runs after all preferences are read, because UseProtectedData can appear
                    // anywhere in the list.
                    configProfile.protectProfilePassword();
                }

                // The order of this list is the order in which entities are uploaded. For example,
                // with two-way bills on and purchase orders off, it is Vendor, Account, Class,
                // Job, Item, Invoice, Bill; purchase orders add PurchaseOrder, and UnitOfMeasure
                // when the QB XML version allows it, before Bill.
                List<SyncType> entities = new List<SyncType>();
                entities.Add(new VendorType());
                entities.Add(new AccountType());
                entities.Add(new ClassType());
                entities.Add(new JobType());
                entities.Add(new ItemType());
                entities.Add(new InvoiceType());
                if (_syncBills2Way)
                {
                    if (_syncPurchaseOrder)
                    {
                        if (SyncUtil.CheckIfUoMPrefIsEnabled(DAOPersistent.GetSupportedXMLVersion()))
                        {
                            entities.Add(new UnitOfMeasureType());
                        }
                        entities.Add(new PurchaseOrderType());
                    }
                    entities.Add(new BillType());
                }

                // Mark entity as migrated for FENLERIO > v30
                foreach (SyncType entity in entities)
                {
                    // A locally stored last sync time on or after the fixed cutoff is sent to the
                    // server and the entity is marked as migrated. Convert.ToDateTime throws on a
                    // string it cannot parse, and a rejected update or a failed mark throws, so
                    // any of these aborts the sync.
                    String lastSyncTime = DAOPersistent.GetLastSyncTime(_companypath, entity.getEntityName());
                    if (lastSyncTime != null && lastSyncTime.Length > 0)
                    {
                        DateTime syncTime = Convert.ToDateTime(lastSyncTime);
                        if (syncTime.CompareTo(Convert.ToDateTime("1990-1-2")) >= 0)
                        {
                            Boolean markingResult = QBDServiceManager.UpdateLastSyncTime(sessionId.id, entity, lastSyncTime);
                            if (markingResult)
                            {
                                if (!markEntityAsMigrated(entity))
                                {
                                    throw new Exception("Error marking entity as migrated: " + entity.getEntityName());
                                }
                            }
                            else
                            {
                                throw new Exception("Error migrating entity : " + entity.getEntityName());
                            }
                        }
                    }
                }

                // Filter out unwanted entities
                SyncUtil.addThreadActionLogEntry("Instructed to import: " + syncPrefs["importEntities"]);
                List<SyncType> filteredEntities = new List<SyncType>();
                foreach (SyncType entity in entities)
                {
                    // The importEntities preference must be present, or the indexer throws. Each
                    // name must be followed by a semicolon to match: for "Vendor;Bill" only Vendor
                    // is included.
                    if (syncPrefs["importEntities"].Contains(entity.getFenlerioName() + ";"))
                    {
                        filteredEntities.Add(entity);
                        SyncUtil.addThreadActionLogEntry("Including to be imported: " + entity.getFenlerioName());
                    }
                }

                //PM-29409: Cache organization currencies to avoid null citem error in plog when a customer has a null currency in PAY
                //By caching the organization currencies, we can check whether the pay entity uses a id that doesn't exists
                //First and fail faster instead of creating transactions that will always fail. 
                SyncUtil.getCurrencies();

                // Entities that did not match are left out of both the upload loop and the later
                // last-sync-time updates.
                SyncUtil.addThreadActionLogEntry("Querying QB for updates");
                // Get the date
                String curSyncTime = LastSyncTime.GetDateTime();

                SyncUtil.addThreadActionLogEntry("Getting QB closing date accounting preference");
                // Starts true so that an empty closing date is still sent to FENLERIO; only a date
                // later than today stops the update.
                var migrateFenlerioClosingDatePref = true;
                var prefClosingDate = getPreferenceClosingDate();

                // The empty check comes first because DateTime.Parse throws on an empty string; a
                // non-empty value that cannot be parsed also throws and aborts the sync.
                if (!prefClosingDate.Equals(string.Empty) && DateTime.Parse(prefClosingDate) > DateTime.Today)
                {
                    SyncUtil.addThreadActionLogEntry("QB closing date " + prefClosingDate + " is later than today, upload to FENLERIO is not allowed.");
                    migrateFenlerioClosingDatePref = false;
                }

                if (migrateFenlerioClosingDatePref)
                {
                    QBDServiceManager.SetQbClosingDate(sessionId.id, prefClosingDate);
                    SyncUtil.addThreadActionLogEntry("FENLERIO closing date accounting preference updated.");
                }

                // Ensure vendor is updateable for QBD versions are 10.0 and up
                SyncQbdVersionTo1010(sessionId.id);

                // Get Multi-Currency preferences
                getMultiCurrencyPreferences(ref _multiCurrencyEnable, ref _homeCurrency);
                // The values filled in by getMultiCurrencyPreferences are sent to FENLERIO and are
                // also passed to Writer for every download batch.
                QBDServiceManager.SetQbCurrencyPreferences(sessionId.id, _multiCurrencyEnable, _homeCurrency);
                SyncUtil.addThreadActionLogEntry("FENLERIO external currency prefereneces updated.");

                // The warning is logged only when QB reports a home currency and it is not USD;
                // the sync goes on either way.
                if (!string.Empty.Equals(_homeCurrency))
                {
                    if (!ConstStrings.CurrencyCodeUSD.Equals(_homeCurrency))
                    {
                        SyncUtil.addThreadActionLogEntry("*WARNING*: The home currency in QuickBooks is set to " + _homeCurrency 
                            + ". This may cause issues with payment and syncing. Please ensure your home currency in QuickBooks is set to USD.");
                    }
                }


                // <entityname, <localid, <customfield-001, uuid,....>>>
                Dictionary<String, Dictionary<String, Dictionary<String, String>>> fenlerioToQbCustomFields =
                    new Dictionary<String, Dictionary<String, Dictionary<String, String>>>();

                // Update each entity, has the Delete and AddNew sections
                foreach (SyncType entity in filteredEntities)
                {
                    // Get the data from Fenlerio and find the ones that need to be updated in QB
                    uploadEntity(fenlerioDispatcher, sessionId, entity, curSyncTime, false, fenlerioToQbCustomFields);

                    // Get the data from Fenlerio and find the ones that need to be added to QB
                    uploadEntity(fenlerioDispatcher, sessionId, entity, curSyncTime, true, fenlerioToQbCustomFields);

                    // Save the time of the current sync:
                    markUploadComplete(entity, curSyncTime, sessionId.id);
                }
                // By this point each filtered entity has had an update pass and then an add pass,
                // and markUploadComplete has saved the curSyncTime captured before the loop, so
                // every entity stores the same time.
                SyncPhase = SyncPhase.uploadEnd;

                // Sync FENLERIO to QB
                SyncPhase = SyncPhase.downloadQueryFenlerio;
                // At most 20 batches are handled per run; the loop stops early on an error, on
                // empty content or on a failed confirmation. Actions still pending after the 20th
                // batch wait for the next sync.
                for (int i = 0; i < 20; i++)
                {
                    SyncUtil.addThreadActionLogEntry(i + ":Querying FENLERIO for updates to download ");
                    WaiStringResult getExportResult = fenlerioDispatcher.getExportActionsByBatch(sessionId, ConstStrings.PlugInIdQBXMLV8);
                    if (getExportResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry(i + ":ERROR: " + getExportResult.resultCode + ":" + getExportResult.errorDetail + ":" + getExportResult.message + ":" + getExportResult.content);
                        // Busy or not, a failed fetch only ends the download loop; it throws
                        // nothing and does not set _hasError here.
                        if (getExportResult.resultCode == (int)NorviDex.Common.ErrorCodes.MilaniaResourceBusy)
                        {
                            MessageBox.Show(getExportResult.message, "System Message", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        break;
                    }
                    else if (getExportResult.content == null)
                    {
                        // 0 returns... no errors but no content, noting to process...
                        SyncUtil.addThreadActionLogEntry(i + ":No items found to download");
                        break;
                    }

                    // The batch content is split into single requests so that Writer can process
                    // them one by one and the results can be gathered per request.
                    String fenlerioQueryRequest = getExportResult.content;


                    // Split the query requests
                    ExportRequest exportRequest = new ExportRequest(_companypath, _isShellOrg);
                    List<DownloadRequest> downloadRequests = exportRequest.SplitToSingleRequest(fenlerioQueryRequest);


                    SyncPhase = SyncPhase.downloadUpdateQb;
                    SyncUtil.addThreadActionLogEntry(i + ":updating QB ");


                    // Process Download Requests
                    Writer requestProcessor = new Writer(sessionId, _companypath, _multiCurrencyEnable, _qbFxGainLossAccountId, _qbFundPaymentAccountId, _isShellOrg, _enabled3WayMatch);
                    // Writer applies each request to QB using the preferences read earlier;
                    // GetSyncResultByBatch then reads the outcome back out of the same request
                    // list.
                    requestProcessor.ProcessExportRequest(downloadRequests);
                    try
                    {
                        // Last sync times are set again after each batch; failures here are
                        // swallowed, so the download continues.
                        remarkLastSyncTime(filteredEntities, sessionId.id);
                    }
                    catch (Exception e)
                    {
                    }

                    String syncActionResult = Writer.GetSyncResultByBatch(downloadRequests);

                    // Mark the error recovery point with server results
                    try
                    {
                        // Results are stored before they are sent, so if the confirmation fails or
                        // the process stops, the recovery step at the start of the next run
                        // resends them.
                        ErrorRecovery.store(_companypath, _milaniacompany, syncActionResult);
                    }
                    catch (Exception e)
                    {
                    }

                    // Upload the results to FENLERIO
                    SyncPhase = SyncPhase.downloadConfirmFenlerio;
                    SyncUtil.addThreadActionLogEntry(i + ":updating QB completed ");
                    SyncUtil.addThreadActionLogEntry(i + ":sending download confirmation/results to FENLERIO ");
                    // A failed confirmation ends the loop and leaves the stored results in place
                    // for recovery.
                    WaiStringResult uploadResult = fenlerioDispatcher.updateExportResult(sessionId, syncActionResult, "QbDesktopSync");
                    if (uploadResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + uploadResult.resultCode + ":" + uploadResult.errorDetail + ":" + uploadResult.message);
                        break;
                    }
                    else
                    {
                        // Now that this has been successfully completed... let's clear it out so we don't do it again
                        try
                        {
                            // Clearing happens only after the server has accepted this batch, so a
                            // batch is never both confirmed and left pending.
                            ErrorRecovery.clear(_companypath, _milaniacompany);
                        }
                        catch (Exception e)
                        {
                        }
                    }

                    // the above didn't break so keep cycling through till no actions are returned...
                    SyncUtil.addThreadActionLogEntry(i + ":download completed ");
                }
                // Reached after the loop ends for any reason; a break above does not itself mark
                // the run as failed.
                SyncPhase = SyncPhase.downloadEnd;

                // Update Type[] refs with new qb value
                SyncPhase = SyncPhase.updatesStart;

                // probably not the best way to deal with this... i would have liked to move this into
                // the exportresult loop but my out of the loop knowledge of C# was failing me...
                // So the idea here is that all the exports are done and if there are any queries for data
                // that is not cached in qb (currency exchange rates)
                // then we do them last when we are out of the loop
                try
                {
                    // Errors and exceptions in this block are only logged, so the reports and sync
                    // config below still run.
                    SyncUtil.addThreadActionLogEntry("checking fenlerio for custom qb queries");

                    WaiStringResult getQueryResult = fenlerioDispatcher.getQueryActions(sessionId, "QbDesktopSync");
                    if (getQueryResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + getQueryResult.resultCode + ":" + getQueryResult.errorDetail + ":" + getQueryResult.message);
                    }
                    else
                    {
                        String customQbQueryRequest = getQueryResult.content;

                        if (String.IsNullOrEmpty(customQbQueryRequest))
                        {
                            SyncUtil.addThreadActionLogEntry("no custom qb queries found");
                        }
                        else
                        {
                            SyncUtil.addThreadActionLogEntry("running custom queries");
                            // The query text from FENLERIO is prefixed with
                            // ConstStrings.RequestHead before being sent to QB, and the raw
                            // response is uploaded as is.
                            String customQbQueryResults = SyncUtil.qbProcessXml(ConstStrings.RequestHead + customQbQueryRequest);

                            SyncUtil.addThreadActionLogEntry("uploading custom queries results");
                            // The result of this upload is not checked; only an exception would be
                            // logged.
                            fenlerioDispatcher.updateSyncQueryResult(sessionId, customQbQueryResults, "QbDesktopSync");

                            SyncUtil.addThreadActionLogEntry("custom queries complete");
                        }
                    }
                }
                catch (Exception se)
                {
                    SyncUtil.addThreadActionLogEntry("custom queries processing failed");
                    SyncUtil.addThreadActionLogEntry(se);
                }

                // start report generation operations
                try 
                {
                    // All four values come from the sync preferences read earlier; a failure is
                    // logged and the sync continues.
                    TrialBalanceReportService reportService = new TrialBalanceReportService(_trialBalanceReportSize, _enableSyncTrialBalanceReport, _lastSyncBankBalanceDate, _trialBalanceQueryRequestSize);
                    reportService.Run(sessionId.id);
                }
                catch (Exception re)
                {
                    SyncUtil.addThreadActionLogEntry("report generation failed");
                    SyncUtil.addThreadActionLogEntry(re);
                }

                try 
                {

                    // Sets _orgSyncPayments, which is left unchanged on a non-zero result code or
                    // an exception.
                    WaiSyncConfigResult getSyncConfigResult = fenlerioDispatcher.getSyncConfig(sessionId);
                    if (getSyncConfigResult.resultCode != 0)
                    {
                        SyncUtil.addThreadActionLogEntry("ERROR: " + getSyncConfigResult.resultCode + ":" + getSyncConfigResult.errorDetail + ":" + getSyncConfigResult.message);
                    }
                    else
                    {
                        _orgSyncPayments = getSyncConfigResult.syncConfig.syncBillsAndPayments;                 
                    }
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry("get sync config failed");
                    SyncUtil.addThreadActionLogEntry(e);
                }
                SyncPhase = SyncPhase.updatesEnd;

                // The preferences page is fetched here, inside the try, but offered to the user
                // only in the finally block after QB is stopped and the session is closed.
                if (!OrgSyncPayments)
                {
                    // Get the Qb Sync Prefs page 
                    try
                    {
                        SyncPrefsPage = QBDServiceManager.GetQbPreferencesUrl(sessionId.id);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.logInfo("Failed to get Qb Sync Preferences Url");
                        SyncUtil.addThreadActionLogEntry(e);
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception from any step above ends up here: it is logged, shown in a dialog
                // and marks the run as failed.
                SyncUtil.addThreadActionLogEntry("Exception Occurred while processing:" + Environment.NewLine + exception.ToString());
                MessageBox.Show(getExceptionCustomMessage(exception, _companypath), "Error Occurred", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _hasError = true;
                if (sessionId != null)
                {
                    // The log upload needs a session id, so it is requested only when login had
                    // succeeded.
                    uploadLogged = true;
                }
            }
            finally 
            {
                // This runs before finalizeErrorCount, so the counts summary logged here shows the
                // success and total figures as they stood at the end of the run.
                logSyncSessionInfo();
                
                if (uploadLogged)
                {
                    // uploadLogged is true only when sessionId was set, so sessionId.id is
                    // available here.
                    UploadLogManager.UploadLog(this._companypath, this._milaniacompany, sessionId.id, sessionId.id, false);
                }

                _syncCounts.finalizeErrorCount();
                // finalizeErrorCount sets each failed count to total minus success; for example, a
                // total of 10 and a success count of 7 give 3 failures, an errorTotal of 3 and a
                // failed run even if no exception was thrown.
                _hasError = _hasError || _syncCounts.errorTotal > 0;
                SyncPhase = SyncPhase.shutdownStart;
                // The error page and logout need both a dispatcher and a session, so a run that
                // failed before or during login skips them.
                if (fenlerioDispatcher != null && sessionId != null)
                {
                    if (_hasError)
                    {
                        try
                        {
                            // Fetched only for a failed run; a failure here is logged and does not
                            // stop the logout.
                            _errorPage = fenlerioDispatcher.getErrorPage(sessionId).content;
                        }
                        catch (Exception e)
                        {
                            SyncUtil.addThreadActionLogEntry("Failed to get Error Page: " + e.Message);
                        }
                    }

                    try
                    {
                        SyncUtil.addThreadActionLogEntry("Logging out");
                        if (fenlerioLogout(fenlerioDispatcher, sessionId))
                        {
                            SyncUtil.addThreadActionLogEntry("logout successful");
                        }
                        else
                        {
                            SyncUtil.addThreadActionLogEntry("logout failed");
                        }
                    }
                    catch (Exception ex)
                    {
                        SyncUtil.addThreadActionLogEntry("Failed to Log out: " + ex.Message);
                    }
                }
                try 
                {
                    // Always attempted, even when qbStart never ran; an exception is logged so the
                    // rest of the shutdown still happens.
                    SyncUtil.qbStop();
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry("Failed stop Qb: " + e.Message);
                }
                SyncUtil.addThreadActionLogEntry("sync done");
                SyncPhase = SyncPhase.shutdownEnd;
                // Both phases are set back to back, so observers may see only syncEnd.
                SyncPhase = SyncPhase.syncEnd;

                // Launch sync preference page if conditions are met
                if (!OrgSyncPayments) 
                {
                    if (SyncPrefsPage != null)
                    {
                        // The dialog runs on the sync thread and blocks it, so _isSyncingDone is
                        // not set until the user responds.
                        if (MessageBox.Show("Choose which QuickBooks accounts to use when syncing your transactions from " + ConstStrings.BillBrand + ".", "One last thing", MessageBoxButtons.OK, MessageBoxIcon.None) == DialogResult.OK)
                        {
                            Uri prefsUri;
                            // Only an absolute http or https address is opened with Process.Start;
                            // any other value is logged and not launched.
                            if (Uri.TryCreate(SyncPrefsPage, UriKind.Absolute, out prefsUri)
                                && (prefsUri.Scheme == Uri.UriSchemeHttps || prefsUri.Scheme == Uri.UriSchemeHttp))
                            {
                                Process.Start(prefsUri.AbsoluteUri);
                            }
                            else
                            {
                                SyncUtil.addThreadActionLogEntry("Sync preferences page address is not a web address: " + SyncPrefsPage);
                            }
                        }
                    }
                }

                // Set last, after shutdown and the preferences prompt, so a true value means every
                // step of the session, including cleanup, has finished.
                _isSyncingDone = true;
                // The session log opened by Logger.setUp is released here, on every exit path.
                Logger.Instance.reset();
            }
        }
    }
}
