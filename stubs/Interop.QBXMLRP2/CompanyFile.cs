// Part of the stand-in for QuickBooks Desktop's request processor (Interop.QBXMLRP2), used because
// QuickBooks Desktop cannot be had here: answers qbXML requests against a company file kept as XML,
// <QBCompanyFile nextID="..."> holding qbXML Ret records (CompanyRet, HostRet, VendorRet, BillRet,
// ...) and <Deleted> with the ListDeletedRet/TxnDeletedRet of removed records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Interop.QBXMLRP2
{
    /// <summary>
    /// One message set against one loaded company file; every change is saved before returning.
    /// </summary>
    internal class CompanyFile
    {
        private static readonly string[] TxnTypes =
        {
            "Bill", "BillPaymentCheck", "BillPaymentCreditCard", "Check", "CreditCardCharge", "CreditCardCredit",
            "CreditMemo", "Deposit", "Estimate", "Invoice", "ItemReceipt", "JournalEntry", "PurchaseOrder",
            "ReceivePayment", "SalesOrder", "SalesReceipt", "VendorCredit"
        };

        /// <summary>Lists that share one name space and that EntityRef/PayeeEntityRef point into.</summary>
        private static readonly string[] NameTypes = { "VendorRet", "CustomerRet", "EmployeeRet", "OtherNameRet" };

        /// <summary>Reference kinds that must always resolve; other kinds only when the file holds such records.</summary>
        private static readonly string[] StrictKinds = { "Account", "Vendor", "Customer", "Class", "Item", "Currency", "Entity", "UnitOfMeasureSet", "Terms" };

        /// <summary>Account types whose balance is a debit in the trial balance.</summary>
        private static readonly string[] DebitTypes = { "Bank", "AccountsReceivable", "OtherCurrentAsset", "FixedAsset", "OtherAsset", "Expense", "OtherExpense", "CostOfGoodsSold" };

        /// <summary>The total element(s) a transaction gets from the sum of its lines; others get Amount.</summary>
        private static readonly Dictionary<string, string> TotalNames = new Dictionary<string, string>
        {
            { "Bill", "AmountDue" }, { "Invoice", "Subtotal,BalanceRemaining" }, { "PurchaseOrder", "TotalAmount" },
            { "VendorCredit", "CreditAmount" }, { "SalesReceipt", "TotalAmount" }, { "Estimate", "TotalAmount" },
            { "SalesOrder", "TotalAmount" }, { "JournalEntry", "" }
        };

        private readonly XDocument doc;

        private readonly string path;

        private readonly Dictionary<string, List<string>> iterators;

        private bool changed;

        /// <summary>The entity of the Add or Mod being answered, named in 3140 messages.</summary>
        private string entity;

        public CompanyFile(XDocument doc, string path, Dictionary<string, List<string>> iterators)
        {
            this.doc = doc;
            this.path = path;
            this.iterators = iterators;
        }

        private XElement Root
        {
            get { return doc.Root; }
        }

        /// <summary>
        /// Answers each request in order; with stopOnError (the default) the first error ends the set.
        /// </summary>
        public XElement Process(XElement msgs)
        {
            XElement rs = new XElement("QBXMLMsgsRs");
            foreach (string a in new[] { "newMessageSetID", "oldMessageSetID" })
            {
                if (msgs.Attribute(a) != null)
                {
                    rs.SetAttributeValue(a, msgs.Attribute(a).Value);
                    rs.SetAttributeValue("messageSetStatusCode", "0");
                }
            }
            bool stop = (string)msgs.Attribute("onError") != "continueOnError";
            foreach (XElement r in msgs.Elements())
            {
                XElement answer;
                try
                {
                    answer = Answer(r);
                }
                catch (QbStatusException e)
                {
                    answer = Status(r, e.Code, e.Message);
                }
                rs.Add(answer);
                if (stop && (string)answer.Attribute("statusSeverity") == "Error")
                {
                    break;
                }
            }
            if (changed)
            {
                doc.Save(path);
            }
            return rs;
        }

        private XElement Answer(XElement r)
        {
            string n = r.Name.LocalName;
            if (n == "GeneralSummaryReportQueryRq")
            {
                return Report(r);
            }
            if (n == "ListDeletedQueryRq" || n == "TxnDeletedQueryRq")
            {
                return DeletedQuery(r, n == "ListDeletedQueryRq");
            }
            if (n == "ListDelRq" || n == "TxnDelRq")
            {
                return Delete(r, n == "ListDelRq");
            }
            if (n.EndsWith("QueryRq") && n != "TransactionQueryRq")
            {
                return Query(r, n.Substring(0, n.Length - 7));
            }
            if (n.EndsWith("AddRq") && r.Element(n.Substring(0, n.Length - 2)) != null)
            {
                return Add(r, n.Substring(0, n.Length - 5));
            }
            if (n.EndsWith("ModRq") && r.Element(n.Substring(0, n.Length - 2)) != null)
            {
                return Mod(r, n.Substring(0, n.Length - 5));
            }
            // Requests that match none of the branches above, such as TxnVoidRq or
            // TransactionQueryRq, get 3250 in this stub, while QuickBooks Desktop processes them.
            return Unsupported(r);
        }

        /// <summary>
        /// The Rs of a request with its status; severity Info up to 1, Warn below 1000, else Error.
        /// </summary>
        public static XElement Status(XElement r, int code, string message = null)
        {
            string n = r.Name.LocalName;
            return new XElement((n.EndsWith("Rq") ? n.Substring(0, n.Length - 2) : n) + "Rs",
                new XAttribute("requestID", (string)r.Attribute("requestID") ?? ""),
                new XAttribute("statusCode", code),
                new XAttribute("statusSeverity", code <= 1 ? "Info" : code < 1000 ? "Warn" : "Error"),
                new XAttribute("statusMessage", message ?? (code == 0 ? "Status OK" : "A query request did not find a matching object in QuickBooks")));
        }

        public static XElement Unsupported(XElement r)
        {
            return Status(r, 3250, "This feature is not enabled or not available in this version of QuickBooks.");
        }

        private static string NotFound(string id)
        {
            return "Object \"" + id + "\" specified in the request cannot be found.";
        }

        // ---- queries ----

        private XElement Query(XElement r, string kind)
        {
            string iterator = (string)r.Attribute("iterator");
            string iteratorId = null;
            string missing = null;
            List<XElement> hits;
            int max;
            if (!int.TryParse((string)r.Element("MaxReturned"), out max))
            {
                max = int.MaxValue;
            }
            if (iterator == "Continue")
            {
                iteratorId = (string)r.Attribute("iteratorID");
                if (iteratorId == null || !iterators.ContainsKey(iteratorId))
                {
                    return Status(r, 3120, NotFound(iteratorId));
                }
                hits = iterators[iteratorId].Select(Find).Where(x => x != null).ToList();
            }
            else
            {
                hits = Records(kind).ToList();
                var ids = r.Elements().Where(e => e.Name == "ListID" || e.Name == "TxnID" || e.Name == "FullName").ToList();
                if (ids.Count > 0)
                {
                    var found = new List<XElement>();
                    foreach (XElement id in ids)
                    {
                        XElement x = hits.FirstOrDefault(h => id.Name == "FullName"
                            ? string.Equals(FullNameOf(h), id.Value, StringComparison.OrdinalIgnoreCase)
                            : (string)h.Element(id.Name) == id.Value);
                        if (x == null)
                        {
                            missing = missing ?? id.Value;
                        }
                        else if (!found.Contains(x))
                        {
                            found.Add(x);
                        }
                    }
                    hits = found;
                }
                else
                {
                    string active = (string)r.Element("ActiveStatus") ?? "ActiveOnly";
                    var refNumbers = r.Elements("RefNumber").Select(e => e.Value).ToList();
                    // Only ActiveStatus, RefNumber, AccountType and the ModifiedDate and TxnDate
                    // ranges filter here; other filters such as NameFilter, EntityFilter or
                    // AccountFilter are ignored in this stub, while QuickBooks Desktop applies
                    // them.
                    hits = hits.Where(h => h.Element("IsActive") == null || active == "All" || ((string)h.Element("IsActive") == "true") == (active == "ActiveOnly"))
                        .Where(h => refNumbers.Count == 0 || refNumbers.Contains((string)h.Element("RefNumber")))
                        .Where(h => r.Element("AccountType") == null || (string)h.Element("AccountType") == (string)r.Element("AccountType"))
                        .Where(h => InRange(r, "ModifiedDate", h.Element("TimeModified")) && InRange(r, "TxnDate", h.Element("TxnDate")))
                        .ToList();
                }
                if (iterator == "Start")
                {
                    iteratorId = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                }
            }
            var page = hits.Take(max).ToList();
            XElement rs = missing != null
                ? Status(r, 500, "The query request has not been fully completed. There was a required element (\"" + missing + "\") that could not be found in QuickBooks.")
                : Status(r, page.Count > 0 ? 0 : 1);
            if (iteratorId != null)
            {
                iterators[iteratorId] = hits.Skip(page.Count).Select(Key).ToList();
                rs.Add(new XAttribute("iteratorRemainingCount", iterators[iteratorId].Count), new XAttribute("iteratorID", iteratorId));
            }
            rs.Add(page.Select(h => Shape(h, r)));
            return rs;
        }

        /// <summary>
        /// A copy of a record as the query asks for it: lines only with IncludeLineItems, linked
        /// transactions only with IncludeLinkedTxns, only the IncludeRetElement children if any.
        /// </summary>
        private static XElement Shape(XElement record, XElement r)
        {
            XElement x = new XElement(record);
            if (!IsTrue(r.Element("IncludeLineItems")))
            {
                x.Elements().Where(e => e.Name.LocalName.EndsWith("LineRet") || e.Name.LocalName.StartsWith("Journal") && e.Name.LocalName.EndsWith("Line")).Remove();
            }
            if (!IsTrue(r.Element("IncludeLinkedTxns")))
            {
                x.Elements("LinkedTxn").Remove();
            }
            var only = r.Elements("IncludeRetElement").Select(e => e.Value.Trim()).ToList();
            if (only.Count > 0)
            {
                x.Elements().Where(e => !only.Contains(e.Name.LocalName)).Remove();
            }
            return x;
        }

        private XElement DeletedQuery(XElement r, bool list)
        {
            string typeName = list ? "ListDelType" : "TxnDelType";
            var types = r.Elements(typeName).Select(e => e.Value).ToList();
            XElement deleted = Root.Element("Deleted") ?? new XElement("Deleted");
            var hits = deleted.Elements(list ? "ListDeletedRet" : "TxnDeletedRet")
                .Where(e => types.Count == 0 || types.Contains((string)e.Element(typeName)))
                .Where(e => InRange(r, "DeletedDate", e.Element("TimeDeleted")))
                .ToList();
            XElement rs = Status(r, hits.Count > 0 ? 0 : 1);
            rs.Add(hits.Select(h => new XElement(h)));
            return rs;
        }

        /// <summary>
        /// A TrialBalance summary report from the Balance of the accounts: one row per account with
        /// its balance in the Debit or Credit column, and a total row.
        /// </summary>
        private XElement Report(XElement r)
        {
            // Only the TrialBalance report type is built; other GeneralSummaryReportType values
            // such as ProfitAndLossStandard or BalanceSheetStandard get 3250 in this stub, while
            // QuickBooks Desktop produces those reports.
            if ((string)r.Element("GeneralSummaryReportType") != "TrialBalance")
            {
                return Unsupported(r);
            }
            XElement filter = r.Element("ReportAccountFilter");
            var names = filter == null ? new List<string>() : filter.Elements().Where(e => e.Name == "ListID" || e.Name == "FullName").Select(e => e.Value).ToList();
            string rows = (string)r.Element("ReturnRows") ?? "ActiveOnly";
            XElement data = new XElement("ReportData");
            decimal debits = 0, credits = 0;
            int row = 0;
            foreach (XElement account in Records("Account"))
            {
                string fullName = FullNameOf(account);
                // Balances come from each account's stored Balance whatever the ToReportDate or
                // ReportBasis, which only go into the subtitle and basis elements; QuickBooks
                // Desktop computes the trial balance as of the report date on the requested basis.
                decimal balance = Dec(account.Element("Balance"));
                if ((string)account.Element("AccountType") == "NonPosting"
                    || names.Count > 0 && !names.Contains((string)account.Element("ListID")) && !names.Contains(fullName)
                    || rows == "NonZero" && balance == 0
                    || rows == "ActiveOnly" && (string)account.Element("IsActive") == "false")
                {
                    continue;
                }
                decimal debit = DebitTypes.Contains((string)account.Element("AccountType")) ? balance : -balance;
                XElement dataRow = new XElement("DataRow", new XAttribute("rowNumber", ++row),
                    new XElement("RowData", new XAttribute("rowType", "account"), new XAttribute("value", fullName)),
                    Col(1, fullName));
                if (debit >= 0)
                {
                    dataRow.Add(Col(2, Money(debit)));
                    debits += debit;
                }
                else
                {
                    dataRow.Add(Col(3, Money(-debit)));
                    credits -= debit;
                }
                data.Add(dataRow);
            }
            data.Add(new XElement("TotalRow", new XAttribute("rowNumber", ++row), Col(1, "TOTAL"), Col(2, Money(debits)), Col(3, Money(credits))));
            XElement to = r.Descendants("ToReportDate").FirstOrDefault();
            XElement rs = Status(r, 0);
            rs.Add(new XElement("ReportRet",
                new XElement("ReportTitle", "Trial Balance"),
                new XElement("ReportSubtitle", "As of " + (to != null ? to.Value : DateTime.Now.ToString("yyyy-MM-dd"))),
                new XElement("ReportBasis", (string)r.Element("ReportBasis") ?? "Accrual"),
                new XElement("NumRows", row),
                new XElement("NumColumns", 3),
                new XElement("NumColTitleRows", 1),
                ColDesc(1, "", "Label", "STRTYPE"),
                ColDesc(2, "Debit", "Debit", "AMTTYPE"),
                ColDesc(3, "Credit", "Credit", "AMTTYPE"),
                data));
            return rs;
        }

        private static XElement Col(int id, string value)
        {
            return new XElement("ColData", new XAttribute("colID", id), new XAttribute("value", value));
        }

        private static XElement ColDesc(int id, string title, string type, string dataType)
        {
            return new XElement("ColDesc", new XAttribute("colID", id), new XAttribute("dataType", dataType),
                new XElement("ColTitle", new XAttribute("titleRow", 1), new XAttribute("value", title)),
                new XElement("ColType", type));
        }

        // ---- changes ----

        private XElement Add(XElement r, string kind)
        {
            entity = kind;
            XElement add = r.Element(kind + "Add");
            bool txn = TxnTypes.Contains(kind);
            string now = Now();
            XElement ret = new XElement(kind + "Ret",
                new XElement(txn ? "TxnID" : "ListID", NewId(txn)),
                new XElement("TimeCreated", now),
                new XElement("TimeModified", now),
                new XElement("EditSequence", NextSequence(null)));
            if (txn)
            {
                ret.Add(new XElement("TxnNumber", NextNumber()));
                foreach (XElement c in add.Elements())
                {
                    string n = c.Name.LocalName;
                    ret.Add(n.EndsWith("Add") ? Line(c, n.Substring(0, n.Length - 3) + "Ret")
                        : n.StartsWith("Journal") && n.EndsWith("Line") ? Line(c, n) : Copy(c));
                }
                SetTotal(ret, kind);
                foreach (XElement applied in ret.Elements("AppliedToTxnRet"))
                {
                    Link(Find((string)applied.Element("TxnID")), ret, kind, Dec(applied.Element("PaymentAmount")), now);
                }
            }
            else
            {
                XElement parent = add.Element("ParentRef") != null ? Copy(add.Element("ParentRef")) : null;
                ret.Add(new XElement("Name", (string)add.Element("Name")));
                if (parent != null || kind == "Account" || kind == "Class" || kind == "Customer" || kind.StartsWith("Item"))
                {
                    ret.Add(new XElement("FullName"));
                }
                ret.Add(new XElement("IsActive", (string)add.Element("IsActive") ?? "true"), parent);
                if (ret.Element("FullName") != null)
                {
                    ret.Add(new XElement("Sublevel"));
                    SetFullName(ret);
                }
                CheckUnique(ret);
                ret.Add(add.Elements().Where(c => c.Name != "Name" && c.Name != "IsActive" && c.Name != "ParentRef").Select(Copy));
            }
            Root.Add(ret);
            changed = true;
            XElement rs = Status(r, 0);
            rs.Add(new XElement(ret));
            return rs;
        }

        private XElement Mod(XElement r, string kind)
        {
            entity = kind;
            XElement mod = r.Element(kind + "Mod");
            bool txn = TxnTypes.Contains(kind);
            string key = (string)mod.Element(txn ? "TxnID" : "ListID");
            XElement ret = Root.Elements(kind + "Ret").FirstOrDefault(e => Key(e) == key);
            if (ret == null)
            {
                throw new QbStatusException(3120, NotFound(key));
            }
            string sequence = (string)mod.Element("EditSequence");
            if (sequence != (string)ret.Element("EditSequence"))
            {
                throw new QbStatusException(3200, "The provided edit sequence \"" + sequence + "\" is out-of-date.");
            }
            XElement updated = new XElement(ret);
            foreach (XElement clear in mod.Elements().Where(e => e.Name.LocalName.StartsWith("Clear") && e.Name.LocalName.EndsWith("Lines") && IsTrue(e)))
            {
                string lineKind = clear.Name.LocalName.Substring(5, clear.Name.LocalName.Length - 10);
                updated.Elements().Where(e => e.Name == lineKind + "LineRet" || e.Name == lineKind + "GroupLineRet").Remove();
            }
            Merge(updated, mod.Elements().Where(e => e.Name != "ListID" && e.Name != "TxnID" && e.Name != "EditSequence"
                && !e.Name.LocalName.EndsWith("LineMod") && !(e.Name.LocalName.StartsWith("Clear") && e.Name.LocalName.EndsWith("Lines"))));
            foreach (var group in mod.Elements().Where(e => e.Name.LocalName.EndsWith("LineMod")).GroupBy(e => e.Name.LocalName))
            {
                ModLines(updated, group.Key.Substring(0, group.Key.Length - 3) + "Ret", group);
            }
            if (updated.Element("FullName") != null && (mod.Element("Name") != null || mod.Element("ParentRef") != null))
            {
                SetFullName(updated);
                CheckUnique(updated);
            }
            updated.SetElementValue("EditSequence", NextSequence(sequence));
            updated.SetElementValue("TimeModified", Now());
            if (txn)
            {
                SetTotal(updated, kind);
            }
            ret.ReplaceWith(updated);
            changed = true;
            XElement rs = Status(r, 0);
            rs.Add(new XElement(updated));
            return rs;
        }

        /// <summary>
        /// Applies the line Mods of one kind as qbXML does: TxnLineID -1 adds a line, a known
        /// TxnLineID changes that line, and lines of the kind not mentioned are removed.
        /// </summary>
        private void ModLines(XElement ret, string lineRetName, IEnumerable<XElement> lineMods)
        {
            var old = ret.Elements(lineRetName).ToList();
            var lines = new List<XElement>();
            foreach (XElement lineMod in lineMods)
            {
                string id = (string)lineMod.Element("TxnLineID");
                if (id == null || id == "-1")
                {
                    lines.Add(Line(lineMod, lineRetName));
                    continue;
                }
                XElement line = old.FirstOrDefault(l => (string)l.Element("TxnLineID") == id);
                if (line == null)
                {
                    throw new QbStatusException(3120, NotFound(id));
                }
                Merge(line, lineMod.Elements().Where(e => e.Name != "TxnLineID"));
                lines.Add(line);
            }
            XElement marker = new XElement("marker");
            XElement firstLine = old.FirstOrDefault() ?? ret.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("LineRet"));
            if (firstLine != null)
            {
                firstLine.AddBeforeSelf(marker);
            }
            else
            {
                ret.Add(marker);
            }
            old.Remove();
            marker.ReplaceWith(lines);
        }

        /// <summary>
        /// Children of a Mod replace the same-named children of the record; new ones go before the lines.
        /// </summary>
        private void Merge(XElement target, IEnumerable<XElement> changes)
        {
            foreach (var group in changes.GroupBy(e => e.Name).ToList())
            {
                var copies = group.Select(Copy).ToList();
                var existing = target.Elements(group.Key).ToList();
                XElement anchor = existing.FirstOrDefault() ?? target.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("LineRet"));
                if (anchor != null)
                {
                    anchor.AddBeforeSelf(copies);
                }
                else
                {
                    target.Add(copies);
                }
                existing.Remove();
            }
        }

        private XElement Delete(XElement r, bool list)
        {
            string type = (string)r.Element(list ? "ListDelType" : "TxnDelType");
            string id = (string)r.Element(list ? "ListID" : "TxnID");
            XElement ret = Root.Elements(type + "Ret").FirstOrDefault(e => Key(e) == id);
            if (ret == null)
            {
                return Status(r, 3120, NotFound(id));
            }
            ret.Remove();
            foreach (XElement link in Root.Descendants("LinkedTxn").Where(l => (string)l.Element("TxnID") == id).ToList())
            {
                link.Parent.Element("IsPaid")?.SetValue("false");
                link.Remove();
            }
            XElement gone = new XElement(list ? "ListDeletedRet" : "TxnDeletedRet",
                new XElement(list ? "ListDelType" : "TxnDelType", type),
                new XElement(list ? "ListID" : "TxnID", id),
                new XElement("TimeCreated", (string)ret.Element("TimeCreated")),
                new XElement("TimeDeleted", Now()),
                list ? new XElement("FullName", FullNameOf(ret)) : ret.Element("RefNumber") != null ? new XElement(ret.Element("RefNumber")) : null);
            XElement deleted = Root.Element("Deleted");
            if (deleted == null)
            {
                Root.Add(deleted = new XElement("Deleted"));
            }
            deleted.Add(gone);
            changed = true;
            XElement rs = Status(r, 0);
            rs.Add(gone.Elements().Where(e => e.Name != "TimeCreated").Select(e => new XElement(e)));
            return rs;
        }

        // ---- helpers ----

        /// <summary>
        /// Gives a transaction a payment applied to it: a LinkedTxn to the payment, and IsPaid once
        /// the payments cover AmountDue.
        /// </summary>
        private static void Link(XElement target, XElement payment, string kind, decimal amount, string now)
        {
            if (target == null)
            {
                return;
            }
            target.Add(new XElement("LinkedTxn", new XElement("TxnID", Key(payment)), new XElement("TxnType", kind),
                new XElement("TxnDate", (string)payment.Element("TxnDate")), new XElement("LinkType", "AMTTYPE"), new XElement("Amount", Money(-amount))));
            target.SetElementValue("IsPaid", target.Elements("LinkedTxn").Sum(l => -Dec(l.Element("Amount"))) >= Dec(target.Element("AmountDue")) ? "true" : "false");
            target.SetElementValue("TimeModified", now);
        }

        /// <summary>
        /// A line Ret from a line Add or Mod, with a new TxnLineID.
        /// </summary>
        private XElement Line(XElement source, string retName)
        {
            XElement line = new XElement(retName, new XElement("TxnLineID", NewId(true)));
            line.Add(source.Elements().Where(e => e.Name != "TxnLineID").Select(Copy));
            return line;
        }

        /// <summary>
        /// A deep copy in which every *Ref is resolved against the file.
        /// </summary>
        private XElement Copy(XElement e)
        {
            if (e.Name.LocalName.EndsWith("Ref") && e.HasElements)
            {
                return Resolve(e);
            }
            return new XElement(e.Name, e.Attributes(), e.Nodes().Select(n => n is XElement ? Copy((XElement)n) : n));
        }

        /// <summary>
        /// Finds the record a reference names by ListID or FullName and returns the reference with
        /// both filled in; a malformed ListID is error 3000, a reference to a missing record 3140.
        /// </summary>
        private XElement Resolve(XElement reference)
        {
            string n = reference.Name.LocalName;
            string kind = n.EndsWith("AccountRef") ? "Account"
                : n == "EntityRef" || n == "PayeeEntityRef" ? "Entity"
                : n == "ParentRef" ? (entity.StartsWith("Item") ? "Item" : entity)
                : n.Substring(0, n.Length - 3);
            var candidates = Records(kind).ToList();
            string id = (string)reference.Element("ListID");
            string fullName = (string)reference.Element("FullName");
            if ((candidates.Count == 0 && !StrictKinds.Contains(kind) && n != "ParentRef") || (id == null && fullName == null))
            {
                return new XElement(reference);
            }
            if (id != null && !Regex.IsMatch(id, "^[0-9A-Fa-f]+-[0-9]+$"))
            {
                throw new QbStatusException(3000, "The given object ID \"" + id + "\" in the field \"list id\" is invalid.");
            }
            XElement hit = candidates.FirstOrDefault(x => id != null ? (string)x.Element("ListID") == id : string.Equals(FullNameOf(x), fullName, StringComparison.OrdinalIgnoreCase));
            if (hit == null)
            {
                throw new QbStatusException(3140, "There is an invalid reference to QuickBooks " + kind + " \"" + (id ?? fullName) + "\" in the " + entity
                    + ".  QuickBooks error message: Invalid argument.  The specified record does not exist in the list.");
            }
            return new XElement(n, new XElement("ListID", (string)hit.Element("ListID")), new XElement("FullName", FullNameOf(hit)));
        }

        /// <summary>
        /// Sets FullName (parent FullName + ":" + Name) and Sublevel of a list record.
        /// </summary>
        private void SetFullName(XElement ret)
        {
            XElement parentRef = ret.Element("ParentRef");
            XElement parent = parentRef == null ? null : Find((string)parentRef.Element("ListID"));
            ret.SetElementValue("FullName", parent == null ? (string)ret.Element("Name") : FullNameOf(parent) + ":" + (string)ret.Element("Name"));
            ret.SetElementValue("Sublevel", parent == null ? 0 : (int)Dec(parent.Element("Sublevel")) + 1);
        }

        /// <summary>
        /// Error 3100 when another record of the same name space has the same full name.
        /// </summary>
        private void CheckUnique(XElement ret)
        {
            string n = ret.Name.LocalName;
            string kind = NameTypes.Contains(n) ? "Entity" : n.StartsWith("Item") ? "Item" : n.Substring(0, n.Length - 3);
            string fullName = FullNameOf(ret);
            if (Records(kind).Any(x => x != ret && Key(x) != Key(ret) && string.Equals(FullNameOf(x), fullName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new QbStatusException(3100, "The name \"" + fullName + "\" of the list element is already in use.");
            }
        }

        /// <summary>
        /// Sets the transaction's total element(s) to the sum of its line amounts.
        /// </summary>
        private static void SetTotal(XElement ret, string kind)
        {
            var parts = ret.Elements().Where(e => e.Name.LocalName.EndsWith("LineRet") || e.Name == "AppliedToTxnRet").ToList();
            string names;
            if (!TotalNames.TryGetValue(kind, out names))
            {
                names = "Amount";
            }
            if (parts.Count == 0)
            {
                return;
            }
            string total = Money(parts.Sum(p => Dec(p.Element("Amount") ?? p.Element("PaymentAmount"))));
            foreach (string name in names.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (ret.Element(name) != null)
                {
                    ret.SetElementValue(name, total);
                }
                else
                {
                    parts[0].AddBeforeSelf(new XElement(name, total));
                }
            }
        }

        /// <summary>
        /// The records a query of this kind covers: "Item" every item kind, "Terms" both terms
        /// kinds, "Entity" the name lists, otherwise the kind's own Ret.
        /// </summary>
        private IEnumerable<XElement> Records(string kind)
        {
            return Root.Elements().Where(e =>
            {
                string n = e.Name.LocalName;
                return kind == "Item" ? n.StartsWith("Item") && n.EndsWith("Ret") && e.Element("ListID") != null
                    : kind == "Terms" ? n.EndsWith("TermsRet")
                    : kind == "Entity" ? NameTypes.Contains(n)
                    : n == kind + "Ret";
            });
        }

        private XElement Find(string key)
        {
            return key == null ? null : Root.Elements().FirstOrDefault(e => Key(e) == key);
        }

        private static string Key(XElement e)
        {
            return (string)e.Element("ListID") ?? (string)e.Element("TxnID");
        }

        private static string FullNameOf(XElement e)
        {
            return (string)e.Element("FullName") ?? (string)e.Element("Name");
        }

        /// <summary>
        /// Whether the record's field lies in the request's From/To range (e.g. FromModifiedDate,
        /// directly or inside a range filter); true when the request gives no range.
        /// </summary>
        private static bool InRange(XElement r, string what, XElement field)
        {
            DateTimeOffset? from = ParseDate(r.Descendants("From" + what).FirstOrDefault(), false);
            DateTimeOffset? to = ParseDate(r.Descendants("To" + what).FirstOrDefault(), true);
            if (from == null && to == null)
            {
                return true;
            }
            DateTimeOffset? value = ParseDate(field, false);
            return value != null && (from == null || value >= from) && (to == null || value <= to);
        }

        /// <summary>
        /// A qbXML date or datetime; a plain date as an upper bound means the end of that day.
        /// </summary>
        private static DateTimeOffset? ParseDate(XElement e, bool endOfDay)
        {
            DateTimeOffset d;
            if (e == null || !DateTimeOffset.TryParse(e.Value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out d))
            {
                return null;
            }
            return endOfDay && e.Value.Trim().Length == 10 ? d.AddDays(1).AddTicks(-1) : d;
        }

        private static bool IsTrue(XElement e)
        {
            return e != null && (e.Value.Trim() == "true" || e.Value.Trim() == "1");
        }

        private static decimal Dec(XElement e)
        {
            decimal d;
            return e != null && decimal.TryParse(e.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        private static string Money(decimal d)
        {
            return d.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Local time with its offset, as QuickBooks writes TimeCreated and TimeModified.
        /// </summary>
        private static string Now()
        {
            return DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        private int NextNumber()
        {
            int n = (int?)Root.Attribute("nextID") ?? 1;
            Root.SetAttributeValue("nextID", n + 1);
            return n;
        }

        /// <summary>
        /// A new ListID ("80000065-1718000000") or TxnID/TxnLineID ("65-1718000000").
        /// </summary>
        private string NewId(bool txn)
        {
            int n = NextNumber();
            return (txn ? n.ToString("X") : (0x80000000L + n).ToString("X8")) + "-" + DateTimeOffset.Now.ToUnixTimeSeconds();
        }

        /// <summary>
        /// An EditSequence: the current Unix time, always above the previous one.
        /// </summary>
        private static string NextSequence(string previous)
        {
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            long old;
            return (long.TryParse(previous, out old) && old >= now ? old + 1 : now).ToString();
        }

        /// <summary>
        /// A qbXML status error raised while answering one request.
        /// </summary>
        private class QbStatusException : Exception
        {
            public QbStatusException(int code, string message) : base(message)
            {
                Code = code;
            }

            public int Code { get; private set; }
        }
    }
}
