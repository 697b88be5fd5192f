/*
 * Describes the AP Conv fee: the entity name ApConvFee, the display name, and AP Credit Card Fees
 * as its debit account.
 */
namespace NorviDex.Source.Common.Type.FeeType
{
    public class ApConvFeeType : FeeType
    {
        public override string GetEntityName()
        {
            return "ApConvFee";
        }

        public override string GetFeeName()
        {
            return "AP Conv Fee";
        }

        public override string GetDebitAccount()
        {
            return "AP Credit Card Fees";
        }
    }
}
