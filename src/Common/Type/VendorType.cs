using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class VendorType : SyncType {
        public override string getEntityName() { 
            return "Vendor";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.vendor;
        }

        public override string getFenlerioName() { 
            return "Vendor";
        }
    }
}
