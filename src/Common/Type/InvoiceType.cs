/*
 * Describes how invoices are synced: the entity name, its enum value, and qbXML templates for
 * modified and deleted invoice queries whose ${...} placeholders are filled later. On a first sync
 * the modified query is narrowed to invoices changed since two months before today. Invoice nodes
 * are told apart from invoice payment nodes by asking an InvoicePaymentType first, so a node that
 * the payment type claims is not counted as an invoice.
 */
using NorviDex.Business.Sync;
using System;
using System.Xml;

namespace NorviDex.Common.Type
{
    internal class InvoiceType : SyncType
    {
        public override string getEntityName()
        {
            return "Invoice";
        }
        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.invoice;
        }
        public override bool isListType()
        {
            return false;
        }

        protected override string getModFromParamTemplate(bool isFirstSync)
        {
            if (!isFirstSync)
                return base.getModFromParamTemplate(isFirstSync);
            else
            {
                // Today at midnight minus two months, written with the shared date format plus the
                // standard timezone suffix so the value reads as a qbXML date-time.
                DateTime lastModified = DateTime.Today.AddMonths(-2);
                return "<FromModifiedDate>" + lastModified.ToString(Resources.ConstStrings.DateFormat) + LastSyncTime.GetStandardTimezone() +
                        "</FromModifiedDate>";
            }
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
            return "Invoice";
        }

        public override bool isRetNodeType(XmlNode retNode)
        {
            var invoicePaymentType = new InvoicePaymentType();
            // A node must pass the base check and fail the payment check, so payment nodes that
            // also look like invoices go to the payment type.
            return !invoicePaymentType.isRetNodeType(retNode) && base.isRetNodeType(retNode);
        }

        public override bool isRqNodeType(XmlNode rqNode)
        {
            var invoicePaymentType = new InvoicePaymentType();
            return !invoicePaymentType.isRqNodeType(rqNode) && base.isRqNodeType(rqNode);
        }
    }
}
