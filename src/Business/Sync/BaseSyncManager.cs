/*
 * Runs a two-way sync between a QB company file and a remote service reached through a
 * QuickBookDispatcher, and holds the state the UI polls while a subclass does the work on a
 * background thread. Callers start it with sync(), which runs the subclass's syncImpl. The
 * subclass moves through SyncPhase values, and each phase sets the progress percent. Shared
 * helpers cover several jobs: building the dispatcher and logging in, with a redirect to another
 * pod when the server asks for one; checking the QB file and reading its preferences; and
 * recording last-sync times both on the server and in a local SQLite table. Uploads run
 * uploadEntity, then paged qbXML queries, then postProcessQuery, which filters and annotates each
 * record, tags it with a request GUID and posts the batch through importData. A linkedTxnMap
 * passed between these calls carries purchase-order line data, which is later used to link bill
 * lines to PO lines.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using NorviDex.Common;
using NorviDex.Data.QB;
using NorviDex.Data.FENLERIO;
using NorviDex.Source.Common;
using NorviDex.Source.Business.Sync;
using NorviDex.Resources;
using System.Collections.Generic;
using NorviDex.Common.Type;
using System.Linq;

namespace NorviDex.Business.Sync {
    /// <summary>
    /// Subclasses supply syncImpl, getSyncCounts and logSyncSessionInfo. The SyncPhase setter is
    /// the only code here that changes _syncPercent, so the progress shown moves only when a
    /// subclass assigns a phase.
    /// </summary>
    public abstract class BaseSyncManager {
        /// <summary>
        /// Static, so a pod redirect that one login learns in fenlerioLogin applies to every
        /// dispatcher that getFenlerioDispatcherInstance builds later in the process. It keeps
        /// applying until setEndPointUrl replaces it. Null or empty means the configured domain
        /// address is used.
        /// </summary>
        protected static string _podEndPointUrl;
        protected string _companypath;
        protected string _milaniacompany;
        protected bool _isSyncingDone;
        /// <summary>
        /// The constructor does not assign this list, so SyncActionLog returns null until a
        /// subclass sets it.
        /// </summary>
        protected List<string> _syncActionLog;
        protected int _syncPercent;
        protected SyncPhase _syncPhase;
        protected bool _orgSyncPayments;
        protected bool _hasError;
        protected string _errorPage;
        /// <summary>
        /// Static hook that the SyncPhase setter reads. When a sync enters the phase equal to this
        /// value, the setter throws. Until ForceFailurePhase is assigned, it holds the enum's
        /// default value.
        /// </summary>
        protected static SyncPhase _forceFailurePhase;
        protected string _syncPrefsPage;
        protected string _homeCurrency = string.Empty;
        /// <summary>
        /// Read by postProcessQuery and passed to DateTime.Parse. Invoices dated before it are left
        /// out of the upload, and null turns that date check off.
        /// </summary>
        protected string _txnStartDate;
        protected string _qbFxGainLossAccountId;
        protected string _qbFundPaymentAccountId;
        /// <summary>
        /// In this class it only decides whether a vendor with no currency reference gets a warning
        /// in the action log.
        /// </summary>
        protected bool _multiCurrencyEnable;
        protected int _trialBalanceReportSize = 5000;
        protected string _lastSyncBankBalanceDate = "";
        protected int _trialBalanceQueryRequestSize = 30;
        protected int _ackPollCount = 6;
        protected int _syncPollCount = 60;
        protected int _intervalMs = 10000;
        protected int _syncStaleTimeInHour = 3;
        protected bool _syncBills2Way;
        protected bool _showFixYourSync;
        protected bool _syncCardTransaction;
        protected string _majorVersion;
        protected string _minorVersion;
        protected string _productName;
        protected bool _isShellOrg;
        protected bool _syncPurchaseOrder;
        protected bool _enabled3WayMatch;
        protected bool _enableSyncTrialBalanceReport;
        /// <summary>
        /// Query text of the most recent uploadEntity call. postProcessQuery reads it to decide
        /// whether to drop closed jobs, so it must be set before any postProcessQuery call in that
        /// upload, including the calls that uploadEntityFromLinkedTxn makes.
        /// </summary>
        protected string _uploadQuery;


        /// <summary>
        /// Stores the company path, which is later matched case-insensitively against the local
        /// SQLite rows, and the company value the subclass uses. A new manager starts as not done.
        /// </summary>
        public BaseSyncManager(string companyPath, string milaniacompany) {
            // ServicePointManager.SecurityProtocol is process-wide, so creating any manager
            // enables TLS 1.0, 1.1 and 1.2 for every later HTTPS call in the process, including
            // the dispatcher's SOAP calls.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            _companypath = companyPath;
            _milaniacompany = milaniacompany;
            _isSyncingDone = false;
        }

        /// <summary>
        /// Sync counts for the current sync
        /// </summary>
        public abstract SyncCounts getSyncCounts();


        /// <summary>
        /// Should the current sync include card transactions
        /// </summary>
        public bool SyncCardTransaction {
            get { return _syncCardTransaction; }
        }

        /// <summary>
        /// Should the current sync control the visibility of the
        /// Fix Your Sync Checkbox
        /// </summary>
        public bool ShowFixYourSync {
            get { return _showFixYourSync; }
        }

        /// <summary>
        /// Should the current sync control the visibility of the
        /// Login As Shell Org
        /// </summary>
        public bool ShowShellOrg {
            get { return _isShellOrg; }
        }

        public string SyncPrefsPage {
            get { return _syncPrefsPage; }
            set { this._syncPrefsPage = value; }
        }

        /// <summary>
        /// Is the sync completed
        /// </summary>
        public bool IsSyncingDone {
            get { return _isSyncingDone; }
        }

        /// <summary>
        /// Action log for the sync
        /// </summary>
        public List<string> SyncActionLog {
            get { return _syncActionLog; }
        }

        /// <summary>
        /// Sync completion percentage
        /// </summary>
        public int SyncPercent {
            get { return _syncPercent; }
        }

        /// <summary>
        /// This is organized to sync payments
        /// </summary>
        public bool OrgSyncPayments {
            get { return _orgSyncPayments; }
        }

        public bool HasError {
            get { return _hasError; }
        }

        public bool SyncPurchaseOrder {
            get { return _syncPurchaseOrder; }
        }

        public bool Enabled3WayMatch {
            get { return _enabled3WayMatch; }
        }
        /// <summary>
        /// Current sync phase
        /// </summary>
        public SyncPhase SyncPhase {
            get { return _syncPhase; }
            // Assigning a phase also moves the percent by the table below. For example,
            // downloadUpdateQb gives 60 and shutdownEnd gives 100. A phase that is not listed
            // leaves the percent where it was.
            protected set {
                _syncPhase = value;
                switch (value) {
                    case SyncPhase.syncStart:
                    case SyncPhase.fenlerioInitStart:
                        _syncPercent = 5;
                        break;
                    case SyncPhase.qbInitStart:
                    case SyncPhase.fenlerioInitEnd:
                        _syncPercent = 10;
                        break;
                    case SyncPhase.qbInitEnd:
                    case SyncPhase.validateQbFileStart:
                        _syncPercent = 15;
                        break;
                    case SyncPhase.validateQbFileEnd:
                    case SyncPhase.recoveryStart:
                        _syncPercent = 20;
                        break;
                    case SyncPhase.recoveryEnd:
                    case SyncPhase.uploadQueryQb:
                        _syncPercent = 25;
                        break;
                    case SyncPhase.uploadUpdateFenlerio:
                        _syncPercent = 30;
                        break;
                    case SyncPhase.uploadEnd:
                        _syncPercent = 35;
                        break;
                    case SyncPhase.DivvySyncInitStart:
                    case SyncPhase.DivvySyncInitEnd:
                        _syncPercent = 40;
                        break;
                    case SyncPhase.DivvySyncEnd:
                        _syncPercent = 45;
                        break;
                    case SyncPhase.downloadQueryFenlerio:
                        _syncPercent = 50;
                        break;
                    case SyncPhase.downloadUpdateQb:
                        _syncPercent = 60;
                        break;
                    case SyncPhase.downloadConfirmFenlerio:
                        _syncPercent = 70;
                        break;
                    case SyncPhase.downloadEnd:
                    case SyncPhase.updatesStart:
                        _syncPercent = 80;
                        break;
                    case SyncPhase.updatesEnd:
                    case SyncPhase.shutdownStart:
                        _syncPercent = 90;
                        break;
                    case SyncPhase.shutdownEnd:
                    case SyncPhase.syncEnd:
                        _syncPercent = 100;
                        break;
                }
                // The check runs after the phase and percent are stored, so the forced exception
                // leaves both showing the failing phase. The exception reaches whichever code
                // assigned the phase, normally syncImpl on the sync thread.
                if (_syncPhase == ForceFailurePhase) { throw new Exception("Sync failure forced..."); }
            }
        }

        protected abstract void logSyncSessionInfo();

        public string ErrorPage {
            get { return _errorPage; }
        }
        /// <summary>
        /// Static and shared by all managers, so setting it arms the forced failure for every sync
        /// that runs afterwards in the process.
        /// </summary>
        public static SyncPhase ForceFailurePhase {
            get { return _forceFailurePhase; }
            set { _forceFailurePhase = value; }
        }
        /// <summary>
        /// Main entry for the sync processes
        /// </summary>
        public void sync() {
            // Clears the done flag and returns at once; syncImpl runs on a new thread. Nothing in
            // this class sets _isSyncingDone back to true, so the subclass must do it before
            // callers polling IsSyncingDone can see the end. The thread is created with default
            // settings, so it is a foreground thread.
            _isSyncingDone = false;
            Thread st = new Thread(new ThreadStart(this.syncImpl));
            st.Start();
        }
        /// <summary>
        /// main impl for child class to complete.
        /// </summary>
        protected abstract void syncImpl();

        /// <summary>
        /// Checks that the open QB file is the one the server has on record, using a ListID. When
        /// the server has no stored query it returns an empty string; the code then runs the lookup
        /// query, stores the first ListID found with SetQbId and returns without checking anything.
        /// Otherwise the stored query must return a ListID, or the sync is stopped with an
        /// exception.
        /// </summary>
        protected void validateQbFile(string sessionId)
        {
            string supportedXmlVersion = DAOPersistent.GetSupportedXMLVersion();
            string request = QBDServiceManager.GetQbIdQuery(sessionId, supportedXmlVersion);
            Logger.Instance.logInfo("QB File Lock query: " + request);

            if (request.Equals(""))
            {
                string requestLookup = QBDServiceManager.GetQbIdLookUpQuery(sessionId, supportedXmlVersion);
                Logger.Instance.logInfo("QB Account lookup query: " + requestLookup);

                string responseLookup = SyncUtil.qbProcessXml(requestLookup);
                XmlDocument xmlLookup = new XmlDocument();
                xmlLookup.LoadXml(responseLookup);

                // The two wildcards match any response element and any record type, so the first
                // ListID of the first record in the response is used.
                XmlNode responseNode = xmlLookup.SelectSingleNode("/QBXML/QBXMLMsgsRs/*/*/ListID");
                if (responseNode != null)
                {
                    string listIdValue = responseNode.InnerText;
                    Logger.Instance.logInfo("Setting QuickBooksId for QB File Locking to: " + listIdValue);
                    QBDServiceManager.SetQbId(sessionId, listIdValue);
                }
                
                // Logged on every pass through the empty-query path, whether or not a ListID was
                // found and stored.
                Logger.Instance.logInfo("No Accounts Payable account detected");
                // WHEN we have a file with no Accounts Payable account...
                // we will set the QbFileLock to the result of the query
                return;
            }

            // A statusSeverity of Error is not checked here. Only a missing ListID in the response
            // stops the sync.
            string response = SyncUtil.qbProcessXml(request);

            XmlDocument xd = new XmlDocument();
            xd.LoadXml(response);

            XmlNode node = xd.SelectSingleNode("/QBXML/QBXMLMsgsRs/*/*/ListID");
            if (node == null)
            {
                throw new Exception("We have detected a potential problem with the QuickBooks file you are trying to sync with. Please contact support.");
            }                  

        }
        /// <summary>
        /// Records on the server the time up to which the entity was uploaded, then writes the same
        /// value to the local settings row. A null or empty time skips the server call but is still
        /// written locally. A false server reply throws before the local write, so the local time
        /// never gets ahead of the server's.
        /// </summary>
        protected void markUploadComplete(SyncType entity, String time, String sessionId) {
            if (time != null && time.Length > 0) {
                if (!QBDServiceManager.UpdateLastSyncTime(sessionId, entity, time)) {
                    throw new Exception("error sending last sync time for entity : " + entity.getEntityName());
                }
            }
            uploadLastSyncTimeLocally(time);
        }

        /// <summary>
        /// Updates every setting row whose lowercased companypath equals the lowercased company
        /// path. Because both sides are lowercased, "C:\Books\A.qbw" matches "c:\books\a.qbw". If
        /// no row matches, nothing changes and no error is raised.
        /// </summary>
        protected void uploadLastSyncTimeLocally(String time) {
            System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(SystemProperties.DataSource);
            connection.Open();
            System.Data.SQLite.SQLiteCommand cmd = connection.CreateCommand();
            cmd.CommandText = "UPDATE setting SET lastsynctime = @time WHERE lower(companypath) = @company";
            cmd.Parameters.AddWithValue("@time", time);
            cmd.Parameters.AddWithValue("@company", _companypath.ToLower());
            cmd.ExecuteNonQuery();
            connection.Close();

        }

        /// <summary>
        /// Re-tags the entity's stored sync times under "fenlerio_" plus the company path. Returns
        /// false when no row matched, for example when the entity was already migrated or never
        /// synced.
        /// </summary>
        protected bool markEntityAsMigrated(SyncType entity) {
            String company = _companypath.ToLower();
            System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(SystemProperties.DataSource);
            connection.Open();
            System.Data.SQLite.SQLiteCommand cmd = connection.CreateCommand();
            // Example: with path "C:\Books\A.qbw", synctime rows for the entity whose company is
            // any casing of that path become "fenlerio_C:\Books\A.qbw". A second run finds
            // nothing, because the stored value now starts with the prefix and no longer equals
            // the lowercased path.
            cmd.CommandText = "UPDATE synctime set company = @newcompany where objtype = @entity and lower(company) = @company";
            cmd.Parameters.AddWithValue("@newcompany", "fenlerio_" + _companypath);
            cmd.Parameters.AddWithValue("@entity", entity.getEntityName());
            cmd.Parameters.AddWithValue("@company", company);
            Logger.Instance.logInfo("Migrating Entity: " + entity);
            Logger.Instance.logInfo(cmd.CommandText);
            // Logs the new company value, the entity name and the lowercased path, in the order
            // they were added.
            foreach (System.Data.SQLite.SQLiteParameter p in cmd.Parameters) {
                Logger.Instance.logInfo(p.Value.ToString());
            }

            int result = cmd.ExecuteNonQuery();
            connection.Close();
            Logger.Instance.logInfo("Query result: " + result);
            if (result == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls LastSyncTime.GetDateTime() once for each entity, so entities may get slightly
        /// different times. The first entity whose server update fails throws and ends the loop,
        /// leaving the later entities unmarked both on the server and locally.
        /// </summary>
        protected void remarkLastSyncTime(List<SyncType> entities, string sessionId)
        {
            foreach (SyncType entity in entities)
            {
                this.markUploadComplete(entity, LastSyncTime.GetDateTime(), sessionId);
            }
        }

        /// <summary>
        /// The base URL is the pod URL when one is set, otherwise SystemProperties.DomainAddress,
        /// and ConstStrings.QuickBooksDispatcher is appended to it. A new dispatcher is built on
        /// every call, so a pod redirect takes effect from the next call on.
        /// </summary>
        public static QuickBookDispatcher getFenlerioDispatcherInstance() {
            //note: value ending does not contain '/'
            //it is a setting on sync start
            string endPointUrl = SystemProperties.DomainAddress;
            if (!string.IsNullOrEmpty(_podEndPointUrl))
            {
                endPointUrl = _podEndPointUrl;
            }
            QuickBookDispatcher dispatcher = new QuickBookDispatcher();
            dispatcher.Url = endPointUrl + ConstStrings.QuickBooksDispatcher;
            int timeout;
            // TimeOut is read as seconds. If it does not parse, a modal warning appears on every
            // call and 900 is used.
            if (!int.TryParse(SystemProperties.TimeOut, out timeout)) {
                int defaultTimeout = 900;
                System.Windows.Forms.MessageBox.Show("Failed to read timeout property properly, defaulting to " + defaultTimeout + " instead.\nTimeout value was set to: " + SystemProperties.TimeOut, "System Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                timeout = defaultTimeout;
            }

            // The SOAP client timeout is in milliseconds, so a TimeOut of "120" becomes 120000 and
            // the default becomes 900000.
            dispatcher.Timeout = timeout * 1000;
            return dispatcher;
        }
        public static string GetIsShellOrg(string sessionId)
        {
            return QBDServiceManager.GetIsShellOrg(sessionId);
        }

        /// <summary>
        /// Returns the static pod URL that fenlerioLogin or setEndPointUrl last stored, or null if
        /// neither has run.
        /// </summary>
        public static string getEndPointUrl() {
            return _podEndPointUrl;
        }

        /// <summary>
        /// Overwrites the pod URL for every later dispatcher. An empty value makes
        /// getFenlerioDispatcherInstance fall back to the domain address.
        /// </summary>
        public static void setEndPointUrl(string endPointUrl) {
            _podEndPointUrl = endPointUrl;
        }

        /// <summary>
        /// Returns null, after telling the user or writing to the log, in these cases: a thrown
        /// exception, a null result, a login failure while syncing, another session in progress, or
        /// an old client version. Any other result, even one with a non-zero code, is returned for
        /// the caller to inspect. All message boxes are modal, so the calling thread waits for the
        /// user.
        /// </summary>
        protected static WaiLoginResult dispatcherLogin(QuickBookDispatcher dispatcher, string username, string password, bool isSyncing)
        {
            WaiLoginResult loginResult = null;
            try
            {
                loginResult = dispatcher.login(username, password, "QbDesktopSync", SystemProperties.AssemblyVersion);
            }
            catch (Exception e)
            {
                SyncUtil.addThreadActionLogEntry("error occurred:" + e.ToString());
                MessageBox.Show("Not able to connect or login to server with " + username + " - " + e.Message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            if (loginResult == null)
            {
                SyncUtil.addThreadActionLogEntry("call timed out");
                return null;
            }

            // The login-failure code is handled here only when isSyncing is true. Outside a sync
            // it is passed back, and fenlerioLogin then shows the server's own message.
            if (isSyncing && loginResult.resultCode == (int)ErrorCodes.MilaniaLoginFailure)
            {
                //{msg: "Login Id or Password is incorrect.", error: 101},
                MessageBox.Show("Your login information has changed. Update your Sync profile:\n1. Launch the Paydesk Sync Dashboard application. You can find this either on your Desktop, or in your Windows Start Menu under \"Paydesk Sync for QuickBooks\"\n2. Highlight the Sync Profile that you want to update, and click Edit\n3. Follow through the prompts to enter your correct password");
                return null;
            }
            else if (loginResult.resultCode == (int)ErrorCodes.MilaniaAnotherSessionInprogress)
            {
                MessageBox.Show("Another active Session is in progress.\nWait 20 minutes for the previous session to complete and then try again. Please contact " + ConstStrings.BillBrand + " customer support if this error continues to occur.");
                return null;
            }
            else if (loginResult.resultCode == (int)ErrorCodes.MilaniaOldVersion)
            {
                //Version validation failed. Please upgrade to the newer version.
                DialogResult result = MessageBox.Show("A new version of Paydesk Sync for QuickBooks is available, and an upgrade is required to proceed. \nWould you like to download the installer now?",
                                                      "Upgrade Required", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                // A Yes answer opens SystemProperties.UpgradePath with the shell. The login still
                // returns null, so the sync does not continue either way.
                if (result == DialogResult.Yes)
                {
                    String url = SystemProperties.UpgradePath;
                    System.Diagnostics.Process.Start(url);
                }
                return null;
            }
            return loginResult;

        }

        /// <summary>
        /// dispatcher is passed by ref because a pod redirect replaces it with one built for the
        /// new pod, and the caller must keep using that one. A session id is returned only for
        /// result code 0, or for the no-permissions code when the username has no '/'. In every
        /// other case it logs out any session it got and returns null.
        /// </summary>
        public static SoapSessionId fenlerioLogin(ref QuickBookDispatcher dispatcher, string username, string password, bool isSyncing)
        {
            WaiLoginResult loginResult = dispatcherLogin(dispatcher, username, password, isSyncing);
            if(loginResult == null)
                return null;
            SoapSessionId sessionId = loginResult.id;

            // The server signals a pod redirect by putting the pod URL in orgName after the
            // ConstStrings.PodEndPointURLParam marker. For example, an orgName of prefix, marker,
            // "abc" gives "abc". There is one retry only; if the second login reports this code
            // again, it falls through to the error branches below.
            if (loginResult.resultCode == (int)ErrorCodes.MilaniaNoOrgInCurrentPod)
            {
                int index = loginResult.id.orgName.IndexOf(ConstStrings.PodEndPointURLParam);
                if (index < 0)
                {
                    SyncUtil.addThreadActionLogEntry("login with MilaniaNoOrgInCurrentPod result doens't have potEndPointUrl=");
                    return null;
                }
                index += ConstStrings.PodEndPointURLParam.Length;
                // The pod URL is stored in the static field before the dispatcher is rebuilt,
                // because getFenlerioDispatcherInstance reads it from there.
                _podEndPointUrl = loginResult.id.orgName.Substring(index);
                if (String.IsNullOrEmpty(_podEndPointUrl))
                {
                    SyncUtil.addThreadActionLogEntry("login with MilaniaNoOrgInCurrentPod result doens't have potEndPointUrl value");
                    return null;
                }
                dispatcher = getFenlerioDispatcherInstance();

                loginResult = dispatcherLogin(dispatcher, username, password, isSyncing);
                if (loginResult == null)
                    return null;
                sessionId = loginResult.id;
            }

            // The no-permissions code is accepted only for usernames without '/'. The same code
            // for a username containing '/' goes to the error branches.
            if (loginResult.resultCode == 0 || (loginResult.resultCode == (int)ErrorCodes.MilaniaNoPermissions && !username.Contains("/"))){
                return sessionId;
            }else if (loginResult.resultCode > (int)ErrorCodes.WAIErrorStart && loginResult.resultCode < (int)ErrorCodes.WAIErrorEnd) {
                SyncUtil.addThreadActionLogEntry("login integration error");
            }
            else {
                SyncUtil.addThreadActionLogEntry("login error: " + loginResult.resultCode + ":" + loginResult.errorDetail + ":" + loginResult.message);
                MessageBox.Show(loginResult.message, "Login Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
           

            // Logs out any session the failed login created, so it does not stay open on the
            // server. A logout exception is shown to the user, but the method still returns null.
            if (sessionId != null) {
                try {
                    fenlerioLogout(dispatcher, sessionId);
                }
                catch (Exception e) {
                    System.Windows.Forms.MessageBox.Show("Failed to Log Out: " + e.Message);
                }
            }
            return null;



        }

        /// <summary>
        /// Returns true only when both arguments are non-null and the server answers with code 0.
        /// Exceptions from the logout call itself are not caught here.
        /// </summary>
        public static bool fenlerioLogout(QuickBookDispatcher dispatcher, SoapSessionId session) {
            if (dispatcher != null && session != null) {
                WaiBooleanResult resultbool = dispatcher.logout(session);
                if (resultbool != null && resultbool.resultCode == 0) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Opens a QB connection to the given file, asks for the company info and always stops the
        /// connection in the finally block, ignoring errors from that stop. A failure to connect or
        /// query shows the message from getExceptionCustomMessage and returns "". Parse errors and
        /// empty replies show diagnostic boxes and return String.Empty. Otherwise the text of the
        /// first CompanyName element is returned.
        /// </summary>
        public static String GetQBCompanyName(String qbFilePath) {
            String companyName = String.Empty;
            string companyInfo ="";
            try
            {
                SyncUtil.qbStart(qbFilePath);
                companyInfo = SyncUtil.qbProcessXml(ConstStrings.RequestHead + ConstStrings.CompanyNameQuery);

            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(getExceptionCustomMessage(e, qbFilePath), "Error Occurred",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
            finally
            {
                try
                {
                    SyncUtil.qbStop();
                }
                catch (Exception) { }
            }
            
            if (!String.IsNullOrEmpty(companyInfo))
            {

                try
                {
                    XmlDocument xmlResponse = new XmlDocument();
                    xmlResponse.LoadXml(companyInfo);

                    companyName =
                        xmlResponse.GetElementsByTagName(ConstStrings.CompanyName).Item(0).InnerText;
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry(e);
                    System.Windows.Forms.MessageBox.Show("GetQBCompanyName:exception:\n\r" + e.ToString());
                    System.Windows.Forms.MessageBox.Show(companyInfo);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("GetQBCompanyName:companyInfo:companyInfoEmpty");
            }
            return companyName;
        }

        /// <summary>
        /// Returns the ClosingDate text from QB's accounting preferences, or String.Empty when QB
        /// has no such element. The log line records that an empty result leads to the closing date
        /// being removed on the other side.
        /// </summary>
        protected string getPreferenceClosingDate() {
            string closingDate = String.Empty;
            string response = SyncUtil.qbProcessXml(ConstStrings.RequestHead + ConstStrings.PreferenceQuery);

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);
            XmlNode node = xmlResponse.SelectSingleNode("/QBXML/QBXMLMsgsRs/PreferencesQueryRs/PreferencesRet/AccountingPreferences/ClosingDate");
            if (node != null) {
                closingDate = node.FirstChild.Value;
                SyncUtil.addThreadActionLogEntry("Closing date found in QB: " + closingDate);
            }
            else {
                SyncUtil.addThreadActionLogEntry("Closing date not set in QB, closing date in FENLERIO will be removed");
            }
            return closingDate;
        }

        /// <summary>
        /// Both ref outputs are always assigned. isMultiCurrencyOn comes from Boolean.Parse, which
        /// accepts "true" or "false" in any case and throws on other text. homeCurrency is the home
        /// currency's full name turned into a code by SyncUtil.getCurrencyCode. This query uses the
        /// V8 request header, while the closing-date query uses RequestHead.
        /// </summary>
        protected void getMultiCurrencyPreferences(ref bool isMultiCurrencyOn, ref string homeCurrency) {
            string response = SyncUtil.qbProcessXml(ConstStrings.RequestHeadV8 + ConstStrings.PreferenceQuery);

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);

            XmlNode xmlNode = xmlResponse.SelectSingleNode("/QBXML/QBXMLMsgsRs/PreferencesQueryRs/PreferencesRet/MultiCurrencyPreferences/IsMultiCurrencyOn");
            if (xmlNode != null) {
                isMultiCurrencyOn = Boolean.Parse(xmlNode.FirstChild.Value);
                SyncUtil.addThreadActionLogEntry("isMultiCurrencuyOn found in QB: " + isMultiCurrencyOn);
            }
            else {
                SyncUtil.addThreadActionLogEntry("isMultiCurrencyOn not found in QB, set to false");
                isMultiCurrencyOn = false;
            }

            xmlNode = xmlResponse.SelectSingleNode("/QBXML/QBXMLMsgsRs/PreferencesQueryRs/PreferencesRet/MultiCurrencyPreferences/HomeCurrencyRef/FullName");
            if (xmlNode != null) {
                homeCurrency = SyncUtil.getCurrencyCode(xmlNode.FirstChild.Value);
                SyncUtil.addThreadActionLogEntry("HomeCurrency/FullName found in QB: " + homeCurrency);
            }
            else {
                SyncUtil.addThreadActionLogEntry("HomeCurrency/FullName not found in QB, set to empty string");
                homeCurrency = String.Empty;
            }
        }

        /// <summary>
        /// Turns a failure to reach a QB file into guidance the user can act on. Each known
        /// QBExceptions code gets its own instructions, which name the file. An unknown QB code
        /// gets a generic text that includes the code, and any other exception returns just its
        /// Message.
        /// </summary>
        protected static String getExceptionCustomMessage(Exception e, string fileName)
        {
            if (e is QBExceptions)
            {
                QBExceptions exception = (QBExceptions)e;
                String nextText = "\"Yes always; allow access even if QuickBooks is not running\"";
                string openingFileNoti = "Open the QuickBooks Company file <" + fileName + ">";
                string qbAccessNoti = openingFileNoti + " and then sync again.\n"
                    + "If prompted to allow " + ConstStrings.BillBrand + " access to the company file, choose\n" + nextText + "\n";
                string messageWithErrorNumberHeader = "(QuickBooks error message: ";
                
                
                // When the QB file is closed
                if (ErrorCodes.QBNotOpen == exception.ErrorCode)
                    return qbAccessNoti + messageWithErrorNumberHeader + ConstStrings.MessageQBNotOpen + ")";
                // When the QB file is in the read-only mode
                else if (ErrorCodes.NoPermission == exception.ErrorCode)
                    return qbAccessNoti + messageWithErrorNumberHeader + ConstStrings.MessageNoPermission + ")";
                else if (ErrorCodes.NotAutomaticallyLogin == exception.ErrorCode)
                    return qbAccessNoti + messageWithErrorNumberHeader + ConstStrings.MessageNotAutomaticallyLogin + ")";
                else if (ErrorCodes.MessageQBAccessDeny == exception.ErrorCode)
                    return openingFileNoti + ".\n"
                            + "Go to \"Edit>Preferences>Integrated Applications>Company Preferences\" and allow " + ConstStrings.BillBrand + " access\n" +
                            "to the company file even if QuickBooks is not running. If you have problems, contact " + ConstStrings.BillBrand + " Customer Support.";
                else if(ErrorCodes.MessageFileNotAccessible == exception.ErrorCode || ErrorCodes.InteropServicesCOMException == exception.ErrorCode)
                    return "The QuickBooks file is not available.\n1. If this file has never been synced before, open the QuickBooks Company file \n<" + fileName + ">\n" +
                            "If prompted to allow " + ConstStrings.BillBrand + " access to the company file, choose\n" + nextText + "\n" +
                                    "2. If your QuickBooks application is open but the opened file is not what you selected, please either\n" +
                                    "close QuickBooks or close the current company file, and open the select file in QuickBooks.";
                else if (ErrorCodes.MessageServerSiderError == exception.ErrorCode)
                     return openingFileNoti + ".\nIf prompted to allow "
                            + ConstStrings.BillBrand + " access to the company file, choose" + nextText;

                return "Unknown error(errorCode: " + exception.ErrorCode +
                    ") found in \n" + openingFileNoti + ".\nPlease contact " + ConstStrings.BillBrand + " Customer Support.";


            }
            return e.Message;
        }
        /// <summary>
        /// Adds iterator="Start" to the &lt;Entity&gt;QueryRq element. For an entity named "Bill",
        /// the XPath is /QBXML/QBXMLMsgsRq/BillQueryRq. The request must contain that element,
        /// because it is used without a null check.
        /// </summary>
        protected string getStartIteratorQBRequest(SyncType entity, string QBRequestXML)
        {
            XmlDocument xmlRequest = new XmlDocument();
            xmlRequest.LoadXml(QBRequestXML);
            XmlNode queryRequest = xmlRequest.SelectSingleNode("/QBXML/QBXMLMsgsRq/"+entity.getEntityName()+"QueryRq");

            XmlAttribute iteratorAttriRequest = xmlRequest.CreateAttribute("iterator");
            iteratorAttriRequest.Value = "Start";
            queryRequest.Attributes.Append(iteratorAttriRequest);

            return xmlRequest.OuterXml;
        }

        /// <summary>
        /// Reads iteratorRemainingCount from the &lt;Entity&gt;QueryRs element of a paged response.
        /// The paging loops in uploadEntity and updatePoFromLinkedUpdate stop when it reaches 0.
        /// </summary>
        protected int getRemainingCount(SyncType entity, string QBResponseXML)
        {
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(QBResponseXML);
            XmlNode queryResponse = xmlResponse.SelectSingleNode("/QBXML/QBXMLMsgsRs/" + entity.getEntityName() + "QueryRs");
            int remainingCount = 0;
            if (queryResponse.Attributes["iteratorRemainingCount"].Value != null)
            {
                remainingCount = Convert.ToInt32(queryResponse.Attributes["iteratorRemainingCount"].Value);
            }
            else
            {
                throw new Exception("Error! iteratorRemainingCount is null!");
            }
            return remainingCount;
        }

        /// <summary>
        /// Builds each Continue request from the original query rather than from the previous
        /// request, so iterator attributes never pile up. Only the iteratorID is carried over from
        /// the last response.
        /// </summary>
        protected string getContinueIteratorQBRequest(SyncType entity, string QBRequestXML, string QBResponseXML) {
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(QBResponseXML);
          
     
            string iteratorId = xmlResponse.SelectSingleNode("/QBXML/QBXMLMsgsRs/" + entity.getEntityName() + "QueryRs").Attributes["iteratorID"].Value;

            XmlDocument xmlRequest = new XmlDocument();
            xmlRequest.LoadXml(QBRequestXML);
            XmlNode queryRequest = xmlRequest.SelectSingleNode("/QBXML/QBXMLMsgsRq/" + entity.getEntityName() + "QueryRq");

            XmlAttribute iteratorAttriRequest = xmlRequest.CreateAttribute("iterator");
            iteratorAttriRequest.Value = "Continue";
            queryRequest.Attributes.Append(iteratorAttriRequest);

            XmlAttribute iteratorIDAttriRequest = xmlRequest.CreateAttribute("iteratorID");
            iteratorIDAttriRequest.Value = iteratorId;
            queryRequest.Attributes.Append(iteratorIDAttriRequest);

            return xmlRequest.OuterXml;
        }

        /// <summary>
        /// Uploads one entity type. The query text comes from the server, built for endTime and the
        /// delete flag, and is saved to _uploadQuery before any processing. The
        /// PO-from-linked-transactions pass runs first and already depends on that saved query. An
        /// empty query means the entity's own records are skipped.
        /// </summary>
        protected void uploadEntity(QuickBookDispatcher dispatcher, SoapSessionId session, SyncType entity, String endTime, bool isDelete,
            Dictionary<string, Dictionary<string, Dictionary<string, string>>> linkedTxnMap) {

            SyncUtil.addThreadActionLogEntry("uploading for: " + entity);
            string queryFile = QBDServiceManager.GetQuery(session.id, entity, endTime, isDelete, DAOPersistent.GetSupportedXMLVersion());
            _uploadQuery = queryFile;
            uploadEntityFromLinkedTxn(dispatcher, session, entity, endTime, queryFile, isDelete);
            if (queryFile != "") {
                // A query that contains MaxReturned is read page by page. For example, with
                // MaxReturned 100 and 250 matches, the first page reports 150 remaining, the next
                // 50, then 0. Each page is checked for errors and posted on its own.
                if (queryFile.Contains("<MaxReturned")) {
                    //for services that support iterators, we will perform the query page by page
                    string StartIteratorRequest = getStartIteratorQBRequest(entity, queryFile);
                    Logger.Instance.logInfo(StartIteratorRequest);
                    
                    string response = SyncUtil.qbProcessXml(StartIteratorRequest);
                    checkResponse(response);
                    postProcessQuery(response, dispatcher, session, entity, endTime, linkedTxnMap);
                    int remainingCount = getRemainingCount(entity, response);
                    Logger.Instance.logInfo("Remaining Items: " + remainingCount);

                    while (remainingCount > 0) {
                        string continueIteratorRequest = getContinueIteratorQBRequest(entity, queryFile, response);
                        Logger.Instance.logInfo(continueIteratorRequest);

                        response = SyncUtil.qbProcessXml(continueIteratorRequest);
                        checkResponse(response);
                        postProcessQuery(response, dispatcher, session, entity, endTime, linkedTxnMap);
                        remainingCount = getRemainingCount(entity, response);
                        Logger.Instance.logInfo("Remaining Items: " + remainingCount);
                    }
                }
                else {
                    Logger.Instance.logInfo(queryFile);
                    string response = SyncUtil.qbProcessXml(queryFile);
                    checkResponse(response);
                    postProcessQuery(response, dispatcher, session, entity, endTime, linkedTxnMap);
                    
                }
                
            }
        }

        /// <summary>
        /// Any statusSeverity="Error" text anywhere in the response stops the sync, even if other
        /// records succeeded. Warnings and info statuses pass.
        /// </summary>
        protected void checkResponse(string response){
            if (response.Contains("statusSeverity=\"Error\"")){
                Logger.Instance.logInfo("Error in the response!");
                Logger.Instance.logInfo(response);
                throw new Exception("There was an error processing QB updates.");
            }
        }

        /// <summary>
        /// Filters and annotates every record in one QB response, then posts all kept records to
        /// the server in a single importData call. The skipped kinds are closed jobs, old invoices,
        /// paid or out-of-range bills, and invalid POs. Records are changed in place in doc, so
        /// currency codes, country names, LinkedLineTxnID elements and PO status are copied into
        /// the upload by OuterXml. Counts go to SyncUtil's sync counts unless the entity acts from
        /// linked transactions.
        /// </summary>
        protected void postProcessQuery(string queryResponse, QuickBookDispatcher dispatcher, SoapSessionId session, SyncType entity, String endTime,
            Dictionary<string, Dictionary<string, Dictionary<string, string>>> linkedTxnMap)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(queryResponse);
            String modified = "";
            Dictionary<String, SyncType> map = new Dictionary<String, SyncType>();
            foreach (XmlNode node in doc.SelectNodes("/QBXML/QBXMLMsgsRs/*/*")) {
                // on a full customer query (the request of this upload; queryResponse is its response), skip jobs that are closed or not awarded
                if (_uploadQuery.Contains("<CustomerQueryRq") && !_uploadQuery.Contains ("<FromModifiedDate")
                    && (node.InnerXml.Contains("<JobStatus>Closed</JobStatus>")
                    || node.InnerXml.Contains("<JobStatus>NotAwarded</JobStatus>")))
                {
                    continue;
                }
                try
                {
                    if (node.Name == ConstStrings.VendorRet) {
                        XmlNode currencyNode = node.SelectSingleNode(ConstStrings.CurrencyRefFullName);
                        if (currencyNode != null) {
                            // The currency full name is replaced with a currency code in the
                            // uploaded XML.
                            currencyNode.FirstChild.Value = SyncUtil.getCurrencyCode(currencyNode.FirstChild.Value);
                        }
                        else if (!_multiCurrencyEnable) {
                            SyncUtil.addThreadActionLogEntry("    * vendor upload will be skipped if FENLERIO vendor has non-usd bill currency.");
                        }

                        XmlNode countryNode = node.SelectSingleNode(ConstStrings.VendorAddressCountry);
                        if (countryNode != null)
                        {
                            string country = countryNode.FirstChild.Value;
                            if (!string.IsNullOrEmpty(country))
                            {
                                // Only the two country names in ConstStrings are rewritten. Every
                                // other country passes through unchanged.
                                if (ConstStrings.USA.Equals(country))
                                {
                                    countryNode.FirstChild.Value = ConstStrings.UnitedStates;
                                }
                                else if (ConstStrings.TheNetherlands.Equals(country))
                                {
                                    countryNode.FirstChild.Value = ConstStrings.Netherlands;
                                }
                            }
                        }
                    }

                    if (node.Name == ConstStrings.InvoiceRet) {
                        bool removeOldInvoices = false;
                        XmlNode xn_txndate = node.SelectSingleNode(ConstStrings.InvoiceRetTxnDate);
                        // An invoice is dropped when TxnDate is missing, or when it is earlier
                        // than _txnStartDate after both are run through DateTime.Parse. When
                        // _txnStartDate is null, every dated invoice is kept.
                        if (xn_txndate == null)
                        {
                            removeOldInvoices = true;
                        }
                        else
                        {
                            string txndate = xn_txndate.FirstChild.Value;

                            if (txndate == null)
                            {
                                removeOldInvoices = true;
                            }
                            else {
                                if (_txnStartDate != null)
                                {
                                    if (DateTime.Parse(txndate) < DateTime.Parse(_txnStartDate))
                                    {
                                        removeOldInvoices = true;
                                    }
                                }
                            }
                        }

                        if (removeOldInvoices)
                        {
                            string refnumber = String.Empty;
                            XmlNode xn_refnumber = node.SelectSingleNode(ConstStrings.RefNumber);
                            if (xn_refnumber != null)
                            {
                                refnumber = xn_refnumber.FirstChild.Value;
                            }


                            if (refnumber != String.Empty)
                            {
                                SyncUtil.addThreadActionLogEntry("  1 QB old invoice upload skipped: invoice number " + refnumber);
                            }
                            else
                            {
                                SyncUtil.addThreadActionLogEntry("  1 QB old invoice upload skipped: invoice number unknown.");
                            }
                            continue;
                        }
                    }

                    if (node.Name == ConstStrings.BillRet) {

                        string refnumber = String.Empty;
                        XmlNode xn_refnumber = node.SelectSingleNode(ConstStrings.RefNumber);
                        if (xn_refnumber != null)
                        {
                            refnumber = xn_refnumber.FirstChild.Value;
                        }

                        // Both values are parsed with decimal.Parse each time, so a bill with a
                        // non-numeric AmountDue throws and the whole call fails. A bill with no
                        // AmountDue element skips the range check.
                        XmlNode xn_amountdue = node.SelectSingleNode(ConstStrings.AmountDue);
                        if (xn_amountdue != null)
                        {
                            string strAmountDue = xn_amountdue.FirstChild.Value;

                            if (strAmountDue != null)
                            {
                                decimal amountdue = decimal.Parse(strAmountDue);
                                decimal maxExpectedAmountDue = decimal.Parse(ConstStrings.AmountDueFenlerioBillMax);
                                // The amount due must satisfy 0 < amount <=
                                // AmountDueFenlerioBillMax. Zero, credit and negative bills are
                                // skipped.
                                if (amountdue > maxExpectedAmountDue || amountdue <= 0)
                                {
                                    SyncUtil.addThreadActionLogEntry("  1 QB bill upload skipped: " + refnumber + " amount (" + amountdue.ToString("C") + ") needs to be greater than $0.00 and less than " + maxExpectedAmountDue.ToString("C"));
                                    continue;
                                }
                            }
                           
                        }


                        XmlNode xn_linkedTxn = node.SelectSingleNode(ConstStrings.LinkedTxn);
                        if (xn_linkedTxn != null)
                        {
                            // Only the first LinkedTxn is tested here. IsBillWithPoPaid then
                            // checks all links, so a payment listed after a PO link is still
                            // caught.
                            XmlNode xn_type = xn_linkedTxn.SelectSingleNode(ConstStrings.TxnType);
                            if (xn_type != null)
                            {
                                string typeValue = xn_type.FirstChild.Value;
                                // Bill Payment
                                if (ConstStrings.BillPaymentCheck.Equals(typeValue) || ConstStrings.BillPaymentCreditCard.Equals(typeValue))
                                {
                                    SyncUtil.addThreadActionLogEntry("  1 QB bill upload skipped: " + refnumber + " is found with linked payment, only bill without payment would be synced.");
                                    continue;
                                }
                                else if (ConstStrings.PurchaseOrder.Equals(typeValue) && _syncPurchaseOrder)
                                {
                                    // Only in the PO-sync case: a bill linked to a PO and also
                                    // paid is dropped.
                                    if (IsBillWithPoPaid(node, refnumber))
                                    {
                                        continue;
                                    }
                                    XmlNodeList poNodeList = node.SelectNodes("LinkedTxn/TxnType[text() = 'PurchaseOrder']");
                                    // Line linkage happens only when exactly one LinkedTxn has
                                    // type PurchaseOrder. With more than one, the bill still
                                    // uploads without LinkedLineTxnID elements.
                                    if (poNodeList == null || poNodeList.Count > 1)
                                    {
                                        SyncUtil.addThreadActionLogEntry("1 QB bill PO linkage skipped: " + refnumber + ", linking bills with more than 1 PO is not supported.");
                                    }
                                    else
                                    {
                                        XmlNode poTxnIDNode = xn_linkedTxn.SelectSingleNode(ConstStrings.TxnID);
                                        linkBillLineItemToPoLineItem(linkedTxnMap, doc, poTxnIDNode, node);
                                    }
                                }
                            }
                        }

                    }

                    // A PO is dropped if it is in a foreign currency, has no vendor, or has an
                    // amount outside the range. A PO whose lines cannot be told apart, so that
                    // GetLinkageMap returns null, is also dropped. Otherwise its line map is
                    // stored under its TxnID, so bills later in the same sync can link to it
                    // without another QB query.
                    if (node.Name == ConstStrings.PurchaseOrderRet && _syncPurchaseOrder)
                    {
                        if (IsPurchaseOrderInForeignCurrency(node) || IsPurchaseOrderVendorMissing(node) || IsPurchaseOrderAmountInvalid(node))
                        {
                            continue;
                        }

                        XmlNode poTxnIDNode = node.SelectSingleNode(ConstStrings.TxnID);
                        XmlNodeList poLineNodeList = node.SelectNodes(ConstStrings.PurchaseOrderLineRet);
                        if (poTxnIDNode != null && poLineNodeList != null)
                        {
                            String txnID = poTxnIDNode.FirstChild.Value;
                            if (!String.IsNullOrEmpty(txnID))
                            {
                                if (linkedTxnMap != null && !linkedTxnMap.ContainsKey(txnID))
                                {
                                    Dictionary<string, Dictionary<string, string>> itemLinkageMap = GetLinkageMap(poLineNodeList);
                                    if (itemLinkageMap == null)
                                    {
                                        string poRefNumber = XmlUtil.GetValueOfChildNode(node, ConstStrings.RefNumber);
                                        SyncUtil.addThreadActionLogEntry("  1 QB Purchase Order upload skipped. PO Number " + poRefNumber + " is skipped as there are similar item, price, class, and department combination.");
                                        continue;
                                    }
                                    else if (!entity.isActionFromLinkedTxn())
                                    {
                                        linkedTxnMap.Add(txnID, itemLinkageMap);
                                    }
                                }
                            }
                        }

                        // Must run before OuterXml is read, so that the "Partial" value it may
                        // write is part of the upload.
                        UpdateUnbilledFullyReceivedPoStatus(node);
                    }
                }
                catch (QBExceptions qbe){
                    if (qbe.ErrorCode == ErrorCodes.CurrencyNotFound){
                        SyncUtil.addThreadActionLogEntry("  1 QB upload failed due to:");
                        SyncUtil.addThreadActionLogEntry("    " + qbe.Message);
                    }
                    if (!entity.isActionFromLinkedTxn())
                    {
                        SyncUtil.getSyncCounts().incrementCount(entity.getSyncTypeByEnumOrgType(), SyncDirectionEnum.upload, SyncCountStatusEnum.failed);
                        SyncUtil.getSyncCounts().incrementCount(entity.getSyncTypeByEnumOrgType(), SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                    }
                    
                    continue;
                }

                if (!entity.isActionFromLinkedTxn())
                {
                    SyncUtil.getSyncCounts().incrementCount(entity.getSyncTypeByEnumOrgType(), SyncDirectionEnum.upload, SyncCountStatusEnum.total); 
                }

                // The GUID in requestID is what lets the import result be matched back to the
                // record it came from.
                String guid = Guid.NewGuid().ToString();
                map.Add(guid, entity);
                ((XmlElement)node).SetAttribute("requestID", guid);
                modified += node.OuterXml;
            }
            // When every record was filtered out or the response had none, importData is not
            // called at all.
            if (modified.Length == 0) {
                SyncUtil.addThreadActionLogEntry("nothing found to upload for: " + entity);
                return;
            }
           
            string template =
"<?xml version=\"1.0\"?>\r\n            <QBXML>\r\n                <QBXMLMsgsRs newMessageSetId=\"${newMessageSetId}\">\r\n                    ${body}\r\n                </QBXMLMsgsRs>\r\n            </QBXML>";
            // Each batch gets its own newMessageSetId GUID and carries the kept records as the
            // body.
            string changedXml = template.Replace("${newMessageSetId}", Guid.NewGuid().ToString());
            changedXml = changedXml.Replace("${body}", modified);
            SoapImportedMessage importMessage = new SoapImportedMessage();
            importMessage.changedObjsXml = changedXml;
            WaiStringResult importResult = dispatcher.importData(session, importMessage, ConstStrings.PlugInIdQBXMLV8);

            // A non-zero import result is logged. Only MilaniaResourceBusy throws and stops the
            // sync; any other code returns, leaving the batch counted in totals but not in
            // successes.
            if (importResult.resultCode != 0) {
                SyncUtil.addThreadActionLogEntry("ERROR: " + importResult.resultCode + ":" + importResult.errorDetail + ":" + importResult.message);
                if (importResult.resultCode == (int)ErrorCodes.MilaniaResourceBusy) {
                    throw new Exception(importResult.message);
                }
                return;
            }
            XmlDocument res = new XmlDocument();
            // The server content has no XML declaration, so one is added before parsing. Each Rs
            // with statusCode 0 adds one success for the entity.
            res.LoadXml("<?xml version=\"1.0\"?>" + importResult.content);
            if (!entity.isActionFromLinkedTxn())
            {
                foreach (Object obj in res.SelectNodes("/QBXML/QBXMLMsgRs/Rs[@statusCode='0']"))
                {
                    string guid = ((XmlNode)obj).Attributes["requestID"].Value;
                    SyncType type = map[guid];
                    SyncUtil.getSyncCounts().incrementCount(entity.getSyncTypeByEnumOrgType(), SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                }
            }
        }

        /// <summary>
        /// Only with 3-way match enabled. A PO marked fully received, not manually closed and
        /// linked to at least one ItemReceipt gets IsFullyReceived rewritten to "Partial".
        /// </summary>
        private void UpdateUnbilledFullyReceivedPoStatus(XmlNode node)
        {
            if (_enabled3WayMatch)
            {
                String isManuallyClosed = XmlUtil.GetValueOfChildNode(node, ConstStrings.IsManuallyClosed);
                String isFullyReceived = XmlUtil.GetValueOfChildNode(node, ConstStrings.IsFullyReceived);
                if (!String.Equals(isManuallyClosed, "true", StringComparison.OrdinalIgnoreCase) && String.Equals(isFullyReceived, "true", StringComparison.OrdinalIgnoreCase))
                {
                    XmlNodeList itemReceiptNodeList = node.SelectNodes("LinkedTxn/TxnType[text() = 'ItemReceipt']");
                    if (itemReceiptNodeList != null && itemReceiptNodeList.Count > 0)
                    {
                        node.SelectSingleNode(ConstStrings.IsFullyReceived).FirstChild.Value = "Partial";
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same range rule as bills: the total must be greater than 0 and no more than
        /// AmountDueFenlerioBillMax. A missing or empty TotalAmount counts as valid.
        /// </summary>
        private bool IsPurchaseOrderAmountInvalid(XmlNode node)
        {
            String totalAmount = XmlUtil.GetValueOfChildNode(node, ConstStrings.TotalAmount);
            if (!String.IsNullOrEmpty(totalAmount))
            {
                string refNumber = XmlUtil.GetValueOfChildNode(node, ConstStrings.RefNumber);
                decimal totalAmountDecimal = decimal.Parse(totalAmount);
                decimal maxExpectedAmountDue = decimal.Parse(ConstStrings.AmountDueFenlerioBillMax);
                if (totalAmountDecimal > maxExpectedAmountDue || totalAmountDecimal <= 0)
                {
                    SyncUtil.addThreadActionLogEntry("  1 QB Purchase Order upload skipped: " + refNumber + " amount (" + totalAmountDecimal.ToString("C") + ") needs to be greater than $0.00 and less than " + maxExpectedAmountDue.ToString("C"));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any LinkedTxn has type BillPaymentCheck or BillPaymentCreditCard, and the skip
        /// is logged using the bill's reference number.
        /// </summary>
        private bool IsBillWithPoPaid(XmlNode node, String refNumber)
        {
            XmlNodeList checkPaidNodeList = node.SelectNodes("LinkedTxn/TxnType[text() = 'BillPaymentCheck']");
            XmlNodeList cardPaidNodeList = node.SelectNodes("LinkedTxn/TxnType[text() = 'BillPaymentCreditCard']");
            if ((cardPaidNodeList != null && checkPaidNodeList.Count > 0) || (cardPaidNodeList != null && cardPaidNodeList.Count > 0))
            {
                SyncUtil.addThreadActionLogEntry("  1 QB bill upload skipped: " + refNumber + " is found with linked payment, only bill without payment would be synced.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the PO's line map by its TxnID. If the PO was not in this sync's data, it is
        /// queried from QB with line items and linked transactions, added to the map, and looked up
        /// again. The map can still be missing after that, for example when the PO's lines could
        /// not be told apart; linkAction then logs that no PO was found.
        /// </summary>
        private void linkBillLineItemToPoLineItem(Dictionary<string, Dictionary<string, Dictionary<string, string>>> linkedTxnMap,
            XmlDocument xd, XmlNode txnIDNode, XmlNode node)
        {
            XmlNodeList itemLineNodeList = node.SelectNodes(ConstStrings.ItemLineRet);
            if (itemLineNodeList != null && txnIDNode != null)
            {
                String txnID = txnIDNode.FirstChild.Value;
                if (!string.IsNullOrEmpty(txnID))
                {
                    Dictionary<string, Dictionary<string, string>> itemLinkageMap;
                    if (!linkedTxnMap.TryGetValue(txnID, out itemLinkageMap))
                    {
                        SyncUtil.addThreadActionLogEntry("Purchase order is not included as part of this sync session, fetching the record manually: " + txnID);
                        QbQueryGenerator queryGenerator = new QbQueryGenerator(PurchaseOrderType.getTypeName(), DAOPersistent.GetSupportedXMLVersion());
                        queryGenerator.IncludeLineItems("1");
                        queryGenerator.IncludeLinkedTxns("1");
                        queryGenerator.WithTxnId(txnID);
                        string poQuery = queryGenerator.Build();

                        string response = SyncUtil.qbProcessXml(poQuery);
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(response);

                        insertPoToLinkedTransactionMap(linkedTxnMap, xmlDoc);
                        linkedTxnMap.TryGetValue(txnID, out itemLinkageMap);
                    }
                    // xd is the same document the bill node came from, so the elements added here
                    // end up in that bill's uploaded XML.
                    linkAction(xd, itemLineNodeList, itemLinkageMap);
                }
                else
                {
                    SyncUtil.addThreadActionLogEntry("Purchase order id is invalid: " + txnID);
                }
            }
        }

        /// <summary>
        /// Each bill item line looks up its item's map. With one entry, that line id is used
        /// whatever the customer, cost or class. Otherwise the key is customer + Cost + class,
        /// joined with no separator. Example: PO keys "C110K" and "C210K" for item I; a bill line
        /// with item I, customer C2, cost 10 and class K gets the second id. The match is on exact
        /// text, so "10" and "10.00" do not match.
        /// </summary>
        private static void linkAction(XmlDocument xd, XmlNodeList xmlNodeList, Dictionary<string, Dictionary<string, string>> itemMap)
        {
            if (itemMap != null && itemMap.Count != 0)
            {
                foreach (XmlNode itemLineNode in xmlNodeList)
                {
                    string itemValue = XmlUtil.GetListIdFromNode(itemLineNode.SelectSingleNode(ConstStrings.ItemRef));
                    string LineTransID = "";
                    Dictionary<string, string> customerRateClsValueMap;
                    itemMap.TryGetValue(itemValue, out customerRateClsValueMap);
                    if (customerRateClsValueMap != null && customerRateClsValueMap.Count == 1)
                    {
                        LineTransID = customerRateClsValueMap.Values.First();
                    }
                    else if (customerRateClsValueMap != null)
                    {
                        string customerValue = XmlUtil.GetListIdFromNode(itemLineNode.SelectSingleNode(ConstStrings.CustomerRef));
                        string rateValue = XmlUtil.GetValueOfNode(itemLineNode.SelectSingleNode(ConstStrings.Cost));
                        string classValue = XmlUtil.GetListIdFromNode(itemLineNode.SelectSingleNode(ConstStrings.ClassRef));
                        customerRateClsValueMap.TryGetValue(customerValue + rateValue + classValue, out LineTransID);
                    }

                    if (!string.IsNullOrEmpty(LineTransID))
                    {
                        XmlNode newNode = xd.CreateElement(ConstStrings.LinkedLineTxnID);
                        newNode.InnerText = LineTransID;
                        itemLineNode.AppendChild(newNode);
                    }
                    else
                    {
                        // Logged for each bill line without a match. LineTransID is empty at this
                        // point, so the message shows no id.
                        SyncUtil.addThreadActionLogEntry("Purchase order line id is invalid: " + LineTransID);
                    }
                }
            }
            else
            {
                SyncUtil.addThreadActionLogEntry("No suitable Purchase order found to link the bill to.");
            }
        }

        /// <summary>
        /// Adds every PO in the response to the map, but skips POs whose lines could not be told
        /// apart and TxnIDs already present. An existing entry is never overwritten.
        /// </summary>
        private void insertPoToLinkedTransactionMap(Dictionary<string, Dictionary<string, Dictionary<string, string>>> linkedTxnMap, XmlDocument xd)
        {
            foreach (XmlNode node in xd.SelectNodes("/QBXML/QBXMLMsgsRs/*/*"))
            {
                XmlNode poTxnIDNode = node.SelectSingleNode(ConstStrings.TxnID);
                XmlNodeList poLineNodeList = node.SelectNodes(ConstStrings.PurchaseOrderLineRet);
                if (poTxnIDNode != null && poLineNodeList != null)
                {
                    String txnID = poTxnIDNode.FirstChild.Value;
                    if (!string.IsNullOrEmpty(txnID))
                    {
                        Dictionary<string, Dictionary<string, string>> itemLinkageMap = GetLinkageMap(poLineNodeList);
                        if (itemLinkageMap != null && !linkedTxnMap.ContainsKey(txnID))
                        {
                            linkedTxnMap.Add(txnID, itemLinkageMap);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A PO whose VendorRef child value is null, empty or only whitespace is dropped from the
        /// upload and logged.
        /// </summary>
        private bool IsPurchaseOrderVendorMissing(XmlNode node)
        {
            String vendorId = XmlUtil.GetValueOfChildNode(node, ConstStrings.VendorRef);
            if (string.IsNullOrWhiteSpace(vendorId))
            {
                String refNumber = XmlUtil.GetValueOfChildNode(node, ConstStrings.RefNumber);
                SyncUtil.addThreadActionLogEntry("1 QB Purchase Order upload skipped - PO number:" + refNumber + ". PO does not have any associated vendor.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a map from item ListID to a map from customer + rate + class to TxnLineID.
        /// Returns null when two lines of one item have the same key. Example: two lines for item
        /// I, both with customer C, rate 5 and class K, give null. The first line of an item is
        /// stored even without a TxnLineID; later lines without one are ignored.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> GetLinkageMap(XmlNodeList xmlNodeList)
        {
            Dictionary<string, Dictionary<string, string>> itemRateClsValueLHMap = new Dictionary<string, Dictionary<string, string>>();
            foreach (XmlNode node in xmlNodeList)
            {
                string customerValue = XmlUtil.GetListIdFromNode(node.SelectSingleNode(ConstStrings.CustomerRef));
                string rate = XmlUtil.GetValueOfNode(node.SelectSingleNode(ConstStrings.Rate));
                string classValue = XmlUtil.GetListIdFromNode(node.SelectSingleNode(ConstStrings.ClassRef));
                string itemValue = XmlUtil.GetListIdFromNode(node.SelectSingleNode(ConstStrings.ItemRef));
                string txnLineId = "";

                Dictionary<string, string> customerRateClsValueLHMap;
                XmlNode txnNode = node.SelectSingleNode(ConstStrings.TxnLineID);
                if (txnNode != null)
                {
                    txnLineId = txnNode.FirstChild.Value;
                }
                if (itemRateClsValueLHMap.TryGetValue(itemValue, out customerRateClsValueLHMap))
                {
                    if (!string.IsNullOrEmpty(txnLineId))
                    {
                        string customerRateClsStr = customerValue + rate + classValue;
                        if (customerRateClsValueLHMap.ContainsKey(customerRateClsStr))
                        {
                            itemRateClsValueLHMap.Clear();
                            SyncUtil.addThreadActionLogEntry("Duplicate key found for PO. Linkage operation will not be performed!");
                            return null;
                        }
                        customerRateClsValueLHMap[customerRateClsStr] = txnLineId;
                    }
                }
                else
                {
                    customerRateClsValueLHMap = new Dictionary<string, string>();
                    customerRateClsValueLHMap.Add(customerValue + rate + classValue, txnLineId);
                    itemRateClsValueLHMap.Add(itemValue, customerRateClsValueLHMap);
                }
            }
            return itemRateClsValueLHMap;
        }


        /// <summary>
        /// Logs the skip with the reference number when there is one, or with an unknown-number
        /// message when there is not.
        /// </summary>
        private bool IsPurchaseOrderInForeignCurrency(XmlNode node)
        {
            if (IsEntityForeignCurrency(node))
            {
                string refNumber = XmlUtil.GetValueOfChildNode(node, ConstStrings.RefNumber);
                if (!string.IsNullOrEmpty(refNumber))
                {
                    SyncUtil.addThreadActionLogEntry("1 QB Purchase Order upload skipped - PO number:" + refNumber + ". Foreign Curreny purchase orders are not supported.");
                }
                else
                {
                    SyncUtil.addThreadActionLogEntry("1 QB Purchase Order upload skipped with unkown reference number. Foreign Curreny purchase orders are not supported.");
                }                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the currency full name with ConstStrings.UsdCurrency. A missing currency
        /// reference, or a null value, counts as not foreign.
        /// </summary>
        private bool IsEntityForeignCurrency(XmlNode node)
        {
            XmlNode fullNameNode = node.SelectSingleNode(ConstStrings.CurrencyRefFullName);
            if (fullNameNode != null) {
                string currency = fullNameNode.FirstChild.Value;
                return (currency != null && !ConstStrings.UsdCurrency.Equals(currency));
            }
            return false;
        }

        /// <summary>
        /// Shows the results of the two checks, then runs Register, AddToQB, DelFromQB and
        /// UnRegister in that order, all with false. The sequence ends with the removal and
        /// unregister steps.
        /// </summary>
        public void test() {
            MessageBox.Show("check the quickbooks: " + RegisterAndChecker.CheckTheQuickBooks().ToString());
            MessageBox.Show("check plugin is installed: " + RegisterAndChecker.CheckPlugInIsInstalled().ToString());
            RegisterAndChecker.Register(false);
            RegisterAndChecker.AddToQB(false);
            RegisterAndChecker.DelFromQB(false);
            RegisterAndChecker.UnRegister(false);
        }

        /// <summary>
        /// Display only: when the first request element has clearOldTransaction set to "true" in
        /// any case, it shows the message set's newMessageSetID, removes the attribute and shows
        /// the result. The edited document is not returned.
        /// </summary>
        protected void testHelper(String xml) {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement node = (XmlElement)doc.SelectSingleNode("/QBXML/QBXMLMsgsRq/*");
            XmlAttribute attribute = node.Attributes["clearOldTransaction"];
            if (attribute!=null && attribute.Value.ToLower() == "true") {
                MessageBox.Show(doc.SelectSingleNode("/QBXML/QBXMLMsgsRq").Attributes["newMessageSetID"].Value);
                node.RemoveAttribute("clearOldTransaction");
                MessageBox.Show(doc.OuterXml);
            } else {
                MessageBox.Show("not valid");
            }
        }

        /// <summary>
        /// Reads QB's major version, minor version and product name into the instance fields and
        /// sends them to the server. Any failure is logged and swallowed, so the sync goes on
        /// without version info.
        /// </summary>
        protected void SyncQbdVersionTo1010(String sessionId)
        {
            try
            {
                GetQbdVersion(ref _majorVersion, ref _minorVersion, ref _productName);
                QBDServiceManager.SetQbVersionInfo(sessionId, _majorVersion, _minorVersion, _productName);
            }
            catch (Exception e)
            {
                SyncUtil.addThreadActionLogEntry("ERROR while fetching QBD version: " + e.Message);
            }
        }

        /// <summary>
        /// Each value is the first element with that tag anywhere in the host query response. A
        /// missing element gives String.Empty.
        /// </summary>
        protected void GetQbdVersion(ref String majorVersion, ref String minorVersion, ref String productName) {
            string hostResponse = SyncUtil.qbProcessXml(ConstStrings.RequestHeadV8 + ConstStrings.HostQuery);

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(hostResponse);

            GetValueFromXmlDocument(ref majorVersion, "MajorVersion", xmlResponse);
            GetValueFromXmlDocument(ref minorVersion, "MinorVersion", xmlResponse);
            GetValueFromXmlDocument(ref productName, "ProductName", xmlResponse);
        }

        /// <summary>
        /// Takes the text of the first element with the given tag name. If there is none, it writes
        /// String.Empty, so the ref value is always overwritten.
        /// </summary>
        protected void GetValueFromXmlDocument(ref String value, String elementTagName, XmlDocument xmlDoc) {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(elementTagName);
            if (nodeList != null && nodeList.Count > 0) {
                value = nodeList[0].FirstChild.Value;
                SyncUtil.addThreadActionLogEntry(elementTagName + " found in QB: " + value);
            } else {
                SyncUtil.addThreadActionLogEntry(elementTagName + " not found in QB. Setting Empty String");
                value = String.Empty;
            }
        }

        /// <summary>
        /// Runs only for the PO entity, with 3-way match and PO sync on, and only when not
        /// deleting. It catches POs whose status changed because of newer bills or item receipts.
        /// The window starts at the query's FromModifiedDate text; for
        /// "&lt;FromModifiedDate&gt;T1&lt;/FromModifiedDate&gt;" it is "T1". A query without that
        /// element makes Substring throw, and the catch only logs it.
        /// </summary>
        protected void uploadEntityFromLinkedTxn(QuickBookDispatcher dispatcher, SoapSessionId session, SyncType entity, String endTime, String baseQuery, bool isDelete)
        {
            if (entity.getEntityName().Equals(PurchaseOrderType.getTypeName()) && _enabled3WayMatch && _syncPurchaseOrder && !isDelete)
            {
                try
                {
                    int startIndex = baseQuery.IndexOf("FromModifiedDate>") + "FromModifiedDate>".Length;
                    int endIndex = baseQuery.LastIndexOf("</FromModifiedDate");
                    String lastSyncTime = baseQuery.Substring(startIndex, endIndex - startIndex);
                    // An empty window, where the start equals endTime, skips both passes.
                    if (!lastSyncTime.Equals(endTime))
                    {
                        // Shared by the bill pass and the item-receipt pass, so a PO linked from
                        // both is fetched and posted only once.
                        HashSet<String> processedIds = new HashSet<string>();
                        updatePoFromLinkedUpdate(dispatcher, session, new BillType(), lastSyncTime, endTime, processedIds);
                        updatePoFromLinkedUpdate(dispatcher, session, new ItemReceiptType(), lastSyncTime, endTime, processedIds);
                    }
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry("Unable to sync quantity receives: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Pages through records of the given type modified between startTime and endTime, 100 at a
        /// time, with linked transactions but no line items. Each page's PurchaseOrder links are
        /// posted through processTransactionResponse. These pages are not run through
        /// checkResponse.
        /// </summary>
        protected void updatePoFromLinkedUpdate(QuickBookDispatcher dispatcher, SoapSessionId session, SyncType entity, String startTime, String endTime, HashSet<String> alreadyProcessedRecords)
        {
            QbQueryGenerator queryGenerator = new QbQueryGenerator(entity.getEntityName(), DAOPersistent.GetSupportedXMLVersion());
            queryGenerator.IncludeLinkedTxns("1");
            queryGenerator.IncludeLineItems("0");
            queryGenerator.WithDateFilter(startTime, endTime);
            queryGenerator.WithMaxReturned("100");
            string entityQuery = queryGenerator.Build();

            string iteratorRequest = getStartIteratorQBRequest(entity, entityQuery);
            string response = SyncUtil.qbProcessXml(iteratorRequest);
            int remainingCount = getRemainingCount(entity, response);
            processTransactionResponse(dispatcher, session, endTime, response, alreadyProcessedRecords);

            while (remainingCount > 0)
            {
                string continueIteratorRequest = getContinueIteratorQBRequest(entity, entityQuery, response);
                response = SyncUtil.qbProcessXml(continueIteratorRequest);
                remainingCount = getRemainingCount(entity, response);
                Logger.Instance.logInfo("Remaining Items: " + remainingCount);
                processTransactionResponse(dispatcher, session, endTime, response, alreadyProcessedRecords);
            }
        }

        /// <summary>
        /// Collects PO TxnIDs from LinkedTxn elements whose TxnType contains "PurchaseOrder",
        /// skipping ids already processed in this window. It queries those POs from QB in batches
        /// and posts them through postProcessQuery. Each batch uses a new empty linkage map, so any
        /// map built there is dropped after the call.
        /// </summary>
        private void processTransactionResponse(QuickBookDispatcher dispatcher, SoapSessionId session, String endTime, String response, HashSet<String> alreadyProcessedRecords)
        {
            XmlDocument responseDoc = new XmlDocument();
            HashSet<String> txnIds = new HashSet<string>();
            responseDoc.LoadXml(response);
            XmlNodeList txnList = responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/*/*/LinkedTxn[contains(TxnType, 'PurchaseOrder')]");
            QbQueryGenerator poQueryGenerator = new QbQueryGenerator(PurchaseOrderType.getTypeName(), DAOPersistent.GetSupportedXMLVersion());
            poQueryGenerator.IncludeLineItems("1");
            poQueryGenerator.IncludeLinkedTxns("0");

            foreach (XmlNode txn in txnList)
            {
                String txnId = XmlUtil.GetValueOfChildNode(txn, ConstStrings.TxnID);
                string txnIdQueryStr = "<TxnID>" + txnId + "</TxnID>";
                if (!alreadyProcessedRecords.Contains(txnId))
                {
                    alreadyProcessedRecords.Add(txnId);
                    txnIds.Add(txnIdQueryStr);
                    // A batch is sent once it holds more than 100 ids. For example, 250 new ids
                    // give batches of 101, 101 and then 48 in the final flush.
                    if (txnIds.Count > 100)
                    {
                        String txnIdsString = String.Join("\n", txnIds);
                        txnIds.Clear();
                        poQueryGenerator.WithTxnIds(txnIdsString);
                        String query = poQueryGenerator.Build();
                        String poResponse = SyncUtil.qbProcessXml(query);
                        // A PO response with any error status is skipped quietly, and its ids stay
                        // marked as processed.
                        if (!poResponse.Contains("statusSeverity=\"Error\""))
                        {
                            postProcessQuery(poResponse, dispatcher, session, new PurchaseOrderType(true), endTime, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());
                        }
                    }
                }
            }
            // Sends the ids left over after the loop, so a page with 100 or fewer new POs is sent
            // in one query.
            if (txnIds.Count > 0)
            {
                String txnIdsString = String.Join("\n", txnIds);
                poQueryGenerator.WithTxnIds(txnIdsString);
                String query = poQueryGenerator.Build();
                String poResponse = SyncUtil.qbProcessXml(query);
                if (!poResponse.Contains("statusSeverity=\"Error\""))
                {
                    postProcessQuery(poResponse, dispatcher, session, new PurchaseOrderType(true), endTime, new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());
                }
            }
        }

    }
}
