// Stand-in for QuickBooks Desktop's request processor (the COM library Interop.QBXMLRP2), used
// because QuickBooks Desktop is a host program that cannot be had here. It keeps a company file as
// a plain XML file of qbXML Ret records (see sample-company.xml) and answers qbXML requests against
// it; subscriptions are kept in QBStandIn/subscriptions.xml under the ApplicationData folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Interop.QBXMLRP2
{
    /// <summary>
    /// How a company file is opened; the stand-in accepts every mode alike.
    /// </summary>
    public enum QBFileMode
    {
        qbFileOpenMultiUser = 1,
        qbFileOpenDoNotCare = 2
    }

    /// <summary>
    /// Whether the application needs personal data; recorded only.
    /// </summary>
    public enum QBXMLRPPersonalDataPrefType
    {
        pdpNotNeeded = 2
    }

    /// <summary>
    /// Whether the application runs unattended; recorded only.
    /// </summary>
    public enum QBXMLRPUnattendedModePrefType
    {
        umpRequired = 1
    }

    /// <summary>
    /// Authorization preferences put before OpenConnection.
    /// </summary>
    public interface IAuthPreferences
    {
        void PutPersonalDataPref(QBXMLRPPersonalDataPrefType pref);

        void PutUnattendedModePref(QBXMLRPUnattendedModePrefType pref);
    }

    /// <summary>
    /// The request processor: OpenConnection, BeginSession on a company file, ProcessRequest with the
    /// ticket, EndSession, CloseConnection. Errors are thrown as COMException, as the real one does.
    /// </summary>
    public class RequestProcessor2Class
    {
        /// <summary>Thrown by BeginSession when the company file is missing or unreadable.</summary>
        public const string FileNotOpenedMessage = "Could not open the specified QuickBooks company data file.";

        /// <summary>Thrown by any call that needs a connection before OpenConnection.</summary>
        public const string NoConnectionMessage = "The OpenConnection method has not been called or it did not succeed.";

        /// <summary>Thrown when the ticket names no session begun on this processor.</summary>
        public const string BadTicketMessage = "The BeginSession method has not been called or it did not succeed.";

        /// <summary>Thrown when the request is not qbXML.</summary>
        public const string ParseErrorMessage = "QuickBooks found an error when parsing the provided XML text stream.";

        private static readonly object FileLock = new object();

        private readonly AuthPrefs authPreferences = new AuthPrefs();

        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        /// <summary>
        /// Iterator state of this processor: iteratorID to the keys of the records still to return.
        /// </summary>
        private readonly Dictionary<string, List<string>> iterators = new Dictionary<string, List<string>>();

        private bool connected;

        public IAuthPreferences AuthPreferences
        {
            get { return authPreferences; }
        }

        public void OpenConnection(string appID, string appName)
        {
            connected = true;
        }

        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            CheckConnected();
            if (string.IsNullOrEmpty(qbFileName) || !File.Exists(qbFileName))
            {
                throw new COMException(FileNotOpenedMessage, unchecked((int)0x80040403));
            }
            string ticket = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            sessions[ticket] = qbFileName;
            return ticket;
        }

        public void EndSession(string ticket)
        {
            CheckConnected();
            if (ticket == null || !sessions.Remove(ticket))
            {
                throw new COMException(BadTicketMessage, unchecked((int)0x80040412));
            }
        }

        /// <summary>
        /// Closes the connection and every session still open on it; closing twice is harmless.
        /// </summary>
        public void CloseConnection()
        {
            connected = false;
            sessions.Clear();
        }

        /// <summary>
        /// Answers a QBXMLMsgsRq against the session's company file, read afresh for every call.
        /// </summary>
        public string ProcessRequest(string ticket, string inputRequest)
        {
            CheckConnected();
            string path;
            if (ticket == null || !sessions.TryGetValue(ticket, out path))
            {
                throw new COMException(BadTicketMessage, unchecked((int)0x80040412));
            }
            XElement msgs = Parse(inputRequest).Element("QBXMLMsgsRq");
            if (msgs == null)
            {
                throw new COMException(ParseErrorMessage, unchecked((int)0x80040400));
            }
            lock (FileLock)
            {
                XDocument company;
                try
                {
                    company = XDocument.Load(path);
                }
                catch (Exception)
                {
                    throw new COMException(FileNotOpenedMessage, unchecked((int)0x80040403));
                }
                return Wrap(new CompanyFile(company, path, iterators).Process(msgs));
            }
        }

        /// <summary>
        /// Answers a QBXMLSubscriptionMsgsRq; needs a connection but no session.
        /// </summary>
        public string ProcessSubscription(string inputRequest)
        {
            CheckConnected();
            XElement msgs = Parse(inputRequest).Element("QBXMLSubscriptionMsgsRq");
            if (msgs == null)
            {
                throw new COMException(ParseErrorMessage, unchecked((int)0x80040400));
            }
            lock (FileLock)
            {
                return Wrap(Subscriptions.Process(msgs));
            }
        }

        private void CheckConnected()
        {
            if (!connected)
            {
                throw new COMException(NoConnectionMessage, unchecked((int)0x80040411));
            }
        }

        private static XElement Parse(string request)
        {
            try
            {
                return XDocument.Parse(request.Trim()).Root;
            }
            catch (Exception)
            {
                throw new COMException(ParseErrorMessage, unchecked((int)0x80040400));
            }
        }

        private static string Wrap(XElement messageSet)
        {
            return "<?xml version=\"1.0\" ?>" + new XElement("QBXML", messageSet).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Keeps the preferences put; they change nothing here.
        /// </summary>
        private class AuthPrefs : IAuthPreferences
        {
            public QBXMLRPPersonalDataPrefType PersonalData;

            public QBXMLRPUnattendedModePrefType UnattendedMode;

            public void PutPersonalDataPref(QBXMLRPPersonalDataPrefType pref)
            {
                PersonalData = pref;
            }

            public void PutUnattendedModePref(QBXMLRPUnattendedModePrefType pref)
            {
                UnattendedMode = pref;
            }
        }
    }
}
