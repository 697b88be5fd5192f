using Interop.QBXMLRP2;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using NorviDex.Common;
using NorviDex.Resources;
namespace NorviDex.Data.QB
{
    /// <summary>
    /// Process the QB request
    /// </summary>
    public class ProcessQBRequest
    {
        /// <summary>
        /// The request processor.
        /// </summary>
        private RequestProcessor2Class qbProcessor;

        /// <summary>
        /// The counter.
        /// </summary>
        int counter;

        /// <summary>
        /// The app ID.
        /// </summary>
        private string appId;

        /// <summary>
        /// The app name.
        /// </summary>
        private string appName;

        /// <summary>
        /// The retry times.
        /// </summary>
        private int retryTimes;

        /// <summary>
        /// The time interval.
        /// </summary>
        private int timeInterval;

        /// <summary>
        /// The company path.
        /// </summary>
        private string companyPath;

        /// <summary>
        /// Enter to new line.
        /// </summary>
        private const string ENTER = "\r\n";

        /// <summary>
        /// The connection is open.
        /// </summary>
        private bool connectionIsOpen;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessQBRequest"/> class.
        /// </summary>
        public ProcessQBRequest(string path)
        {
            // With this constructor retryTimes is 1, so each connection, session, request, end and
            // close step is tried once and never retried or slept on.
            companyPath = path;
            qbProcessor = new RequestProcessor2Class();
            counter = 0;
            timeInterval = 30 * 1000;
            this.appId = ConstStrings.AppId;
            this.appName = ConstStrings.AppName;
            retryTimes = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessQBRequest"/> class.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="retryTimes">Retry times.</param>
        public ProcessQBRequest(string path, int retryTimes)
        {
            companyPath = path;
            qbProcessor = new RequestProcessor2Class();
            // Unlike the single-argument constructor, this one asks for unattended mode and
            // declines personal data before any connection is opened, so the preferences are in
            // place for OpenConnection.
            IAuthPreferences iAuthPref = qbProcessor.AuthPreferences;

            iAuthPref.PutPersonalDataPref(QBXMLRPPersonalDataPrefType.pdpNotNeeded);
            iAuthPref.PutUnattendedModePref(QBXMLRPUnattendedModePrefType.umpRequired);

            counter = 0;
            // Retries wait 30,000 ms, so with retryTimes of 3 a step that keeps failing blocks the
            // calling thread for about 60 seconds in all.
            timeInterval = 30 * 1000;
            this.appId = ConstStrings.AppId;
            this.appName = ConstStrings.AppName;
            this.retryTimes = retryTimes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessQBRequest"/> class.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="retryTimes">Retry times.</param>
        /// <param name="timeInterval">Time interval.</param>
        public ProcessQBRequest(string path, int retryTimes, int timeInterval)
        {
            // Here timeInterval is taken as given, in milliseconds, for Thread.Sleep, so a
            // negative value other than -1 makes a retry throw.
            companyPath = path;
            qbProcessor = new RequestProcessor2Class();
            IAuthPreferences iAuthPref = qbProcessor.AuthPreferences;

            iAuthPref.PutPersonalDataPref(QBXMLRPPersonalDataPrefType.pdpNotNeeded);
            iAuthPref.PutUnattendedModePref(QBXMLRPUnattendedModePrefType.umpRequired);

            counter = 0;
            this.timeInterval = timeInterval;
            this.appId = ConstStrings.AppId;
            this.appName = ConstStrings.AppName;
            this.retryTimes = retryTimes;
        }

        /// <summary>
        /// Opens the QB connection.
        /// </summary>
        public void OpenQBConnection()
        {
            try
            {
                // Every opening registers this processor in QBProcessorDepot again, so repeated
                // opens leave one depot entry per call for the same company path.
                qbProcessor.OpenConnection(this.appId, this.appName);
                QBProcessorDepot.AddQBProcessor(companyPath, qbProcessor);
                counter = 0;
                connectionIsOpen = true;
            }
            catch (Exception)
            {
                // One counter is shared by all steps and reset only on success, so failures in one
                // step use up the retries of the next. When retries run out the failure goes on to
                // the caller and connectionIsOpen stays as it was.
                counter++;
                if (counter < retryTimes)
                {
                    Thread.Sleep(this.timeInterval);
                    // The retry is recursive, so the stack depth grows with retryTimes.
                    this.OpenQBConnection();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins the QB session.
        /// </summary>
        /// <returns>The QB session.</returns>
        /// <param name="mode">Mode.</param>
        private string BeginQBSession(QBFileMode mode)
        {
            string ticketValue = string.Empty;
            // An empty or null company path returns an empty ticket with no call made;
            // ProcessRequest then refuses the non-subscription request and EndQBSession skips the
            // close.
            if (string.IsNullOrEmpty(companyPath))
            {
                return ticketValue;
            }
            try
            {
                // If every attempt fails, the empty ticket from the start is returned rather than
                // an exception.
                ticketValue = qbProcessor.BeginSession(companyPath, mode);
                counter = 0;
            }
            catch (Exception)
            {
                counter++;
                if (counter < retryTimes)
                {
                    Thread.Sleep(this.timeInterval);
                    ticketValue = this.BeginQBSession(mode);
                }
            }
            return ticketValue;
        }

        /// <summary>
        /// Processs the request.
        /// </summary>
        /// <returns>The request.</returns>
        /// <param name="qbRequestXml">QB request xml.</param>
        /// <param name="ticket">Ticket.</param>
        /// <param name="isSub">If set to <c>true</c> is sub.</param>
        private string ProcessRequest(string qbRequestXml, string ticket, bool isSub)
        {
            string responseXml = string.Empty;
            // && binds tighter than ||, so this reads: empty XML, or (empty ticket and not a
            // subscription). A subscription request may therefore go with an empty ticket, but
            // never with empty XML. A null request or ticket is not caught here.
            if (string.Empty.Equals(qbRequestXml) || (string.Empty.Equals(ticket)) && !isSub)
            {
                return responseXml;
            }
            try
            {
                if (!isSub)
                {
                    responseXml = qbProcessor.ProcessRequest(ticket, qbRequestXml);
                }
                else
                {
                    // Subscription requests go through ProcessSubscription, which takes no ticket
                    // and needs no session.
                    responseXml = qbProcessor.ProcessSubscription(qbRequestXml);
                }

                counter = 0;
            }
            catch (Exception)
            {
                counter++;
                if (counter < retryTimes)
                {
                    Thread.Sleep(this.timeInterval);
                    responseXml = this.ProcessRequest(qbRequestXml, ticket, isSub);
                }
            }
            return responseXml;
        }

        /// <summary>
        /// Ends the QB session.
        /// </summary>
        /// <param name="ticket">Ticket.</param>
        private void EndQBSession(string ticket)
        {
            // Uses string equality, so a null ticket gets past this check and is passed to
            // EndSession.
            if (string.Empty == ticket)
            {
                return;
            }

            try
            {
                qbProcessor.EndSession(ticket);
                counter = 0;
            }
            catch (Exception)
            {
                counter++;
                if (counter < retryTimes)
                {
                    Thread.Sleep(this.timeInterval);
                    this.EndQBSession(ticket);
                }
            }
        }

        /// <summary>
        /// Closes the QB connection.
        /// </summary>
        public void CloseQBConnection()
        {
            try
            {
                qbProcessor.CloseConnection();
                counter = 0;
                // The flag is cleared only when CloseConnection succeeds; a close that keeps
                // failing leaves it set, and the finalizer tries again.
                connectionIsOpen = false;
            }
            catch (Exception)
            {
                counter++;
                if (counter < retryTimes)
                {
                    Thread.Sleep(this.timeInterval);
                    this.CloseQBConnection();
                }
            }
        }

        /// <summary>
        /// Handles the process QB request.
        /// </summary>
        /// <returns>The process QB request.</returns>
        /// <param name="qbXmlRequest">QB xml request.</param>
        /// <param name="mode">Mode.</param>
        public string HandleProcessQBRequest(string qbXmlRequest, QBFileMode mode)
        {
            // Failures at any step are swallowed, and the caller gets an empty string instead of
            // an exception. The response is still returned after a failed EndQBSession, because
            // the end step does not throw.
            string ticket = string.Empty;
            string qbResponse = string.Empty;
            try
            {
                if (!connectionIsOpen)
                {
                    // The connection is kept open between calls, and only the finalizer or an
                    // explicit CloseQBConnection closes it.
                    this.OpenQBConnection();
                }

                ticket = this.BeginQBSession(mode);

                qbResponse = this.ProcessRequest(qbXmlRequest, ticket, false);

                this.EndQBSession(ticket);

            }
            catch (Exception)
            {
            }
            
            return qbResponse;
        }

        public string HandleSubProcessQBRequestNoSession(string qbXmlRequest)
        {
            string qbResponse = string.Empty;

            try
            {
                // Opens unconditionally and always closes in finally, so this call never leaves a
                // connection open, whatever connectionIsOpen was before.
                this.OpenQBConnection();

                qbResponse = this.ProcessRequest(qbXmlRequest, string.Empty, true);

            }
            catch (Exception)
            {
            }
            finally
            {
                this.CloseQBConnection();
            }
            return qbResponse;
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <returns>The company name.</returns>
        /// <param name="qbXmlRequest">QB xml request.</param>
        /// <param name="mode">Mode.</param>
        public string GetCompanyName(string qbXmlRequest, QBFileMode mode)
        {
            string ticket = string.Empty;
            string qbResponse = string.Empty;
            try
            {
                // These calls go to the processor directly, without the retry wrappers, so the
                // first failure goes to the catch blocks below.
                qbProcessor.OpenConnection(this.appId, this.appName);
                QBProcessorDepot.AddQBProcessor(companyPath, qbProcessor);

                ticket = qbProcessor.BeginSession(companyPath, mode);

                qbResponse = qbProcessor.ProcessRequest(ticket, qbXmlRequest);
            }
            catch (COMException comException)
            {
                // COMException derives from ExternalException, so it must be caught first. Here
                // the code is chosen from the message text, while other ExternalExceptions get the
                // generic interop code.
                QBExceptions excep = new QBExceptions(comException.Message);
                excep.setDefaultErrorCode();
                throw excep;
            }
            catch (ExternalException ex)
            {
                throw new QBExceptions(ex.Message) { ErrorCode = ErrorCodes.InteropServicesCOMException };
            }
            catch (Exception ex)
            {
                throw new QBExceptions(ex.Message) { ErrorCode = ErrorCodes.UnKnowException };
            }
            finally
            {
                // The session is ended and the connection closed even when the request succeeds,
                // so each call to GetCompanyName opens and closes its own connection.
                this.EndQBSession(ticket);
                this.CloseQBConnection();
            }
            return qbResponse;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ProcessQBRequest"/> class.<para>Description: 
        /// Deconstructor close Qb connection if the connection is open.</para>
        /// </summary>
        ~ProcessQBRequest()
        {
            // Runs on the finalizer thread. A failed close there still sleeps and retries, so the
            // wait can hold up finalization by retryTimes times timeInterval.
            if (connectionIsOpen)
            {
                this.CloseQBConnection();
            }
        }
    }
}
