// Part of the stand-in for the online service (see Program.cs): the JSON service the program's
// QBDServiceManager calls (GET or POST with the query parameters action and sid).
using System.Collections.Specialized;
using System.Net;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ServiceReplacement
{
    /// <summary>One call of the JSON service: its parameters and the account of its session.</summary>
    public class JsonRequest
    {
        public string Action;
        public NameValueCollection Query;
        /// <summary>The url-encoded form fields of a POST (the program sends its data in one).</summary>
        public NameValueCollection Form;
        public Account Account;
    }

    public partial class Service
    {
        /// <summary>
        /// Answers {"response_status": 0, "response_message": "", "response_data": ...} from the
        /// action's handler, or a non-zero status for an unknown session or action.
        /// </summary>
        private void HandleJson(HttpListenerContext context)
        {
            JsonRequest request = new JsonRequest
            {
                Query = context.Request.QueryString,
                Action = context.Request.QueryString["action"],
                Form = HttpUtility.ParseQueryString(context.Request.HttpMethod == "POST" ? ReadBody(context) : "")
            };
            request.Account = Store.SessionAccount(request.Query["sid"]);
            if (request.Account == null)
            {
                JsonReply(context, 1, "Invalid session.", null);
                return;
            }
            JToken data;
            switch (request.Action)
            {
                case "getIsShellOrg":
                    data = new JObject { ["isShellOrg"] = request.Account.IsShellOrg ? "true" : "false" };
                    break;
                default:
                    JsonReply(context, 1, "Unknown action: " + request.Action, null);
                    return;
            }
            JsonReply(context, 0, "", data);
        }

        internal static void JsonReply(HttpListenerContext context, int status, string message, JToken data)
        {
            JObject body = new JObject { ["response_status"] = status, ["response_message"] = message };
            if (data != null)
            {
                body["response_data"] = data;
            }
            Reply(context, 200, "application/json", body.ToString());
        }
    }
}
