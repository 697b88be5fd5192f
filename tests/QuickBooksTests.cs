/*
 * Drives the QuickBooks-facing parts of the program on the test machine: the register, unregister
 * and check commands, the install checks that read the QuickBooks version keys in the registry,
 * opening a company file through the request processor, and the query and export request builders
 * the sync uses. Tests that need state create their own registry keys, company file or sync-time
 * rows. They then read the results back through the program's own calls, so the assertions check
 * what the program stored and reported.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using NorviDex.Business.Config;
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Common.Type;
using NorviDex.Data.QB;
using NorviDex.Resources;
using Xunit;

namespace NorviDex.Tests
{
    /// <summary>
    /// The QuickBooks side: registration, the install checks, the company file through the
    /// request processor, and the pieces the sync builds its requests with.
    /// </summary>
    public class QuickBooksTests : TestBase
    {
        [Fact]
        public void RegisterAddsSubscriptionsAndUnregisterRemovesThem()
        {
            string output;
            // Run's return value is used as an exit code throughout: 0 when a command succeeds, 1
            // when it is refused.
            Assert.Equal(0, Run(out output, "register"));
            Assert.Contains("Registered: True", output);
            // Registration must create both subscriptions, the menu one and the company-file event
            // one, and report each by its subscriber id.
            Assert.Contains(ConstStrings.MenuSubscriberId, output);
            Assert.Contains(ConstStrings.CompanyFileEventSubscriberId, output);
            // The check command runs here only for its report; its exit code is not asserted.
            Run(out output, "check");
            Assert.Contains("Plug-in installed: True", output);
            Assert.Contains("FenlerioQbListener.exe", output);

            Assert.Equal(0, Run(out output, "unregister"));
            Assert.Contains("Removed from QuickBooks: True", output);
            Run(out output, "check");
            Assert.Contains("Plug-in installed: False", output);
            // Besides the printed report, the subscriptions QuickBooks itself lists are queried,
            // so a menu subscription left behind fails the test even if the output claims removal.
            Assert.DoesNotContain(ConstStrings.MenuSubscriberId, RegisterAndChecker.QuerySubscriptions());

            // The event subscription was removed elsewhere: its delete fails, and so does the unregister.
            Assert.Equal(0, Run(out output, "register"));
            var processor = new Interop.QBXMLRP2.RequestProcessor2Class();
            processor.OpenConnection("", "");
            // The request names the same subscriber id the program registered, with the UI
            // subscription type, so it removes exactly the subscription unregister will try to
            // delete.
            processor.ProcessSubscription("<QBXML><QBXMLSubscriptionMsgsRq><SubscriptionDelRq><SubscriberID>" + ConstStrings.CompanyFileEventSubscriberId
                + "</SubscriberID><SubscriptionType>UI</SubscriptionType></SubscriptionDelRq></QBXMLSubscriptionMsgsRq></QBXML>");
            Run(out output, "unregister");
            // A partial unregister is reported as not removed rather than passing over the
            // subscription it could not delete.
            Assert.Contains("Removed from QuickBooks: False", output);
        }

        [Fact]
        public void InstallChecksFollowTheQuickBooksVersionKeys()
        {
            // The false flag lets this delete succeed when no version keys exist, so the test
            // starts with no QuickBooks installed whatever the machine held before.
            Registry.LocalMachine.DeleteSubKeyTree(ConstStrings.QBsKey, false);
            // Clears the dialog titles recorded so far, so the next comparison sees only the
            // dialogs QBChecker raises.
            TakeDialogTitles();
            Assert.False(RegisterAndChecker.CheckTheQuickBooks());
            QBChecker.run(false);
            // With no version key, the checker must show the stop-install dialog and then the
            // message dialog, in that order.
            Assert.Equal(new[] { ConstStrings.StopInstallTitle, ConstStrings.MessageTitle }, TakeDialogTitles());

            // The edition key's Path value has to name a file that exists, so an empty program
            // file is written in a fresh folder.
            string program = Path.Combine(NewFolder(), "QBW32.exe");
            File.WriteAllText(program, "");
            using (RegistryKey edition = Registry.LocalMachine.CreateSubKey(ConstStrings.QBsKey + "\\25.0\\Pro"))
            {
                edition.SetValue(ConstStrings.Path, program);
            }
            // A newer version key whose edition path names an existing file makes the install
            // check pass, and the checker then shows only the message dialog.
            Assert.True(RegisterAndChecker.CheckTheQuickBooks());
            QBChecker.run(false);
            Assert.Equal(new[] { ConstStrings.MessageTitle }, TakeDialogTitles());

            // Without the false flag this delete would throw on a missing tree; here the tree
            // exists because it was created just above.
            Registry.LocalMachine.DeleteSubKeyTree(ConstStrings.QBsKey);
            using (RegistryKey edition = Registry.LocalMachine.CreateSubKey(ConstStrings.QBsKey + "\\19.0\\Pro"))
            {
                edition.SetValue(ConstStrings.Path, program);
            }
            QBChecker.run(false);
            // With only the older version key present, the checker raises no dialog at all.
            Assert.Empty(TakeDialogTitles());
            // A comma-decimal culture reads the version key the same way.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // This culture uses a decimal comma, so a culture-sensitive parse of the version key
            // name would not give the same number; the same empty dialog list is expected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                QBChecker.run(false);
            }
            finally
            {
                // The culture is restored in finally, so a failing run cannot leave the German
                // culture in place for the following steps.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Empty(TakeDialogTitles());
            // Adding this edition key under the same version turns the install check false; the
            // final TakeDialogTitles clears whatever dialogs were recorded.
            Registry.LocalMachine.CreateSubKey(ConstStrings.QBsKey + "\\19.0\\" + ConstStrings.Atomlimited).Close();
            Assert.False(RegisterAndChecker.CheckTheQuickBooks());
            TakeDialogTitles();
        }

        [Fact]
        public void CompanyFileGivesItsNameAndVersionAndAMissingFileItsCode()
        {
            string file = NewCompanyFile();
            // The company name is read from the file before any session is opened with qbStart.
            Assert.Equal("Sample Company", DAOPersistent.GetQBCompanyName(file));
            SyncUtil.qbStart(file);
            try
            {
                // The supported qbXML version is read inside the open session and must equal the
                // highest version the program knows.
                Assert.Equal(ConstStrings.MaxVersion, DAOPersistent.GetSupportedXMLVersion());
            }
            finally
            {
                // qbStop runs in finally, so the session is closed even when the assertion fails.
                SyncUtil.qbStop();
            }

            // Starting on a path that does not exist must throw QBExceptions; the error code is
            // checked, not the message.
            QBExceptions error = Assert.Throws<QBExceptions>(() => SyncUtil.qbStart(file + ".missing"));
            // qbStop is still called after the failed start, and the test expects it to return
            // without throwing.
            SyncUtil.qbStop();
            Assert.Equal(ErrorCodes.MessageFileNotAccessible, error.ErrorCode);
        }

        [Fact]
        public void FirstSyncQueriesEverythingAndLaterSyncsOnlyChangesAndDeletions()
        {
            // The default time means never synced: the first query has no lower bound on the
            // modified date and no deleted-records query, only the upper bound given as the second
            // argument.
            string first = new VendorType().getQbModifiedQuery(LastSyncTime.GetDefaultTime(), "2026-12-13T10:00:00");
            Assert.DoesNotContain("FromModifiedDate", first);
            Assert.DoesNotContain("ListDeletedQueryRq", first);
            Assert.Contains("<ToModifiedDate>2026-12-13T10:00:00</ToModifiedDate>", first);

            // Once a sync time exists, it bounds the modified query from below, and a deleted-list
            // query for vendors is added starting from that same time.
            string later = new VendorType().getQbModifiedQuery("2026-12-01T10:00:00", "2026-12-13T10:00:00");
            Assert.Contains("<FromModifiedDate>2026-12-01T10:00:00</FromModifiedDate>", later);
            Assert.Contains("<ListDelType>Vendor</ListDelType>", later);
            Assert.Contains("<FromDeletedDate>2026-12-01T10:00:00</FromDeletedDate>", later);
            // Purchase orders are transactions, so their deletions are queried with a transaction
            // delete type rather than a list one.
            Assert.Contains("<TxnDelType>PurchaseOrder</TxnDelType>", new PurchaseOrderType().getQbModifiedQuery("2026-12-01T10:00:00", "2026-12-13T10:00:00"));
        }

        [Fact]
        public void ExportBatchIsSplitIntoOneRequestPerRecordKind()
        {
            SyncUtil.setSyncCounts(new FENLERIOSyncCounts());
            string file = NewCompanyFile();
            SyncUtil.qbStart(file);
            ExportRequest export;
            try
            {
                // The export request is built while the company file session is open; the split
                // below runs after qbStop.
                export = new ExportRequest(file, false);
            }
            finally
            {
                SyncUtil.qbStop();
            }
            // The batch has the shape the service replacement hands out: each action carries
            // requestID and milaniaID inside one QBXMLMsgsRq with continueOnError.
            var requests = export.SplitToSingleRequest(
                "<QBXML><QBXMLMsgsRq onError=\"continueOnError\">"
                + "<VendorAddRq requestID=\"1\" milaniaID=\"v1\"><VendorAdd><Name>New Vendor</Name></VendorAdd></VendorAddRq>"
                + "<BillAddRq requestID=\"2\" milaniaID=\"b1\"><BillAdd><VendorRef><FullName>New Vendor</FullName></VendorRef></BillAdd></BillAddRq>"
                + "<TxnDelRq requestID=\"3\" milaniaID=\"d1\"><TxnDelType>Bill</TxnDelType><TxnID>1-1</TxnID></TxnDelRq>"
                + "</QBXMLMsgsRq></QBXML>");
            // Each action becomes one request; the delete is typed by its TxnDelType, so it counts
            // as a Bill like the add before it.
            Assert.Equal(new[] { "Vendor", "Bill", "Bill" }, requests.ConvertAll(r => r.Type.getEntityName()));
            Assert.Equal(new[] { "v1", "b1", "d1" }, requests.ConvertAll(r => r.FenlerioId));
            // The first request's message set id is its action's milaniaID.
            Assert.Equal("v1", requests[0].MessageSetId);
            Assert.Contains("<TxnDelRq requestID=\"3\">", requests[2].QueryXml);
            // milaniaID is stripped from the request passed on, while requestID stays, as the
            // delete's text shows.
            Assert.DoesNotContain("milaniaID", requests[1].QueryXml);
            // A modify request is turned into a query by the same TxnID, here VC-1, for the vendor
            // credit.
            Assert.Contains("<VendorCreditQueryRq><TxnID>VC-1</TxnID></VendorCreditQueryRq>", export.GetQBRequestNodeByID(
                "<QBXML><QBXMLMsgsRq><VendorCreditModRq><VendorCreditMod><TxnID>VC-1</TxnID><Memo>m</Memo></VendorCreditMod></VendorCreditModRq></QBXMLMsgsRq></QBXML>").OuterXml);
        }

        [Fact]
        public void SyncTimesAreWrittenReadBackAndDeleted()
        {
            string file = NewCompanyFile();
            LastSyncTime times = new LastSyncTime(file);
            // A company file with no stored times reads the default time.
            Assert.Equal(LastSyncTime.GetDefaultTime(), times.ItemLastSyncTime);
            string now = LastSyncTime.GetDateTime();
            times.markUploadComplete(new ItemType(), now);
            // Reading back through the upper-cased path finds the same row, so the company path is
            // matched without regard to case.
            Assert.Equal(now, new LastSyncTime(file.ToUpper()).ItemLastSyncTime);
            Assert.Equal(now, DAOPersistent.GetLastSyncTime(file, "Item"));
            // Delete returns true while rows were removed and false once none are left.
            Assert.True(LastSyncTime.Delete(file));
            Assert.Equal(LastSyncTime.GetDefaultTime(), new LastSyncTime(file).ItemLastSyncTime);
            Assert.False(LastSyncTime.Delete(file));

            // Stored daylight flags other than today's stay when IsSyncedBefore is read.
            using (var connection = new SQLiteConnection(SystemProperties.DataSource))
            {
                connection.Open();
                foreach (string type in new[] { "Account", "Class", "Vendor" })
                {
                    // The rows go straight into the synctime table, with the company path
                    // lower-cased and a daylight flag opposite to today's, a state
                    // markUploadComplete is not used to produce.
                    var insert = new SQLiteCommand("INSERT INTO synctime VALUES (@type, @company, '2024-06-01T10:00:00-08:00', '', 'True', @daylight)", connection);
                    insert.Parameters.AddWithValue("@type", type);
                    insert.Parameters.AddWithValue("@company", file.ToLower());
                    insert.Parameters.AddWithValue("@daylight", (!DateTime.Now.IsDaylightSavingTime()).ToString());
                    insert.ExecuteNonQuery();
                }
                LastSyncTime stored = new LastSyncTime(file);
                string vendorTime = stored.VendorLastSyncTime;
                // Reading IsSyncedBefore must leave the vendor time as it was loaded; the value
                // taken before the read is compared after it.
                Assert.True(stored.IsSyncedBefore);
                Assert.Equal(vendorTime, stored.VendorLastSyncTime);
                // A row that cannot be read fails the load instead of leaving a half-loaded object.
                var update = new SQLiteCommand("UPDATE synctime SET lastsynctime = NULL WHERE objtype = 'Account' AND company = @company", connection);
                update.Parameters.AddWithValue("@company", file.ToLower());
                update.ExecuteNonQuery();
                // With one row's time set to NULL the constructor must throw; any exception type
                // is accepted.
                Assert.ThrowsAny<Exception>(() => new LastSyncTime(file));
            }
        }
    }
}
