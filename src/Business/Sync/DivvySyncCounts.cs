/*
 * Tallies sync results in a three-dimensional grid indexed by Divvy sync type, direction and count
 * status, and renders them as a text summary. During a run, callers fill the total and success
 * cells through incrementCount or setCount. finalizeErrorCount must then run so that the failed
 * cells and errorTotal are derived from those cells. getInfo reads the failed cells directly and
 * shows zero errors until that step has happened.
 */
using System;
using System.Text;

namespace NorviDex.Business.Sync
{
    public class DivvySyncCounts : SyncCounts
    {
        /// <summary>
        /// Each dimension is sized by the number of values in its enum, and each index is that enum
        /// cast to int. The enum values must therefore run from 0 upward without gaps, or indexing
        /// throws IndexOutOfRangeException.
        /// </summary>
        private int[,,] counts = new int[Enum.GetValues(typeof(DivvySyncTypeEnum)).Length, Enum.GetValues(typeof(SyncDirectionEnum)).Length, Enum.GetValues(typeof(SyncCountStatusEnum)).Length];
        /// <summary>
        /// Sum of the failed cells over every type and both directions; it only holds a meaningful
        /// value after finalizeErrorCount.
        /// </summary>
        public int errorTotal;

        public DivvySyncCounts()
        {
        }

        /// <summary>
        /// type is unboxed as DivvySyncTypeEnum, so a boxed value of an unrelated type throws
        /// InvalidCastException. The same holds in setCount and getCount.
        /// </summary>
        public override void incrementCount(object type, SyncDirectionEnum direction, SyncCountStatusEnum status)
        {
            counts[((int)(DivvySyncTypeEnum)type), ((int)direction), ((int)status)]++;
        }

        public override void setCount(int value, object type, SyncDirectionEnum direction, SyncCountStatusEnum status)
        {
            counts[((int)(DivvySyncTypeEnum)type), ((int)direction), ((int)status)] = value;
        }

        public override int getCount(object type, SyncDirectionEnum direction, SyncCountStatusEnum status)
        {
            return counts[(int)(DivvySyncTypeEnum)type, (int)direction, (int)status];
        }

        public override void finalizeErrorCount()
        {
            // Reset first so that calling this method twice does not double the total.
            errorTotal = 0;
            foreach (DivvySyncTypeEnum type in Enum.GetValues(typeof(DivvySyncTypeEnum)))
            {
                // Failed is derived as total minus success. For example, 10 attempted and 7
                // succeeded stores 3 in the failed cell and adds 3 to errorTotal. Any failed value
                // set earlier is overwritten.
                int failedUp = getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.total)
                    - getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                setCount(failedUp, type, SyncDirectionEnum.upload, SyncCountStatusEnum.failed);
                errorTotal += failedUp;

                int failedDown = getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.total)
                    - getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.success);
                setCount(failedDown, type, SyncDirectionEnum.download, SyncCountStatusEnum.failed);
                errorTotal += failedDown;
            }
        }

       

        /// <summary>
        /// Emits a header and then one line per sync type: success/total for each direction, then
        /// the sum of both failed cells. For example, 7/10 up and 4/4 down with 3 failed up prints
        /// those two fractions followed by Errors: 3.
        /// </summary>
        public override string getInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Summary Info: ").Append(Environment.NewLine);
            foreach (DivvySyncTypeEnum type in Enum.GetValues(typeof(DivvySyncTypeEnum)))
            {
                sb.Append("Sync Type: ").Append(type);
                sb.Append(", To " + DivvySyncManager.ExpenseType + ": ");
                sb.Append(getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.success).ToString());
                sb.Append("/");
                sb.Append(getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.total).ToString());
                sb.Append(", ");
                sb.Append("To QB: ");
                sb.Append(getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.success).ToString());
                sb.Append("/");
                sb.Append(getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.total).ToString());
                sb.Append(", ");
                sb.Append("Errors: ");
                sb.Append(getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.failed)
                    + getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.failed));
                sb.Append(Environment.NewLine);
            }
            return sb.ToString();
        }

    }
}
