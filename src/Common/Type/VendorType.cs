/*
 * List sync type for "Vendor", which is both its entity name and its getFenlerioName result. Its
 * Ret and Rq checks reject any node that VendorCreditType accepts before applying the base prefix
 * match.
 */
using NorviDex.Business.Sync;
using System.Xml;

namespace NorviDex.Common.Type
{
    internal class VendorType : SyncType
    {
        public override string getEntityName()
        {
            return "Vendor";
        }

        public override SyncTypeEnum getSyncTypeEnum()
        {
            return SyncTypeEnum.vendor;
        }

        public override string getFenlerioName()
        {
            return "Vendor";
        }

        public override bool isRetNodeType(XmlNode retNode)
        {
            return !new VendorCreditType().isRetNodeType(retNode) && base.isRetNodeType(retNode);
        }

        public override bool isRqNodeType(XmlNode rqNode)
        {
            return !new VendorCreditType().isRqNodeType(rqNode) && base.isRqNodeType(rqNode);
        }
    }
}
