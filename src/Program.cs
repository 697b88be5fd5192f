/*
 * Turns the first one or two arguments into a command and runs it against the profile store, the
 * QuickBooks registration helpers, a sync or a log upload. The exit code is 0 on success; Fail
 * prints to stderr and gives 1. AddProfile logs in to the service only to list companies, then
 * writes the setting. Sync logs in once to learn whether the org is a shell org, logs out, then
 * starts the matching manager and polls its log and percent until it is done.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NorviDex.Business.Config;
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Data.Database;
using NorviDex.Data.FENLERIO;
using NorviDex.Data.QB;
using NorviDex.Source.Common;

namespace NorviDex
{
    /// <summary>
    /// Starts the engine from the command line. The first start creates the workspace, config.xml
    /// and the local store, as SystemProperties and DBFile do.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Printed whenever the argument count is too small or the command is unknown.
        /// </summary>
        private const string Usage = "Commands:\n"
            + "  profile list\n"
            + "  profile add <companyFile> <login> <password> [<company>]\n"
            + "  profile remove <companyFile>\n"
            + "  register | unregister | check\n"
            + "  sync <companyFile> <company>\n"
            + "  reset <companyFile> <type>\n"
            + "  sendlog <companyFile> <company>";

        [STAThread]
        static int Main(string[] args)
        {
            Console.WriteLine("Workspace: " + SystemProperties.WorkSpaceDirectory);
            // Two words make the key only after "profile". ["profile","add","f","l","p"] takes
            // min(5,2)=2 words and gives "profile add". ["sync","f","c"] takes 1 and gives "sync".
            // A lone "profile" takes 1 and falls to default. No arguments take 0, which gives ""
            // and also falls to default.
            string command = string.Join(" ", args, 0, Math.Min(args.Length, args.Length > 1 && args[0] == "profile" ? 2 : 1));
            switch (command)
            {
                case "profile list":
                    foreach (Setter setter in Setter.GetAllCompanySettings())
                    {
                        Console.WriteLine(string.Join("\t", setter.CompanyPath, setter.QBCompany, setter.MilaniaCompany, setter.Email, setter.IntervalTime, setter.ErrorCode.ToString()));
                    }
                    return 0;
                case "profile add":
                    // A sixth argument names the company; without it, AddProfile accepts only an
                    // account that has exactly one company.
                    return args.Length >= 5 ? AddProfile(args[2], args[3], args[4], args.Length > 5 ? args[5] : null) : Fail(Usage);
                case "profile remove":
                    if (args.Length < 3)
                    {
                        return Fail(Usage);
                    }
                    // The setting row goes first, then the sync time rows stored under the same
                    // company file path.
                    Console.WriteLine("Removed: " + new Setter(args[2]).Remove());
                    Console.WriteLine("Sync times removed: " + LastSyncTime.Delete(args[2]));
                    return 0;
                case "register":
                    // Register comes before adding to QuickBooks; unregister undoes the steps in
                    // the opposite order.
                    Console.WriteLine("Registered: " + RegisterAndChecker.Register(false));
                    Console.WriteLine("Added to QuickBooks: " + RegisterAndChecker.AddToQB(false));
                    Console.WriteLine(RegisterAndChecker.QuerySubscriptions());
                    return 0;
                case "unregister":
                    Console.WriteLine("Removed from QuickBooks: " + RegisterAndChecker.DelFromQB(false));
                    Console.WriteLine("Unregistered: " + RegisterAndChecker.UnRegister(false));
                    return 0;
                case "check":
                    Console.WriteLine("QuickBooks installed: " + RegisterAndChecker.CheckTheQuickBooks());
                    Console.WriteLine("Plug-in installed: " + RegisterAndChecker.CheckPlugInIsInstalled());
                    Console.WriteLine("Listener: " + RegisterAndChecker.QueryListenerPath());
                    QBChecker.run(false);
                    return 0;
                case "sync":
                    return args.Length >= 3 ? Sync(args[1], args[2]) : Fail(Usage);
                case "reset":
                    if (args.Length < 3)
                    {
                        return Fail(Usage);
                    }
                    // The value is read back after the reset so the new time is shown.
                    DAOPersistent.ResetSyncTime(args[1], args[2]);
                    Console.WriteLine(args[2] + " last sync time: " + DAOPersistent.GetLastSyncTime(args[1], args[2]));
                    return 0;
                case "sendlog":
                    if (args.Length < 3)
                    {
                        return Fail(Usage);
                    }
                    if (Profile.findProfileByQbFilePathAndMilaniaCompanyName(args[1], args[2]) == null)
                    {
                        return Fail("No profile for " + args[1] + " and " + args[2]);
                    }
                    UploadLogManager.UploadLatestLog(args[1], args[2]);
                    return 0;
                default:
                    return Fail(Usage);
            }
        }

        private static int Fail(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }

        /// <summary>
        /// Logs in, chooses the service company, reads the QuickBooks company name and saves the
        /// profile. A failed login or an unchosen company leaves the store as it was.
        /// </summary>
        private static int AddProfile(string companyFile, string login, string password, string company)
        {
            // This is read before the login so that a failure removes only a row this call may
            // have created, never a profile that was already there.
            bool existed = Array.Exists(Setter.GetAllCompanySettings(), s => s.CompanyPath == companyFile);
            WAIStubDispatcher dispatcher = new WAIStubDispatcher(companyFile);
            WAIStubSessionId session = dispatcher.Login(login, password, "QbDesktopSync", SystemProperties.AssemblyVersion);
            // A nonzero ErrorCode means the login failed; the message is printed with the code.
            if (session.ErrorCode != 0)
            {
                if (!existed)
                {
                    new Setter(companyFile).Remove();
                }
                return Fail("Login failed (" + session.ErrorCode + "): " + session.ErrorMessage);
            }
            WAIStubCompanyInfo[] companies = dispatcher.GetCompanyInfos(session);
            bool loggedOut, versionChecked;
            // The session is closed at once because the remaining steps need only the company
            // list.
            dispatcher.Logout(session, out loggedOut, out versionChecked);
            // Without a name, the predicate is true for every element only when there is exactly
            // one company. With ["A","B"] it matches nothing, so chosen is null and the names are
            // listed. With a name, the match is on Name by exact, case-sensitive comparison.
            WAIStubCompanyInfo chosen = Array.Find(companies, c => company == null ? companies.Length == 1 : c.Name == company);
            if (chosen == null)
            {
                if (!existed)
                {
                    new Setter(companyFile).Remove();
                }
                return Fail("Choose one company: " + string.Join(", ", Array.ConvertAll(companies, c => c.Name)));
            }
            Setter setter = new Setter(companyFile);
            setter.Email = login;
            setter.Password = password;
            setter.MilaniaCompany = chosen.Name;
            // The QuickBooks company name is read from the company file itself, not taken from the
            // service.
            setter.QBCompany = DAOPersistent.GetQBCompanyName(companyFile);
            if (!setter.SaveSetting())
            {
                return Fail("Profile not saved: " + companyFile);
            }
            Console.WriteLine("Saved profile: " + companyFile + "\t" + setter.QBCompany + "\t" + chosen.Name);
            return 0;
        }

        /// <summary>
        /// Runs SyncManager, or DivvySyncManager for a shell org, and prints the action log as it
        /// grows. Exits 0 only when the sync had no error.
        /// </summary>
        private static int Sync(string companyFile, string company)
        {
            Profile profile = Profile.findProfileByQbFilePathAndMilaniaCompanyName(companyFile, company);
            if (profile == null)
            {
                return Fail("No profile for " + companyFile + " and " + company);
            }
            QuickBookDispatcher dispatcher = BaseSyncManager.getFenlerioDispatcherInstance();
            // ref lets the login give back a different dispatcher, and the logout below uses
            // whichever one it returned. A null session means the login failed.
            SoapSessionId session = BaseSyncManager.fenlerioLogin(ref dispatcher, profile.Login, profile.Password, true);
            if (session == null)
            {
                return Fail("Login failed");
            }
            string isShellOrg;
            // The finally block logs out even when GetIsShellOrg throws.
            try
            {
                isShellOrg = BaseSyncManager.GetIsShellOrg(session.id);
            }
            finally
            {
                BaseSyncManager.fenlerioLogout(dispatcher, session);
            }
            // Only a value equal to "True", ignoring case, picks DivvySyncManager; null or any
            // other text picks SyncManager.
            BaseSyncManager manager = bool.TrueString.Equals(isShellOrg, StringComparison.OrdinalIgnoreCase)
                ? (BaseSyncManager)new DivvySyncManager(companyFile, company, "Divvy")
                : new SyncManager(companyFile, company);
            // The loop below watches the manager's state, so it does not depend on sync() having
            // finished when it returns.
            manager.sync();
            int printed = 0;
            int percent = -1;
            // Each pass waits 100 ms. printed counts the log lines already written, so each line
            // appears once. percent starts at -1, so the first value is always printed.
            do
            {
                Thread.Sleep(100);
                List<string> log = manager.SyncActionLog;
                for (; log != null && printed < log.Count; printed++)
                {
                    Console.WriteLine(log[printed]);
                }
                if (percent != manager.SyncPercent)
                {
                    percent = manager.SyncPercent;
                    Console.WriteLine(percent + "%");
                }
            }
            while (!manager.IsSyncingDone || printed < manager.SyncActionLog.Count);
            Console.WriteLine(manager.getSyncCounts().getInfo());
            // On error the service's error page is printed and the exit code is 1.
            if (manager.HasError)
            {
                Console.WriteLine(manager.ErrorPage);
                return 1;
            }
            return 0;
        }
    }
}
