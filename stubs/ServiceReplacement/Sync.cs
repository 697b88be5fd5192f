// Part of the stand-in for the online service (see Program.cs): the org data behind the SOAP sync
// operations: preferences, the records uploaded, the queue of export actions and their results,
// and the custom queries (data folder layout in Store.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ServiceReplacement
{
    public partial class Service
    {
        /// <summary>The milaniaIDs handed out in each session, so that a session gets each action once.</summary>
        private readonly Dictionary<string, HashSet<string>> handedOut = new Dictionary<string, HashSet<string>>();

        /// <summary>preferences.json; without one, every entity is imported.</summary>
        internal Dictionary<string, string> Preferences(Account account)
        {
            string file = Store.Org(account, "preferences.json");
            return File.Exists(Store.PathOf(file)) ? Store.Read<Dictionary<string, string>>(file)
                : new Dictionary<string, string> { { "importEntities", "Vendor;ChartOfAccount;Department;Job;InvoiceProduct;Invoice;UnitOfMeasure;PurchaseOrder;Bill;" } };
        }

        internal OrgSettings Settings(Account account)
        {
            return Store.Read<OrgSettings>(Store.Org(account, "settings.json"));
        }

        /// <summary>The failed results kept, one line each.</summary>
        private string ErrorPage(Account account)
        {
            var failed = Store.ReadXml(Store.Org(account, "results.xml"), "Results").Elements().Where(r => (string)r.Attribute("statusCode") != "0")
                .Select(r => (string)r.Attribute("milaniaID") + ": " + (string)r.Attribute("statusCode") + " " + (string)r.Attribute("statusMessage"));
            return failed.Any() ? "Failed actions:" + Environment.NewLine + string.Join(Environment.NewLine, failed) : "No failed actions.";
        }

        /// <summary>
        /// Keeps each uploaded record in received/&lt;Entity&gt;.xml (a deleted record under its
        /// deleted type), replacing the one with the same id, and answers an Rs with statusCode 0
        /// for each requestID.
        /// </summary>
        private string ImportData(Account account, string changedObjsXml)
        {
            XElement answer = new XElement("QBXMLMsgRs");
            foreach (XElement record in XDocument.Parse(changedObjsXml).Root.Elements("QBXMLMsgsRs").Elements().ToList())
            {
                string name = record.Name.LocalName;
                string kind = name.EndsWith("DeletedRet") ? (string)record.Element("ListDelType") ?? (string)record.Element("TxnDelType") : name.Substring(0, name.Length - 3);
                kind = kind.StartsWith("Item") ? "Item" : kind;
                string file = Store.Org(account, Path.Combine("received", Store.SafeName(kind) + ".xml"));
                XElement kept = Store.ReadXml(file, "Records");
                string id = Id(record);
                kept.Elements().Where(e => id != null && Id(e) == id).Remove();
                answer.Add(new XElement("Rs", new XAttribute("requestID", (string)record.Attribute("requestID") ?? ""), new XAttribute("statusCode", 0)));
                record.SetAttributeValue("requestID", null);
                record.SetAttributeValue("received", DateTime.Now.ToString("s"));
                kept.Add(record);
                Store.WriteXml(file, kept);
            }
            return new XElement("QBXML", answer).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The ListID or TxnID of a record or of the record inside a result.</summary>
        private static string Id(XElement e)
        {
            return e.DescendantsAndSelf().Elements().Where(c => c.Name == "ListID" || c.Name == "TxnID").Select(c => c.Value).FirstOrDefault();
        }

        /// <summary>The .xml files of an org folder in name order.</summary>
        private IEnumerable<string> Files(Account account, string folder)
        {
            string path = Store.PathOf(Store.Org(account, folder));
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.xml").OrderBy(f => f, StringComparer.Ordinal).ToList() : new List<string>();
        }

        /// <summary>
        /// The queued export actions in file name order, with milaniaID and requestID set, and an
        /// add's referentialID (the temporary id later actions may name it by).
        /// </summary>
        private List<XElement> Queue(Account account)
        {
            var queue = new List<XElement>();
            foreach (string file in Files(account, "queue"))
            {
                XElement action = XElement.Load(file);
                action.SetAttributeValue("milaniaID", (string)action.Attribute("milaniaID") ?? Path.GetFileNameWithoutExtension(file));
                action.SetAttributeValue("requestID", (string)action.Attribute("requestID") ?? Guid.NewGuid().ToString());
                if (action.Name.LocalName.EndsWith("AddRq") && action.Attribute("referentialID") == null)
                {
                    action.SetAttributeValue("referentialID", "TMP-" + action.Attribute("milaniaID").Value);
                }
                action.AddAnnotation(file);
                queue.Add(action);
            }
            return queue;
        }

        /// <summary>
        /// The next batch (at most the account's batch size) of queued actions not yet handed out in
        /// this session, as one qbXML request; null when none are left.
        /// </summary>
        private string ExportBatch(Account account, string sessionId)
        {
            HashSet<string> sent;
            if (!handedOut.TryGetValue(sessionId, out sent))
            {
                handedOut[sessionId] = sent = new HashSet<string>();
            }
            var batch = Queue(account).Where(a => !sent.Contains((string)a.Attribute("milaniaID"))).Take(account.BatchSize).ToList();
            if (batch.Count == 0)
            {
                return null;
            }
            sent.UnionWith(batch.Select(a => (string)a.Attribute("milaniaID")));
            return "<?xml version=\"1.0\"?><?qbxml version=\"13.0\"?>"
                + new XElement("QBXML", new XElement("QBXMLMsgsRq", new XAttribute("onError", "continueOnError"), batch)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Keeps the results (each Rs carries the milaniaID of its action) and the QuickBooks ids of
        /// the successful ones, and moves the answered actions to delivered/. Refused while
        /// settings.json asks for it, counting refuseConfirmations down.
        /// </summary>
        private object[] UpdateExportResult(Account account, string exportResult)
        {
            OrgSettings settings = Settings(account);
            if (settings.RefuseConfirmations > 0)
            {
                settings.RefuseConfirmations--;
                Store.Write(Store.Org(account, "settings.json"), settings);
                return Result(1, "The service could not take the results now.");
            }
            XElement results = Store.ReadXml(Store.Org(account, "results.xml"), "Results");
            var qbIds = Store.Read<Dictionary<string, string>>(Store.Org(account, "qbids.json"));
            var queue = Queue(account);
            foreach (XElement rs in XDocument.Parse(exportResult).Descendants().Where(e => e.Attribute("milaniaID") != null).ToList())
            {
                string milaniaId = (string)rs.Attribute("milaniaID");
                rs.SetAttributeValue("received", DateTime.Now.ToString("s"));
                results.Add(rs);
                if ((string)rs.Attribute("statusCode") == "0" && Id(rs) != null)
                {
                    qbIds[milaniaId] = Id(rs);
                }
                foreach (string file in queue.Where(a => (string)a.Attribute("milaniaID") == milaniaId).Select(a => a.Annotation<string>()))
                {
                    string delivered = Store.PathOf(Store.Org(account, Path.Combine("delivered", Path.GetFileName(file))));
                    Directory.CreateDirectory(Path.GetDirectoryName(delivered));
                    File.Delete(delivered);
                    File.Move(file, delivered);
                }
            }
            Store.WriteXml(Store.Org(account, "results.xml"), results);
            Store.Write(Store.Org(account, "qbids.json"), qbIds);
            return Result(0, null);
        }

        /// <summary>The queued custom queries as one qbXML request (without its head); null when none.</summary>
        private string QueryActions(Account account)
        {
            var queries = Files(account, "queries").Select(f => XElement.Load(f)).ToList();
            return queries.Count == 0 ? null
                : new XElement("QBXML", new XElement("QBXMLMsgsRq", new XAttribute("onError", "continueOnError"), queries)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Keeps the answers in queryresults.xml and takes the queries off the queue.</summary>
        private void UpdateSyncQueryResult(Account account, string queryResult)
        {
            XElement kept = Store.ReadXml(Store.Org(account, "queryresults.xml"), "QueryResults");
            kept.Add(XDocument.Parse(queryResult).Root.Elements("QBXMLMsgsRs").Elements());
            Store.WriteXml(Store.Org(account, "queryresults.xml"), kept);
            foreach (string file in Files(account, "queries"))
            {
                File.Delete(file);
            }
        }
    }
}
