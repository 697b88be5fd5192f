/*
 * Five record kinds, account through cardtransaction, numbered 0 to 4.
 */
namespace NorviDex.Business.Sync
{
    public enum DivvySyncTypeEnum
    {
        account,
        department,
        vendor,
        customer,
        cardtransaction
    }
}
