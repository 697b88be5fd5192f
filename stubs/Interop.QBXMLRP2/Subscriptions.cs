// Part of the stand-in for QuickBooks Desktop's request processor (Interop.QBXMLRP2), used because
// QuickBooks Desktop cannot be had here: keeps UI extension, UI event and data event subscriptions
// in QBStandIn/subscriptions.xml under Environment.SpecialFolder.ApplicationData.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Interop.QBXMLRP2
{
    /// <summary>
    /// Answers a QBXMLSubscriptionMsgsRq: *SubscriptionAddRq, SubscriptionDelRq and
    /// *SubscriptionQueryRq, each subscription stored as its *SubscriptionRet.
    /// </summary>
    internal static class Subscriptions
    {
        /// <summary>
        /// The file holding the subscriptions.
        /// </summary>
        public static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QBStandIn", "subscriptions.xml");
            }
        }

        public static XElement Process(XElement msgs)
        {
            XDocument doc = File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement("Subscriptions"));
            XElement rs = new XElement("QBXMLSubscriptionMsgsRs");
            bool changed = false;
            foreach (XElement r in msgs.Elements())
            {
                string n = r.Name.LocalName;
                if (n.EndsWith("SubscriptionAddRq") && r.Element(n.Substring(0, n.Length - 2)) != null)
                {
                    string kind = n.Substring(0, n.Length - 5);
                    XElement add = r.Element(kind + "Add");
                    string id = (string)add.Element("SubscriberID");
                    if (Find(doc, kind + "Ret", id).Any())
                    {
                        rs.Add(CompanyFile.Status(r, 3180, "There was an error when saving a " + kind + ". A subscription for SubscriberID \"" + id + "\" already exists."));
                        continue;
                    }
                    doc.Root.Add(new XElement(kind + "Ret", add.Elements()));
                    changed = true;
                    rs.Add(CompanyFile.Status(r, 0));
                }
                else if (n == "SubscriptionDelRq")
                {
                    string type = (string)r.Element("SubscriptionType");
                    string kind = type == "UI" ? "UIEventSubscription" : type == "Data" ? "DataEventSubscription" : type + "Subscription";
                    string id = (string)r.Element("SubscriberID");
                    var hits = Find(doc, kind + "Ret", id).ToList();
                    if (hits.Count == 0)
                    {
                        rs.Add(CompanyFile.Status(r, 3120, "Object \"" + id + "\" specified in the request cannot be found."));
                        continue;
                    }
                    hits.Remove();
                    changed = true;
                    XElement del = CompanyFile.Status(r, 0);
                    del.Add(new XElement("SubscriptionType", type));
                    rs.Add(del);
                }
                else if (n.EndsWith("SubscriptionQueryRq"))
                {
                    // A query by subscriber finds that subscriber's subscriptions of every kind.
                    string id = (string)r.Element("SubscriberID");
                    var hits = Find(doc, id == null ? n.Substring(0, n.Length - 7) + "Ret" : null, id).ToList();
                    XElement query = CompanyFile.Status(r, hits.Count > 0 ? 0 : 1);
                    query.Add(hits);
                    rs.Add(query);
                }
                else
                {
                    rs.Add(CompanyFile.Unsupported(r));
                }
            }
            if (changed)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                doc.Save(FilePath);
            }
            return rs;
        }

        /// <summary>
        /// The stored subscriptions of one kind (of every kind for a null retName), of the
        /// subscriber if one is given.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<XElement> Find(XDocument doc, string retName, string subscriberId)
        {
            return (retName == null ? doc.Root.Elements() : doc.Root.Elements(retName)).Where(e => subscriberId == null || string.Equals((string)e.Element("SubscriberID"), subscriberId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
