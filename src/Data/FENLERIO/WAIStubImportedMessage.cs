/*
 * Carries one imported message for ImportData: the XML of changed objects plus the old and new
 * message ids, which WAIStubDispatcher copies field for field into a SoapImportedMessage.
 */
namespace NorviDex.Data.FENLERIO
{
    public class WAIStubImportedMessage
    {
        private string changedObjsXml;
        private string newMsgId;
        private string oldMsgId;
        public string ChangedObjsXml
        {
            get { return changedObjsXml; }
            set { changedObjsXml = value; }
        }
        public string NewMsgId
        {
            get { return newMsgId; }
            set { newMsgId = value; }
        }
        public string OldMsgId
        {
            get { return oldMsgId; }
            set { oldMsgId = value; }
        }
    }
}
