/*
 * Holds one parsed service reply: an integer status, a message and untyped data. The query variant
 * adds a MaxReturned count.
 */
using System;

namespace NorviDex.Source.Business.Sync
{
    public class APIResponse
    {
        private int status;
        public int Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        private string message;
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        /// <summary>
        /// The parsers store either a string or a JToken here, so callers must cast to the kind
        /// their parser produced.
        /// </summary>
        private Object data;
        public Object Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        /// <summary>
        /// Only status 0 counts as success; every other value, negative included, is failure.
        /// </summary>
        public bool IsSuccess()
        {
            return this.status == 0;
        }
    }

    public class APIQueryResponse : APIResponse
    {
        private int maxReturned;
        public int MaxReturned
        {
            get { return this.maxReturned; }
            set { this.maxReturned = value; }
        }
    }
}
