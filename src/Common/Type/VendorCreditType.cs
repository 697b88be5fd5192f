using NorviDex.Business.Sync;

namespace NorviDex.Common.Type
{
    /// <summary>
    /// Syncs vendor credits under the VendorCredit entity name, inheriting every other behaviour
    /// from SyncType.
    /// </summary>
    internal class VendorCreditType : SyncType
    {
        public override string getEntityName()
        {
            return "VendorCredit";
        }

        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.vendorcredit;
        }
    }
}
