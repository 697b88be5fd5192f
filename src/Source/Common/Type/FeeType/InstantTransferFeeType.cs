/*
 * Describes the Instant Transfer fee, synced as FenlerioPaymentFee. It debits Instant Transfer
 * Expense and, through an extra method outside the base contract, credits Deposit To.
 */
namespace NorviDex.Source.Common.Type.FeeType
{
    internal class InstantTransferFeeType : FeeType
    {
        public override string GetEntityName()
        {
            return "FenlerioPaymentFee";
        }

        public override string GetFeeName()
        {
            return "Instant Transfer";
        }

        public override string GetDebitAccount()
        {
            return "Instant Transfer Expense";
        }

        public string GetCreditAccount()
        {
            return "Deposit To";
        }
    }
}
