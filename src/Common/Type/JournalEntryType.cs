/*
 * Transaction sync type for "JournalEntry" under SyncTypeEnum.journalentry, so its delete query
 * uses the Txn form.
 */
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    class JournalEntryType : SyncType {
        public override string getEntityName() {
            return "JournalEntry";
        }

        public override SyncTypeEnum getSyncTypeEnum() {
            return SyncTypeEnum.journalentry;
        }

        public override bool isListType() {
            return false;
        }
    }
}
