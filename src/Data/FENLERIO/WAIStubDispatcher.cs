/*
 * Turns each remote operation of one company's SOAP dispatcher into a call that never throws: it
 * converts the caller's WAIStubSessionId and WAIStubImportedMessage into their SOAP forms, sets
 * the dispatcher's timeout for that operation, makes the call and hands back the plain result.
 * Retries run by recursion, with the shared counter field tracking attempts across nested calls
 * and every exit resetting it to zero, so a following call starts fresh. Failures reach callers
 * mostly as empty or default return values, while the error code that outlasts the call is written
 * to the company's settings through SetErrorCode. Login returns the session object that the other
 * operations, except GetLatestVersion, take.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;

namespace NorviDex.Data.FENLERIO
{
    /// <summary>
    /// Wraps the SOAP dispatcher for one company file. Each public call catches every exception,
    /// retries only on WebException up to RetryTimes total attempts, and saves a timeout error code
    /// to that company's settings when the attempts run out. Any other exception in a call that
    /// returns a string (GetErrorPage to UpdateExportResult) saves UnKnowException there instead.
    /// </summary>
    public class WAIStubDispatcher
    {
        /// <summary>
        /// Total attempts per call, not extra retries: with the default 1 a WebException is
        /// reported as a timeout at once, and 3 gives the first try plus two recursive retries.
        /// Zero or a negative value still allows one attempt, since counter reaches 1 before the
        /// comparison.
        /// </summary>
        int tryTimes = 1; // number of tries for several actions, given from outside
        private QuickBookDispatcher dispatcher;
        /// <summary>
        /// Attempts made so far in the current call chain; incremented in each catch, read by the
        /// nested retry, and set back to 0 at the end of every public method.
        /// </summary>
        int counter;
        /// <summary>
        /// Timeout the dispatcher had when created, restored before each short call so a long
        /// timeout left by an earlier import or export call does not carry over.
        /// </summary>
        private int defaultTimeout = 0;
        /// <summary>
        /// Company path given to the constructor; every Setter here is opened with it, so stored
        /// error codes and the long timeout belong to that company.
        /// </summary>
        private string qBFilePath = string.Empty;

        /// <summary>
        /// Forwards to the dispatcher, but every public call below overwrites the dispatcher's
        /// timeout first, so a value set here lasts only until the next call.
        /// </summary>
        public int Timeout
        {
            get 
            { 
                return dispatcher.Timeout; 
            }
            set 
            { 
                dispatcher.Timeout = value; 
            }
        }

        public int RetryTimes
        {
            get { return tryTimes; }
            set { tryTimes = value; }
        }
   
        /// <summary>
        /// select only Vendor, Class, Account elements from input string[] and return
        /// </summary>
        /// <param name="orgTypes"></param>
        /// <returns></returns>
        private string[] FilterImportTypes(string[] orgTypes)
        {
            string[] result = new string[0];
            if (orgTypes.Length == 0)
            {
                return result;
            }
            ArrayList temp = new ArrayList();
            // Keeps first-seen order and drops repeats, matching case-sensitively, e.g.
            // {"Vendor","Item","Account","Vendor"} gives {"Vendor","Account"}.
            foreach (string orgType in orgTypes)
            {
                if (orgType == Common.QBType.Account.ToString())
                { 
                    if (!temp.Contains(Common.QBType.Account.ToString()))
                        temp.Add(Common.QBType.Account.ToString());
                }
                if (orgType == Common.QBType.Vendor.ToString())
                {
                    if (!temp.Contains(Common.QBType.Vendor.ToString()))
                        temp.Add(Common.QBType.Vendor.ToString());
                }
                if (orgType == Common.QBType.Class.ToString())
                {
                    if (!temp.Contains(Common.QBType.Class.ToString()))
                        temp.Add(Common.QBType.Class.ToString());
                }
            }
            result = new string[temp.Count];
            for (int i = 0; i < temp.Count; i++)
            {
                result[i] = Convert.ToString(temp[i]);
            }
            return result;
        }
        #region constructor for the following methods
        private SoapSessionId GetSoapSessionFromWaiStubSession(WAIStubSessionId waiStubSessionId)
        {
            // A null session maps to a null SOAP session, which is then passed to the dispatcher
            // as is. Only the session fields are copied; ErrorCode and ErrorMessage stay on the
            // stub side.
            if (waiStubSessionId == null)
            {
                return null;
            }
            SoapSessionId result = new SoapSessionId
            {
                orgName = waiStubSessionId.OrgName,
                id = waiStubSessionId.Id,
                numOrgs = waiStubSessionId.NumOrgs,
                numOrgsSpecified = waiStubSessionId.NumOrgsSpecified,
                batchSize = waiStubSessionId.BatchSize,
                syncAllowedSpecified = waiStubSessionId.SyncAllowedSpecified,
                batchSizeSpecified = waiStubSessionId.BatchSizeSpecified,
                syncAllowed = waiStubSessionId.SyncAllowed
            };
            return result;
        }

        private SoapImportedMessage GetSoapImportedMessageFromWaiStubImportedMessage(WAIStubImportedMessage waiStubImportedMessage)
        {
            // Same null-to-null rule as the session conversion; the three message fields are
            // copied unchanged.
            if (waiStubImportedMessage == null)
            {
                return null;
            }
            SoapImportedMessage result = new SoapImportedMessage
            {
                changedObjsXml = waiStubImportedMessage.ChangedObjsXml,
                newMsgId = waiStubImportedMessage.NewMsgId,
                oldMsgId = waiStubImportedMessage.OldMsgId
            };
            return result;
        }

        private void SetErrorCode(Common.ErrorCodes code)
        {
            // Opens the company's settings afresh and saves immediately, so whichever code is
            // written last is the one stored.
            Common.Setter setter = new Common.Setter(qBFilePath);
            setter.ErrorCode = (int)code;
            setter.SaveSetting();
        }
        #endregion
        #region All methods
        public WAIStubDispatcher(string companyPath)
        {
            // Any failure here is swallowed; if the dispatcher is not created it stays null, and
            // each later call then fails inside its own try block and lands in that call's catch.
            try
            {
                qBFilePath = companyPath;
                Common.Setter setter = new Common.Setter(qBFilePath);

                dispatcher = new QuickBookDispatcher();
                defaultTimeout = dispatcher.Timeout;
            }
            catch (Exception)
            {
            }
        }
        public WAIStubSessionId Login(string user, string password, string pluginId, string version)
        {
            WAIStubSessionId result = null;
            try
            {
                // set default timeout
                dispatcher.Timeout = defaultTimeout;

                // A null result is treated as a timeout: the TimeOut code is both saved and
                // returned in the session's ErrorCode.
                WaiLoginResult loginResult = dispatcher.login(user, password, pluginId, version);
                if (loginResult == null)
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                    result = new WAIStubSessionId();
                    result.ErrorCode = (int)Common.ErrorCodes.TimeOut;
                }
                else
                {
                    // Copies resultCode and message into the session; the branches below decide
                    // which code is saved and may replace the one returned.
                    result = new WAIStubSessionId(loginResult);
                    if (loginResult.resultCode == 0)
                    {
                        SetErrorCode(Common.ErrorCodes.Success);
                    }
                    else if (loginResult.resultCode > (int)Common.ErrorCodes.WAIErrorStart && loginResult.resultCode < (int)Common.ErrorCodes.WAIErrorEnd)
                    {
                        // Codes strictly between WAIErrorStart and WAIErrorEnd collapse into
                        // InternalErrorInWAI with a fixed resource message in place of the
                        // server's own code and text.
                        SetErrorCode(Common.ErrorCodes.InternalErrorInWAI);
                        result.ErrorCode = (int)Common.ErrorCodes.InternalErrorInWAI;
                        result.ErrorMessage = Resources.ConstStrings.LoginErrorInternalError;
                    }
                    else
                    {
                        // Any other nonzero code is cast to ErrorCodes and saved as is, even if it
                        // matches no named member.
                        SetErrorCode((Common.ErrorCodes)loginResult.resultCode);
                        result.ErrorCode = loginResult.resultCode;
                        result.ErrorMessage = loginResult.message;
                    }                    
                }
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    // The nested call sees the incremented counter and resets it to 0 when it
                    // returns; the reset at the end of this method then runs again here.
                    result = this.Login(user, password, pluginId, version);
                }
                else
                {
                    result = new WAIStubSessionId();
                    result.ErrorCode = (int)Common.ErrorCodes.TimeOut;
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {                
                // This block mirrors the WebException one, so in Login any exception counts toward
                // RetryTimes and ends in a saved TimeOut code.
                counter++;
                if (counter < tryTimes)
                {
                    result = this.Login(user, password, pluginId, version);
                }
                else
                {
                    result = new WAIStubSessionId();
                    result.ErrorCode = (int)Common.ErrorCodes.TimeOut;
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            // Cleared on every exit so the next public call on this object gets its full number of
            // attempts.
            counter = 0;
            return result;
        }

        public void Logout(WAIStubSessionId waiStubSessionId, out bool resultLogout, out bool resultVer)
        {
            WaiBooleanResult result;
            // Both outputs start false, so if every attempt fails resultLogout stays false; a
            // TimeOut code is saved once the retries run out, while other exceptions save nothing.
            resultLogout = false;
            resultVer = false;
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                // set default timeout
                dispatcher.Timeout = defaultTimeout;

                result = dispatcher.logout(soapSessionId);
                resultLogout = result.value;
            }            
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    // The retry writes straight into the caller's out parameters.
                    this.Logout(waiStubSessionId, out resultLogout, out resultVer);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
            }
            counter = 0;
        }

        /// <summary>
        /// Returns an empty array on a nonzero result code or on any non-network exception. A null
        /// companyInfos array would throw inside FromSoapArray and also produce the empty array.
        /// </summary>
        public WAIStubCompanyInfo[] GetCompanyInfos(WAIStubSessionId waiStubSessionId)
        {
            WAIStubCompanyInfo[] waiStubCompanyInfos = new WAIStubCompanyInfo[0];
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                // set default timeout
                dispatcher.Timeout = defaultTimeout;

                WaiCompanyInfosResult result = dispatcher.getCompanyInfos(soapSessionId);
                // A nonzero result code returns the empty array without saving any error code.
                if (result.resultCode == 0)
                {
                    waiStubCompanyInfos = WAIStubCompanyInfo.FromSoapArray(result.companyInfos);                    
                }
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    waiStubCompanyInfos = this.GetCompanyInfos(waiStubSessionId);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
            }
            counter = 0;
            return waiStubCompanyInfos;
        }

        public WAIStubActionInfo[] QueryExportActionsCount(WAIStubSessionId waiStubSessionId)
        {
            WAIStubActionInfo[] waiStubActionInfos = new WAIStubActionInfo[0];
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                // set default timeout
                dispatcher.Timeout = defaultTimeout;

                WaiExportActionCountResult result = dispatcher.queryExportActionsCount(soapSessionId);
                // Same pattern as GetCompanyInfos: a nonzero code or a non-network exception gives
                // an empty array with no error code saved, and a null actions array throws in
                // FromSoapArray with the same outcome.
                if (result.resultCode == 0)
                {
                    waiStubActionInfos = WAIStubActionInfo.FromSoapArray(result.actions);                    
                }
            }
            catch (System.Net.WebException webExp)
            {
                counter ++;
                if (counter < tryTimes)
                {
                    waiStubActionInfos = this.QueryExportActionsCount(waiStubSessionId);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
            }
            
            counter = 0;
            return waiStubActionInfos;
        }

        public string[] QueryImportActions(WAIStubSessionId waiStubSessionId, string pluginId)
        {
            // Starts from a fresh result object, so if every attempt fails the returned array is
            // whatever a new WaiStringArrayResult holds for types.
            WaiStringArrayResult result = new WaiStringArrayResult();
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                //this call can take long time.
                dispatcher.Timeout = new Common.Setter(qBFilePath).TimeOut * 1000;

                // The timeout above is read from the company settings on every call and multiplied
                // by 1000, so a stored 90 gives 90000; short calls later restore defaultTimeout.
                result = dispatcher.queryImportActions(soapSessionId, pluginId);
                if (result.resultCode == 0)
                {
                    // Only on success are the types narrowed to Account, Vendor and Class; with a
                    // nonzero code the server's list is returned unfiltered.
                    result.types = FilterImportTypes(result.types);
                }
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    // A retry replaces only types; no result code from the attempts is kept.
                    result.types = this.QueryImportActions(waiStubSessionId, pluginId);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
            }
            counter = 0;
            return result.types;
        }

        public string GetErrorPage(WAIStubSessionId waiStubSessionId)
        {
            WaiStringResult result = new WaiStringResult();
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                // set default timeout
                dispatcher.Timeout = defaultTimeout;

                // The content is returned without checking any result code the server sends, as in
                // the other string-returning calls below.
                result = dispatcher.getErrorPage(soapSessionId);
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    result.content = this.GetErrorPage(waiStubSessionId);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
                SetErrorCode(Common.ErrorCodes.UnKnowException);
            }
            counter = 0;
            return result.content;
        }

        public string GetLatestVersion()
        {
            WaiStringResult result = new WaiStringResult();
            
            try
            {
                // set default timeout
                dispatcher.Timeout = defaultTimeout;

                // Needs no session; uses the default timeout and returns the content from
                // getLatestVersionUrl as is.
                result = dispatcher.getLatestVersionUrl();
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    result.content = this.GetLatestVersion();
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
                SetErrorCode(Common.ErrorCodes.UnKnowException);
            }
            counter = 0;
            return result.content;
        }

        public string ImportData(WAIStubSessionId waiStubSessionId, WAIStubImportedMessage waiStubImportedMessage, string pluginId)
        {
            WaiStringResult result = new WaiStringResult();
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);

            // Both conversions run before the try, so a null session or message is passed on as
            // null rather than raising an error here.
            SoapImportedMessage soapImportedMessage = this.GetSoapImportedMessageFromWaiStubImportedMessage(waiStubImportedMessage);

            try
            {
                // this call can take long time.
                dispatcher.Timeout = new Common.Setter(qBFilePath).TimeOut * 1000;

                // Uses the long timeout from settings, read again on each attempt since each retry
                // re-enters this method.
                result = dispatcher.importData(soapSessionId, soapImportedMessage, pluginId);
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    result.content = this.ImportData(waiStubSessionId, waiStubImportedMessage, pluginId);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
                SetErrorCode(Common.ErrorCodes.UnKnowException);
            }
            counter = 0;
            return result.content;
        }         

        public string GetExportActions(WAIStubSessionId waiStubSessionId, string pluginId)
        {
            WaiStringResult result = new WaiStringResult();
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                // Export calls use the same settings timeout as ImportData and QueryImportActions.
                dispatcher.Timeout = new Common.Setter(qBFilePath).TimeOut * 1000;

                result = dispatcher.getExportActions(soapSessionId, pluginId);
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    result.content = this.GetExportActions(waiStubSessionId, pluginId); 
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
                SetErrorCode(Common.ErrorCodes.UnKnowException);
            }
            counter = 0;
            return result.content;
        }

        public string UpdateExportResult(WAIStubSessionId waiStubSessionId, string exportResult, string pluginId)
        {
            WaiStringResult result = new WaiStringResult();
            SoapSessionId soapSessionId = this.GetSoapSessionFromWaiStubSession(waiStubSessionId);
            try
            {
                dispatcher.Timeout = new Common.Setter(qBFilePath).TimeOut * 1000;

                // exportResult and pluginId pass through unchanged; the return is the server's
                // content string, or the fresh result's content if every attempt fails.
                result = dispatcher.updateExportResult(soapSessionId, exportResult, pluginId);
            }
            catch (System.Net.WebException webExp)
            {
                counter++;
                if (counter < tryTimes)
                {
                    result.content = this.UpdateExportResult(waiStubSessionId, exportResult, pluginId);
                }
                else
                {
                    SetErrorCode(Common.ErrorCodes.TimeOut);
                }
            }
            catch (Exception)
            {
                SetErrorCode(Common.ErrorCodes.UnKnowException);
            }
            counter = 0;
            return result.content;
        }
        #endregion       
    }
}
