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
            object[] result;
            switch (name)
            {
                case "login":
                    result = Login(operation);
                    break;
                case "logout":
                    result = Logout(operation);
                    break;
                case "getCompanyInfos":
                    result = GetCompanyInfos(operation);
                    break;
                default:
                    SoapReply(context, 500, new XElement(Env + "Fault",
                        new XElement("faultcode", "soap:Client"), new XElement("faultstring", "Unknown operation " + name)));
                    return;
            }
            SoapReply(context, 200, new XElement(Ns + (name + "Response"), new XElement(Ns + (name + "Result"), result)));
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

        private object[] GetCompanyInfos(XElement operation)
        {
            Account account = SessionAccount(operation);
            if (account == null)
            {
                return Result(InvalidSession, "Invalid session.");
            }
            return Result(0, null, E("companyInfos", account.Companies.Select(c => E("SoapCompanyInfo", E("login", c.Login), E("name", c.Name)))));
        }
    }
}
