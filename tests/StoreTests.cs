using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Microsoft.Win32;
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Data.Database;
using NorviDex.Resources;
using Xunit;

namespace NorviDex.Tests
{
    /// <summary>
    /// The local store, the config file and the pre-uninstall program.
    /// </summary>
    public class StoreTests : TestBase
    {
        [Fact]
        public void ProfileSavedIsListedAndRemovedWithItsSyncTimesOnly()
        {
            string kept = NewCompanyFile();
            string removed = NewCompanyFile();
            foreach (string file in new[] { kept, removed })
            {
                Setter setter = new Setter(file);
                setter.Email = Login;
                setter.Password = Password;
                setter.MilaniaCompany = Company;
                setter.SaveSetting();
                LastSyncTime times = new LastSyncTime(file);
                times.VendorLastSyncTime = LastSyncTime.GetDateTime();
                times.Update();
            }
            Assert.Equal(Password, Profile.findProfileByQbFilePathAndMilaniaCompanyName(removed, Company).Password);

            string output;
            Assert.Equal(0, Run(out output, "profile", "list"));
            Assert.Contains(removed + "\t\t" + Company + "\t" + Login, output);

            Assert.Equal(0, Run(out output, "profile", "remove", removed));
            Assert.Contains("Sync times removed: True", output);
            Run(out output, "profile", "list");
            Assert.DoesNotContain(removed, output);
            Assert.Contains(kept, output);
            Assert.Null(Profile.findProfileByQbFilePathAndMilaniaCompanyName(removed, Company));
            Assert.NotEqual(LastSyncTime.GetDefaultTime(), new LastSyncTime(kept).VendorLastSyncTime);
            Assert.Equal(LastSyncTime.GetDefaultTime(), new LastSyncTime(removed).VendorLastSyncTime);

            // A row that does not load is not saved over, and a write the store refuses is no success.
            string unread = NewCompanyFile();
            using (var connection = new SQLiteConnection(SystemProperties.DataSource))
            {
                connection.Open();
                var insert = new SQLiteCommand("INSERT INTO setting (companypath, milaniacompany, email, password) VALUES (@path, @company, @login, 'kept')", connection);
                insert.Parameters.AddWithValue("@path", unread);
                insert.Parameters.AddWithValue("@company", Company);
                insert.Parameters.AddWithValue("@login", Login);
                insert.ExecuteNonQuery();
                Assert.False(new Setter(unread).SaveSetting());
                Assert.Equal(1L, new SQLiteCommand("SELECT count(*) FROM setting WHERE password = 'kept'", connection).ExecuteScalar());
                Setter setter = new Setter(kept);
                new SQLiteCommand("BEGIN EXCLUSIVE", connection).ExecuteNonQuery();
                Assert.False(setter.SaveSetting());
                new SQLiteCommand("ROLLBACK", connection).ExecuteNonQuery();
            }
        }

