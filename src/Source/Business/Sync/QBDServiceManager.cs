/*
 * Wraps a remote QuickBooks sync web service in static calls that each build a URL from the
 * service base address, an action name and the session id, then hand the response to
 * APIResponseManager for parsing. Post and PostAsync send a JSON-serialized object as a form field
 * through one shared HttpClient. Every other method makes a blocking WebRequest with its
 * parameters in the query string only. The boolean methods treat a parsed status of 0 as success.
 * The base address is resolved again on every call by getQBDServiceUrl, so a changed sync endpoint
 * takes effect on the next request.
 */
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Common.Type;
using NorviDex.Resources;
using NorviDex.Source.Business.Sync;
using NorviDex.Source.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;

namespace NorviDex.Source.Business.Sync
{
    public class QBDServiceManager
    {

        /// <summary>
        /// A single HttpClient is reused by every PostAsync call; reusing one instance avoids
        /// building a new connection pool for each request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Query-string parameter names; each request method appends only the subset its action
        /// needs, after the action and session id.
        /// </summary>
        public static string PARAM_ACTION = "action";
        public static string PARAM_SESSION_ID = "sid";
        public static string PARAM_ENTITY = "entityName";
        public static string PARAM_END_DATE = "endDate";
        public static string PARAM_IS_DELETE = "isDelete";
        public static string PARAM_MAX_XML = "maxXMLVersion";
        public static string PARAM_TIME_STAMP = "timestamp";
        public static string PARAM_QBID = "qbId";
        public static string PARAM_QB_CLOSING_DATE = "qbClosingDate";
        public static string PARAM_QB_MULTI_CURRENCY_ENABLE = "qbMultiCurrencyEnable";
        public static string PARAM_QB_HOME_CURRENCY = "qbHomeCurrency";
        public static string PARAM_QB_MAJOR_VERSION = "qbMajorVersion";
        public static string PARAM_QB_MINOR_VERSION = "qbMinorVersion";
        public static string PARAM_QB_PRODUCT_NAME = "qbProductName";
        public static string PARAM_BILLPAY_ID = "billPayId";
        public static string PARAM_BILLPAY_QB_ID = "billPayQbId";
        public static string PARAM_SYNC_ACTION = "syncAction";

        public static string PARAM_START = "start";

        /// <summary>
        /// JSON keys read from the getDivvySyncStatus response; they are also the keys of the
        /// dictionary that method returns.
        /// </summary>
        public static string RESP_RESULTS = "results";
        public static string RESP_ERROR = "error";
        public static string RESP_SOLUTION = "solution";
        public static string RESP_LAST_SESSION_START_DATETIME = "lastSessionStartDateTime";


        /// <summary>
        /// The whole payload travels in one form field, keyed by
        /// ConstStrings.FenlerioApiContextData. The session id and action go in the query string.
        /// The raw response body is returned whatever the HTTP status code is.
        /// </summary>
        public static async Task<string> PostAsync(string sessionId, object data, string action)

        {

            var values = new Dictionary<string, string>
            {
               { ConstStrings.FenlerioApiContextData, JsonConvert.SerializeObject(data) }
            };

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_ACTION, action);

            var content = new FormUrlEncodedContent(values);
            var response = await client.PostAsync(postUrl.ToString(), content);
            return await response.Content.ReadAsStringAsync();

        }

        /// <summary>
        /// Blocks on PostAsync through Task.Run and .Result, so the awaits run on the thread pool
        /// rather than on the caller's context. A failed request surfaces as an AggregateException
        /// from .Result.
        /// </summary>
        public static bool Post(string sessionId, object data, string action)
        {

            string result = Task.Run(async () =>
            {
                return await PostAsync(sessionId, data, action);
            }).Result;

            // True needs both a non-null parse result and IsSuccess; a null or unparseable
            // response yields false.
            if (result != null)
            {
                var jsonResults = APIResponseManager.GetAPIResponse(result);
                return jsonResults != null && jsonResults.IsSuccess();
            }

            return false;
        }

