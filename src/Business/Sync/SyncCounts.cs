/*
 * Abstract tally of sync results keyed by an untyped entity object, a direction and a status, plus
 * error finalization and a loggable summary.
 */
using System.Xml.Serialization;
using NorviDex.Common.Type;

namespace NorviDex.Business.Sync
{
    public abstract class SyncCounts
    {
        public abstract void incrementCount(object type, SyncDirectionEnum direction, SyncCountStatusEnum status);
        public abstract void setCount(int value, object type, SyncDirectionEnum direction, SyncCountStatusEnum status);
        public abstract int getCount(object type, SyncDirectionEnum direction, SyncCountStatusEnum status);
        public abstract void finalizeErrorCount();
        public abstract string getInfo();
    }
}
