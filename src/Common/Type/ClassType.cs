/*
 * Sync type for the "Class" list entity, reported as SyncTypeEnum.department, with "Department"
 * returned by getFenlerioName.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class ClassType : SyncType {
        public override string getEntityName() {
            return "Class";
        }

        public override SyncTypeEnum getSyncTypeEnum() { 
            return SyncTypeEnum.department;
        }

        public override string getFenlerioName() {
            return "Department";
        }
    }
}
