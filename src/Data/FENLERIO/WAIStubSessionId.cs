namespace NorviDex.Data.FENLERIO
{
    /// <summary>
    /// Session handle returned by Login. It also carries the login error code and message, so
    /// callers must check ErrorCode before using Id.
    /// </summary>
    public class WAIStubSessionId
    {
        private string id;
        private int numOrgs; private bool numOrgsSpecified; private string orgName;
        private int batchSize; private bool batchSizeSpecified;
        private bool syncAllowed; private bool syncAllowedSpecified;
        private int errorcode; private string errormessage        ;

        public int ErrorCode { get { return errorcode; } set { errorcode = value; } }        
        public string ErrorMessage { get { return errormessage; } set { errormessage = value; } }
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
        
        /// <summary>
        /// Session fields are copied only when resultCode is 0. A failed login leaves them at their
        /// defaults, while the code and message are kept either way.
        /// </summary>
        public WAIStubSessionId(WaiLoginResult soapSessionId)
        {
            if (soapSessionId.resultCode == 0)
            {
                this.Id = soapSessionId.id.id;
                this.NumOrgs = soapSessionId.id.numOrgs;
                this.NumOrgsSpecified = soapSessionId.id.numOrgsSpecified;
                this.OrgName = soapSessionId.id.orgName;
                this.BatchSize = soapSessionId.id.batchSize;
                this.SyncAllowed = soapSessionId.id.syncAllowed;
                this.BatchSizeSpecified = soapSessionId.id.batchSizeSpecified;
                this.SyncAllowedSpecified = soapSessionId.id.syncAllowedSpecified;
            }
            this.errorcode = soapSessionId.resultCode;
            this.errormessage = soapSessionId.message;
        }

        /// <summary>
        /// Builds a session from stored values. ErrorCode stays 0 and ErrorMessage stays null.
        /// </summary>
        public WAIStubSessionId(string id, int num, bool numSpe, string orgN, int bSize, bool bsizeSpe, bool sync, bool syncSpe)
        {
            this.Id = id;
            this.NumOrgs = num;
            this.NumOrgsSpecified = numSpe;
            this.OrgName = orgN;
            this.BatchSize = bSize;
            this.BatchSizeSpecified = bsizeSpe;
            this.SyncAllowed = sync;
            this.SyncAllowedSpecified = syncSpe;
        }
    }
}
