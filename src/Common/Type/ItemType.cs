/*
 * Syncs items, querying deletions for each item subtype by repeating one deleted-query template
 * once per supported entity name.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type
{
    internal class ItemType : SyncType
    {
        public override string getEntityName()
        {
            return "Item";
        }

        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.item;
        }

        /// <summary>
        /// The eleven item subtypes whose deletions are queried; each one adds a whole
        /// deleted-query block to the request.
        /// </summary>
        private string[] supportedEntities = new string[]
        {
            "ItemDiscount",
            "ItemFixedAsset",
            "ItemInventory",
            "ItemInventoryAssembly",
            "ItemNonInventory",
            "ItemOtherCharge",
            "ItemPayment",
            "ItemSalesTax",
            "ItemSalesTaxGroup",
            "ItemService",
            "ItemSubtotal"
        };
        protected override string getLastDelQuery()
        {
            string queryToBeAdded = "";
            foreach (var item in supportedEntities)
            {
                var qbTemplateQuery = base.getLastDelQuery();
                // Fills the ${entityName} placeholder of the base template with this subtype name,
                // such as ItemService, before the block is appended.
                qbTemplateQuery = qbTemplateQuery.Replace(@"${entityName}", item);
                queryToBeAdded += qbTemplateQuery;
            }
            return queryToBeAdded;
        }

        public override string getFenlerioName()
        {
            return "InvoiceProduct";
        }
    }
}
