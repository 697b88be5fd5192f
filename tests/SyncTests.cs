using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NorviDex.Common;
using NorviDex.Data.Database;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorviDex.Tests
{
    /// <summary>
    /// The service-org sync from the start, through the QuickBooks stand-in and the service
    /// replacement, and the rules it rests on.
    /// </summary>
    public class SyncTests : TestBase
    {
        [Fact]
        public void SyncUploadsTheFileWritesTheQueuedActionsAndLaterUploadsOnlyChanges()
        {
            string login = NewOrg("sample-data", false);
            string file = NewProfile(login);
            string output;
            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.Contains("Sync Type: vendor, To FENLERIO: 2/2, To QB: 2/2, Errors: 0", output);
            Assert.Contains("Sync Type: account, To FENLERIO: 6/6", output);
            Assert.Contains("Sync Type: bill, To FENLERIO: 1/1, To QB: 2/2", output);
            Assert.Contains("Sync Type: payment, To FENLERIO: 0/0, To QB: 1/1", output);
            Assert.Contains("Sync Type: journalentry, To FENLERIO: 0/0, To QB: 1/1", output);
            string org = OrgFolder(login);
            Assert.Equal(6, Received(org, "Account").Count());
            Assert.Equal(2, Received(org, "Customer").Count());
            Assert.Single(Received(org, "PurchaseOrder"));

            XElement company = XElement.Load(file);
            Assert.Contains(company.Elements("VendorRet"), v => (string)v.Element("Name") == "Cedar Print Shop");
            Assert.Contains(company.Elements("VendorRet"), v => (string)v.Element("Phone") == "510-555-0100");
            Assert.Contains(company.Elements("BillRet"), b => (string)b.Element("RefNumber") == "CP-100" && (string)b.Element("IsPaid") == "true");
            Assert.Contains(company.Elements("JournalEntryRet"), j => (string)j.Element("RefNumber") == "JE-7");
            Assert.DoesNotContain(company.Elements("BillRet"), b => (string)b.Element("TxnID") == "1C-1705338000");
            Assert.Equal(6, XElement.Load(Path.Combine(org, "results.xml")).Elements().Count(r => (string)r.Attribute("statusCode") == "0"));
            Assert.Empty(Directory.GetFiles(Path.Combine(org, "queue")));

            XElement operations = company.Elements("ClassRet").Single();
            operations.Element("Name").Value = "Field Operations";
            operations.Element("TimeModified").Value = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
            company.Save(file);
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.Contains("Sync Type: department, To FENLERIO: 1/1", output);
            Assert.Contains("Sync Type: account, To FENLERIO: 0/0", output);
            Assert.Contains("Sync Type: invoice, To FENLERIO: 0/0", output);
        }

        [Fact]
        public void UploadLeavesOutWhatTheRulesExcludeAndLinksBillLinesToTheirOrder()
        {
            string login = NewOrg("sample-data", false);
            ClearQueue(login, null);
            File.WriteAllText(Path.Combine(OrgFolder(login), "settings.json"), "{\"maxReturned\": 1}");
            string file = NewProfile(login);
            AddRecords(file,
                "<CustomerRet><ListID>90000001-1</ListID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><Name>Old Job</Name><FullName>Jones Consulting:Old Job</FullName><ParentRef><ListID>8000000B-1705338000</ListID></ParentRef><JobStatus>Closed</JobStatus></CustomerRet>"
                + "<InvoiceRet><TxnID>90000002-1</TxnID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><TxnDate>2023-06-01</TxnDate><RefNumber>OLD-1</RefNumber></InvoiceRet>"
                + "<BillRet><TxnID>90000003-1</TxnID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><VendorRef><ListID>80000008-1705338000</ListID></VendorRef><AmountDue>0.00</AmountDue><RefNumber>ZERO-1</RefNumber></BillRet>"
                + "<BillRet><TxnID>90000004-1</TxnID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><VendorRef><ListID>80000008-1705338000</ListID></VendorRef><AmountDue>10.00</AmountDue><RefNumber>PAID-1</RefNumber><LinkedTxn><TxnID>90000009-1</TxnID><TxnType>BillPaymentCheck</TxnType></LinkedTxn></BillRet>"
                + "<BillRet><TxnID>90000005-1</TxnID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><VendorRef><ListID>80000008-1705338000</ListID></VendorRef><AmountDue>80.00</AmountDue><RefNumber>PO-BILL</RefNumber>"
                + "<LinkedTxn><TxnID>1E-1705338000</TxnID><TxnType>PurchaseOrder</TxnType></LinkedTxn><ItemLineRet><TxnLineID>90000006-1</TxnLineID><ItemRef><ListID>8000000E-1705338000</ListID></ItemRef><Quantity>10</Quantity><Cost>8.00</Cost><Amount>80.00</Amount></ItemLineRet></BillRet>"
                + "<PurchaseOrderRet><TxnID>90000007-1</TxnID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><VendorRef><ListID>80000008-1705338000</ListID></VendorRef><CurrencyRef><FullName>Euro</FullName></CurrencyRef><RefNumber>PO-EUR</RefNumber><TotalAmount>10.00</TotalAmount></PurchaseOrderRet>"
                + "<PurchaseOrderRet><TxnID>90000008-1</TxnID><TimeModified>2024-02-01T09:00:00-08:00</TimeModified><RefNumber>PO-NOVENDOR</RefNumber><TotalAmount>10.00</TotalAmount></PurchaseOrderRet>");
            string output;
            Assert.Equal(0, Run(out output, "sync", file, Company));
            string org = OrgFolder(login);
            Assert.Equal(new[] { "Jones Consulting", "Jones Consulting:Website Redesign" }, Received(org, "Customer").Select(c => (string)c.Element("FullName")).OrderBy(n => n));
            Assert.Equal(new[] { "1001" }, Received(org, "Invoice").Select(i => (string)i.Element("RefNumber")));
            Assert.Equal(new[] { "INV-5521", "PO-BILL" }, Received(org, "Bill").Select(b => (string)b.Element("RefNumber")).OrderBy(n => n));
            Assert.Equal(new[] { "PO-1" }, Received(org, "PurchaseOrder").Select(p => (string)p.Element("RefNumber")));
            XElement billLine = Received(org, "Bill").Single(b => (string)b.Element("RefNumber") == "PO-BILL").Element("ItemLineRet");
            Assert.Equal("1F-1705338000", (string)billLine.Element("LinkedLineTxnID"));
            Assert.Contains("Sync Type: account, To FENLERIO: 6/6", output);
        }

        [Fact]
        public void RefusedConfirmationStaysStoredAndIsResentFirst()
        {
            string login = NewOrg("sample-data", false);
            string queue = Path.Combine(OrgFolder(login), "queue");
            ClearQueue(login, "01-vendor-add.xml");
            File.WriteAllText(Path.Combine(OrgFolder(login), "settings.json"), "{\"refuseConfirmations\": 1}");
            string file = NewProfile(login);
            string output;
            Run(out output, "sync", file, Company);
            Assert.Contains("The service could not take the results now.", output);
            Assert.Contains("Cedar Print Shop", ErrorRecovery.find(file, Company));
            Assert.Single(Directory.GetFiles(queue));

            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.True(output.IndexOf("recovery successfully completed") < output.IndexOf("Querying QB for updates"));
            Assert.Null(ErrorRecovery.find(file, Company));
            Assert.Empty(Directory.GetFiles(queue));
            Assert.Single(XElement.Load(file).Elements("VendorRet"), v => (string)v.Element("Name") == "Cedar Print Shop");
        }

        [Fact]
        public void SyncTimesOfAnEarlierVersionAreHandedOverAndResetUploadsEveryVendor()
        {
            string login = NewOrg("sample-data", false);
            ClearQueue(login, null);
            string file = NewProfile(login);
            using (var connection = new SQLiteConnection(SystemProperties.DataSource))
            {
                connection.Open();
                foreach (string type in new[] { "Account", "Class", "Vendor", "Customer", "Item", "Invoice" })
                {
                    var insert = new SQLiteCommand("INSERT INTO synctime VALUES (@type, @company, '2024-06-01T00:00:00-08:00', '', 'True', 'False')", connection);
                    insert.Parameters.AddWithValue("@type", type);
                    insert.Parameters.AddWithValue("@company", file.ToLower());
                    insert.ExecuteNonQuery();
                }
            }
            string output;
            Assert.Equal(0, Run(out output, "reset", file, "Vendor"));
            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.Contains("Sync Type: vendor, To FENLERIO: 2/2", output);
            Assert.Contains("Sync Type: account, To FENLERIO: 0/0", output);
            Assert.Contains("Sync Type: department, To FENLERIO: 0/0", output);
        }

        [Fact]
        public void WrongPasswordAndMissingCompanyFileStopTheSync()
        {
            string login = NewOrg("sample-data", false);
            string file = NewProfile(login);
            Setter setter = new Setter(file);
            setter.Password = "wrong";
            setter.SaveSetting();
            TakeDialogTitles();
            string output;
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("Login failed", output);
            // The in-sync message has no caption; the bare service message would be "Login Error".
            Assert.Empty(TakeDialogTitles());

            setter.Password = Password;
            setter.SaveSetting();
            File.Delete(file);
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("Could not open the specified QuickBooks company data file.", output);
            Assert.Equal(new[] { "Error Occurred" }, TakeDialogTitles());
        }

        [Fact]
        public void TrialBalancePostsDebitLessCreditOfEachAccountOnceADay()
        {
            string login = NewOrg("sample-data", false);
            ClearQueue(login, null);
            string file = NewProfile(login);
            string output;
            Assert.Equal(0, Run(out output, "sync", file, Company));
            string posted = Path.Combine(OrgFolder(login), "trialbalance.json");
            var balances = JObject.Parse(File.ReadAllText(posted)).Properties().ToDictionary(p => (string)p.Value["chartOfAccountName"], p => (string)p.Value["balance"]);
            Assert.Equal(6, balances.Count);
            Assert.Equal("12500.00", balances["Checking"]);
            Assert.Equal("-450.00", balances["Accounts Payable"]);
            Assert.Equal("-3000.00", balances["Consulting Income"]);

            File.Delete(posted);
            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.False(File.Exists(posted));
        }

        [Fact]
        public void WriterReportsFailedActionsAndSkipsWhatDependsOnThem()
        {
            string login = NewOrg("sample-data", false);
            string queue = Path.Combine(OrgFolder(login), "queue");
            File.WriteAllText(Path.Combine(queue, "01-vendor-add.xml"), "<VendorAddRq referentialID=\"TMP-V1\"><VendorAdd><Name>Bay Utilities</Name></VendorAdd></VendorAddRq>");
            File.Delete(Path.Combine(queue, "04-bill-payment-add.xml"));
            File.WriteAllText(Path.Combine(queue, "06-bill-delete.xml"), "<TxnDelRq><TxnDelType>Bill</TxnDelType><TxnID>99999-1</TxnID></TxnDelRq>");
            // Two adds with one temporary id: the second fails alone, the records after it still run.
            foreach (string name in new[] { "05b", "05c" })
            {
                File.WriteAllText(Path.Combine(queue, name + "-journal-entry-add.xml"), "<JournalEntryAddRq referentialID=\"TMP-J1\"><JournalEntryAdd><RefNumber>JE-8</RefNumber></JournalEntryAdd></JournalEntryAddRq>");
            }
            string file = NewProfile(login);
            string output;
            Assert.Equal(1, Run(out output, "sync", file, Company));
            XElement results = XElement.Load(Path.Combine(OrgFolder(login), "results.xml"));
            Assert.Equal("3100", Status(results, "01-vendor-add"));
            Assert.NotEqual("0", Status(results, "03-bill-add"));
            Assert.Equal("0", Status(results, "02-vendor-mod"));
            Assert.Equal("0", Status(results, "05-journal-entry-add"));
            Assert.Equal("0", Status(results, "05b-journal-entry-add"));
            Assert.NotEqual("0", Status(results, "06-bill-delete"));
            Assert.DoesNotContain(XElement.Load(file).Elements("BillRet"), b => (string)b.Element("RefNumber") == "CP-100");
            Assert.Contains("Sync Type: vendor, To FENLERIO: 2/2, To QB: 1/2, Errors: 1", output);
        }

        private static void ClearQueue(string login, string kept)
        {
            foreach (string action in Directory.GetFiles(Path.Combine(OrgFolder(login), "queue")).Where(f => kept == null || !f.EndsWith(kept)))
            {
                File.Delete(action);
            }
        }

        private static string Status(XElement results, string milaniaId)
        {
            return (string)results.Elements().Last(r => (string)r.Attribute("milaniaID") == milaniaId).Attribute("statusCode");
        }

        private static System.Collections.Generic.IEnumerable<XElement> Received(string org, string entity)
        {
            string path = Path.Combine(org, "received", entity + ".xml");
            return File.Exists(path) ? XElement.Load(path).Elements().Where(e => e.Name.LocalName.EndsWith("Ret") && !e.Name.LocalName.EndsWith("DeletedRet")) : Enumerable.Empty<XElement>();
        }

        private static void AddRecords(string file, string records)
        {
            XElement company = XElement.Load(file);
            company.Add(XElement.Parse("<r>" + records + "</r>").Elements());
            company.Save(file);
        }
    }
}
