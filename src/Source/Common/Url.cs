/*
 * Builds a query-string URL: add stores each value URL-encoded, and ToString joins the key=value
 * pairs with & after the base uri and a question mark.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace NorviDex.Source.Common
{
    class Url
    {
        private string uri;
        private Dictionary<string, string> paramList;

        public Url(string uri)
        {
            this.uri = uri;
            paramList = new Dictionary<string, string>();
        }

        public void add(string key, string value)
        {
            // Keys are not encoded, and adding the same key twice throws from Dictionary.Add.
            paramList.Add(key, HttpUtility.UrlEncode(value));
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> param in paramList)
            {
                parts.Add(string.Format("{0}={1}", param.Key, param.Value));
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(uri);
            // With no parameters, the result still ends in a bare '?'.
            builder.Append("?");
            builder.Append(string.Join("&", parts.ToArray()));
            return builder.ToString();
        }
    }
}
