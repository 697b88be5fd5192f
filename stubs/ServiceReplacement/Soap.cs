// Part of the stand-in for the online service (see Program.cs): the SOAP dispatcher the program's
// QuickBookDispatcher client calls (SOAP 1.1, document/literal wrapped).
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace ServiceReplacement
{
    public partial class Service
    {
        public const string SoapNamespace = "http://ws.fenlerio.com/";
        public const int LoginFailed = 101;
        public const int InvalidSession = 103;

        private static readonly XNamespace Ns = SoapNamespace;
        private static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Reads the operation element of the body and answers with its handler's result. Each
        /// handler returns the content of the operation's result element.
        /// </summary>
        private void HandleSoap(HttpListenerContext context)
        {
            XElement operation = XDocument.Parse(ReadBody(context)).Root.Element(Env + "Body").Elements().First();
            string name = operation.Name.LocalName;
            Account account = SessionAccount(operation);
            object[] result = null;
            switch (name)
            {
                case "login":
                    result = Login(operation);
                    break;
                case "logout":
                    result = Logout(operation);
                    break;
                case "getLatestVersionUrl":
                    result = Result(0, null, E("content", BaseUrl + "/upgrade"));
                    break;
                default:
                    if (account == null)
                    {
                        result = Result(InvalidSession, "Invalid session.");
                        break;
                    }
                    result = OrgOperation(name, operation, account);
                    HandleOtherSoap(name, operation, account, ref result);
                    break;
            }
            if (result == null && name != "updateSyncQueryResult")
            {
                SoapReply(context, 500, new XElement(Env + "Fault",
                    new XElement("faultcode", "soap:Client"), new XElement("faultstring", "Unknown operation " + name)));
                return;
            }
            SoapReply(context, 200, new XElement(Ns + (name + "Response"), result == null ? null : new XElement(Ns + (name + "Result"), result)));
        }

        /// <summary>
        /// Room for the operations of other files (e.g. the shell-org ones): sets result when it
        /// knows the operation.
        /// </summary>
        partial void HandleOtherSoap(string name, XElement operation, Account account, ref object[] result);

        /// <summary>The operations of an org's session; null for an unknown one.</summary>
        private object[] OrgOperation(string name, XElement operation, Account account)
        {
            switch (name)
            {
                case "getCompanyInfos":
                    return Result(0, null, E("companyInfos", account.Companies.Select(c => E("SoapCompanyInfo", E("login", c.Login), E("name", c.Name)))));
                case "getSyncPreferences":
                    return Result(0, null, E("syncPreferences", Preferences(account).Select(p => E("SoapNameValueS", E("name", p.Key), E("value", p.Value)))));
                case "getSyncConfig":
                    return Result(0, null, E("syncConfig", E("syncBillsAndPayments", Settings(account).SyncBillsAndPayments)));
                case "getErrorPage":
                    return Result(0, null, E("content", ErrorPage(account)));
                case "queryExportActionsCount":
                    return Result(0, null, E("actions", Queue(account).GroupBy(q => q.Name.LocalName)
                        .Select(g => E("SoapActionInfo", E("count", g.Count()), E("type", g.Key)))));
                case "importData":
                    return Result(0, null, E("content", ImportData(account, Arg(operation, "message", "changedObjsXml"))));
                case "getExportActions":
                case "getExportActionsByBatch":
                    return Result(0, null, E("content", ExportBatch(account, Arg(operation, "session", "id"))));
                case "updateExportResult":
                    return UpdateExportResult(account, Arg(operation, "exportResult"));
                case "getQueryActions":
                    return Result(0, null, E("content", QueryActions(account)));
                case "updateSyncQueryResult":
                    UpdateSyncQueryResult(account, Arg(operation, "queryResult"));
                    return null;
            }
            return null;
        }

        private static void SoapReply(HttpListenerContext context, int status, XElement body)
        {
            XElement envelope = new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Env), new XElement(Env + "Body", body));
            Reply(context, status, "text/xml", new XDeclaration("1.0", "utf-8", null) + envelope.ToString(SaveOptions.DisableFormatting));
        }

        /// <summary>Text of a child element of the request, found by local name; null if absent.</summary>
        internal static string Arg(XElement parent, params string[] path)
        {
            foreach (string name in path)
            {
                parent = parent?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            }
            return parent?.Value;
        }

        /// <summary>Element in the service namespace; a null value gives no element.</summary>
        internal static XElement E(string name, params object[] content)
        {
            return content == null || (content.Length == 1 && content[0] == null) ? null : new XElement(Ns + name, content);
        }

        /// <summary>The resultCode, message and errorDetail every answer starts with.</summary>
        internal static object[] Result(int code, string message, params object[] rest)
        {
            return new object[] { E("resultCode", code), E("message", message), rest };
        }

        /// <summary>The account of the request's session, or null.</summary>
        internal Account SessionAccount(XElement operation)
        {
            return Store.SessionAccount(Arg(operation, "session", "id"));
        }

        private object[] Login(XElement operation)
        {
            Account account = Store.FindAccount(Arg(operation, "userName"));
            if (account == null || account.Password != Arg(operation, "password"))
            {
                return Result(LoginFailed, "Login Id or Password is incorrect.");
            }
            string id = Store.NewSession(account.Login);
            return Result(0, null, E("id",
                E("batchSize", account.BatchSize), E("id", id), E("numOrgs", Math.Max(1, account.Companies.Count)),
                E("orgName", account.OrgName), E("syncAllowed", true)));
        }

        private object[] Logout(XElement operation)
        {
            bool ended = Store.EndSession(Arg(operation, "session", "id"));
            return Result(ended ? 0 : InvalidSession, ended ? null : "Invalid session.", E("value", ended));
        }
    }
}
