/*
 * Describes the InstaPay fee, synced as SyncAggregateFee. It debits Credit Card Expense and,
 * through an extra method outside the base contract, credits Deposit To.
 */
namespace NorviDex.Source.Common.Type.FeeType
{
    internal class InstaPayFeeType : FeeType
    {
        public override string GetEntityName()
        {
            return "SyncAggregateFee";
        }

        public override string GetFeeName()
        {
            return "InstaPay Fee";
        }

        public override string GetDebitAccount()
        {
            return "Credit Card Expense";
        }

        public string GetCreditAccount()
        {
            return "Deposit To";
        }
    }
}
