/*
 * Holds one chart-of-account record as plain properties: identifiers, name, balance and date as
 * strings, plus an integer count.
 */
namespace NorviDex.Source.Business.Domain
{
    public class ChartOfAccount
    {
        public string id { get; set; }
        public string chartOfAccountName { get; set; }
        public string quickbooksid { get; set; }
        public string balance { get; set; }
        public string date { get; set; }
        public int count { get; set; }
    }
}
