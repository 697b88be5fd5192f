/*
 * Base for fee kinds, each giving an entity name, a debit account and a display name; GetFeeType
 * picks a kind from a reference id.
 */
namespace NorviDex.Source.Common.Type.FeeType
{
    public abstract class FeeType
    {
        public abstract string GetEntityName();
        public abstract string GetDebitAccount();
        public abstract string GetFeeName();

        public static FeeType GetFeeType(string refId)
        {
            if (string.IsNullOrEmpty(refId))
            {
                return null;
            }

            // The substrings are checked in this order, so an id containing both bpf and apf
            // yields an InstantTransferFeeType; empty or unmatched ids give null.
            if (refId.Contains("bpf"))
            {
                return new InstantTransferFeeType();
            }

            if (refId.Contains("saf"))
            {
                return new InstaPayFeeType();
            }

            if (refId.Contains("apf"))
            {
                return new ApConvFeeType();
            }

            return null;
        }
    }
}
