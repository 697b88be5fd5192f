/*
 * Syncs jobs through Customer records. A first sync requests only active records with no
 * modified-date bound. Later syncs request active and inactive records and add the base class's
 * modified-from parameter. The modified query limits the returned fields to a fixed list of
 * IncludeRetElement names.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type
{
    internal class JobType : SyncType
    {
        public override string getEntityName()
        {
            return "Customer";
        }

        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.customer;
        }

        protected override string getModFromParamTemplate(bool isFirstSync)
        {
            if (isFirstSync)
            {
                // Returning only the status element leaves ${modFromParam} without a date, so the
                // first sync fetches every active customer whatever its modification time.
                return "<ActiveStatus>ActiveOnly</ActiveStatus>";
            }
            else
            {
                // All is needed after the first sync so records made inactive since then still
                // come back and can be updated.
                return "<ActiveStatus>All</ActiveStatus>" + base.getModFromParamTemplate(isFirstSync);
            }
        }

        protected override string getLastModQuery()
        {
            // Unlike the invoice template, ToModifiedDate sits directly inside CustomerQueryRq.
            // Each IncludeRetElement trims the response to the named fields, so a field not listed
            // here is not returned.
            return @"
                <CustomerQueryRq>
                    ${modFromParam}
                    <ToModifiedDate>${endDate}</ToModifiedDate>
                    <IncludeRetElement>ListID</IncludeRetElement>
                    <IncludeRetElement>Name</IncludeRetElement>
                    <IncludeRetElement>CompanyName</IncludeRetElement>
                    <IncludeRetElement>TimeCreated</IncludeRetElement>
                    <IncludeRetElement>TimeModified</IncludeRetElement>
                    <IncludeRetElement>JobDesc</IncludeRetElement>
                    <IncludeRetElement>IsActive</IncludeRetElement>
                    <IncludeRetElement>ParentRef</IncludeRetElement>
                    <IncludeRetElement>JobStatus</IncludeRetElement>
                    <IncludeRetElement>Sublevel</IncludeRetElement>
                    <IncludeRetElement>BillAddress</IncludeRetElement>
                    <IncludeRetElement>ShipAddress</IncludeRetElement>
                    <IncludeRetElement>Phone</IncludeRetElement>
                    <IncludeRetElement>AltPhone</IncludeRetElement>
                    <IncludeRetElement>Email</IncludeRetElement>
                    <IncludeRetElement>Fax</IncludeRetElement>
                    <IncludeRetElement>TermsRef</IncludeRetElement>
                    <IncludeRetElement>ItemSalesTaxRef</IncludeRetElement>
                    <IncludeRetElement>AccountNumber</IncludeRetElement>
                    <IncludeRetElement>FirstName</IncludeRetElement>
                    <IncludeRetElement>LastName</IncludeRetElement>
                    <IncludeRetElement>Notes</IncludeRetElement>
                </CustomerQueryRq>";
        }

        public override string getFenlerioName()
        {
            return "Job";
        }
    }
}
