/*
 * Runs full syncs for an org built from the shell sample data, where a JSON state file in the org
 * folder drives the remote card sync the program polls before its own upload. Tests rewrite that
 * file, or the org's preferences.json, to cause a failure, a missing acknowledgement, a timeout, a
 * running status with a recent or a long-past start, or card transactions switched off. They then
 * check the exit code, the console text, and what reached the org folder and the company file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace NorviDex.Tests
{
    /// <summary>
    /// The expense-card (shell) org sync from the start, and the remote sync's polls it rests on.
    /// </summary>
    public class ShellSyncTests : TestBase
    {
        [Fact]
        public void ShellOrgSyncRunsTheRemoteSyncAndWritesItsCardTransactions()
        {
            string login = NewOrg("sample-data-shell", true);
            string file = NewProfile(login);
            string output;
            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.Contains("Received initiate_sync acknowledgement", output);
            Assert.Contains("Sync Type: cardtransaction, To Divvy: 0/0, To QB: 2/2, Errors: 0", output);
            Assert.Contains("Sync Type: vendor, To", output);
            // The service keeps one record per ListID in received/Account.xml, so six elements
            // mean six distinct accounts were uploaded.
            Assert.Equal(6, XElement.Load(Path.Combine(OrgFolder(login), "received", "Account.xml")).Elements().Count());
            // The company file is XML here, so the written card transactions are counted as its
            // elements.
            XElement company = XElement.Load(file);
            Assert.Single(company.Elements("CreditCardChargeRet"));
            Assert.Single(company.Elements("CreditCardCreditRet"));
            // The remote sync state must record completion once the sync ends.
            Assert.Contains("syncComplete", File.ReadAllText(Path.Combine(OrgFolder(login), "divvy.json")), StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void RemoteSyncThatFailsOrIsNotAcknowledgedOrStillRunsStopsTheSync()
        {
            string login = NewOrg("sample-data-shell", true);
            string file = NewProfile(login);
            string state = Path.Combine(OrgFolder(login), "divvy.json");
            string output;
            // An error with a solution in the state file makes the sync fail and print both.
            File.WriteAllText(state, "{\"error\":\"Card feed closed\",\"solution\":\"Reconnect the card feed\"}");
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("Error: Card feed closed", output);
            Assert.Contains("Solution: Reconnect the card feed", output);

            File.WriteAllText(state, "{\"acknowledge\":false}");
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("No acknowledgement from Divvy", output);

            File.WriteAllText(state, "{\"finish\":false}");
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("Sync request timed out", output);

            // A running status whose start time is now counts as a sync still in progress.
            File.WriteAllText(state, "{\"status\":1,\"lastSessionStartDateTime\":\"" + DateTime.Now.ToString("s") + "\"}");
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("Sync is already running", output);

            // The same running status with a long-past start is reset, and the sync goes on and
            // writes the two card transactions.
            File.WriteAllText(state, "{\"status\":1,\"lastSessionStartDateTime\":\"2000-01-01T00:00:00\"}");
            Assert.Equal(0, Run(out output, "sync", file, Company));
            Assert.Contains("Resetting the status", output);
            Assert.Equal(2, XElement.Load(file).Elements().Count(e => e.Name.LocalName.StartsWith("CreditCard")));
        }

        [Fact]
        public void CardTransactionsSwitchedOffStopTheSyncBeforeUploading()
        {
            string login = NewOrg("sample-data-shell", true);
            string preferences = Path.Combine(OrgFolder(login), "preferences.json");
            // The preference is switched off before the profile is made; the text replace relies
            // on the file's exact spacing.
            File.WriteAllText(preferences, File.ReadAllText(preferences).Replace("\"syncCardTransaction\": \"true\"", "\"syncCardTransaction\": \"false\""));
            string file = NewProfile(login);
            string output;
            Assert.Equal(1, Run(out output, "sync", file, Company));
            Assert.Contains("Card transaction must be enabled", output);
            // An absent received folder shows that nothing was uploaded before the sync stopped.
            Assert.False(Directory.Exists(Path.Combine(OrgFolder(login), "received")));
        }
    }
}
