/*
 * Sync type for "ItemReceipt" under SyncTypeEnum.item. It keeps the base list-type queries, always
 * reports isActionFromLinkedTxn as true, and exposes its entity name statically through
 * getTypeName.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type
{
    class ItemReceiptType : SyncType
    {
        private static string ITEM_RECEIPT = "ItemReceipt";

        public override string getEntityName()
        {
            return ITEM_RECEIPT;
        }

        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.item;
        }

        public override bool isActionFromLinkedTxn()
        {
            return true;
        }

        public static string getTypeName()
        {
            return ITEM_RECEIPT;
        }
    }
}
