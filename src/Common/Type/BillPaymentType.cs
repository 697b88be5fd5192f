/*
 * Transaction sync type for "BillPayment" under SyncTypeEnum.payment, so its delete query uses the
 * Txn form.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class BillPaymentType : SyncType {
        public override string getEntityName() {
            return "BillPayment";
        }

        public override SyncTypeEnum getSyncTypeEnum() {
            return SyncTypeEnum.payment;
        }

        public override bool isListType() {
            return false;
        }
    }
}
