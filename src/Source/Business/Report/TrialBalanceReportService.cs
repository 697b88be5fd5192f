/*
 * Fetches the whole chart of accounts from the service, asks QuickBooks for trial balance rows in
 * batches of queryRequestSize ListIDs, and stamps each account with a two-decimal balance and
 * yesterday's date. It then posts the accounts in slices and records the run through
 * UpdateBankBalanceDate. GetBalance matches each account to its report row by name, and GetAmount
 * reads the row's amount columns. A failed post throws before the date update, so that update is
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using NorviDex.Business.Sync;
using NorviDex.Data.QB;
using NorviDex.Resources;
using NorviDex.Source.Business.Domain;
using NorviDex.Source.Business.Sync;

namespace NorviDex.Source.Business.Report
{
    /// <summary>
    /// Sends the service the trial balance of its chart of accounts: the accounts come from the
    /// service page by page, their balances from QuickBooks' trial balance report, and they go
    /// back in posts of at most reportSize accounts. Runs at most once a day.
    /// </summary>
    public class TrialBalanceReportService
    {
        private int reportSize;
        private bool enabled;
        private string lastSyncBankBalanceDate;
        private int queryRequestSize;

        public TrialBalanceReportService(int reportSize, bool enabled, string lastSyncBankBalanceDate, int queryRequestSize)
        {
            // A size of zero or less means no limit: int.MaxValue makes each loop below take every
            // account in one slice, so 250 accounts with reportSize 0 go in a single post.
            this.reportSize = reportSize > 0 ? reportSize : int.MaxValue;
            this.enabled = enabled;
            this.lastSyncBankBalanceDate = lastSyncBankBalanceDate;
            this.queryRequestSize = queryRequestSize > 0 ? queryRequestSize : int.MaxValue;
        }

        public void Run(string sessionId)
        {
            DateTime lastDate;
            // The run is skipped when disabled or when the stored date is today or later; a null
            // or unparsable date lets the report run.
            if (!enabled || (DateTime.TryParse(lastSyncBankBalanceDate, out lastDate) && lastDate.Date >= DateTime.Today))
            {
                return;
            }
            SyncUtil.addThreadActionLogEntry("Running trial balance report");
            List<ChartOfAccount> accounts = new List<ChartOfAccount>();
            List<ChartOfAccount> page;
            // The number of accounts gathered so far serves as the offset of the next page, so
            // pages of 100, 100 and 40 are followed by one more request that returns null or an
            // empty page and ends the loop.
            while ((page = QBDServiceManager.ListEntity<ChartOfAccount>(sessionId, accounts.Count, ConstStrings.ChartOfAccountList)) != null && page.Count > 0)
            {
                accounts.AddRange(page);
            }
            string maxXmlVersion = DAOPersistent.GetSupportedXMLVersion();
            // Balances are stamped with yesterday's date, not today's.
            string date = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            for (int start = 0; start < accounts.Count; start += queryRequestSize)
            {
                List<ChartOfAccount> batch = accounts.GetRange(start, Math.Min(queryRequestSize, accounts.Count - start));
                string filter = string.Empty;
                foreach (ChartOfAccount account in batch)
                {
                    // The concatenated ListID elements replace the ${Id} placeholder in the query
                    // template, so one request covers the whole batch.
                    filter += "<ListID>" + account.quickbooksid + "</ListID>";
                }
                XmlDocument report = new XmlDocument();
                report.LoadXml(SyncUtil.qbProcessXml(QbQueryGenerator.GetTrialBalanceQuery(maxXmlVersion).Replace("${Id}", filter)));
                foreach (ChartOfAccount account in batch)
                {
                    // The invariant culture keeps a period as the decimal point, so 1234.5 becomes
                    // "1234.50".
                    account.balance = GetBalance(report, account.chartOfAccountName).ToString("0.00", CultureInfo.InvariantCulture);
                    account.date = date;
                }
            }
            for (int start = 0; start < accounts.Count; start += reportSize)
            {
                if (!QBDServiceManager.Post(sessionId, accounts.GetRange(start, Math.Min(reportSize, accounts.Count - start)), ConstStrings.TrialBalanceReport))
                {
                    // Slices posted before a failure stay sent, and throwing here skips
                    // UpdateBankBalanceDate.
                    throw new Exception("Failed to send the trial balance report");
                }
            }
            QBDServiceManager.UpdateBankBalanceDate(sessionId);
            SyncUtil.addThreadActionLogEntry("Trial balance report sent for " + accounts.Count + " accounts");
        }

        /// <summary>
        /// Debit less credit of the account's row; columns 2 and 3 of the report hold them. An
        /// account with no row has a zero balance.
        /// </summary>
        private static decimal GetBalance(XmlDocument report, string accountName)
        {
            foreach (XmlNode row in report.SelectNodes("//ReportRet/ReportData/DataRow"))
            {
                // The first row whose RowData value equals the account name wins; the total row
                // has no RowData and never matches.
                XmlNode name = row.SelectSingleNode("RowData/@value");
                if (name != null && name.Value == accountName)
                {
                    // A row with debit 500 and credit 120 gives 380, and a credit-only row gives a
                    // negative balance.
                    return GetAmount(row, "2") - GetAmount(row, "3");
                }
            }
            return 0;
        }

        private static decimal GetAmount(XmlNode row, string colID)
        {
            XmlNode value = row.SelectSingleNode("ColData[@colID='" + colID + "']/@value");
            decimal amount;
            // A missing column or a value that does not parse counts as zero.
            return value != null && decimal.TryParse(value.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out amount) ? amount : 0;
        }
    }
}