        [Fact]
        public void OldLayoutStoreIsUpgradedInPlaceAndKeepsItsSettings()
        {
            string home = NewFolder();
            string workspace = Path.Combine(home, "Milania", "QBPlugIn");
            Directory.CreateDirectory(workspace);
            string db = Path.Combine(workspace, "Plog.db3");
            Execute(db, "CREATE TABLE setting (companypath TEXT PRIMARY KEY, companystatus TEXT, milaniacompany TEXT, email TEXT, errorcode INTEGER, timecount TEXT, intervaltime TEXT, mseconds INTEGER, password TEXT, qbcompany TEXT, preseesionorgnum TEXT, presessionid TEXT, presessionorgnumver TEXT, currentlogfile TEXT, presessionorgname TEXT, presessionbatchsize TEXT, presessionbatchsizever TEXT, presessionallowed TEXT);"
                + "CREATE TABLE errorrecovery (qbfile TEXT NOT NULL, response TEXT NOT NULL, PRIMARY KEY(qbfile));"
                + "CREATE TABLE synctime (objtype TEXT, company TEXT, lastsynctime TEXT, currentstarttime TEXT, issynced TEXT, isdaylightsaving TEXT, PRIMARY KEY (objtype, company));"
                + "INSERT INTO setting (companypath, milaniacompany, email, errorcode, mseconds, intervaltime) VALUES ('c:\\old.qbw', 'Old Co', 'old@example.com', 0, 0, 'never');");

            string output;
            // The copy fails once while the old table lacks a column; once it has it, the next start upgrades.
            Run("NorviDex.exe", out output, new Dictionary<string, string> { { "XDG_CONFIG_HOME", home } }, "profile", "list");
            Execute(db, "ALTER TABLE setting ADD COLUMN presessionallowedver TEXT;");
            Assert.Equal(0, Run("NorviDex.exe", out output, new Dictionary<string, string> { { "XDG_CONFIG_HOME", home } }, "profile", "list"));
            Assert.Contains("c:\\old.qbw\t\tOld Co\told@example.com\tnever\t0", output);
            using (var connection = new SQLiteConnection("Data Source=" + db))
            {
                connection.Open();
                Assert.Equal("False", new SQLiteCommand("SELECT isshellorg FROM setting", connection).ExecuteScalar());
                new SQLiteCommand("SELECT lastsynctime FROM setting", connection).ExecuteScalar();
                new SQLiteCommand("SELECT milaniacompany FROM errorrecovery", connection).ExecuteScalar();
                Assert.Equal(2L, new SQLiteCommand("SELECT pk FROM pragma_table_info('setting') WHERE name = 'milaniacompany'", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void ErrorRecoveryKeepsOneResultPerCompanyUntilCleared()
        {
            string file = NewCompanyFile();
            Assert.Null(ErrorRecovery.find(file, Company));
            ErrorRecovery.store(file, Company, "<results/>");
            ErrorRecovery.store(file, "Other Co", "<other/>");
            Assert.Equal("<results/>", ErrorRecovery.find(file, Company));
            ErrorRecovery.clear(file, Company);
            Assert.Null(ErrorRecovery.find(file, Company));
            Assert.Equal("<other/>", ErrorRecovery.find(file, "Other Co"));
        }

        [Fact]
        public void FirstRunCreatesConfigFilledFromTheBackup()
        {
            string home = NewFolder();
            string workspace = Path.Combine(home, "Milania", "QBPlugIn");
            Directory.CreateDirectory(workspace);
            File.WriteAllText(Path.Combine(workspace, "config_backup.xml"),
                "<configuration><ApplicationSettings><DomainAddress>http://127.0.0.1:9</DomainAddress><TimeOut>120</TimeOut></ApplicationSettings></configuration>");
            string output;
            Run("NorviDex.exe", out output, new Dictionary<string, string> { { "XDG_CONFIG_HOME", home } }, "profile", "list");
            string config = File.ReadAllText(Path.Combine(workspace, "config.xml"));
            Assert.Contains("<DomainAddress>http://127.0.0.1:9</DomainAddress>", config);
            Assert.Contains("<TimeOut>120</TimeOut>", config);
            Assert.Contains("<OnLineHelp>", config);
            Assert.True(File.Exists(Path.Combine(workspace, "Plog.db3")));
        }

        [Fact]
        public void PreUninstallAsksToCloseTheRunningDashboardElseCleansUp()
        {
            string log = Path.Combine(Workspace, "Logs", ConstStrings.InstallLog);
            File.Delete(log);
            string fakeDashboard = Path.Combine(NewFolder(), ConstStrings.MilaniaDashBoard);
            File.Copy("/bin/sleep", fakeDashboard);
            File.SetAttributes(fakeDashboard, FileAttributes.Normal);
            System.Diagnostics.Process.Start("chmod", "+x \"" + fakeDashboard + "\"").WaitForExit();
            TakeDialogTitles();
            string output;
            using (var dashboard = System.Diagnostics.Process.Start(fakeDashboard, "60"))
            {
                Run("PreUninstall.exe", out output, null, ConstStrings.UninstallSlashSwitch);
                dashboard.Kill();
            }
            Assert.Contains(ConstStrings.Title, TakeDialogTitles());
            Assert.Contains("Please close Dashboard and try uninstaller again.", File.ReadAllText(log));

            Registry.LocalMachine.CreateSubKey(ConstStrings.InstallHistoryKey).Close();
            Run("PreUninstall.exe", out output, null, ConstStrings.UninstallSlashSwitch);
            Assert.Null(Registry.LocalMachine.OpenSubKey(ConstStrings.InstallHistoryKey));
            Assert.Empty(TakeDialogTitles());
        }

        private static void Execute(string db, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + db))
            {
                connection.Open();
                new SQLiteCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }
}
