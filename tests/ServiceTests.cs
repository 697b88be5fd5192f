/*
 * Runs the program's profile, login and log-upload paths against a running service replacement,
 * whose org data and sessions live in its data folder. Most tests go through the command-line Run
 * helper and check exit codes and output text. The login and session tests call the dispatchers
 * directly to see raw error codes and the SOAP specified flags. One test stops the service to see
 * the code for an unreachable service, then starts a new one on the same port and folder.
 */
using System.IO;
using NorviDex.Business.Sync;
using NorviDex.Data.Database;
using NorviDex.Data.FENLERIO;
using Xunit;

namespace NorviDex.Tests
{
    /// <summary>
    /// The program against the service replacement: profiles, login, the SOAP messages and the log
    /// upload.
    /// </summary>
    public class ServiceTests : TestBase
    {
        [Fact]
        public void ProfileAddedThroughTheServiceIsFoundWithTheCompanyNames()
        {
            string file = NewCompanyFile();
            string output;
            Assert.Equal(0, Run(out output, "profile", "add", file, Login, Password));
            // The profile is found by company file path and company name together, and it keeps
            // the login and password it was added with.
            Profile profile = Profile.findProfileByQbFilePathAndMilaniaCompanyName(file, Company);
            Assert.Equal(Login, profile.Login);
            Assert.Equal(Password, profile.Password);
            Assert.Contains("Sample Company", profile.getInfo());
        }

        [Fact]
        public void LoginCodesAreMappedAndAWrongPasswordOrUnchosenCompanySavesNoProfile()
        {
            string file = NewCompanyFile();
            WAIStubDispatcher dispatcher = new WAIStubDispatcher(file);
            WAIStubSessionId session = dispatcher.Login(Login, Password, "QbDesktopSync", "1.0");
            Assert.Equal(0, session.ErrorCode);
            WAIStubSessionId refused = dispatcher.Login(Login, "wrong", "QbDesktopSync", "1.0");
            // A wrong password maps to code 101 with this exact message.
            Assert.Equal(101, refused.ErrorCode);
            Assert.Equal("Login Id or Password is incorrect.", refused.ErrorMessage);

            string output;
            string other = NewCompanyFile();
            Assert.Equal(1, Run(out output, "profile", "add", other, Login, "wrong"));
            Assert.Contains("Login Id or Password is incorrect.", output);
            Assert.Equal(1, Run(out output, "profile", "add", other, Login, Password, "Other Co"));
            // Naming a company the login does not have fails, and the output lists the company it
            // does have.
            Assert.Contains("Choose one company: " + Company, output);
            Run(out output, "profile", "list");
            // Neither refused add leaves a profile for the new file.
            Assert.DoesNotContain(other, output);

            Service.Stop();
            try
            {
                // With the service stopped, login reports 200001 as its error code instead of
                // throwing.
                Assert.Equal(200001, dispatcher.Login(Login, Password, "QbDesktopSync", "1.0").ErrorCode);
            }
            finally
            {
                // A new service on the same port and data folder replaces the stopped one, so what
                // follows meets the same data.
                Service = new ServiceReplacement.Service(Service.Port, Service.Store.Folder);
                Service.Start();
            }
        }

        [Fact]
        public void SessionKeepsItsSpecifiedFieldsThroughSoap()
        {
            QuickBookDispatcher dispatcher = BaseSyncManager.getFenlerioDispatcherInstance();
            WaiLoginResult login = dispatcher.login(Login, Password, "QbDesktopSync", "1.0");
            // These optional value fields must arrive with their Specified flags set; the SOAP
            // serializer leaves a field out when its flag is false.
            Assert.True(login.id.batchSizeSpecified && login.id.syncAllowedSpecified && login.id.numOrgsSpecified);
            Assert.Equal("Ann Org", login.id.orgName);
            WaiCompanyInfosResult companies = dispatcher.getCompanyInfos(login.id);
            Assert.Equal(0, companies.resultCode);
            Assert.Equal(Company, companies.companyInfos[0].name);
            Assert.True(BaseSyncManager.fenlerioLogout(dispatcher, login.id));
            // After logout the same session id is refused.
            Assert.NotEqual(0, dispatcher.getCompanyInfos(login.id).resultCode);
        }

        [Fact]
        public void LatestLogReachesTheService()
        {
            string file = NewCompanyFile();
            string output;
            Run(out output, "profile", "add", file, Login, Password);
            string log = Path.Combine(Workspace, "Logs", "QBPlugIn_0123456789abcdefghij.log");
            File.WriteAllText(log, "session log line");
            TakeDialogTitles();
            // A company name with no profile fails before any upload.
            Assert.Equal(1, Run(out output, "sendlog", file, "Other Co"));
            Assert.Contains("No profile for " + file + " and Other Co", output);
            Assert.Equal(0, Run(out output, "sendlog", file, Company));
            // The service keeps each upload in a folder per login, so the search covers all
            // subdirectories; the content must come through unchanged.
            string[] received = Directory.GetFiles(Path.Combine(Service.Store.Folder, "logs"), "*.log", SearchOption.AllDirectories);
            Assert.Contains(received, path => File.ReadAllText(path) == "session log line");
            File.Delete(log);
        }
    }
}
