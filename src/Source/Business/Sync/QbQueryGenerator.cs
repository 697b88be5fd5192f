/*
 * Builds qbXML request strings by filling ${...} placeholders in string templates. A caller
 * creates it with an entity name and qbXML version, calls the With and Include methods to fill
 * optional parts, and then calls Build. Build emits either a transaction delete request or a query
 * request, depending on the action. The setters and Build rewrite the instance's template fields
 * in place, so one generator is meant to produce a single request. Two static helpers return fixed
 * requests for a unit-of-measure check and a trial balance report.
 */
using System;

namespace NorviDex.Source.Business.Sync
{
    class QbQueryGenerator
    {
        private string entity;
        private string qbXmlVersion;
        /// <summary>
        /// Each filter template keeps its placeholder until a With method fills it; Build treats a
        /// remaining '$' as unset and drops that filter.
        /// </summary>
        private string transactionFilter = "<TxnID>${transactionId}</TxnID>";
        private string maxReturned = "<MaxReturned>${batchSize}</MaxReturned>";
        private string dateFilter = "<ModifiedDateRangeFilter>\n"
            + "<FromModifiedDate>${fromDate}</FromModifiedDate>\n"
            + "<ToModifiedDate>${toDate}</ToModifiedDate>\n"
            + "</ModifiedDateRangeFilter>";

        /// <summary>
        /// Holds the enum's default value until WithAction is called; only QbAction.Delete changes
        /// what Build emits.
        /// </summary>
        private QbAction action;

        private string queryWrapperXml = @"<?xml version=""1.0""?><?qbxml version=""${qbXmlVersion}""?>
<QBXML>
    <QBXMLMsgsRq onError=""stopOnError"">

                        <${entityName}QueryRq>
                        ${maxReturned}
                        ${transactionIdFilter}
                        ${dateFilter}
                        <IncludeLineItems>${IncludeLineItems}</IncludeLineItems>
                        <IncludeLinkedTxns>${IncludeLinkedTxns}</IncludeLinkedTxns>
                        </${entityName}QueryRq>    </QBXMLMsgsRq>
</QBXML>";

        private string deleteTemplateXml = @"  <TxnDelRq><TxnDelType>${entityName}</TxnDelType>${transactionIdFilter}</TxnDelRq>";

        private string wrapperXml = @"<?xml version=""1.0""?><?qbxml version=""${qbXmlVersion}""?>
<QBXML>
    <QBXMLMsgsRq onError=""stopOnError"">

                       ${body}
    </QBXMLMsgsRq>
</QBXML>";

        private static string queryTemplateXml = @"<?xml version=""1.0""?><?qbxml version=""${qbXmlVersion}""?>
<QBXML>
    <QBXMLMsgsRq onError=""stopOnError"">

                        <${entityName}QueryRq>
                        ${transactionIdFilter}
                        ${maxReturned}
                        ${dateFilter}
                        <IncludeLineItems>${IncludeLineItems}</IncludeLineItems>
                        <IncludeLinkedTxns>${IncludeLinkedTxns}</IncludeLinkedTxns>
                        </${entityName}QueryRq>    </QBXMLMsgsRq>
</QBXML>";

        private static string UOM_PREF_CHECK_XML = "<?xml version=\"1.0\"?>"
            + "<?qbxml version=\"${qbXmlVersion}\"?>"
            + "<QBXML>"
            + "<QBXMLMsgsRq onError=\"continueOnError\">"
            + "<UnitOfMeasureSetQueryRq requestID=\"0\"/>"
            + "</QBXMLMsgsRq></QBXML>";

        private static string TRIAL_BALANCE_QUERY_XML = "<?xml version=\"1.0\"?>"
            + "<?qbxml version=\"${qbXmlVersion}\"?>"
           + "<QBXML>"
           + "<QBXMLMsgsRq onError=\"continueOnError\">"
           + "<GeneralSummaryReportQueryRq>"
           + "<GeneralSummaryReportType>TrialBalance</GeneralSummaryReportType>"
           + "<ReportPeriod>"
           + "<FromReportDate>${start_date}</FromReportDate>"
           + "<ToReportDate>${end_date}</ToReportDate>"
           + "</ReportPeriod>"
           + "<ReportAccountFilter>${Id}</ReportAccountFilter>"
           + "<ReportDetailLevelFilter>All</ReportDetailLevelFilter>"
           + "<ReturnRows>NonZero</ReturnRows>"
           + "<ReturnColumns>NonZero</ReturnColumns>"
           + "<ReportBasis>Accrual</ReportBasis>"
           + "</GeneralSummaryReportQueryRq>"
           + "</QBXMLMsgsRq>"
           + "</QBXML>";


