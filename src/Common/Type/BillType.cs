/*
 * Sync type for "Bill" transactions with its own query templates. Its modified query filters on a
 * date range and asks for line items, and its deleted query always uses the transaction form. The
 * Ret and Rq node checks exclude nodes that BillPaymentType matches, because "BillPayment" also
 * starts with "Bill".
 */
using System;
using System.Xml;
using NorviDex.Business.Sync;
using NorviDex.Resources;

namespace NorviDex.Common.Type {
    class BillType : SyncType {
        public static String BILL = "Bill";

        public static String getTypeName() { 
            return BILL;
        }

        public override string getEntityName() {
            return "Bill";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.bill;
        }

        public override bool isListType() {
            return false;
        }

        public override bool isRetNodeType(XmlNode retNode) { 
            // For example, a node named BillPaymentRet starts with Bill and ends with Ret, so the
            // base check alone would accept it; the BillPaymentType check rejects it.
            return !new BillPaymentType().isRetNodeType(retNode) && base.isRetNodeType(retNode);
        }

        public override bool isRqNodeType(XmlNode rqNode) {
            return !new BillPaymentType().isRqNodeType(rqNode) && base.isRqNodeType(rqNode);
        }
        

        protected override string getModFromParamTemplate(bool isFirstSync)
        {
            // On a first sync, the range starts at today's date plus the standard timezone suffix
            // instead of being left open, so the query covers today through endDate rather than
            // all history.
            if(!isFirstSync)
                return base.getModFromParamTemplate(isFirstSync);
            var today = DateTime.Today;
            return "<FromModifiedDate>" 
                + today.ToString(ConstStrings.DateFormat) + LastSyncTime.GetStandardTimezone() 
                + "</FromModifiedDate>";
        }

        protected override string getLastModQuery()
        {
            return @"
                <${entityName}QueryRq>
                    <ModifiedDateRangeFilter>
                        ${modFromParam}
                        <ToModifiedDate>${endDate}</ToModifiedDate>
                    </ModifiedDateRangeFilter>
                    <IncludeLineItems>1</IncludeLineItems>
                </${entityName}QueryRq>";
        }

        protected override string getLastDelQuery()
        {
            return @"
                <TxnDeletedQueryRq>
                    <TxnDelType>${entityName}</TxnDelType>
                    <DeletedDateRangeFilter>
                        ${delFromParam}
                        <ToDeletedDate>${endDate}</ToDeletedDate>
                    </DeletedDateRangeFilter>
                </TxnDeletedQueryRq>";
        }

        public override string getFenlerioName()
        {
            return "Bill";
        }
    }
}
