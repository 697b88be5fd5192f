/*
 * Helpers for a sync run that talks to QB through the QBXMLRP2 request processor, with all state
 * kept per thread. qbStart opens a connection and a session on the calling thread, and
 * qbProcessXml and the currency methods then send requests over them. qbStop must be called on
 * that same thread to release them. The thread action log gathers timestamped entries that the
 * sync code can read back as text. getCurrencies must run before getCurrencyName or
 * getCurrencyCode can find anything.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System.Xml;
using NorviDex.Common;
using NorviDex.Data.Database;
using NorviDex.Data.QB;
using NorviDex.Resources;
using Interop.QBXMLRP2;
using NorviDex.Source.Business.Sync;
using NorviDex.Source.Common;

namespace NorviDex.Business.Sync
{
    public static class SyncUtil
    {
        /// <summary>
        /// Each field here is ThreadStatic, so every thread starts with null and sees only its own
        /// session, counts, currency cache and log.
        /// </summary>
        [ThreadStatic] private static List<string> threadActionLog;

        [ThreadStatic]
        private static RequestProcessor2Class _qbProcessor;
        [ThreadStatic] private static string _qbSessionTicket;
        [ThreadStatic] private static SyncCounts _syncCounts;
        [ThreadStatic] private static DivvySyncCounts _divvySyncCounts;
        /// <summary>
        /// Set only after BeginSession succeeds, and cleared by qbStop.
        /// </summary>
        [ThreadStatic] private static string _companyFile;
        [ThreadStatic] private static XmlDocument _currencies;

        public static string CompanyFile
        {
            get { return _companyFile; }
        }

        public static void resetThreadActionLog()
        {
            // Discards this thread's earlier entries.
            threadActionLog = new List<string>();
        }

        public static List<string> getThreadActionLog()
        {
            // A ThreadStatic field is null on a thread that has not set it, so the list is created
            // here on first use.
            if (threadActionLog == null)
                threadActionLog = new List<string>();
            return threadActionLog;
        }

        public static void addThreadActionLogEntry(string action)
        {
            Logger.Instance.logInfo(action);
            // Each entry is prefixed with the local time, formatted by the current culture.
            getThreadActionLog().Add("[" + DateTime.Now + "] " + action);
        }

        public static void addThreadActionLogEntry(Exception exception)
        {
            Logger.Instance.logInfo(exception.ToString());
            getThreadActionLog().Add("[" + DateTime.Now + "] Exception Occurred: " + exception);
        }

        public static string getThreadActionLogAsString()
        {
            var logText = "";
            // Each entry is followed by "\n", so an empty log gives "".
            foreach (var logItem in getThreadActionLog())
            {
                logText += logItem + "\n";
            }
            return logText;
        }

        public static NorviDex.Data.Database.PlogDataSetTableAdapters.SyncSettingTableAdapter getSyncSettingTableAdapter()
        {
            // Each call builds a new adapter with its own new SQLite connection, which the caller
            // then owns.
            var syncSettingTableAdapter = new NorviDex.Data.Database.PlogDataSetTableAdapters.SyncSettingTableAdapter();
            syncSettingTableAdapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
            return syncSettingTableAdapter;
        }

        public static void qbStart(string companyPath)
        {
            // Only one session is allowed per thread; qbStop must clear _qbProcessor before
            // another qbStart on the same thread.
            if (_qbProcessor != null)
            {
                throw new Exception("Attempting to start another QB session when one is already active");
            }

            try
            {
                addThreadActionLogEntry("QB Connection Startup");

                _qbProcessor = new RequestProcessor2Class();
                IAuthPreferences authPrefs = _qbProcessor.AuthPreferences;
                // Unattended mode is required, and personal data is declared
                // unneeded, before the connection opens; these preferences are not applied to a
                // connection that is already open.
                authPrefs.PutUnattendedModePref(QBXMLRPUnattendedModePrefType.umpRequired);
                authPrefs.PutPersonalDataPref(QBXMLRPPersonalDataPrefType.pdpNotNeeded);

                addThreadActionLogEntry("    Opening Connection to QB");

                _qbProcessor.OpenConnection("YOUR-QB-APP-ID", "Milania");

                addThreadActionLogEntry("    Establishing Session to QB File: " + companyPath);

                // The ticket returned here identifies the session for every later ProcessRequest
                // and for EndSession.
                _qbSessionTicket = _qbProcessor.BeginSession(companyPath, QBFileMode.qbFileOpenMultiUser);

                addThreadActionLogEntry("QB Connection Startup Complete");

                _companyFile = companyPath;
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                addThreadActionLogEntry(comEx);
                var qbEx = new QBExceptions(comEx.Message);
                qbEx.setDefaultErrorCode();
                throw qbEx;
            }
            catch (System.Runtime.InteropServices.ExternalException extEx)
            {
                addThreadActionLogEntry(extEx);
                var qbEx = new QBExceptions(extEx.Message);
                qbEx.ErrorCode = ErrorCodes.InteropServicesCOMException;
                throw qbEx;
            }
            catch (Exception ex)
            {
                addThreadActionLogEntry(ex);
                var qbEx = new QBExceptions(ex.Message);
                qbEx.ErrorCode = ErrorCodes.UnKnowException;
                throw qbEx;
            }
        }

        public static void qbStop()
        {
            // Does nothing if no connection was started on this thread.
            if (_qbProcessor != null)
            {
                addThreadActionLogEntry("QB Connection Shutdown");

                // The connection can exist without a ticket when BeginSession never returned one,
                // so EndSession is skipped in that case.
                if (_qbSessionTicket != null)
                {
                    _qbProcessor.EndSession(_qbSessionTicket);
                }

                _qbProcessor.CloseConnection();
                // Clearing all three fields lets qbStart run again on this thread.
                _qbProcessor = null;
                _qbSessionTicket = null;
                _companyFile = null;

                addThreadActionLogEntry("QB Connection Shutdown Complete");
            }
        }

        public static string qbProcessXml(string qbXml)
        {
            // Requires qbStart to have succeeded on this thread, since the processor and ticket
            // are thread-local.
            var encodedQbXml = XmlEncode(qbXml);
            return _qbProcessor.ProcessRequest(_qbSessionTicket, encodedQbXml);
        }

        public static void setSyncCounts(SyncCounts counts)
        {
            _syncCounts = counts;
        }

        public static void setDivvySyncCounts(DivvySyncCounts counts)
        {
            _divvySyncCounts = counts;
        }

        public static SyncCounts getSyncCounts()
        {
            // The standard counts take priority; if neither has been set, null is returned.
            // Returning DivvySyncCounts here compiles only because it converts to SyncCounts.
            if (_syncCounts != null)
            {
                return _syncCounts;
            }

            return _divvySyncCounts;
        }

        /// <summary>
        /// Any character above 127 becomes a decimal numeric reference: "é" (233) becomes
        /// "&amp;#233;". A surrogate pair becomes one reference to its code point.
        /// </summary>
        public static string XmlEncode(string text)
        {
            char[] chars = text.ToCharArray();
            StringBuilder result = new StringBuilder();
            char high = '\0';
            foreach (char c in chars)
            {
                // A high surrogate writes nothing; it is held until the next char, a low
                // surrogate, joins it. For example, U+1F600 arrives as D83D DE00 and is written as
                // "&#128512;".
                if (char.IsHighSurrogate(c))
                {
                    high = c;
                    continue;
                }
                int codePoint = char.IsLowSurrogate(c) ? char.ConvertToUtf32(high, c) : Convert.ToInt32(c);
                if (codePoint > 127)
                {
                    result.AppendFormat("&#{0};", codePoint);
                }
                else
                {
                    // ASCII chars, including markup characters such as '<' and '&', are copied
                    // unchanged.
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public static XmlDocument getCurrencies()
        {
            // The result is cached on this thread for the two lookup methods below.
            string qbxmlResult = qbProcessXml(ConstStrings.CurrencyQuery);
            // An empty or null response leaves the earlier cache in place, which may be null, and
            // returns it.
            if (!string.IsNullOrEmpty(qbxmlResult))
            {
                _currencies = new XmlDocument();
                _currencies.LoadXml(qbxmlResult);
            }

            return _currencies;
        }

        public static string getCurrencyName(string currencyCode)
        {
            // Fails with CurrencyNotFound if getCurrencies has not yet run on this thread.
            if (_currencies != null)
            {
                XmlNode currencyQueryRs = _currencies.SelectSingleNode(ConstStrings.CurrencyQueryRs);
                if (currencyQueryRs != null && currencyQueryRs.HasChildNodes)
                {
                    foreach (XmlNode node in currencyQueryRs.ChildNodes)
                    {
                        // Each child node is expected to hold both a currency code and a name with
                        // text; the first match wins.
                        if (node.SelectSingleNode(ConstStrings.CurrencyRetCurrencyCode).FirstChild.Value == currencyCode)
                        {
                            return node.SelectSingleNode(ConstStrings.CurrencyRetName).FirstChild.Value;
                        }
                    }
                }
                else if (currencyCode == ConstStrings.CurrencyCodeUSD)
                {
                    return "";
                }
            }

            var qbEx = new QBExceptions(ConstStrings.CurrencyNotFoundError);
            qbEx.ErrorCode = ErrorCodes.CurrencyNotFound;
            throw qbEx;
        }

        public static string getCurrencyCode(string currencyName)
        {
            // Reverse of getCurrencyName, matching by name, with no USD fallback.
            if (_currencies != null)
            {
                XmlNode currencyQueryRs = _currencies.SelectSingleNode(ConstStrings.CurrencyQueryRs);
                if (currencyQueryRs != null && currencyQueryRs.HasChildNodes)
                {
                    foreach (XmlNode node in currencyQueryRs.ChildNodes)
                    {
                        if (node.SelectSingleNode(ConstStrings.CurrencyRetName).FirstChild.Value == currencyName)
                        {
                            return node.SelectSingleNode(ConstStrings.CurrencyRetCurrencyCode).FirstChild.Value;
                        }
                    }
                }
            }

            var qbEx = new QBExceptions(ConstStrings.CurrencyNotFoundError);
            qbEx.ErrorCode = ErrorCodes.CurrencyNotFound;
            throw qbEx;
        }

        internal static bool CheckIfUoMPrefIsEnabled(string maxXmlVersion)
        {
            try
            {
                // Sends the request directly instead of through qbProcessXml, but with the same
                // encoding.
                var qbXmlQuery = XmlEncode(QbQueryGenerator.GetUoMEnabledXml(maxXmlVersion));
                var response = _qbProcessor.ProcessRequest(_qbSessionTicket, qbXmlQuery);
                // Reports false for a null response, any error severity, or a status code of 3250.
                return !(response == null || response.Contains("statusSeverity=\"Error\"") ||
                         response.Contains("statusCode=\"3250\""));
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets false and UoM sync is
                // skipped rather than the run aborting.
                addThreadActionLogEntry("Could not fetch UoM QB prefrences. Skipping UoM Sync. Details: " + ex);
            }

            return false;
        }
    }
}
