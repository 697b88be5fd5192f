using NorviDex.Source.Common;
using System;
using System.Linq;
using System.Text;

namespace NorviDex.Business.Sync
{
    /// <summary>
    /// How Sync Counts for FENLERIO sync works:
    /// total counts are incremented when
    /// FenlerioToQb: for each Action that is name "QueryMultipleRecordCount"  -- the actions are output by Fenlerio OnlineList.GetExportActions
    /// QbToFenlerio: On initial QB Query for each of these entities: Account, Vendor, Job, Class, Item, and Invoice, Bill
    ///                total count is incremented with the data queried total count
    /// success counts are incremented when:
    /// FenlerioToQb : For each ExportEntity TypeIds "AddRecord" returns "OK"
    ///                   or "QueryRecordsOfAllTypes" returns "OK"
    /// QbToFenlerio : For each successful add, modify request
    /// </summary>
    public class FENLERIOSyncCounts : SyncCounts
    {
        /// <summary>
        /// Counts are indexed by type, direction and status. Each enum's values must run 0..n-1,
        /// because the casts below use them directly as array indexes.
        /// </summary>
        int[,,] counts = new int[Enum.GetValues(typeof(SyncTypeEnum)).Length,
                                 Enum.GetValues(typeof(SyncDirectionEnum)).Length,
                                 Enum.GetValues(typeof(SyncCountStatusEnum)).Length];

        /// <summary>
        /// This is computed only by finalizeErrorCount, and stays zero until that runs.
        /// </summary>
        public int errorTotal;

        /// <summary>
        /// type is taken as object and unboxed with (int), so it must be a boxed SyncTypeEnum or
        /// int. Any other boxed type throws InvalidCastException.
        /// </summary>
        public override void incrementCount(object type, SyncDirectionEnum direction, SyncCountStatusEnum status) 
        {
            counts[(int) type, (int)direction, (int)status]++;
        }
        public override void setCount(int value, object type, SyncDirectionEnum direction, SyncCountStatusEnum status) 
        {
            counts[(int)type, (int)direction, (int)status] = value;
        }
        public override int getCount(object type, SyncDirectionEnum direction, SyncCountStatusEnum status) 
        {
            return counts[(int)type, (int)direction, (int)status];
        }

        /// <summary>
        /// Failed counts are derived as total minus success for each type and direction, and any
        /// failed value set earlier is overwritten. For example, total 10 with success 7 gives
        /// failed 3. If success ever exceeds total, the result is negative and lowers errorTotal.
        /// </summary>
        public override void finalizeErrorCount()
        {
            // This is reset first so that a second call does not double the total.
            errorTotal = 0;
            foreach (SyncTypeEnum type in Enum.GetValues(typeof(SyncTypeEnum)))
            {
                int value;
                value = getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.total) - getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                setCount(value, type, SyncDirectionEnum.upload, SyncCountStatusEnum.failed);
                errorTotal += value;
                value = getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.total) - getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.success);
                setCount(value, type, SyncDirectionEnum.download, SyncCountStatusEnum.failed);
                errorTotal += value;
            }
        }

        /// <summary>
        /// Each type gets one line, for example "Sync Type: X, To FENLERIO: 7/10, To QB: 2/2,
        /// Errors: 3". The Errors figure reads the failed counts, so it stays 0 until
        /// finalizeErrorCount has run.
        /// </summary>
        public override String getInfo()
        {
            StringBuilder info = new StringBuilder();
            info.Append("Summary Info: ").Append(Environment.NewLine);
            foreach (SyncTypeEnum type in Enum.GetValues(typeof(SyncTypeEnum)))
            {
                info.Append("Sync Type: ").Append(type);
                info.Append(", To FENLERIO: ");
                info.Append(getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.success).ToString());
                info.Append("/");
                info.Append(getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.total).ToString());
                info.Append(", ");
                info.Append("To QB: ");
                info.Append(getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.success).ToString());
                info.Append("/");
                info.Append(getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.total).ToString());
                info.Append(", ");
                info.Append("Errors: ");
                info.Append(getCount(type, SyncDirectionEnum.upload, SyncCountStatusEnum.failed)
                    + getCount(type, SyncDirectionEnum.download, SyncCountStatusEnum.failed));
                info.Append(Environment.NewLine);
            }
            return info.ToString();
        }
    }
}
