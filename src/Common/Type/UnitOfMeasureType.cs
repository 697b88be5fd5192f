/*
 * List sync type that queries "UnitOfMeasureSet" under SyncTypeEnum.unitofmeasure and returns
 * "UnitOfMeasure" from getFenlerioName; its isListType override returns the same value as the
 * base.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class UnitOfMeasureType : SyncType { 
        public override string getEntityName() {
            return "UnitOfMeasureSet";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.unitofmeasure;
        }

        public override bool isListType() { 
            return true;
        }

        public override string getFenlerioName() { 
            return "UnitOfMeasure";
        }
    }
}
