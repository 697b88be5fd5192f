/*
 * Transaction sync type that queries the "ReceivePayment" entity under
 * SyncTypeEnum.invoicepayment, so its delete query uses the Txn form.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class InvoicePaymentType : SyncType { 
        public override string getEntityName() { 
            return "ReceivePayment";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.invoicepayment;
        }

        public override bool isListType() { 
            return false;
        }
    }
}
