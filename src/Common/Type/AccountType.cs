/*
 * Sync type for the "Account" list entity, mapped to SyncTypeEnum.account, with "ChartOfAccount"
 * returned by getFenlerioName.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class AccountType : SyncType {
        public override string getEntityName() {
            return "Account";
        }

        public override SyncTypeEnum getSyncTypeEnum() {
            return SyncTypeEnum.account;
        }

        public override string getFenlerioName() {
            return "ChartOfAccount";
        }
    }
}
