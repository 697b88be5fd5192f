/*
 * Transaction sync type for the "CreditCard" entity; it shares SyncTypeEnum.cardtransaction with
 * CardTransactionType.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class CreditCardType : SyncType {
        public override string getEntityName() { 
            return "CreditCard";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.cardtransaction;
        }

        public override bool isListType() { 
            return false;
        }
    }
}
