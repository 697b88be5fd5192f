namespace NorviDex.Resources
{
    /// <summary>
    /// Names, paths, XPaths, qbXML requests and messages shared by the whole program.
    /// </summary>
    public static class ConstStrings
    {
        public const string APAccountRef = "APAccountRef";
        public const string Account = "Account";
        /// <summary>XPath of the FullName filter in AccountQueryByFullName.</summary>
        public const string AccountFullNameNode = "QBXML/QBXMLMsgsRq/AccountQueryRq/FullName";
        /// <summary>Account query by ListID that returns only the FullName; goes after RequestHead.</summary>
        public const string AccountFullNameRequest = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><AccountQueryRq><ListID></ListID><IncludeRetElement>FullName</IncludeRetElement></AccountQueryRq></QBXMLMsgsRq></QBXML>";
        /// <summary>Canned reply for an account change that is not sent to QuickBooks.</summary>
        public const string AccountModResponse = XmlHead + "<QBXML><QBXMLMsgsRs><AccountModRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"This QuickBooks version does not accept changes to accounts.\" /></QBXMLMsgsRs></QBXML>";
        /// <summary>Whole account query; DependencyHandler appends a ListID filter.</summary>
        public const string AccountQuery = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><AccountQueryRq /></QBXMLMsgsRq></QBXML>";
        /// <summary>Account query by full name; goes after RequestHead.</summary>
        public const string AccountQueryByFullName = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><AccountQueryRq><FullName></FullName></AccountQueryRq></QBXMLMsgsRq></QBXML>";
        public const string AccountQueryRs = "AccountQueryRs";
        public const string AccountRef = "AccountRef";
        public const string AccountRet = "AccountRet";
        public const string AccountModRs = "AccountModRs";
        public const string AckPollCount = "ackPollCount";
        /// <summary>Placeholder for the action (Add, Mod) in QBErrorContent.</summary>
        public const string ActionType = "#ActionType#";
        /// <summary>Suffix of an add response name; replaced by Ret to get the record name.</summary>
        public const string AddRs = "AddRs";
        public const string AddToMenu = "AddToMenu";
        public const string Amount = "Amount";
        public const string AmountDue = "AmountDue";
        /// <summary>Largest bill or purchase order amount the service accepts (decimal.Parse).</summary>
        public const string AmountDueFenlerioBillMax = "999999999.99";
        /// <summary>Application ID passed to OpenConnection; QuickBooks accepts an empty one.</summary>
        public const string AppId = "";
        /// <summary>Application name passed to OpenConnection (the name QuickBooks asks the user to authorize; same as SyncUtil.qbStart).</summary>
        public const string AppName = "Milania";
        public const string ApplicationSettings = "ApplicationSettings";
        /// <summary>Name part shared by AppliedToTxnAdd and AppliedToTxnMod.</summary>
        public const string AppliedToTxn = "AppliedToTxn";
        public const string AppliedToTxnAdd = "AppliedToTxnAdd";
        public const string AppliedToTxnMod = "AppliedToTxnMod";
        /// <summary>Lower-case registry subkey of the QuickBooks Simple Start edition.</summary>
        public const string Atomlimited = "atomlimited";
        /// <summary>Guid format with braces: {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.</summary>
        public const string GuidBracesFormat = "B";
        /// <summary>Process name (without .exe) of the listener, which is never killed.</summary>
        public const string ListenerProcess = "FenlerioQbListener";
        public const string BadUsernameOrPassword = "The user name or password is not valid.";
        public const string Bill = "Bill";
        public const string BillAdd = "BillAdd";
        public const string BillAddRq = "BillAddRq";
        public const string BillAmount = "BillAmount";
        /// <summary>Brand name shown in messages to the user.</summary>
        public const string BillBrand = "Paydesk";
        public const string BillCurrency = "BillCurrency";
        public const string BillExchangeRate = "BillExchangeRate";
        /// <summary>Element of the service's bill payment data reply (getBillFxPayData).</summary>
        public const string BillFxPayData = "//BillFxPayData";
        public const string BillLocalAmount = "BillLocalAmount";
        public const string BillMod = "BillMod";
        /// <summary>Canned reply for a change to a bill that has already been billed.</summary>
        public const string BillModHasBeenBilledResponse = XmlHead + "<QBXML><QBXMLMsgsRs><BillModRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"We cannot sync updates to Bills that have already been billed in QuickBooks. Please make updates to your Bill in QuickBooks.\" /></QBXMLMsgsRs></QBXML>";
        /// <summary>Canned reply for a bill change that is not sent to QuickBooks.</summary>
        public const string BillModResponse = XmlHead + "<QBXML><QBXMLMsgsRs><BillModRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"Bills cannot be made inactive in QuickBooks.\" /></QBXMLMsgsRs></QBXML>";
        public const string BillModRq = "BillModRq";
        public const string BillPaymentCheck = "BillPaymentCheck";
        public const string BillPaymentCheckAdd = "BillPaymentCheckAdd";
        public const string BillPaymentCheckAddRq = "BillPaymentCheckAddRq";
        public const string BillPaymentCheckMod = "BillPaymentCheckMod";
        /// <summary>Canned reply for a bill payment change that is not sent to QuickBooks.</summary>
        public const string BillPaymentCheckModResponse = XmlHead + "<QBXML><QBXMLMsgsRs><BillPaymentCheckModRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"This change to a bill payment cannot be made in QuickBooks.\" /></QBXMLMsgsRs></QBXML>";
        public const string BillPaymentCheckModRq = "BillPaymentCheckModRq";
        /// <summary>Check bill payment query by TxnID; goes after RequestHead3, #txnId# is replaced.</summary>
        public const string BillPaymentCheckQueryByTxnId = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><BillPaymentCheckQueryRq><TxnID>#txnId#</TxnID></BillPaymentCheckQueryRq></QBXMLMsgsRq></QBXML>";
        public const string BillPaymentCheckRet = "BillPaymentCheckRet";
        public const string BillPaymentCheckModRs = "BillPaymentCheckModRs";
        public const string BillPaymentCreditCard = "BillPaymentCreditCard";
        public const string BillPaymentCreditCardAdd = "BillPaymentCreditCardAdd";
        public const string BillPaymentCreditCardAddRq = "BillPaymentCreditCardAddRq";
        public const string BillPaymentCreditCardMod = "BillPaymentCreditCardMod";
        public const string BillPaymentCreditCardModRq = "BillPaymentCreditCardModRq";
        /// <summary>Credit card bill payment query by TxnID; goes after RequestHead3, #txnId# is replaced.</summary>
        public const string BillPaymentCreditCardQueryByTxnId = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><BillPaymentCreditCardQueryRq><TxnID>#txnId#</TxnID></BillPaymentCreditCardQueryRq></QBXMLMsgsRq></QBXML>";
        public const string BillPaymentCreditCardRet = "BillPaymentCreditCardRet";
        public const string BillPaymentStatus = "BillPaymentStatus";
        /// <summary>Whole bill query by TxnID (the TxnID text is filled in).</summary>
        public const string BillQueryRq = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><BillQueryRq><TxnID></TxnID></BillQueryRq></QBXMLMsgsRq></QBXML>";
        /// <summary>Whole bill query by TxnID with its line items (the TxnID text is filled in).</summary>
        public const string BillQueryRqLineItems = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><BillQueryRq><TxnID></TxnID><IncludeLineItems>true</IncludeLineItems></BillQueryRq></QBXMLMsgsRq></QBXML>";
        public const string BillRet = "BillRet";
        public const string BillModRs = "BillModRs";
        public const string BillableStatus = "BillableStatus";
        /// <summary>HKEY_CLASSES_ROOT path prefix of COM class keys.</summary>
        public const string ClsidKeyPrefix = "CLSID\\";
        public const string CLSID = "CLSID";
        public const string COMCallbackInfo = "COMCallbackInfo";
        /// <summary>Service action that lists the chart of accounts for the trial balance report.</summary>
        public const string ChartOfAccountList = "getChartOfAccounts";
        public const string Class = "Class";
        /// <summary>XPath of the FullName filter in ClassQueryByFullName.</summary>
        public const string ClassFullNameNode = "QBXML/QBXMLMsgsRq/ClassQueryRq/FullName";
        /// <summary>Class query by ListID that returns only the FullName; goes after RequestHead.</summary>
        public const string ClassFullNameRequest = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><ClassQueryRq><ListID></ListID><IncludeRetElement>FullName</IncludeRetElement></ClassQueryRq></QBXMLMsgsRq></QBXML>";
        /// <summary>Canned reply for a class change (or other unknown type) that is not sent to QuickBooks.</summary>
        public const string ClassModResponse = XmlHead + "<QBXML><QBXMLMsgsRs><ClassModRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"Changes to classes are not synced to QuickBooks.\" /></QBXMLMsgsRs></QBXML>";
        /// <summary>Whole class query; DependencyHandler appends a ListID filter.</summary>
        public const string ClassQuery = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><ClassQueryRq /></QBXMLMsgsRq></QBXML>";
        /// <summary>Class query by full name; goes after RequestHead.</summary>
        public const string ClassQueryByFullName = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><ClassQueryRq><FullName></FullName></ClassQueryRq></QBXMLMsgsRq></QBXML>";
        public const string ClassRef = "ClassRef";
        public const string ClassRet = "ClassRet";
        public const string ClassModRs = "ClassModRs";
        public const string ClearItemLines = "ClearItemLines";
        /// <summary>Clears a stored message set; goes after RequestHead, #oldMessageSetID# is replaced.</summary>
        public const string ClearRequestTemplate = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\" oldMessageSetID=\"#oldMessageSetID#\"></QBXMLMsgsRq></QBXML>";
        public const string ClickHelp = "ClickHelp";
        public const string ClickSync = "ClickSync";
        public const string ClickViewTransactionDetails = "ClickViewTransactionDetails";
        public const string Close = "Close";
        public const string Colon = ":";
        public const string CompanyFileEventOperation = "CompanyFileEventOperation";
        public const string CompanyFileEventSubscription = "CompanyFileEventSubscription";
        public const string CompanyName = "CompanyName";
        /// <summary>Company query body; follows RequestHead.</summary>
        public const string CompanyNameQuery = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><CompanyQueryRq /></QBXMLMsgsRq></QBXML>";
        public const string CompanyPath = "companypath";
        public const string CompanyStatus = "companystatus";
        public const string ConfigBackup = "\\config_backup.xml";
        public const string ConfigFile = "\\config.xml";
        public const string CorrectFolderName = "Please correct the folder name and try again.";
        public const string Cost = "Cost";
        /// <summary>Content of a new config.xml; SystemProperties reads its elements by tag name.</summary>
        public const string CreatingConfigFile = "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><ApplicationSettings>"
            + "<OnLineHelp>http://127.0.0.1:8085/help</OnLineHelp><HostName>http://127.0.0.1:8085</HostName><TimeOut>900</TimeOut>"
            + "<PlugInUpgradeURL>http://127.0.0.1:8085/upgrade</PlugInUpgradeURL><DomainAddress>http://127.0.0.1:8085</DomainAddress>"
            + "<Debug>False</Debug></ApplicationSettings></configuration>";
        /// <summary>Creates the tables of a new local store in their current layout.</summary>
        public const string CreatingSQLScript = "CREATE TABLE setting (companypath TEXT, companystatus TEXT, milaniacompany TEXT, email TEXT, errorcode INTEGER, "
            + "timecount TEXT, intervaltime TEXT, mseconds INTEGER, password TEXT, qbcompany TEXT, preseesionorgnum TEXT, presessionid TEXT, "
            + "presessionorgnumver TEXT, currentlogfile TEXT, presessionorgname TEXT, presessionbatchsize TEXT, presessionbatchsizever TEXT, "
            + "presessionallowed TEXT, presessionallowedver TEXT, lastsynctime TEXT, isshellorg TEXT, "
            + "CONSTRAINT SETTING_PK PRIMARY KEY (companypath, milaniacompany)); "
            + "CREATE TABLE synctime (objtype TEXT, company TEXT, lastsynctime TEXT, currentstarttime TEXT, issynced TEXT, isdaylightsaving TEXT, "
            + "CONSTRAINT SYNCTIME_PK PRIMARY KEY (objtype, company)); "
            + "CREATE TABLE errorrecovery (qbfile TEXT, milaniacompany TEXT, response TEXT, "
            + "CONSTRAINT ERRORRECOVERY_PK PRIMARY KEY (qbfile, milaniacompany));";
        public const string CurrencyCodeUSD = "USD";
        public const string CurrencyNotFoundError = "Your currency was not found in QuickBooks. Turn on multicurrency and add the currency in QuickBooks, then sync again.";
        /// <summary>Complete currency list request; currencies need qbXML 8.0.</summary>
        public const string CurrencyQuery = "<?xml version=\"1.0\" encoding=\"utf-8\"?><?qbxml version=\"8.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><CurrencyQueryRq /></QBXMLMsgsRq></QBXML>";
        public const string CurrencyQueryRs = "/QBXML/QBXMLMsgsRs/CurrencyQueryRs";
        public const string CurrencyRef = "CurrencyRef";
        public const string CurrencyRefFullName = "CurrencyRef/FullName";
        /// <summary>Relative to a CurrencyRet node.</summary>
        public const string CurrencyRetCurrencyCode = "CurrencyCode";
        /// <summary>Relative to a CurrencyRet node.</summary>
        public const string CurrencyRetName = "Name";
        public const string CurrentLogFile = "currentlogfile";
        public const string CurrentStartTime = "currentstarttime";
        /// <summary>Whole customer (job) query; DependencyHandler appends a ListID filter.</summary>
        public const string CustomerQuery = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><CustomerQueryRq /></QBXMLMsgsRq></QBXML>";
        public const string CustomerRef = "CustomerRef";
        /// <summary>Customer type name (also the ListDelType value).</summary>
        public const string Customer = "Customer";
        /// <summary>SQLite connection string up to the .db3 path, which is appended.</summary>
        public const string DataSource = "Data Source=";
        /// <summary>qbXML date-time without the offset; the caller appends the time zone (+hh:mm).</summary>
        public const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss";
        public const string Debug = "Debug";
        /// <summary>qbXML version in RequestHead, replaced by the negotiated version.</summary>
        public const string DefaultVersion = "4.0";
        public const string DefaultHostAddress = "http://127.0.0.1:8085";
        public const string DeletedPath = "RequestTemplates/Deleted";
        public const string DeliverAlways = "DeliverAlways";
        public const string DeliveryPolicy = "DeliveryPolicy";
        /// <summary>Start of the temporary ids the service gives records that are not yet in QuickBooks.</summary>
        public const string DependencyIdPrefix = "TMP-";
        public const string Detail = "Details:";
        public const string DomainAddress = "DomainAddress";
        /// <summary>Service address (no trailing slash) written when config.xml has no DomainAddress.</summary>
        public const string DomainAddressValue = "http://127.0.0.1:8085";
        public const string EXE = ".exe";
        public const string EditSequence = "/EditSequence";
        public const string EditSequenceMaxLen = "16";
        public const string EditSequenceNodeName = "EditSequence";
        /// <summary>Node type name for XmlDocument.CreateNode.</summary>
        public const string Element = "element";
        public const string Email = "email";
        /// <summary>First QuickBooks major version no longer supported (2010).</summary>
        public const string EndVersion = "20";
        public const string Error = "Error";
        /// <summary>Column of the setting table; also the error code label in RegisterAndChecker.</summary>
        public const string ErrorCode = "errorcode";
        public const string ErrorFieldEmptyLeft = "The field \"";
        public const string ErrorFieldEmptyRight = "\" must not be empty.";
        public const string ErrorInConfigFile = "There is an error in the configuration file (config.xml).";
        public const string CorrectFileOrReinstall = "Please correct the file or reinstall the application.";
        public const string TimeOutRangeError = "The TimeOut value must be a number from 1 to 2147483.";
        public const string ErrorMessage = "Message: ";
        public const string QuickBooksReturnedError = "QuickBooks returned an error:";
        public const string EventTag = "EventTag";
        public const string ExchangeRate = "ExchangeRate";
        /// <summary>Attribute telling the service what was done (Add, Deactivate, Update, Delete).</summary>
        public const string ExecutedAction = "executedAction";
        public const string ExpenseLineAdd = "ExpenseLineAdd";
        public const string ExpenseLineMod = "ExpenseLineMod";
        public const string ExpenseLineRet = "ExpenseLineRet";
        public const string FailCreate = "Failed to create the folder ";
        public const string False = "False";
        /// <summary>Form field that carries the JSON payload posted to the QuickBooks service.</summary>
        public const string FenlerioApiContextData = "fenlerioApiContextData";
        public const string File = "File";
        public const string FromDeletedDate = "DeletedDateRangeFilter/FromDeletedDate";
        public const string FromModifyDateNode = "/FromModifiedDate";
        public const string FullName = "FullName";
        /// <summary>CLSID of the listener, the same as RegisterAndChecker.guid.</summary>
        public const string ListenerClsid = "{62447F81-CC95-446F-8201-94F0614E49D5}";
        /// <summary>Subscriber ID of the company file event subscription.</summary>
        public const string CompanyFileEventSubscriberId = "{A8D6CA0E-A907-4130-B763-D11511742C8E}";
        /// <summary>Subscriber ID of the menu subscription.</summary>
        public const string MenuSubscriberId = "{97C67B5F-3925-422C-A076-3B10E2E20BB7}";
        public const string HasBeenBilled = "HasBeenBilled";
        public const string HelpMenu = "Milania Sync Help";
        public const string HostName = "HostName";
        /// <summary>Host query body; sent alone or after RequestHeadV8.</summary>
        public const string HostQuery = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><HostQueryRq /></QBXMLMsgsRq></QBXML>";
        public const string IllegalCharacter = "The folder path contains characters that are not allowed.";
        public const string ImportPath = "RequestTemplates/Import/";
        /// <summary>Start of time; anything before 1990-01-02 counts as never synced.</summary>
        public const string InitialDateTime = "1990-01-01";
        public const string InstallLog = "Install.log";
        public const string InstallHistoryKey = "SOFTWARE\\Milania\\QBPlugIn\\InstallHistory";
        public const string IntervalMs = "intervalMs";
        public const string IntervalTime = "intervaltime";
        public const string InvalidAccountRefListIDError = "Your account was not found in QuickBooks. Check that the account exists and is active, then sync again.";
        public const string InvoiceRet = "InvoiceRet";
        public const string InvoiceRetTxnDate = "TxnDate";
        public const string IsActive = "//IsActive";
        public const string IsDaylightSaving = "isdaylightsaving";
        public const string IsFullyReceived = "IsFullyReceived";
        public const string IsManuallyClosed = "IsManuallyClosed";
        public const string IsSynced = "issynced";
        public const string ItemLineAdd = "ItemLineAdd";
        public const string ItemLineMod = "ItemLineMod";
        public const string ItemLineRet = "ItemLineRet";
        /// <summary>Whole item query (all item kinds); DependencyHandler appends a ListID filter.</summary>
        public const string ItemQuery = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><ItemQueryRq /></QBXMLMsgsRq></QBXML>";
        public const string ItemRef = "ItemRef";
        /// <summary>Opens a journal entry add; follows RequestHead3, then the lines, then JournalEntryAddRqTail.</summary>
        public const string JournalEntryAddRqHead = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><JournalEntryAddRq><JournalEntryAdd>";
        public const string JournalEntryAddRqTail = "</JournalEntryAdd></JournalEntryAddRq></QBXMLMsgsRq></QBXML>";
        /// <summary>Credit line; #accountId#, #amount# and #memo# are replaced.</summary>
        public const string JournalEntryCreditLine = "<JournalCreditLine><AccountRef><ListID>#accountId#</ListID></AccountRef><Amount>#amount#</Amount><Memo>#memo#</Memo></JournalCreditLine>";
        /// <summary>Debit line; #accountId#, #amount# and #memo# are replaced.</summary>
        public const string JournalEntryDebitLine = "<JournalDebitLine><AccountRef><ListID>#accountId#</ListID></AccountRef><Amount>#amount#</Amount><Memo>#memo#</Memo></JournalDebitLine>";
        /// <summary>Canned reply for a journal entry change that is not sent to QuickBooks.</summary>
        public const string JournalEntryModResponse = XmlHead + "<QBXML><QBXMLMsgsRs><JournalEntryModRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"Changes to journal entries are not synced to QuickBooks.\" /></QBXMLMsgsRs></QBXML>";
        public const string LastSyncTime = "lastsynctime";
        public const string Line = " - ";
        /// <summary>Element added to a bill item line to name the purchase order line it bills.</summary>
        public const string LinkedLineTxnID = "LinkedLineTxnID";
        public const string LinkedTxn = "LinkedTxn";
        public const string ListByIdPath = "RequestTemplates/ListById/";
        public const string ListDelTypeNode = "ListDelType";
        public const string ListDeletedRet = "ListDeletedRet";
        public const string ListDeletedRq = "RequestTemplates/Deleted/ListDeletedQueryRq";
        public const string ListID = "ListID";
        /// <summary>XPath step appended to a record name, e.g. "VendorRet" + ListIdNode.</summary>
        public const string ListIdNode = "/ListID";
        public const string LocalMachine = "HKEY_LOCAL_MACHINE\\";
        public const string LocalServer32 = "LocalServer32";
        public const string LogExName = ".log";
        public const string LoginErrorInternalError = "The online service had an internal error. Please try again later.";
        public const string Logs = "\\Logs";
        public const string LongPath = "The path is too long.";
        /// <summary>Start of the PathTooLongException message, removed before the rest is shown.</summary>
        public const string LongPathErrorMessage = "The specified path, file name, or both are too long.";
        public const string MSeconds = "mseconds";
        public const string MaxVersion = "13.0";
        public const string MenuExtensionSubscription = "MenuExtensionSubscription";
        public const string MenuItem = "MenuItem";
        public const string MenuText = "MenuText";
        public const string NoSupportedQuickBooks = "No supported version of QuickBooks was found on this computer. The installation will stop.";
        public const string MessageFileNotAccessible = "Could not open the specified QuickBooks company data file.";
        public const string MessageForUnknown = "Please contact customer support.";
        public const string MessageModalDialogOpen = "A modal dialog box is showing in the QuickBooks user interface.";
        public const string MessageNoPermission = "The QuickBooks company data file is currently open in a mode other than the one specified by your application.";
        public const string MessageNotAutomaticallyLogin = "This application is not allowed to log into this QuickBooks company data file automatically.";
        public const string MessageQBAccessDenied = "The QuickBooks user has denied access.";
        public const string MessageQBNotOpen = "Could not start QuickBooks.";
        public const string MessageSetStatusCode = "messageSetStatusCode";
        public const string MessageTitle = "QuickBooks check";
        public const string MessageXMLError = "QuickBooks found an error when parsing the provided XML text stream.";
        public const string MilaniaAbout = "MilaniaAbout";
        public const string MilaniaCompany = "milaniacompany";
        public const string MilaniaDashBoard = "MilaNiaDashboard";
        public const string MilaniaExport = "MilaniaExport";
        public const string MilaniaHistory = "MilaniaHistory";
        /// <summary>Attribute carrying the service's record id in the sync results.</summary>
        public const string MilaniaId = "milaniaID";
        public const string MilaniaImport = "MilaniaImport";
        /// <summary>Process name of the listener that RegisterAndChecker registers.</summary>
        public const string MilaniaListener = "FenlerioQbListener";
        public const string MilaniaProxy = "MilaniaProxy";
        public const string MilaniaReader = "MilaniaReader";
        public const string MilaniaSetting = "MilaniaSetting";
        public const string MilaniaSync = "MilaniaSync";
        public const string MilaniaWriter = "MilaniaWriter";
        public const string ModRequestName = "Mod";
        public const string ModRq = "ModRq";
        public const string ModifyDateRange = "/ModifiedDateRangeFilter";
        public const string MsgsNode = "QBXML/QBXMLMsgsRs";
        public const string MsgsRsNode = "QBXML/QBXMLMsgsRs";
        public const string Name = "Name";
        public const string Netherlands = "Netherlands";
        public const string NewMessageSetId = "newMessageSetID";
        /// <summary>Status set when QuickBooks reports success but returns no record id.</summary>
        public const string NoAcctIdError = "-5051";
        public const string NoPermissionToAccess = "You do not have permission to access this folder.";
        public const string NoQuickBooksMessage = "QuickBooks is not installed on this computer. Install QuickBooks, then run this setup again.";
        public const string NoSlashMilania = "Milania";
        public const string Note = "Note";
        public const string QBStatusCode_3180 = "3180";
        /// <summary>Placeholder for the entity name in QBErrorContent.</summary>
        public const string ObjectType = "#ObjectType#";
        public const string OnLineHelp = "OnLineHelp";
        public const string XmlVersion = "1.0";
        public const string OnlySimpleStartVersionMessage1 = "Only QuickBooks Simple Start is installed on this computer.";
        public const string OnlySimpleStartVersionMessage2 = "Milania Sync needs QuickBooks Pro, Premier or Enterprise.";
        public const string Open = "Open";
        public const string OperationType = "operationType";
        /// <summary>Separator between a parent's and a child's name in a qbXML FullName.</summary>
        public const string ParentPrefix = ":";
        public const string ParentRef = "ParentRef";
        public const string Password = "password";
        public const string Path = "Path";
        public const string PayeeEntityRef = "PayeeEntityRef";
        public const string PaymentAmount = "PaymentAmount";
        public const string PlogFile = "\\Plog.db3";
        /// <summary>Plug-in id sent with imports and batch export downloads.</summary>
        public const string PlugInIdQBXMLV8 = "QBXMLV8";
        public const string PlugInUpgradeURL = "PlugInUpgradeURL";
        public const string PlugName = "Milania Sync";
        /// <summary>Temporary log folder, relative to the install folder the uninstaller runs in.</summary>
        public const string PluginLogs = "QBPlugInLogs";
        public const string Plus = "+";
        /// <summary>Marker in a login result's orgName; the pod address follows it.</summary>
        public const string PodEndPointURLParam = "podEndPointUrl=";
        public const string PreSessionOrgNum = "preseesionorgnum";
        public const string PreSessionAllowed = "presessionallowed";
        public const string PreSessionAllowedVer = "presessionallowedver";
        public const string PreSessionBatchSize = "presessionbatchsize";
        public const string PreSessionBatchSizeVer = "presessionbatchsizever";
        public const string PreSessionId = "presessionid";
        public const string PreSessionOrgName = "presessionorgname";
        public const string PreSessionOrgNumVer = "presessionorgnumver";
        /// <summary>Body of the preferences query; follows RequestHead or RequestHeadV8.</summary>
        public const string PreferenceQuery = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><PreferencesQueryRq /></QBXMLMsgsRq></QBXML>";
        public const string PurchaseOrder = "PurchaseOrder";
        public const string PurchaseOrderLineRet = "PurchaseOrderLineRet";
        public const string PurchaseOrderRet = "PurchaseOrderRet";
        public const string QBCompany = "qbcompany";
        /// <summary>Reply used when QuickBooks gave none; ObjectType and ActionType are replaced.</summary>
        public const string QBErrorContent = XmlHead + "<QBXML><QBXMLMsgsRs><#ObjectType##ActionType#Rs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"QuickBooks did not answer the request.\" /></QBXMLMsgsRs></QBXML>";
        public const string QBFundPaymentAccountId = "qbFundPaymentAccountId";
        public const string QBFxGainLossAccountId = "qbFxGainLossAccountId";
        /// <summary>Reply used when QuickBooks gave none to a list delete.</summary>
        public const string QBListDelErrorContent = XmlHead + "<QBXML><QBXMLMsgsRs><ListDelRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"QuickBooks did not answer the delete request.\" /></QBXMLMsgsRs></QBXML>";
        public const string SlashQBPlugIn = "\\QBPlugIn";
        public const string QBStatusCode_3000 = "3000";
        public const string QBStatusCode_3140 = "3140";
        public const string QBStatusCode_3210 = "3210";
        /// <summary>Start of the QuickBooks 3210 message for a link to a transaction that cannot be used.</summary>
        public const string QBStatusMessage_3210_InvalidTxn = "The \"LinkToTxn\" field has an invalid value";
        /// <summary>Start of the QuickBooks 3000 message for an unknown id.</summary>
        public const string QBStatusMessage_InvalidListId = "The given object ID";
        /// <summary>Start of the QuickBooks 3140 message for an accounts payable account that does not fit.</summary>
        public const string QBStatusMessage_InvalidReferenceAccountPayable = "There is an invalid reference to QuickBooks Accounts Payable";
        /// <summary>Reply used when QuickBooks gave none to a transaction delete.</summary>
        public const string QBTxnDelErrorContent = XmlHead + "<QBXML><QBXMLMsgsRs><TxnDelRs requestID=\"\" statusCode=\"2\" statusSeverity=\"Error\" statusMessage=\"QuickBooks did not answer the delete request.\" /></QBXMLMsgsRs></QBXML>";
        public const string QBW32 = "QBW32";
        public const string QBXML = "QBXML";
        /// <summary>Relative XPath: also used from a wrapper element whose child is QBXML.</summary>
        public const string QBXMLMsgsNode = "QBXML/QBXMLMsgsRq";
        public const string QBXMLMsgsPath = "RequestTemplates/Request/QBXML/QBXMLMsgsRq";
        public const string QBXMLMsgsRq = "QBXMLMsgsRq";
        public const string QBXMLMsgsRs = "QBXMLMsgsRs";
        public const string QBXMLMsgsRsNode = "QBXML/QBXMLMsgsRs";
        public const string QBXMLNode = "QBXML";
        public const string QBXMLSubscriptionMsgsRq = "QBXMLSubscriptionMsgsRq";
        /// <summary>Data of the qbxml processing instruction of subscription requests.</summary>
        public const string QBXMLVersion = "version=\"4.0\"";
        public const string QBsKey = "SOFTWARE\\Intuit\\QuickBooks";
        public const string QBsKey6432 = "SOFTWARE\\Wow6432Node\\Intuit\\QuickBooks";
        public const string Quantity = "Quantity";
        public const string QueryRq = "QueryRq";
        public const string QueryRs = "QueryRs";
        public const string QuickBooksDispatcher = "/ws/QuickBookDispatcher";
        public const string QuickBooksKey = "SOFTWARE\\Intuit\\QuickBooks";
        public const string QuickBooksService = "/ws/QuickBooksService";
        public const string Rate = "Rate";
        public const string RefNumber = "RefNumber";
        /// <summary>XML declaration and qbXML version only; a QBXML element follows. DefaultVersion is replaced by the negotiated one.</summary>
        public const string RequestHead = XmlHead + "<?qbxml version=\"" + DefaultVersion + "\"?>";
        /// <summary>As RequestHead, fixed at qbXML 3.0.</summary>
        public const string RequestHead3 = XmlHead + "<?qbxml version=\"3.0\"?>";
        /// <summary>qbXML prolog at version 8.0; the QBXML element follows.</summary>
        public const string RequestHeadV8 = "<?xml version=\"1.0\" encoding=\"utf-8\"?><?qbxml version=\"8.0\"?>";
        public const string RequestHeadXml = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"></QBXMLMsgsRq></QBXML>";
        public const string RequestNode = "RequestTemplates/Request";
        /// <summary>Template document: Request holds the envelope that is sent; ListById, Import and Deleted hold the query templates copied into it.</summary>
        public const string RequestXml = "<RequestTemplates><Request><QBXML><QBXMLMsgsRq onError=\"continueOnError\" /></QBXML></Request><ListById><AccountQueryRq><ListID /></AccountQueryRq><ClassQueryRq><ListID /></ClassQueryRq><VendorQueryRq><ListID /></VendorQueryRq><CustomerQueryRq><ListID /></CustomerQueryRq><ItemServiceQueryRq><ListID /></ItemServiceQueryRq><BillQueryRq><TxnID /><IncludeLinkedTxns>true</IncludeLinkedTxns></BillQueryRq><BillPaymentCheckQueryRq><TxnID /></BillPaymentCheckQueryRq><BillPaymentCreditCardQueryRq><TxnID /></BillPaymentCreditCardQueryRq><CheckQueryRq><TxnID /></CheckQueryRq><VendorCreditQueryRq><TxnID /></VendorCreditQueryRq><JournalEntryQueryRq><TxnID /></JournalEntryQueryRq><InvoiceQueryRq><TxnID /></InvoiceQueryRq><ReceivePaymentQueryRq><TxnID /></ReceivePaymentQueryRq><CreditCardChargeQueryRq><TxnID /></CreditCardChargeQueryRq><CreditCardCreditQueryRq><TxnID /></CreditCardCreditQueryRq></ListById><Import><AccountQueryRq><ActiveStatus>All</ActiveStatus><FromModifiedDate /><ToModifiedDate /></AccountQueryRq><ClassQueryRq><ActiveStatus>All</ActiveStatus><FromModifiedDate /><ToModifiedDate /></ClassQueryRq><VendorQueryRq><ActiveStatus>All</ActiveStatus><FromModifiedDate /><ToModifiedDate /></VendorQueryRq></Import><Deleted><ListDeletedQueryRq><ListDelType /><DeletedDateRangeFilter><FromDeletedDate /><ToDeletedDate /></DeletedDateRangeFilter></ListDeletedQueryRq></Deleted></RequestTemplates>";
        /// <summary>Empty response message set; goes after XmlHead.</summary>
        public const string ResponseHeadXml = "<QBXML><QBXMLMsgsRs></QBXMLMsgsRs></QBXML>";
        public const string Ret = "Ret";
        public const string SalesOrPurchase = "SalesOrPurchase";
        public const string SentPayAmount = "SentPayAmount";
        public const string SentPayCurrency = "SentPayCurrency";
        public const string SentPayExchangeRate = "SentPayExchangeRate";
        public const string SentPayLocalAmount = "SentPayLocalAmount";
        /// <summary>Base time of the millisecond offsets sent for record times.</summary>
        public const string ServerTime = "1970-01-01T00:00:00";
        public const string SetPermissionToUser = "Please give your Windows user write access to it.";
        public const string Severity = "Severity: ";
        public const string ShortFolderName = "Please choose a shorter folder name.";
        public const string ShowFixYourSync = "showFixYourSync";
        public const string Slash = "\\";
        public const string SlashMilania = "\\Milania";
        public const string Space = " ";
        /// <summary>First supported QuickBooks major version (2005).</summary>
        public const string StartVersion = "15";
        public const string StatusCode = "statusCode";
        public const string StatusMessage = "statusMessage";
        public const string StatusSeverity = "statusSeverity";
        public const string StopInstallTitle = "Installation stopped";
        public const string Submenu = "Submenu";
        public const string SubscriberID = "SubscriberID";
        public const string SubscriptionDelRq = "SubscriptionDelRq";
        public const string SubscriptionDelRs = "SubscriptionDelRs";
        public const string SubscriptionType = "SubscriptionType";
        /// <summary>qbXML status code of a request that succeeded.</summary>
        public const string Succeed = "0";
        public const string SupportedQBXMLVersion = "SupportedQBXMLVersion";
        public const string SyncBills2Way = "syncBills2Way";
        public const string SyncCardTransaction = "syncCardTransaction";
        public const string SyncMenu = "Sync with Milania";
        public const string SyncPollCount = "syncPollCount";
        public const string SyncQbTxnStartDate = "syncQbTxnStartDate";
        public const string SyncStaleTimeInHour = "syncStaleTimeInHour";
        public const string TheNetherlands = "The Netherlands";
        public const string ThreeWayMatchFailedMissingDimensionBill = "Three-way match failed: the bill has two or more item lines with the same item, customer, amount and class.";
        public const string ThreeWayMatchFailedMissingDimensionIR = "Three-way match failed: the item receipt has two or more item lines with the same item, customer, amount and class.";
        public const string TimeCount = "timecount";
        public const string TimeCreated = "TimeCreated";
        public const string TimeDeleted = "TimeDeleted";
        public const string TimeFormatError = "A stored sync time is not in a valid time format.";
        public const string TimeModified = "TimeModified";
        public const string TimeOut = "TimeOut";
        /// <summary>Gives "date +hh:mm"; the part after the space is the UTC offset.</summary>
        public const string TimezoneUsed = "yyyy-MM-dd zzz";
        public const string Title = "Milania Sync for QuickBooks";
        public const string ToDeletedDate = "DeletedDateRangeFilter/ToDeletedDate";
        public const string ToModifyDateNode = "/ToModifiedDate";
        public const string TotalAmount = "TotalAmount";
        public const string TrialBalanceQbRequestSize = "trialBalanceQbRequestSize";
        /// <summary>Service action that receives the trial balance of the chart of accounts.</summary>
        public const string TrialBalanceReport = "postTrialBalanceReport";
        /// <summary>XPath of the delete type under a delete request (TxnDelRq, and ListDelRq so list deletes do not fail).</summary>
        public const string TxnDelTypeNode = "TxnDelType|ListDelType";
        public const string TxnID = "TxnID";
        /// <summary>XPath step appended to a record name, e.g. "BillRet" + TxnIdNode.</summary>
        public const string TxnIdNode = "/TxnID";
        public const string TxnLineID = "TxnLineID";
        public const string TxnType = "TxnType";
        public const string UI = "UI";
        public const string UIEventSubscriptionAdd = "UIEventSubscriptionAdd";
        public const string UIEventSubscriptionAddRq = "UIEventSubscriptionAddRq";
        public const string UIEventSubscriptionAddRs = "UIEventSubscriptionAddRs";
        public const string UIExtension = "UIExtension";
        public const string UIExtensionSubscriptionAdd = "UIExtensionSubscriptionAdd";
        public const string UIExtensionSubscriptionAddRq = "UIExtensionSubscriptionAddRq";
        public const string UIExtensionSubscriptionAddRs = "UIExtensionSubscriptionAddRs";
        public const string USA = "USA";
        /// <summary>Registry edition subkey that does not count as a usable QuickBooks edition.</summary>
        public const string UnavailableEdition = "atomlimited";
        public const string UninstallSlashSwitch = "/uninstall";
        public const string UninstallDashSwitch = "-uninstall";
        public const string UninstallerProcess = "MilaniaUninstall";
        public const string UnitedStates = "United States";
        public const string UnknownWorkspaceError = "An unknown error occurred while preparing the workspace folder.";
        public const string Url = "url";
        /// <summary>QuickBooks' full name of the US dollar currency.</summary>
        public const string UsdCurrency = "US Dollar";
        public const string UseProtectedData = "useProtectedData";
        /// <summary>Registry key (HKCU, then HKLM) whose default value is the data folder.</summary>
        public const string UserFolderKey = "SOFTWARE\\Milania\\UserFolder";
        public const string Vendor = "Vendor";
        public const string VendorAdd = "VendorAdd";
        public const string VendorAddRq = "VendorAddRq";
        public const string VendorAddressCountry = "VendorAddress/Country";
        /// <summary>XPath of the FullName filter in VendorQueryByFullName.</summary>
        public const string VendorFullNameNode = "QBXML/QBXMLMsgsRq/VendorQueryRq/FullName";
        public const string VendorMod = "VendorMod";
        public const string VendorModRq = "VendorModRq";
        /// <summary>Whole vendor query; DependencyHandler appends a ListID filter.</summary>
        public const string VendorQuery = RequestHead + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><VendorQueryRq /></QBXMLMsgsRq></QBXML>";
        /// <summary>Vendor query by full name; goes after RequestHead.</summary>
        public const string VendorQueryByFullName = "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><VendorQueryRq><FullName></FullName></VendorQueryRq></QBXMLMsgsRq></QBXML>";
        public const string VendorRef = "VendorRef";
        public const string VendorRet = "VendorRet";
        public const string ViewTransactionDetailsMenu = "View Transaction Details";
        public const string XmlHead = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        /// <summary>Word in the messages above that a fee type replaces.</summary>
        public const string Your = "Your";
        public const string TwoDigitFormat = "00";
        public const string cannotConvertItemReceiptToBill = "Your item receipt could not be converted to a bill. Convert the item receipt to a bill in QuickBooks.";
        public const string enableSyncTrialBalanceReport = "enableSyncTrialBalanceReport";
        public const string enabled3WayMatch = "enabled3WayMatch";
        public const string lastSyncBankBalanceDate = "lastSyncBankBalanceDate";
        public const string qbdTrialBalanceReportSize = "qbdTrialBalanceReportSize";
        public const string results = "results";
        public const string syncPurchaseOrder = "syncPurchaseOrder";
        public const string updateBankBalanceDate = "updateBankBalanceDate";
    }
}
