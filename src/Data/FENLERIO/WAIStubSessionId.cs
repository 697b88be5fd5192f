/*
 * Holds the session returned by Login on the stub side: the session id, organisation name and
 * count, batch size and sync permission, most values paired with a Specified flag, plus an error
 * code and message. WAIStubDispatcher builds it from a login result, fills ErrorCode itself on
 * timeouts, and converts it back into a SoapSessionId for every later call, leaving the error
 * fields behind.
 */
namespace NorviDex.Data.FENLERIO
{
    public class WAIStubSessionId
    {
        private string id;
        private int numOrgs; private bool numOrgsSpecified; private string orgName;
        private int batchSize; private bool batchSizeSpecified;
        private bool syncAllowed; private bool syncAllowedSpecified;
        /// <summary>
        /// Filled by the login-result constructor or by the dispatcher; the eight-argument
        /// constructor leaves them at 0 and null.
        /// </summary>
        private int errorCode; private string errorMessage;

        public int ErrorCode { get { return errorCode; } set { errorCode = value; } }        
        public string ErrorMessage { get { return errorMessage; } set { errorMessage = value; } }
        public int BatchSize { get { return batchSize; } set { batchSize = value; } }
        public bool BatchSizeSpecified { get { return batchSizeSpecified; } set { batchSizeSpecified = value; } }
        public bool SyncAllowed { get { return syncAllowed; } set { syncAllowed = value; } }
        public bool SyncAllowedSpecified { get { return syncAllowedSpecified; } set { syncAllowedSpecified = value; } }

        public string Id { get { return id; } set { id = value; } }

        public int NumOrgs { get { return numOrgs; } set { numOrgs = value; } }

        public bool NumOrgsSpecified { get { return numOrgsSpecified; } set { numOrgsSpecified = value; } }

        public string OrgName { get { return orgName; } set { orgName = value; } }

        public WAIStubSessionId()
        {
            
        }
        
        public WAIStubSessionId(WaiLoginResult loginResult)
        {
            // Session fields are copied only on resultCode 0; on failure they keep their defaults
            // (null id, zero counts, false flags) while the code and message are still recorded.
            if (loginResult.resultCode == 0)
            {
                this.Id = loginResult.id.id;
                this.NumOrgs = loginResult.id.numOrgs;
                this.NumOrgsSpecified = loginResult.id.numOrgsSpecified;
                this.OrgName = loginResult.id.orgName;
                this.BatchSize = loginResult.id.batchSize;
                this.SyncAllowed = loginResult.id.syncAllowed;
                this.BatchSizeSpecified = loginResult.id.batchSizeSpecified;
                this.SyncAllowedSpecified = loginResult.id.syncAllowedSpecified;
            }
            this.errorCode = loginResult.resultCode;
            this.errorMessage = loginResult.message;
        }

        /// <summary>
        /// Rebuilds a session from its parts, leaving ErrorCode at 0, the same value a successful
        /// login records.
        /// </summary>
        public WAIStubSessionId(string id, int numOrgs, bool numOrgsSpecified, string orgName, int batchSize, bool batchSizeSpecified, bool syncAllowed, bool syncAllowedSpecified)
        {
            this.Id = id;
            this.NumOrgs = numOrgs;
            this.NumOrgsSpecified = numOrgsSpecified;
            this.OrgName = orgName;
            this.BatchSize = batchSize;
            this.BatchSizeSpecified = batchSizeSpecified;
            this.SyncAllowed = syncAllowed;
            this.SyncAllowedSpecified = syncAllowedSpecified;
        }
    }
}
