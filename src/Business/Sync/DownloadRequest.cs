/*
 * Holds the state of one download request as plain mutable properties: its query XML, sync type,
 * several identifiers, status, response XML and fee type. Each property reads and writes its
 * backing field directly, with no validation or logic.
 */
using System;
using NorviDex.Common.Type;

namespace NorviDex.Business.Sync
{
    /// <summary>
    /// No constructor assigns values, so every string property starts as null and Type starts at
    /// the default SyncType value until a caller sets them.
    /// </summary>
    public class DownloadRequest
    {
        private string queryXml;
        private SyncType type;
        private string fenlerioId;
        private string qbId;
        private string referentialId;
        private string messageSetId;
        private string requestId;
        private string status;
        private string responseXml;
        private string feeType;

        public string QueryXml
        {
            get { return queryXml; }
            set{queryXml = value;}
        }
        public SyncType Type
        {
            get{return type;}
            set{type = value;}
        }
        public string FenlerioId
        {
            get{return fenlerioId;}
            set { fenlerioId = value; }
        }
        public string QbId
        {
            get { return qbId; }
            set { qbId = value; }
        }
        public string ReferentialId
        {
            get { return referentialId; }
            set { referentialId = value; }
        }
        public string MessageSetId
        {
            get { return messageSetId; }
            set { messageSetId = value; }
        }
        public string RequestId
        {
            get { return requestId; }
            set { requestId = value; }
        }
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        public string ResponseXml
        {
            get { return responseXml; }
            set { responseXml = value; }
        }
        public string FeeType
        {
            get { return feeType; }
            set { feeType = value; }
        }
    }
}
