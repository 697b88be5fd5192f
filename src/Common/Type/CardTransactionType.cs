/*
 * Transaction sync type that queries the "Expense" entity but reports
 * SyncTypeEnum.cardtransaction, with "CardTransaction" returned by getFenlerioName.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type { 
    class CardTransactionType : SyncType {
        public override string getEntityName() { 
            return "Expense";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.cardtransaction;
        }

        public override bool isListType() {
            return false;
        }

        public override string getFenlerioName() { 
            return "CardTransaction";
        }
    }
}