        /// <summary>
        /// Fetches one page of entities beginning at the start offset and deserializes the results
        /// array found inside the response Data.
        /// </summary>
        public static List<T> ListEntity<T>(string sessionId, int start, string action)
        {

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, action);
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_START, start.ToString());

            // A synchronous request whose response is passed to the parser, which closes it; an
            // HTTP error status surfaces as a WebException from GetResponse rather than as a false
            // result.
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIResponse apiResponse = APIResponseManager.GetAPIResponse(response);
            var status = apiResponse.Status;
            // The empty JObject is the fallback for a nonzero status: GetValue then returns null
            // and an empty string is deserialized, which Newtonsoft turns into a null list rather
            // than an exception.
            var data = new JObject();
            if (status == 0)
            {
                data = (JObject)apiResponse.Data;
            }
            return JsonConvert.DeserializeObject<List<T>>(data.GetValue(ConstStrings.results)?.ToString() ?? string.Empty);

        }

        /// <summary>
        /// Only the action and session id are sent; true only when the parsed status is 0.
        /// </summary>
        public static bool UpdateBankBalanceDate(string sessionId)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, ConstStrings.updateBankBalanceDate);
            postUrl.add(PARAM_SESSION_ID, sessionId);

            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIResponse apiResponse = APIResponseManager.GetAPIResponse(response);
            return apiResponse.Status == 0;
        }
        /// <summary>
        /// Asks the service for the qbXML query text for one entity, limited by endTime and
        /// maxXMLVersion. When the service supplies a MaxReturned value, that limit is written into
        /// the query before it is returned.
        /// </summary>
        public static string GetQuery(string sessionId, SyncType entity, string endTime, bool isDelete, string maxXMLVersion)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getQBQuery");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_ENTITY, entity.getEntityName());
            postUrl.add(PARAM_END_DATE, endTime);
            postUrl.add(PARAM_IS_DELETE, isDelete.ToString());
            postUrl.add(PARAM_MAX_XML, maxXMLVersion);

            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIQueryResponse apiResponse = APIResponseManager.GetQueryAPIResponse(response);
            string query = (string)apiResponse.Data;
            // Non-empty text without "QBXML" is rejected for normal queries only. An empty string
            // always passes, and delete queries pass with any text.
            if (((query != "") && (query.Contains("QBXML") == false)) && (isDelete == false))
            {
                throw new Exception("error getting qb query for entity : " + entity.getEntityName());
            }
            // Example: if getEntityName returns "Item" and MaxReturned is 50, a MaxReturned
            // element holding 50 becomes the first child of /QBXML/QBXMLMsgsRq/ItemQueryRq.
            if (apiResponse.MaxReturned > 0)
            {
                var doc = new XmlDocument();
                try
                {
                    doc.LoadXml(query);
                }
                catch (Exception e)
                {
                    // The rethrown message carries the raw query text so that the malformed XML
                    // can be seen in logs.
                    throw new Exception(e.Message + " - data=" + query);
                }
                // The XPath needs the request element to be named exactly the entity name plus
                // "QueryRq" under QBXMLMsgsRq; if no such element exists, node is null and
                // InsertBefore throws.
                var node = doc.SelectSingleNode("/QBXML/QBXMLMsgsRq/" + entity.getEntityName() + "QueryRq");
                var maxReturnedNode = doc.CreateElement("MaxReturned");
                maxReturnedNode.InnerText = apiResponse.MaxReturned.ToString();
                // InsertBefore with FirstChild puts MaxReturned ahead of any existing children.
                // When the element has no children, FirstChild is null and the new node is simply
                // appended.
                node.InsertBefore(maxReturnedNode, node.FirstChild);
                // OuterXml re-serializes the document, so the returned text may differ in
                // formatting from what the server sent.
                query = doc.OuterXml;
            }
            return query;
        }

        /// <summary>
        /// Stores the given timestamp string for this entity exactly as passed; false on any
        /// nonzero status.
        /// </summary>
        public static bool UpdateLastSyncTime(string sessionId, SyncType entity, string time)
        {

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "updateLastSyncTime");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_ENTITY, entity.getEntityName());
            postUrl.add(PARAM_TIME_STAMP, time);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var status = APIResponseManager.GetAPIResponse(response).Status;
            if (status != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the Data text without validation, unlike GetQbIdLookUpQuery below.
        /// </summary>
        public static string GetQbIdQuery(string sessionId, string maxXMLVersion)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getQbIdQuery");
            postUrl.add(PARAM_MAX_XML, maxXMLVersion);
            postUrl.add(PARAM_SESSION_ID, sessionId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIQueryResponse apiResponse = APIResponseManager.GetQbIdQueryAPIResponse(response);
            return (string)apiResponse.Data;
        }

        /// <summary>
        /// Same request shape as GetQbIdQuery, but an empty result or text lacking "QBXML" throws,
        /// with the received text in the message.
        /// </summary>
        public static string GetQbIdLookUpQuery(string sessionId, string maxXMLVersion)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getQbIdLookUpQuery");
            postUrl.add(PARAM_MAX_XML, maxXMLVersion);
            postUrl.add(PARAM_SESSION_ID, sessionId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIQueryResponse apiResponse = APIResponseManager.GetQbIdQueryAPIResponse(response);
            string query = (string)apiResponse.Data;
            if ((query == "") || (query.Contains("QBXML") == false))
            {
                throw new Exception("Error getting QbId query for entity:" + query);
            }
            return query;
        }

        /// <summary>
        /// Parsed by the same QbId-query parser, with both bill-payment identifiers sent as query
        /// parameters.
        /// </summary>
        public static string GetBillFxPayData(string sessionId, string maxXMLVersion, string billPayId, string billPayQbId)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getBillFxPayData");
            postUrl.add(PARAM_MAX_XML, maxXMLVersion);
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_BILLPAY_ID, billPayId);
            postUrl.add(PARAM_BILLPAY_QB_ID, billPayQbId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIQueryResponse apiResponse = APIResponseManager.GetQbIdQueryAPIResponse(response);
            return (string)apiResponse.Data;
        }

        /// <summary>
        /// Sends the QuickBooks id for this session; true only on status 0.
        /// </summary>
        public static bool SetQbId(string sessionId, string qbId)
        {

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "setQbId");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_QBID, qbId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var status = APIResponseManager.GetAPIResponse(response).Status;
            if (status != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The closing date is forwarded as the caller's string without any parsing or formatting.
        /// </summary>
        public static bool SetQbClosingDate(string sessionId, string closingDate)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "setQbClosingDate");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_QB_CLOSING_DATE, closingDate);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var status = APIResponseManager.GetAPIResponse(response).Status;
            if (status != 0)
            {
                return false;
            }
            return true;
        }

        public static bool SetQbCurrencyPreferences(string sessionId, bool multiCurrencyEnable, string homeCurrency)
        {

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "setQbCurrencyPreferences");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            // bool.ToString() sends "True" or "False".
            postUrl.add(PARAM_QB_MULTI_CURRENCY_ENABLE, multiCurrencyEnable.ToString());
            postUrl.add(PARAM_QB_HOME_CURRENCY, homeCurrency);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var status = APIResponseManager.GetAPIResponse(response).Status;
            if (status != 0)
            {
                return false;
            }
            return true;
        }

        public static bool SetQbVersionInfo(string sessionId, string majorVersion, string minorVersion, string productName)
        {

            // Returns false without any request when all three values are null or empty; if even
            // one is present, all three parameters are sent.
            if (string.IsNullOrEmpty(majorVersion) && string.IsNullOrEmpty(minorVersion) && string.IsNullOrEmpty(productName))
            {
                return false;
            }

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "setQbVersion");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_QB_MAJOR_VERSION, majorVersion);
            postUrl.add(PARAM_QB_MINOR_VERSION, minorVersion);
            postUrl.add(PARAM_QB_PRODUCT_NAME, productName);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var status = APIResponseManager.GetAPIResponse(response).Status;
            if (status != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses a dedicated parser for the preferences response and returns its Data cast to
        /// string.
        /// </summary>
        public static string GetQbPreferencesUrl(string sessionId)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getQbPreferencesUrl");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIResponse apiResponse = APIResponseManager.GetPrefsUrlAPIResponse(response);
            return (string)apiResponse.Data;
        }

        public static string GetIsShellOrg(string sessionId)
        {

            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getIsShellOrg");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var responseData = APIResponseManager.GetAPIResponse(response).Data;
            // Data is turned back into text and parsed again as a JObject; a missing isShellOrg
            // key gives a null result.
            dynamic qbData = JObject.Parse(responseData.ToString());
            return (string)qbData["isShellOrg"];
        }

        /// <summary>
        /// The caller's action goes in the syncAction parameter because the action parameter is
        /// fixed to "sendMsgToDivvy". Returns the "results" string from Data.
        /// </summary>
        public static string sendMsgToDivvy(string sessionId, string action)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "sendMsgToDivvy");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            postUrl.add(PARAM_SYNC_ACTION, action);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var responseData = APIResponseManager.GetAPIResponse(response).Data;
            dynamic qbData = JObject.Parse(responseData.ToString());
            return (string)qbData["results"];
        }

        public static Dictionary<string, string> getDivvySyncStatus(string sessionId)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "getDivvySyncStatus");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            var responseData = APIResponseManager.GetAPIResponse(response).Data;
            dynamic qbData = JObject.Parse(responseData.ToString());
            // The dictionary always holds all four keys; a value missing from the response is
            // stored as a null entry.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(RESP_RESULTS, (string)qbData[RESP_RESULTS]);
            dict.Add(RESP_ERROR, (string)qbData[RESP_ERROR]);
            dict.Add(RESP_SOLUTION, (string)qbData[RESP_SOLUTION]);
            dict.Add(RESP_LAST_SESSION_START_DATETIME, (string)qbData[RESP_LAST_SESSION_START_DATETIME]);
            return dict;
        }

        /// <summary>
        /// The parsed response is discarded, so a failure can show up only as an exception thrown
        /// by the request or the parser.
        /// </summary>
        public static void resetDivvySyncStatus(string sessionId)
        {
            Url postUrl = new Url(getQBDServiceUrl());
            postUrl.add(PARAM_ACTION, "resetDivvySyncStatus");
            postUrl.add(PARAM_SESSION_ID, sessionId);
            HttpWebResponse response = (HttpWebResponse)WebRequest.Create(postUrl.ToString()).GetResponse();
            APIResponseManager.GetAPIResponse(response);
        }

        /// <summary>
        /// Appends the QuickBooks service path to the sync endpoint when that endpoint is set. A
        /// null or empty endpoint falls back to SystemProperties.DomainAddress with the same path.
        /// </summary>
        private static string getQBDServiceUrl()
        {
            var apiEndpointUrl = BaseSyncManager.getEndPointUrl();
            if (!String.IsNullOrEmpty(apiEndpointUrl))
            {
                return apiEndpointUrl + ConstStrings.QuickBooksService;
            }

            return SystemProperties.DomainAddress + ConstStrings.QuickBooksService;

        }
    }
}
