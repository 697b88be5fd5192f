/*
 * Uploads one log file to the server's log endpoint. UploadLog picks the file: by session id when
 * the caller has an app session, else the newest file Logger set up in this run, else the newest
 * QBPlugIn log on disk. sendLog logs in with the stored profile when no app session is given. It
 * then posts the file with both session ids, logs out again and, if asked, shows the outcome in a
 * message box.
 */
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Data.FENLERIO;
using NorviDex.Data.Database;
using NorviDex.Source.Business.Sync;
using Krystalware.UploadHelper;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace NorviDex.Source.Common
{
    public class UploadLogManager
    {
        public static string LOG_ADDRESS = "/api/v2/SyncLogReceive.json";

        public static string APP_SESSION_ID_PARAM = "sid";
        public static string LOG_SESSION_ID_PARAM = "logSid";     

        public static void UploadLatestLog(string companyPath, string milaniacompany)
        {
            // Passing no session ids makes UploadLog find the newest log itself and makes sendLog
            // log in for itself.
            UploadLog(companyPath, milaniacompany, null, null, true);
        }

        public static void UploadLog(string companyPath, string milaniacompany, string sessionId, string appSessionId, bool notify)
        {
            string fileName = null;
            List<String> logfileList = Logger.Instance.getLogfileList();

            if (appSessionId != null)
            {
                // The path is built from sessionId without checking that the file exists.
                fileName = Logger.Instance.getLogfileName(sessionId);
            }
            else
            {
                if (logfileList.Count > 0)
                {
                    // The last file set up in this run is taken as current, and its session id is
                    // read back from the name.
                    fileName = logfileList[logfileList.Count - 1];
                    sessionId = Logger.Instance.getSessionId(fileName);
                }
                else
                {
                    string[] filenames = Directory.GetFiles(Logger.Instance.getLogfileDirectory(), Logger.Instance.getFileNamePattern());
                    if (filenames.Length != 0)
                    {
                        DateTime[] creationTimes = new DateTime[filenames.Length];
                        for (int i = 0; i < filenames.Length; i++)
                        {
                            creationTimes[i] = new FileInfo(filenames[i]).CreationTime;
                        }
                        // Sorts the names by creation time, oldest first, so the last entry is the
                        // newest file.
                        Array.Sort(creationTimes, filenames);
                        fileName = filenames[filenames.Length - 1];
                        sessionId = Logger.Instance.getSessionId(fileName);
                    }
                    else
                    {
                        // With no files nothing is sent; only notify says so.
                        if (notify)
                            MessageBox.Show("There are no log files to send.", "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            sendLog(fileName, companyPath, milaniacompany, sessionId, appSessionId, notify);
        }

        private static void sendLog(String fileName, string companyPath, string milaniacompany, string sessionId, string appSessionId, bool notify)
        {
            bool isAppSessionIDNotProvided = false;

            QuickBookDispatcher dispatcher = null;
            SoapSessionId soapSessionId = null;

            if (appSessionId == null)
            {
                dispatcher = BaseSyncManager.getFenlerioDispatcherInstance();
                Profile credential = Profile.findProfileByQbFilePathAndMilaniaCompanyName(companyPath, milaniacompany);             
                soapSessionId = BaseSyncManager.fenlerioLogin(ref dispatcher, credential.Login, credential.Password, false);
                
                // A null session means the login failed, and the upload is dropped without any
                // message.
                if (soapSessionId == null)
                    return;

                appSessionId = soapSessionId.id;
                // Remembers that the session was opened here, so only that session is logged out
                // afterwards.
                isAppSessionIDNotProvided = true;
            }

            try
            {
                UploadFile[] files = new UploadFile[] { 
                    new UploadFile(fileName)
                };

                NameValueCollection form = new NameValueCollection();
                form[APP_SESSION_ID_PARAM] = appSessionId;
                form[LOG_SESSION_ID_PARAM] = sessionId;

                // Uploads the file together with the sid and logSid form fields to the URL built
                // below.
                HttpWebResponse response = HttpUploadHelper.Upload((HttpWebRequest)WebRequest.Create(getRequestUrl(sessionId, appSessionId)), files, form);

                int resultCode = APIResponseManager.GetAPIResponse(response).Status; 

                String notificationMsg = null;
                // Status 0 from the parsed response counts as success; any other value shows the
                // retry message.
                if (resultCode == 0)
                    notificationMsg = "Log file uploaded.";
                else
                    notificationMsg = "There was a problem uploading your log file. Please try again.";

                if(isAppSessionIDNotProvided)
                    BaseSyncManager.fenlerioLogout(dispatcher, soapSessionId);

                if (notify)
                    MessageBox.Show(notificationMsg, "", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
            catch (Exception e)
            {
                // Any failure in building, sending or reading the upload ends here; without notify
                // it is silent.
                if (notify)
                    MessageBox.Show(e.ToString(), "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static String getRequestUrl(String sessionId, String appSessionId)
        {
            StringBuilder sb = new StringBuilder();
            string endPointUrl = BaseSyncManager.getEndPointUrl();
            // A null or empty endpoint falls back to the configured domain, so a domain D gives
            // D/api/v2/SyncLogReceive.json.
            if (String.IsNullOrEmpty(endPointUrl))
            {
                endPointUrl = SystemProperties.DomainAddress;
            }
            sb.Append(endPointUrl);
            sb.Append(LOG_ADDRESS);
            return sb.ToString();
        }
    }
}