        /// <summary>
        /// The entity becomes the XML element prefix (Invoice gives InvoiceQueryRq), and the
        /// version goes into the qbxml processing instruction.
        /// </summary>
        public QbQueryGenerator(string entity, string qbXmlVersion)
        {
            this.entity = entity;
            this.qbXmlVersion = qbXmlVersion;
        }

        /// <summary>
        /// Fills the single TxnID element once; a second call finds no placeholder and leaves the
        /// first ID in place.
        /// </summary>
        public void WithTxnId(string txnId)
        {
            transactionFilter = transactionFilter.Replace("${transactionId}", txnId);
        }

        /// <summary>
        /// Replaces the filter with caller-built markup, such as several TxnID elements, so it must
        /// contain no '$' or Build will drop it.
        /// </summary>
        public void WithTxnIds(string txnIdElements)
        {
            transactionFilter = txnIdElements;
        }

        public void IncludeLineItems(string flag)
        {
            queryWrapperXml = queryWrapperXml.Replace("${IncludeLineItems}", flag);
        }
        public void IncludeLinkedTxns(string flag)
        {
            queryWrapperXml = queryWrapperXml.Replace("${IncludeLinkedTxns}", flag);
        }

        /// <summary>
        /// Both dates are inserted exactly as given, so they must already be formatted for the
        /// request.
        /// </summary>
        public void WithDateFilter(string start, string end)
        {
            dateFilter = dateFilter.Replace("${fromDate}", start);
            dateFilter = dateFilter.Replace("${toDate}", end);
        }

        public void WithMaxReturned(string batchSize)
        {
            maxReturned = maxReturned.Replace("${batchSize}", batchSize);
        }

        public void WithAction(QbAction action)
        {
            this.action = action;
        }

        public string Build()
        {
            if (action == QbAction.Delete)
            {
                // The delete request uses only the transaction filter; the date, batch size and
                // include flags are ignored.
                deleteTemplateXml = deleteTemplateXml.Replace("${transactionIdFilter}", transactionFilter);
                wrapperXml = wrapperXml.Replace("${body}", deleteTemplateXml);
                wrapperXml = wrapperXml.Replace("${qbXmlVersion}", qbXmlVersion);
                // Runs after the body is inserted, so the ${entityName} inside the delete template
                // is filled too.
                wrapperXml = wrapperXml.Replace("${entityName}", entity);
                return wrapperXml;
            }
            //Optional filters that were never set are left out of the request
            if (transactionFilter.Contains("$"))
            {
                // Blanking the placeholder first makes the later substitution of the unfilled
                // filter do nothing.
                queryWrapperXml = queryWrapperXml.Replace("${transactionIdFilter}", "");
            }
            if (dateFilter.Contains("$"))
            {
                queryWrapperXml = queryWrapperXml.Replace("${dateFilter}", "");
            }
            if (maxReturned.Contains("$"))
            {
                queryWrapperXml = queryWrapperXml.Replace("${maxReturned}", "");
            }
            queryWrapperXml = queryWrapperXml.Replace("${transactionIdFilter}", transactionFilter);
            queryWrapperXml = queryWrapperXml.Replace("${maxReturned}", maxReturned);
            queryWrapperXml = queryWrapperXml.Replace("${dateFilter}", dateFilter);
            queryWrapperXml = queryWrapperXml.Replace("${qbXmlVersion}", qbXmlVersion);
            // With entity Invoice, both the opening and closing tags become InvoiceQueryRq.
            queryWrapperXml = queryWrapperXml.Replace("${entityName}", entity);
            return queryWrapperXml;
        }

        internal static string GetUoMEnabledXml(string maxXmlVersion)
        {
            return UOM_PREF_CHECK_XML.Replace("${qbXmlVersion}", maxXmlVersion);
        }

        internal static string GetTrialBalanceQuery(string maxXmlVersion)
        {
            // The report spans from one year before now to yesterday, both written as yyyy-MM-dd
            // in local time.
            return TRIAL_BALANCE_QUERY_XML.Replace("${qbXmlVersion}", maxXmlVersion)
                    .Replace("${start_date}", DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"))
                    .Replace("${end_date}", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
        }
    }
}
