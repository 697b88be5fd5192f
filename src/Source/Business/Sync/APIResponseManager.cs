/*
 * Turns JSON replies from the web service into APIResponse objects. Each parser reads
 * response_status, response_message and part of response_data, using the key strings declared at
 * the top; the HTTP variants read the whole body and close the response first. Any failure while
 * reading or parsing is logged and rethrown as a new Exception with a fixed message, so callers
 * see only that text. No parser checks the status, so a non-zero status is returned like any other
 * and left to IsSuccess.
 */
using System;
using System.Net;
using NorviDex.Source.Common;
using Newtonsoft.Json.Linq;

namespace NorviDex.Source.Business.Sync
{
    public class APIResponseManager
    {
        /// <summary>
        /// These keys are static but not readonly, so reassigning one changes the JSON key used by
        /// every parser below.
        /// </summary>
        public static string RESPONSE_STATUS = "response_status";
        public static string RESPONSE_MSG = "response_message";
        public static string RESPONSE_DATA = "response_data";
        public static string RESPONSE_DATA_QUERY = "query";
        public static string RESPONSE_MAX_RETURNED = "maxReturned";
        public static string RESPONSE_URL = "url";

        /// <summary>
        /// Example: a body of
        /// {"response_status":0,"response_message":"ok","response_data":{"query":"q","maxReturned":50}}
        /// yields Status 0, Message "ok", Data "q" and MaxReturned 50.
        /// </summary>
        public static APIQueryResponse GetQueryAPIResponse(HttpWebResponse resp)
        {
            string resultString = null;
            try
            {
                // The response is closed once its body is read, so the caller cannot read it
                // again.
                resultString = new System.IO.StreamReader(resp.GetResponseStream()).ReadToEnd();
                resp.Close();
                JObject responseObj = JObject.Parse(resultString);

                // A missing or non-integer status, or a missing response_data object, throws here.
                // The catch below then replaces that exception.
                int status = (int)responseObj[RESPONSE_STATUS];
                string msg = (string)responseObj[RESPONSE_MSG];
                string data = (string)responseObj[RESPONSE_DATA][RESPONSE_DATA_QUERY];
                // Unlike the query text, maxReturned is required; without it parsing fails before
                // the null check.
                int maxReturned = (int)responseObj[RESPONSE_DATA][RESPONSE_MAX_RETURNED];

                // Only a missing or null query is rejected; an empty string passes through as
                // data.
                if (data == null)
                {
                    // This message goes only to the log; the catch replaces it with the generic
                    // one.
                    throw new Exception("Missing QB Query");
                }

                return new APIQueryResponse
                {
                    Status = status,
                    Message = msg,
                    Data = data,
                    MaxReturned = maxReturned
                };
            }
            catch (Exception e)
            {
                // If reading the body failed, resultString is still null, so nothing follows the
                // colon in the log.
                Logger.Instance.logInfo("Error parsing API Query Response: " + resultString);
                Logger.Instance.logInfo(e.ToString());
                // The original exception is logged but not attached, so callers get only this
                // fixed text.
                throw new Exception("There was an error processing QB updates.");
            }
        }

        /// <summary>
        /// Same rules as GetQueryAPIResponse, but it needs no maxReturned and returns an
        /// APIQueryResponse whose MaxReturned stays unset.
        /// </summary>
        public static APIQueryResponse GetQbIdQueryAPIResponse(HttpWebResponse resp)
        {
            string resultString = null;
            try
            {
                resultString = new System.IO.StreamReader(resp.GetResponseStream()).ReadToEnd();
                resp.Close();
                JObject responseObj = JObject.Parse(resultString);

                int status = (int)responseObj[RESPONSE_STATUS];
                string msg = (string)responseObj[RESPONSE_MSG];
                string data = (string)responseObj[RESPONSE_DATA][RESPONSE_DATA_QUERY];

                if (data == null)
                {
                    throw new Exception("Missing QbId Query");
                }

                return new APIQueryResponse
                {
                    Status = status,
                    Message = msg,
                    Data = data
                };
            }
            catch (Exception e)
            {
                Logger.Instance.logInfo("Error parsing API Query Response: " + resultString);
                Logger.Instance.logInfo(e.ToString());
                throw new Exception("There was an error processing QB updates.");
            }
        }

        /// <summary>
        /// Reads response_data.url instead of the query text and returns a plain APIResponse whose
        /// Data is that string.
        /// </summary>
        public static APIResponse GetPrefsUrlAPIResponse(HttpWebResponse resp)
        {
            try
            {
                string resultString = new System.IO.StreamReader(resp.GetResponseStream()).ReadToEnd();
                resp.Close();
                JObject responseObj = JObject.Parse(resultString);

                int status = (int)responseObj[RESPONSE_STATUS];
                string msg = (string)responseObj[RESPONSE_MSG];
                string data = (string)responseObj[RESPONSE_DATA][RESPONSE_URL];

                if (data == null)
                {
                    throw new Exception("Error getting sync preferences url");
                }

                return new APIResponse
                {
                    Status = status,
                    Message = msg,
                    Data = data
                };
            }
            catch (Exception e)
            {
                // resultString is scoped inside the try, so unlike the other parsers this log
                // omits the raw body.
                Logger.Instance.logInfo("There was an error getting the sync preferences url");
                Logger.Instance.logInfo(e.ToString());
                throw new Exception("There was an error getting the sync preferences url");
            }
        }

        /// <summary>
        /// Keeps response_data as a JToken without any null check. A reply lacking response_data
        /// returns normally with Data null.
        /// </summary>
        public static APIResponse GetAPIResponse(HttpWebResponse resp)
        {
            string resultString = null;
            try
            {
                resultString = new System.IO.StreamReader(resp.GetResponseStream()).ReadToEnd();
                resp.Close();
                JObject responseObj = JObject.Parse(resultString);

                int status = (int)responseObj[RESPONSE_STATUS];
                string msg = (string)responseObj[RESPONSE_MSG];
                // Data may be a JObject, JArray or value token, depending on what the service
                // sent.
                var data = responseObj[RESPONSE_DATA];

                return new APIResponse
                {
                    Status = status,
                    Message = msg,
                    Data = data
                };
            }
            catch (Exception e)
            {
                Logger.Instance.logInfo("Error parsing API Response: " + resultString);
                Logger.Instance.logInfo(e.ToString());
                throw new Exception("An error during sync has occured.");
            }
        }
        /// <summary>
        /// Same parsing as the HTTP overload, for a body the caller has already read; there is no
        /// response to close here.
        /// </summary>
        public static APIResponse GetAPIResponse(string response)
        {
            try
            {
                JObject responseObj = JObject.Parse(response);

                int status = (int)responseObj[RESPONSE_STATUS];
                string msg = (string)responseObj[RESPONSE_MSG];
                var data = responseObj[RESPONSE_DATA];

                return new APIResponse
                {
                    Status = status,
                    Message = msg,
                    Data = data
                };
            }
            catch (Exception e)
            {
                // Logs the raw input string, which may be null or not JSON at all, before
                // rethrowing the generic error.
                Logger.Instance.logInfo("Error parsing API Response: " + response);
                Logger.Instance.logInfo(e.ToString());
                throw new Exception("An error during sync has occured.");
            }
        }
    }
}
