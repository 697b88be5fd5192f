/*
 * Transaction sync type for "PurchaseOrder", which is both its entity name and its getFenlerioName
 * result. Whether it reports isActionFromLinkedTxn depends on construction: the parameterless
 * constructor leaves the flag false, while the bool constructor sets it.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type
{
    class PurchaseOrderType : SyncType
    {
        private static string PURCHASE_ORDER = "PurchaseOrder"; 
        private bool actionFromLinkedTxn;


        public PurchaseOrderType(){ }

        public PurchaseOrderType(bool actionFromLinkedTxn){
            this.actionFromLinkedTxn = actionFromLinkedTxn;
        }

        public override string getEntityName() 
        {
            return PURCHASE_ORDER;
        }

        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.purchaseorder;
        }

        public override bool isListType()
        {
            return false;
        }

        public override string getFenlerioName()
        {
            return PURCHASE_ORDER;
        }

        public static string getTypeName()
        {
            return PURCHASE_ORDER;
        }

        public override bool isActionFromLinkedTxn()
        {
            return this.actionFromLinkedTxn;
        }
    }
}
