/*
 * Lowercase enums for a sync: record type, direction, action and count bucket, each numbered from
 * 0. Only account, department and vendor share numbers with DivvySyncTypeEnum; customer is 6 here
 * but 3 there.
 */
namespace NorviDex.Business.Sync
{
    public enum SyncTypeEnum
    {
        account,
        department,
        vendor,
        bill,
        payment,
        journalentry,
        customer,
        vendorcredit,
        item,
        invoice,
        invoicepayment,
        purchaseorder,
        unitofmeasure,
        cardtransaction
    }

    public enum SyncDirectionEnum
    {
        upload,
        download
    }

    public enum SyncActionEnum
    {
        add,
        update,
        delete
    }

    public enum SyncCountStatusEnum
    {
        success, failed, total
    }
}
