// Part of the stand-in for the online service (see Program.cs): the JSON service the program's
// QBDServiceManager calls (GET or POST with the query parameters action and sid).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ServiceReplacement
{
    /// <summary>One call of the JSON service: its parameters and the account of its session.</summary>
    public class JsonRequest
    {
        public string Action;
        public NameValueCollection Query;
        /// <summary>The url-encoded form fields of a POST (the program sends its data in one).</summary>
        public NameValueCollection Form;
        public Account Account;
    }

    public partial class Service
    {
        /// <summary>
        /// Answers {"response_status": 0, "response_message": "", "response_data": ...} from the
        /// action's handler, or a non-zero status for an unknown session or action.
        /// </summary>
        private void HandleJson(HttpListenerContext context)
        {
            JsonRequest request = new JsonRequest
            {
                Query = context.Request.QueryString,
                Action = context.Request.QueryString["action"],
                Form = HttpUtility.ParseQueryString(context.Request.HttpMethod == "POST" ? ReadBody(context) : "")
            };
            request.Account = Store.SessionAccount(request.Query["sid"]);
            if (request.Account == null)
            {
                JsonReply(context, 1, "Invalid session.", null);
                return;
            }
            JToken data = OrgAction(request);
            bool handled = data != null;
            HandleOtherJson(request, ref data, ref handled);
            if (!handled)
            {
                JsonReply(context, 1, "Unknown action: " + request.Action, null);
                return;
            }
            JsonReply(context, 0, "", data);
        }

        /// <summary>
        /// Room for the actions of other files (e.g. the shell-org ones): sets data and handled when
        /// it knows the action.
        /// </summary>
        partial void HandleOtherJson(JsonRequest request, ref JToken data, ref bool handled);

        /// <summary>The response_data of an action of the org's session; null for an unknown action.</summary>
        private JToken OrgAction(JsonRequest request)
        {
            Account account = request.Account;
            string qbFile = Store.Org(account, "qbfile.json");
            var told = Store.Read<Dictionary<string, string>>(qbFile);
            switch (request.Action)
            {
                case "getIsShellOrg":
                    return new JObject { ["isShellOrg"] = account.IsShellOrg ? "true" : "false" };
                case "getQBQuery":
                    return new JObject
                    {
                        ["query"] = QbQuery(account, request.Query["entityName"], request.Query["endDate"], bool.Parse(request.Query["isDelete"]), request.Query["maxXMLVersion"]),
                        ["maxReturned"] = bool.Parse(request.Query["isDelete"]) ? 0 : Settings(account).MaxReturned
                    };
                case "updateLastSyncTime":
                    var times = Store.Read<Dictionary<string, string>>(Store.Org(account, "lastsync.json"));
                    times[request.Query["entityName"]] = request.Query["timestamp"];
                    Store.Write(Store.Org(account, "lastsync.json"), times);
                    return new JObject();
                case "getQbIdQuery":
                    return new JObject { ["query"] = told.ContainsKey("qbId") ? Qbxml(request.Query["maxXMLVersion"], "<AccountQueryRq><ListID>" + told["qbId"] + "</ListID></AccountQueryRq>") : "" };
                case "getQbIdLookUpQuery":
                    return new JObject { ["query"] = Qbxml(request.Query["maxXMLVersion"], "<AccountQueryRq><AccountType>AccountsPayable</AccountType></AccountQueryRq>") };
                case "setQbId":
                case "setQbClosingDate":
                case "setQbCurrencyPreferences":
                case "setQbVersion":
                    foreach (string key in request.Query.AllKeys.Where(k => k != "action" && k != "sid"))
                    {
                        told[key] = request.Query[key];
                    }
                    Store.Write(qbFile, told);
                    return new JObject();
                case "getQbPreferencesUrl":
                    return new JObject { ["url"] = Settings(account).PreferencesUrl ?? BaseUrl + "/preferences" };
                case "getBillFxPayData":
                    return new JObject { ["query"] = BillFxPayData(account, request.Query["billPayId"], request.Query["billPayQbId"]) };
                case "getChartOfAccounts":
                    return new JObject { ["results"] = ChartOfAccounts(account, int.Parse(request.Query["start"] ?? "0")) };
                case "postTrialBalanceReport":
                    var balances = Store.Read<Dictionary<string, JObject>>(Store.Org(account, "trialbalance.json"));
                    foreach (JObject balance in JArray.Parse(request.Form["fenlerioApiContextData"]))
                    {
                        balances[(string)balance["id"]] = balance;
                    }
                    Store.Write(Store.Org(account, "trialbalance.json"), balances);
                    return new JObject();
                case "updateBankBalanceDate":
                    var preferences = Preferences(account);
                    preferences["lastSyncBankBalanceDate"] = DateTime.Today.ToString("yyyy-MM-dd");
                    Store.Write(Store.Org(account, "preferences.json"), preferences);
                    return new JObject();
            }
            return null;
        }

        private static readonly string[] ItemKinds = { "ItemDiscount", "ItemFixedAsset", "ItemInventory", "ItemInventoryAssembly", "ItemNonInventory",
            "ItemOtherCharge", "ItemPayment", "ItemSalesTax", "ItemSalesTaxGroup", "ItemService", "ItemSubtotal" };

        /// <summary>
        /// The qbXML query of an entity's records modified (or, with isDelete, deleted) from the last
        /// sync time kept for it up to endDate; with no time kept, every record and no deleted ones.
        /// </summary>
        private string QbQuery(Account account, string entity, string endDate, bool isDelete, string version)
        {
            string last;
            DateTime lastTime;
            Store.Read<Dictionary<string, string>>(Store.Org(account, "lastsync.json")).TryGetValue(entity, out last);
            bool first = !DateTime.TryParse(last, out lastTime) || lastTime < new DateTime(1990, 1, 2);
            string txn = entity == "Invoice" || entity == "Bill" || entity == "PurchaseOrder" ? "Txn" : "List";
            string body;
            if (isDelete)
            {
                if (first)
                {
                    return "";
                }
                string types = string.Concat((entity == "Item" ? ItemKinds : new[] { entity }).Select(k => "<" + txn + "DelType>" + k + "</" + txn + "DelType>"));
                body = "<" + txn + "DeletedQueryRq>" + types + "<DeletedDateRangeFilter><FromDeletedDate>" + last + "</FromDeletedDate><ToDeletedDate>" + endDate
                    + "</ToDeletedDate></DeletedDateRangeFilter></" + txn + "DeletedQueryRq>";
            }
            else
            {
                string range = (first ? "" : "<FromModifiedDate>" + last + "</FromModifiedDate>") + "<ToModifiedDate>" + endDate + "</ToModifiedDate>";
                body = "<" + entity + "QueryRq>" + (txn == "Txn"
                    ? "<ModifiedDateRangeFilter>" + range + "</ModifiedDateRangeFilter><IncludeLineItems>true</IncludeLineItems>" + (entity == "Invoice" ? "" : "<IncludeLinkedTxns>true</IncludeLinkedTxns>")
                    : "<ActiveStatus>" + (first && entity == "Customer" ? "ActiveOnly" : "All") + "</ActiveStatus>" + range) + "</" + entity + "QueryRq>";
            }
            return Qbxml(version, body);
        }

        private static string Qbxml(string version, string body)
        {
            return "<?xml version=\"1.0\"?><?qbxml version=\"" + version + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\">" + body + "</QBXMLMsgsRq></QBXML>";
        }

        /// <summary>
        /// The BillFxPayData kept in billfxpay.json for a bill payment, found by its milaniaID or by
        /// the QuickBooks id its result carried; empty when none is kept.
        /// </summary>
        private string BillFxPayData(Account account, string billPayId, string billPayQbId)
        {
            var all = Store.Read<Dictionary<string, Dictionary<string, string>>>(Store.Org(account, "billfxpay.json"));
            if (string.IsNullOrEmpty(billPayId))
            {
                billPayId = Store.Read<Dictionary<string, string>>(Store.Org(account, "qbids.json")).FirstOrDefault(p => p.Value == billPayQbId).Key;
            }
            Dictionary<string, string> data;
            return billPayId != null && all.TryGetValue(billPayId, out data) ? new XElement("BillFxPayData", data.Select(p => new XElement(p.Key, p.Value))).ToString() : "";
        }

        /// <summary>
        /// A page of the org's chart of accounts: the accounts it received, with the balances the
        /// trial balance report posted.
        /// </summary>
        private JArray ChartOfAccounts(Account account, int start)
        {
            var balances = Store.Read<Dictionary<string, JObject>>(Store.Org(account, "trialbalance.json"));
            var accounts = Store.ReadXml(Store.Org(account, "received/Account.xml"), "Records").Elements("AccountRet").ToList();
            return new JArray(accounts.Skip(start).Take(Settings(account).PageSize).Select(a =>
            {
                JObject balance;
                balances.TryGetValue("coa-" + (string)a.Element("ListID"), out balance);
                return new JObject
                {
                    ["id"] = "coa-" + (string)a.Element("ListID"), ["chartOfAccountName"] = (string)a.Element("FullName") ?? (string)a.Element("Name"),
                    ["quickbooksid"] = (string)a.Element("ListID"), ["balance"] = balance?["balance"], ["date"] = balance?["date"], ["count"] = accounts.Count
                };
            }));
        }

        internal static void JsonReply(HttpListenerContext context, int status, string message, JToken data)
        {
            JObject body = new JObject { ["response_status"] = status, ["response_message"] = message };
            if (data != null)
            {
                body["response_data"] = data;
            }
            Reply(context, 200, "application/json", body.ToString());
        }
    }
}
