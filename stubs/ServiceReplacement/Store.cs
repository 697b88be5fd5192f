// Part of the stand-in for the online service (see Program.cs): access to its data folder.
//
// Data folder layout (JSON and XML files, read anew on every call, so they can be edited while the
// service runs; sample-data/ is a folder to start from):
//   accounts.json                 the accounts: login, password, orgName, isShellOrg, batchSize, companies
//   sessions.json                 open sessions: session id -> login
//   logs/<login>/                 uploaded session logs (Upload.cs)
//   orgs/<login>/                 one org per login:
//     preferences.json            sync preferences handed out by getSyncPreferences (name -> value);
//                                 updateBankBalanceDate sets lastSyncBankBalanceDate in it
//     settings.json               the service's own behaviour: maxReturned (page QuickBooks queries),
//                                 syncBillsAndPayments, refuseConfirmations (refuse the next n
//                                 updateExportResult calls), pageSize (chart of accounts), preferencesUrl
//     lastsync.json               entity -> time up to which it was uploaded (updateLastSyncTime)
//     qbfile.json                 what the program told of its company file: qbId (the lock),
//                                 qbClosingDate, qbMultiCurrencyEnable, qbHomeCurrency, qbMajorVersion, ...
//     received/<Entity>.xml       the records uploaded by importData, the latest of each id
//     queue/*.xml                 export actions to hand out, one qbXML request each, in file name order;
//                                 milaniaID defaults to the file name, requestID to a new GUID and an
//                                 add's referentialID (its temporary id, e.g. in a VendorRef) to TMP-<milaniaID>
//     delivered/*.xml             queued actions whose results came back
//     results.xml                 the results of updateExportResult
//     qbids.json                  milaniaID -> QuickBooks ListID/TxnID from successful results
//     billfxpay.json              milaniaID of a bill payment -> its BillFxPayData fields
//     queries/*.xml               custom qbXML queries to hand out (getQueryActions)
//     queryresults.xml            the answers to them (updateSyncQueryResult)
//     trialbalance.json           chart of account balances posted by the trial balance report
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ServiceReplacement
{
    /// <summary>One entry of accounts.json.</summary>
    public class Account
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string OrgName { get; set; }
        public List<Company> Companies { get; set; } = new List<Company>();
        public bool IsShellOrg { get; set; }
        public int BatchSize { get; set; } = 50;
    }

    /// <summary>settings.json of an org.</summary>
    public class OrgSettings
    {
        public int MaxReturned { get; set; }
        public bool SyncBillsAndPayments { get; set; } = true;
        public int RefuseConfirmations { get; set; }
        public int PageSize { get; set; } = 100;
        public string PreferencesUrl { get; set; }
    }

    public class Company
    {
        public string Name { get; set; }
        public string Login { get; set; }
    }

    /// <summary>
    /// The data folder: accounts.json (the accounts, written by whoever sets the service up),
    /// sessions.json (open sessions: session id to login) and the files later handlers keep.
    /// Every call reads the files anew, so the folder can be changed while the service runs.
    /// </summary>
    public class Store
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy(false, true) },
            Formatting = Formatting.Indented
        };

        public Store(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; private set; }

        /// <summary>Full path of a file or folder inside the data folder.</summary>
        public string PathOf(params string[] parts)
        {
            return Path.Combine(new[] { Folder }.Concat(parts).ToArray());
        }

        /// <summary>Reads a JSON file of the data folder; a missing file gives a new T.</summary>
        public T Read<T>(string name) where T : new()
        {
            string file = PathOf(name);
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file), settings) : new T();
        }

        public void Write(string name, object value)
        {
            string file = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(value, settings));
        }

        /// <summary>Path of a file of the account's org folder, relative to the data folder.</summary>
        public static string Org(Account account, string name)
        {
            return Path.Combine("orgs", SafeName(account.Login), name);
        }

        /// <summary>An XML file of the data folder; a missing file gives an empty root element.</summary>
        public XElement ReadXml(string name, string root)
        {
            string file = PathOf(name);
            return File.Exists(file) ? XElement.Load(file) : new XElement(root);
        }

        public void WriteXml(string name, XElement value)
        {
            string file = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            value.Save(file);
        }

        public Account FindAccount(string login)
        {
            return Read<List<Account>>("accounts.json").FirstOrDefault(a => string.Equals(a.Login, login, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Opens a session for the login and returns its new id.</summary>
        public string NewSession(string login)
        {
            Dictionary<string, string> sessions = Read<Dictionary<string, string>>("sessions.json");
            // Session ids are 20 characters long, as the program's session log names expect.
            string id = Guid.NewGuid().ToString("N").Substring(0, 20);
            sessions[id] = login;
            Write("sessions.json", sessions);
            return id;
        }

        /// <summary>The account of an open session, or null.</summary>
        public Account SessionAccount(string sessionId)
        {
            string login;
            if (sessionId == null || !Read<Dictionary<string, string>>("sessions.json").TryGetValue(sessionId, out login))
            {
                return null;
            }
            return FindAccount(login);
        }

        /// <summary>Closes a session; false when it was not open.</summary>
        public bool EndSession(string sessionId)
        {
            Dictionary<string, string> sessions = Read<Dictionary<string, string>>("sessions.json");
            if (sessionId == null || !sessions.Remove(sessionId))
            {
                return false;
            }
            Write("sessions.json", sessions);
            return true;
        }

        /// <summary>A login or name made safe to use as one folder or file name.</summary>
        public static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':' }))
            {
                name = name.Replace(c, '_');
            }
            return name;
        }
    }
}
