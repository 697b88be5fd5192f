/*
 * Sends queued QBXML export records to QB one record at a time and stores a normalized response on
 * each record. ProcessExportRequest parses each DownloadRequest and lets the vendor, bill and
 * bill-payment handlers rewrite the request in place, or skip it, before routing it by Add, Mod or
 * Del to ProcessAddRequest, ProcessModRequest or ProcessDeleteRequest. These send through
 * ProcessRequest and pass the raw reply to PostProcessing, which fixes the status, stamps the
 * executed action and updates the sync counts. IDs returned by adds go into the static TempIdMap
 * that every Writer shares. In multi-currency-off mode, payment records can be followed by a
 * journal entry for the exchange-rate difference, and GetSyncResultByBatch later merges all stored
 * responses into one QBXML document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

using NorviDex.Common;
using NorviDex.Common.Type;
using NorviDex.Data;
using NorviDex.Data.FENLERIO;
using NorviDex.Data.QB;
using NorviDex.Resources;
using NorviDex.Source.Common;
using NorviDex.Source.Business.Sync;

using NorviDex.Business.Sync;

namespace NorviDex.Business.Import
{
    /// <summary>
    /// Holds one company path, one session and the currency and three-way-match settings given at
    /// construction; no instance field is reassigned after the constructor, so these settings stay
    /// fixed for the Writer's lifetime.
    /// </summary>
    public class Writer
    {
        /// <summary>
        /// Supplies the xmlVersion that is written into request heads and builds the mod request
        /// from a query result; its isShellOrg flag is fixed at construction.
        /// </summary>
        private ExportRequest exportRequest;
        /// <summary>
        /// Used by ProcessRequest on every outgoing request to add the payee to bill-payment
        /// requests; it is bound to the company path passed to the constructor.
        /// </summary>
        private DependencyHandler dependencyHandler;

        private string companyPath;
        private SoapSessionId session;
        /// <summary>
        /// True only when multi-currency is off and an FX gain/loss account id was given. It turns
        /// on currency stripping, amount conversion by exchange rate, and the follow-up journal
        /// entries for exchange differences.
        /// </summary>
        private bool isMultiCurrencyOffNonUsdSyncEnabled;
        /// <summary>
        /// Account used on the debit side of an exchange-difference journal entry when the amount
        /// is positive, and on the credit side when it is negative.
        /// </summary>
        private string qbFxGainLossAccountId;
        /// <summary>
        /// The counterpart account to qbFxGainLossAccountId; the two accounts swap sides when the
        /// journal amount is negative.
        /// </summary>
        private string qbFundPaymentAccountId;
        /// <summary>
        /// Turns on item-receipt matching for bill adds, the extra 3210 error detail, and the
        /// three-way-match failure response in ProcessExportRequest.
        /// </summary>
        private bool enabled3WayMatch;
        /// <summary>
        /// Static, so it is shared by every Writer in the process. It maps a record's ReferentialId
        /// to the ListID or TxnID that QB returned for its add; Dictionary.Add throws if the same
        /// ReferentialId is added twice.
        /// </summary>
        private static Dictionary<String, String> tempIdMap = new Dictionary<string, string>();

        public Writer(SoapSessionId session, string path, bool multiCurrencyEnable, string fxGainLossAccountId, string fundPaymentAccountId, bool isShellOrg, bool enabled3WayMatch)
        {
            // Each new Writer replaces the shared map with an empty one, so IDs recorded under an
            // earlier Writer are dropped; code that kept the old dictionary through TempIdMap
            // still holds the old instance.
            tempIdMap = new Dictionary<string, string>();
            companyPath = path;
            this.session = session;
            qbFxGainLossAccountId = fxGainLossAccountId;
            qbFundPaymentAccountId = fundPaymentAccountId;
            // Example: multiCurrencyEnable false and a non-empty FX account id give true;
            // multiCurrencyEnable true, or an empty or null account id, gives false.
            isMultiCurrencyOffNonUsdSyncEnabled = !multiCurrencyEnable && !string.IsNullOrEmpty(qbFxGainLossAccountId);
            dependencyHandler = new DependencyHandler(path);
            this.enabled3WayMatch = enabled3WayMatch;
            exportRequest = new ExportRequest(path, isShellOrg);
        }

        /// <summary>
        /// Exposes the static map to other code; assigning it changes the map for every Writer, and
        /// so does the next Writer constructor.
        /// </summary>
        public static Dictionary<string, string> TempIdMap
        {
            get
            {
                return Writer.tempIdMap;
            }
            set
            {
                Writer.tempIdMap = value;
            }
        }

        /// <summary>
        /// Every request sent to QB passes through here, except the bill and payment queries,
        /// item-receipt queries and deletes, and journal-entry adds, which call
        /// SyncUtil.qbProcessXml directly. On a general failure it returns an empty string, which
        /// the callers treat as "no response".
        /// </summary>
        private string ProcessRequest(string request)
        {
            string retVal = string.Empty;
            try
            {
                // Dependency IDs are translated before the payee is added, and both steps run
                // before sending; each returns the rewritten request text that is passed on.
                request = DependencyHandler.TranslateDependencyID(request);

                request = dependencyHandler.AddPayeeForBillPayment(request);

                retVal = SyncUtil.qbProcessXml(request);
            }
            catch (QBExceptions e)
            {
                // QB exceptions go up to ProcessExportRequest, which turns dependency and
                // three-way-match failures into per-record error responses.
                throw e;
            }
            catch (Exception e)
            {
                // Both the exception and the exact request text are logged, and retVal stays
                // empty; PostProcessing then builds an error response from a template instead of
                // parsing a reply.
                SyncUtil.addThreadActionLogEntry(e);
                SyncUtil.addThreadActionLogEntry(request);
            }
            return retVal;
        }

        /// <summary>
        /// Decides what the request actually does, from the action type and an optional IsActive
        /// node selected with the ConstStrings.IsActive path. The default is Add, which is also
        /// returned whenever loading or reading the XML throws.
        /// </summary>
        private ExecutedAction GetExecutedAction(string requestXml, ActionType actionType)
        {
            XmlDocument requestXmlDocument = new XmlDocument();
            ExecutedAction executedAction = ExecutedAction.Add;
            try
            {
                requestXmlDocument.LoadXml(requestXml);

                // An entity is requested to deactivate if <IsActive> node is specified and it is "false".
                XmlNode IsActiveNode = requestXmlDocument.SelectSingleNode(ConstStrings.IsActive);
                switch (actionType)
                {
                    case ActionType.Add:
                        //if add requested to deactivate, it cannot add, so need deactivation outside:
                        if (IsActiveNode != null && !Convert.ToBoolean(IsActiveNode.InnerText))
                        {
                            executedAction = ExecutedAction.Deactivate;
                        }
                        else
                        {
                            executedAction = ExecutedAction.Add;
                        }
                        break;

                    case ActionType.Mod:
                        // A mod with no IsActive node, or with IsActive true, is an Update;
                        // IsActive false makes it a Deactivate.
                        if (IsActiveNode == null || Convert.ToBoolean(IsActiveNode.InnerText))
                        {
                            executedAction = ExecutedAction.Update;
                        }
                        else
                        {
                            executedAction = ExecutedAction.Deactivate;
                        }
                        break;

                    case ActionType.Del:
                        executedAction = ExecutedAction.Delete;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                //Ignore any XML parsing exception.
            }
            // If Convert.ToBoolean fails on an IsActive value other than true or false, the
            // exception is swallowed and Add is returned, even for a Mod request.
            return executedAction;
        }

        /// <summary>
        /// Normalizes one record's result. It sets exRecord.ResponseXml, and Status when there is a
        /// reply; stamps the executed action on the response; decides success; clears message sets
        /// for transactions; logs failures; and increments exactly one download count, success or
        /// failed. It must run after the request is sent, because it reads the reply.
        /// </summary>
        private void PostProcessing(ActionType actionType, string xmlResponse, ref DownloadRequest exRecord)
        {
            ExecutedAction executedAction = GetExecutedAction(exRecord.QueryXml, actionType);
            string statusMessage = null; // This string is used for logging later in this function
            bool isSuccess;
            // With no reply, the response is built from a canned error template; Status is not
            // changed here and keeps whatever value the record already had.
            if (string.IsNullOrEmpty(xmlResponse))
            {
                if (ExecutedAction.Delete == executedAction)
                {
                    // A delete picks the transaction or list delete-error template by the record's
                    // type. Other actions fill the generic template's object-type and action
                    // placeholders, for example the entity name and "Mod".
                    exRecord.ResponseXml = exRecord.Type.isTxnType() ? ConstStrings.QBTxnDelErrorContent : ConstStrings.QBListDelErrorContent;
                }
                else
                {
                    exRecord.ResponseXml = ConstStrings.QBErrorContent.Replace(ConstStrings.ObjectType, exRecord.Type.getEntityName());
                    exRecord.ResponseXml = exRecord.ResponseXml.Replace(ConstStrings.ActionType, actionType.ToString());
                }

                // The template is reparsed so the executed action, message set id and requestID
                // can be set as attributes. This relies on the template having the
                // ConstStrings.MsgsRsNode element.
                XmlDocument newDoc = new XmlDocument();
                newDoc.LoadXml(exRecord.ResponseXml);
                XmlElement element = (XmlElement)newDoc.SelectSingleNode(ConstStrings.MsgsRsNode);
                element.SetAttribute(ConstStrings.ExecutedAction, executedAction.ToString());

                if (!String.IsNullOrEmpty(exRecord.MessageSetId))
                {
                    element.SetAttribute(ConstStrings.NewMessageSetId, exRecord.MessageSetId);
                }

                XmlNode entityNode = element.FirstChild;
                if (entityNode != null)
                {
                    // Copies the record's RequestId onto the first entity element so the caller
                    // can pair response and request; this assumes the template already has a
                    // requestID attribute.
                    entityNode.Attributes["requestID"].Value = exRecord.RequestId;
                }

                exRecord.ResponseXml = newDoc.InnerXml;
            }
            else
            {
                // With a reply, the status comes from the first response element, or from the
                // message set itself when no response element is present.
                XmlDocument newDoc = new XmlDocument();
                newDoc.LoadXml(xmlResponse);
                XmlNode msgsRsNode = newDoc.SelectSingleNode(ConstStrings.MsgsRsNode);
                XmlNode rsNode = msgsRsNode.FirstChild;
                // A message set with no child response carries only its message-set status code,
                // so that becomes the record status and no status message is kept for logging.
                if (rsNode == null)
                {
                    exRecord.Status = msgsRsNode.Attributes[ConstStrings.MessageSetStatusCode].Value;
                    ((XmlElement)msgsRsNode).SetAttribute(ConstStrings.ExecutedAction, executedAction.ToString());
                }
                else
                {
                    exRecord.Status = rsNode.Attributes[ConstStrings.StatusCode].Value;
                    statusMessage = rsNode.Attributes[ConstStrings.StatusMessage].Value;
                    ((XmlElement)rsNode).SetAttribute(ConstStrings.ExecutedAction, executedAction.ToString());

                    // Add custom error message to response messages for specific error codes.
                    string details = getDetails(exRecord.Status, statusMessage);
                    // getDetails returns text only for the few status-code and message-prefix
                    // pairs it knows; otherwise the QB message is left untouched.
                    if (!string.IsNullOrEmpty(details))
                    {
                        string feeType = exRecord.FeeType;
                        
                        if (!string.IsNullOrEmpty(feeType))
                        {
                            // Replaces every occurrence of ConstStrings.Your in the detail text
                            // with the record's fee type, so the message names the fee type.
                            details = details.Replace(ConstStrings.Your, feeType);
                        }
                        
                        // The logged message keeps the QB text followed by the detail, but the
                        // statusMessage attribute in the stored response is overwritten with the
                        // detail alone.
                        statusMessage = statusMessage + "    " + details;
                        ((XmlElement)rsNode).SetAttribute(ConstStrings.StatusMessage, details);
                    }
                }
                exRecord.ResponseXml = newDoc.InnerXml;
            }

            // Update status
            isSuccess = String.Equals(exRecord.Status, ConstStrings.Succeed);

            // Status is compared as a string with ConstStrings.Succeed, so any other code, or a
            // null Status, counts as failure at this point.
            if (!isSuccess)
            {
                // A failed delete or deactivate counts as success only when the status equals the
                // ObjectNotFound code as a decimal string. The info line is logged for every
                // failed delete or deactivate, whichever code caused it.
                if (executedAction == ExecutedAction.Delete || executedAction == ExecutedAction.Deactivate)
                {
                    Source.Common.Logger.Instance.logInfo("Setting unsuccessful delete to success for fenlerioId: " + exRecord.FenlerioId + " qbId: " + exRecord.QbId);
                    isSuccess = String.Equals(exRecord.Status, Convert.ToInt32(ErrorCodes.ObjectNotFound).ToString());
                }
            }

            if (exRecord.Type.isTxnType())
            {
                // Transaction responses report the message set id in place of the local id, so
                // every occurrence of FenlerioId in the text is swapped. This is a plain string
                // replace over the whole XML.
                exRecord.ResponseXml = exRecord.ResponseXml.Replace(exRecord.FenlerioId, exRecord.MessageSetId);

                // The transaction's message set is cleared after a successful delete, or after any
                // failure except NoAcctIdError. That status is set by CheckIdInResponse for adds
                // that returned no record, and keeps the set.
                if ((isSuccess && ActionType.Del == actionType) || (!isSuccess && !String.Equals(ConstStrings.NoAcctIdError, exRecord.Status)))
                {
                    ClearMessageSet(exRecord.FenlerioId);
                }
            }

            // statusMessage is set only when a response element was read, so failures with an
            // empty reply, or a reply without a response element, are counted but not logged here.
            if (!isSuccess && statusMessage != null)
            {
                SyncUtil.addThreadActionLogEntry("  1 QB download failed due to:");
                SyncUtil.addThreadActionLogEntry("    " + statusMessage);
            }

            // Change count
            SyncUtil.getSyncCounts().incrementCount(
                exRecord.Type.getSyncTypeByEnumOrgType(),
                SyncDirectionEnum.download,
                isSuccess ? SyncCountStatusEnum.success : SyncCountStatusEnum.failed);
        }

        /// <summary>
        /// Maps known QB errors to extra explanation text and returns empty when none applies.
        /// Later checks override earlier ones: a 3000 match replaces a 3140 match, and the 3210
        /// check runs only when the 3000 check did not match and three-way matching is on.
        /// </summary>
        private string getDetails(string statusCode, string statusMessage)
        {
            string retVal = string.Empty;

            // Both parts must hold: status code 3140 and a message starting with the invalid
            // accounts-payable reference prefix. The message is read with StartsWith, so a null
            // statusMessage would throw here.
            if (ConstStrings.QBStatusCode_3140.CompareTo(statusCode) == 0
                     && statusMessage.StartsWith(ConstStrings.QBStatusMessage_InvalidReferenceAccountPayable))
            {
                retVal = ConstStrings.CurrencyNotFoundError;
            }

            // The else-if below belongs to this 3000 check, so the 3210 detail can replace a 3140
            // detail only when the code is not 3000.
            if (ConstStrings.QBStatusCode_3000.CompareTo(statusCode) == 0 &&
                statusMessage.StartsWith(ConstStrings.QBStatusMessage_InvalidListId))
            {
                retVal = ConstStrings.InvalidAccountRefListIDError;
            }
            else if (enabled3WayMatch)
            {
                if (ConstStrings.QBStatusCode_3210.Equals(statusCode) && 
                     statusMessage.StartsWith(ConstStrings.QBStatusMessage_3210_InvalidTxn))
                {
                    retVal = ConstStrings.cannotConvertItemReceiptToBill;
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// Records the ID QB assigned to a newly added record under the record's ReferentialId, so
        /// that later records in the batch can refer to it. Empty replies, and replies without a
        /// response element, record nothing.
        /// </summary>
        private void MapAddRequestId(string responseXml, DownloadRequest exRecord)
        {
            if (string.IsNullOrEmpty(responseXml))
            {
                return;
            }

            XmlDocument newDoc = new XmlDocument();
            newDoc.LoadXml(responseXml);
            XmlNode msgsRsNode = newDoc.SelectSingleNode(ConstStrings.MsgsRsNode);
            XmlNode rsNode = msgsRsNode.FirstChild;
            if (rsNode == null)
            {
                return;
            }

            // The name of the returned-record element is derived from the response element's name
            // by replacing ConstStrings.AddRs with ConstStrings.Ret; the ListID path is tried
            // first, then the TxnID path.
            string retNodeName = rsNode.Name.Replace(ConstStrings.AddRs, ConstStrings.Ret);
            string addRequestId = rsNode.Attributes["requestID"].Value;

            XmlNode dependencyNode = rsNode.SelectSingleNode(retNodeName + ConstStrings.ListIdNode);

            if (dependencyNode != null)
            {
                // List entities are mapped by ListID and the method returns at once, so a response
                // that has both IDs never maps its TxnID.
                tempIdMap.Add(exRecord.ReferentialId, dependencyNode.InnerText);
                return;
            }

            dependencyNode = rsNode.SelectSingleNode(retNodeName + ConstStrings.TxnIdNode);

            if (dependencyNode != null)
            {
                tempIdMap.Add(exRecord.ReferentialId, dependencyNode.InnerText);
                return;
            }
        }

        /// <summary>
        /// Reports false for actions this QB version or this code does not send, so
        /// ProcessModRequest can answer them locally. Types that are not SyncTypeEnum values, and
        /// types not listed below, are always supported.
        /// </summary>
        private bool IsQBSupported(DownloadRequest exRecord)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(exRecord.QueryXml);
            object syncTypeObject = exRecord.Type.getSyncTypeByEnumOrgType();

            if (syncTypeObject != null)
            {
                if (syncTypeObject is SyncTypeEnum)
                {
                    SyncTypeEnum syncType = (SyncTypeEnum)syncTypeObject;
                    switch (syncType)
                    {
                        case SyncTypeEnum.account:
                            // Account mods are not sent when the export request still uses the
                            // default QBXML version.
                            if (exportRequest.xmlVersion == ConstStrings.DefaultVersion)
                            {
                                return false;
                            }
                            break;

                        case SyncTypeEnum.bill:
                            // A bill mod that sets IsActive is not supported, since bills are not
                            // deactivated through this path.
                            if (xmlDocument.SelectSingleNode(ConstStrings.IsActive) != null)
                            {
                                return false;
                            }
                            break;

                        case SyncTypeEnum.payment:
                            // Any request text containing "BillPaymentCreditCard" is rejected
                            // before the other payment checks, so credit-card payment mods are
                            // never sent.
                            if (xmlDocument.OuterXml.Contains("BillPaymentCreditCard"))
                            {
                                return false;
                            }

                            if (xmlDocument.SelectSingleNode(ConstStrings.IsActive) != null)
                            {
                                return false;
                            }
                            // Check-payment mods also need a non-default QBXML version; with the
                            // default version a BillPaymentCheckModRq is answered locally.
                            if (exportRequest.xmlVersion == ConstStrings.DefaultVersion &&
                                xmlDocument.SelectSingleNode(ConstStrings.BillPaymentCheckModRq) != null)
                            {
                                return false;
                            }
                            break;

                        // Department (class) and journal-entry mods are never sent to QB.
                        case SyncTypeEnum.department:
                        case SyncTypeEnum.journalentry:
                            return false;
                        default:
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only for BillModRq requests: it queries the bill with its line items and returns true if
        /// any expense line's BillableStatus equals ConstStrings.HasBeenBilled. Item lines are not
        /// checked, and every other request type returns false without a query.
        /// </summary>
        private bool hasBeenBilledInQB(XmlNode msgs)
        {
            if (ConstStrings.BillModRq == msgs.FirstChild.Name)
            {
                XmlDocument xmlQueryRequest = new XmlDocument();
                xmlQueryRequest.LoadXml(ConstStrings.BillQueryRqLineItems);
                XmlNodeList nodeListTxnId = xmlQueryRequest.GetElementsByTagName(ConstStrings.TxnID);
                // The TxnID is read from the first child of the mod request and written into the
                // template's first TxnID element.
                string txnId = msgs.FirstChild.FirstChild.SelectSingleNode(ConstStrings.TxnID).FirstChild.Value;

                nodeListTxnId.Item(0).InnerText = txnId;
                string qbResponse = SyncUtil.qbProcessXml(xmlQueryRequest.OuterXml);
                XmlDocument xmlResponse = new XmlDocument();

                xmlResponse.LoadXml(qbResponse);

                XmlNodeList nodeListBillRets = xmlResponse.GetElementsByTagName(ConstStrings.BillRet);
                // If the query returns no BillRet, the bill is treated as not billed and the mod
                // goes ahead.
                if (nodeListBillRets.Count != 0)
                {
                    XmlNodeList nodeListExpenseLineRets = nodeListBillRets.Item(0).SelectNodes(ConstStrings.ExpenseLineRet);
                    for (int index = 0; index < nodeListExpenseLineRets.Count; index++)
                    {
                        XmlNode xmlBillableStatus = nodeListExpenseLineRets[index].SelectSingleNode(ConstStrings.BillableStatus);
                        string billableStatus = (xmlBillableStatus != null) ? xmlBillableStatus.FirstChild.Value : string.Empty;
                        if (ConstStrings.HasBeenBilled.Equals(billableStatus))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Three outcomes: an unsupported action and an already-billed bill each get a canned
        /// failure response without contacting QB for the change; otherwise the current record is
        /// queried and the mod is sent. The two local failures set Status to the Failed code but
        /// skip PostProcessing, so no sync count is incremented for them.
        /// </summary>
        private string ProcessModRequest(string requestXml, DownloadRequest exRecord, XmlNode msgs)
        {
            string response;

            // if the action is not supported, handle it at FENLERIO side. Do not send to QB.
            if (!IsQBSupported(exRecord))
            {
                // Status is set directly because PostProcessing does not run on this path.
                exRecord.Status = Convert.ToInt32(ErrorCodes.Failed).ToString();
                response = GetUnsupportedActionResponse(exRecord);
            }
            else if (hasBeenBilledInQB(msgs))
            {
                exRecord.Status = Convert.ToInt32(ErrorCodes.Failed).ToString();
                response = getHasBeenBilledResponse(exRecord);
                // Only expense-line billing triggers this, as checked by hasBeenBilledInQB.
                SyncUtil.addThreadActionLogEntry("  1 QB update failed : We cannot sync updates to Bills that have already been billed in QuickBooks. Please make updates to your Bill in QuickBooks.");
            }
            else
            {
                // The query-by-ID request is built from the mod request, with the default version
                // in the request head replaced by the export request's xmlVersion.
                string query = ConstStrings.RequestHead.Replace(ConstStrings.DefaultVersion, exportRequest.xmlVersion) + exportRequest.GetQBRequestNodeByID(requestXml).OuterXml;
                string queryResult = ProcessRequest(query);
                // The mod must carry the edit sequence from the query just made, so the query has
                // to run immediately before the mod; an empty query result from ProcessRequest is
                // passed on as it is.
                string modQueryRequest = exportRequest.ConstructExportModRequestWithEditSequence(requestXml, queryResult);
                response = ProcessRequest(modQueryRequest);
                PostProcessing(ActionType.Mod, response, ref exRecord);
                response = exRecord.ResponseXml;
            }

            return response;
        }

        /// <summary>
        /// Builds a local response for a mod that IsQBSupported rejected, from the mod-response
        /// template of the record's type, and stamps it with the record's message set id and
        /// request id. A type that is null or not a SyncTypeEnum value falls to the class template.
        /// </summary>
        private string GetUnsupportedActionResponse(DownloadRequest exRecord)
        {
            XmlDocument document = new XmlDocument();
            string parentNode = string.Empty;
            object syncTypeObject = exRecord.Type.getSyncTypeByEnumOrgType();

            // The "as" cast gives null when the type object is not a SyncTypeEnum, and null
            // matches no case, so it goes to default.
            switch (syncTypeObject as SyncTypeEnum?)
            {
                case SyncTypeEnum.account:
                    document.LoadXml(ConstStrings.AccountModResponse);
                    parentNode = ConstStrings.AccountModRs;
                    break;

                case SyncTypeEnum.department:
                    document.LoadXml(ConstStrings.ClassModResponse);
                    parentNode = ConstStrings.ClassModRs;
                    break;

                case SyncTypeEnum.bill:
                    document.LoadXml(ConstStrings.BillModResponse);
                    parentNode = ConstStrings.BillModRs;
                    break;

                case SyncTypeEnum.payment:
                    document.LoadXml(ConstStrings.BillPaymentCheckModResponse);
                    parentNode = ConstStrings.BillPaymentCheckModRs;
                    break;

                case SyncTypeEnum.journalentry:
                    document.LoadXml(ConstStrings.JournalEntryModResponse);
                    parentNode = "JournalEntryModRs";
                    break;

                default:
                    document.LoadXml(ConstStrings.ClassModResponse);
                    parentNode = ConstStrings.ClassModRs;
                    break;
            }
            // The template's message-set element receives the record's MessageSetId, and its
            // type-specific response element receives the requestID, so the caller can pair it
            // with the request.
            XmlElement element = (XmlElement)document.SelectSingleNode(ConstStrings.MsgsRsNode);
            element.SetAttribute(ConstStrings.NewMessageSetId, exRecord.MessageSetId);

            ((XmlElement)element.SelectSingleNode(parentNode)).SetAttribute("requestID", exRecord.RequestId);

            return document.InnerXml;
        }

        /// <summary>
        /// Same pattern as GetUnsupportedActionResponse, with the fixed "has been billed" bill-mod
        /// template.
        /// </summary>
        private string getHasBeenBilledResponse(DownloadRequest exRecord)
        {
            XmlDocument document = new XmlDocument();

            document.LoadXml(ConstStrings.BillModHasBeenBilledResponse);

            XmlElement element = (XmlElement)document.SelectSingleNode(ConstStrings.MsgsRsNode);
            element.SetAttribute(ConstStrings.NewMessageSetId, exRecord.MessageSetId);

            ((XmlElement)element.SelectSingleNode(ConstStrings.BillModRs)).SetAttribute("requestID", exRecord.RequestId);

            return document.InnerXml;
        }

        /// <summary>
        /// Order matters: the old message set is cleared first, then the add is sent, then
        /// CheckIdInResponse may fill in or mark a reply that has no record, then the ID is mapped,
        /// and finally PostProcessing sets status and counts.
        /// </summary>
        private string ProcessAddRequest(string requestXml, DownloadRequest exRecord)
        {
            String clearedRequest = clearOldTransaction(requestXml);
            String response = ProcessRequest(clearedRequest);
            // An empty reply is passed through unchanged; the rewritten reply is also stored back
            // into the response variable through ref.
            response = CheckIdInResponse(ref response, exRecord.Type, requestXml);

            // Map the add request id with the response.
            MapAddRequestId(response, exRecord);

            PostProcessing(ActionType.Add, response, ref exRecord);

            return exRecord.ResponseXml;
        }

        /// <summary>
        /// When the first request element has clearOldTransaction set to "true" (any letter case),
        /// the message set named by the newMessageSetID attribute is cleared in QB, and the
        /// attribute is removed before the request is sent.
        /// </summary>
        private string clearOldTransaction(string xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xml);
            XmlElement addRQNode = (XmlElement)xmlDocument.SelectSingleNode("/QBXML/QBXMLMsgsRq/*");
            XmlAttribute clearOldTransaction = addRQNode.Attributes["clearOldTransaction"];
            // A missing attribute, or any other value, leaves the request unchanged except for the
            // reserialization by OuterXml.
            if (clearOldTransaction != null && clearOldTransaction.Value.ToLower() == "true")
            {
                ClearMessageSet(xmlDocument.SelectSingleNode("/QBXML/QBXMLMsgsRq").Attributes["newMessageSetID"].Value);
                // The attribute is only a local instruction, so it is stripped before the request
                // goes out.
                addRQNode.RemoveAttribute("clearOldTransaction");
            }

            return xmlDocument.OuterXml;
        }

        /// <summary>
        /// Sends a clear request for the given message set id through ProcessRequest. Its reply is
        /// ignored, and a general failure is only logged there.
        /// </summary>
        private void ClearMessageSet(string msgId)
        {
            SyncUtil.addThreadActionLogEntry("Clearing message setid: " + msgId);

            string clearRequest = ConstStrings.RequestHead.Replace(ConstStrings.DefaultVersion, exportRequest.xmlVersion) + ConstStrings.ClearRequestTemplate.Replace("#oldMessageSetID#", msgId);

            ProcessRequest(clearRequest);
        }

        /// <summary>
        /// Deletes need no preparation; the reply goes straight to PostProcessing with
        /// ActionType.Del.
        /// </summary>
        private string ProcessDeleteRequest(string requestXml, DownloadRequest exRecord)
        {
            string response = ProcessRequest(requestXml);

            PostProcessing(ActionType.Del, response, ref exRecord);

            return exRecord.ResponseXml;
        }

        /// <summary>
        /// Main entry: processes each record in list order and writes its outcome to the record.
        /// Records depend on earlier ones through TempIdMap, so the order of the list matters. A
        /// failure in one record is caught inside the loop, so it does not stop the rest.
        /// </summary>
        public void ProcessExportRequest(List<DownloadRequest> exportRequests)
        {
            XmlDocument xmlDocument = new XmlDocument();

            // A null list returns at once; an empty list runs the loop zero times.
            if (exportRequests == null)
            {
                return;
            }

            try
            {
                foreach (DownloadRequest exReq in exportRequests)
                {
                    try
                    {
                        xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml(exReq.QueryXml);
                        XmlNode msgs = xmlDocument.SelectSingleNode("QBXML/QBXMLMsgsRq");
                        // These accumulators are reset for each record. The payment handlers fill
                        // them, and addJournalEntry reads them after the payment has been sent.
                        double journalEntryAmount = 0;
                        double billLocalAmount = 0;
                        string billCurrency = string.Empty;
                        double sentPayExchangeRate = 0;
                        // The action is found by substring search on the first request element's
                        // name, with "Add" tested before "Mod" and "Del"; a name that contains
                        // none of these is ignored and gets no response.
                        if (msgs.FirstChild.Name.Contains(ActionType.Add.ToString()))
                        {
                            if (ConstStrings.VendorAddRq == msgs.FirstChild.Name)
                            {
                                // Returns true when the currency is invalid and cannot simply be
                                // dropped; isValidCurrency has then already stored a failed
                                // response and counted the record.
                                if (handleOrSkipVendorExport(exReq, msgs, ConstStrings.VendorAdd)) continue;
                            }
                            else if (ConstStrings.BillAddRq == msgs.FirstChild.Name)
                            {
                                if (handleOrSkipBillExport(msgs, ConstStrings.BillAdd)) continue;
                                // Runs after the bill's amounts have been converted, and can throw
                                // QBExceptions that end this record as a three-way-match failure.
                                HandleItemReceiptMatch(msgs);
                            }
                            else if (ConstStrings.BillPaymentCheckAddRq == msgs.FirstChild.Name)
                            {
                                // The handlers edit msgs in place; msgs belongs to xmlDocument, so
                                // xmlDocument.InnerXml, which is sent below, includes the
                                // converted amounts and removed nodes.
                                if (handleOrSkipBillPaymentExport(ConstStrings.BillPaymentCheckAdd, ref msgs, ref journalEntryAmount, ref billLocalAmount, ref billCurrency, ref sentPayExchangeRate)) continue;
                            }
                            else if (ConstStrings.BillPaymentCreditCardAddRq == msgs.FirstChild.Name)
                            {
                                if (handleOrSkipBillPaymentExport(ConstStrings.BillPaymentCreditCardAdd, ref msgs, ref journalEntryAmount, ref billLocalAmount, ref billCurrency, ref sentPayExchangeRate)) continue;
                            }

                            exReq.ResponseXml = ProcessAddRequest(xmlDocument.InnerXml, exReq);

                            if (ConstStrings.BillPaymentCheckAddRq == msgs.FirstChild.Name ||
                                ConstStrings.BillPaymentCreditCardAddRq == msgs.FirstChild.Name)
                            {
                                // Runs after the payment was sent; addJournalEntry does nothing
                                // unless the payment succeeded, the mode is on and the computed
                                // difference is non-zero.
                                addJournalEntry(exReq.ResponseXml, journalEntryAmount, billLocalAmount, billCurrency, sentPayExchangeRate);
                            }
                        }
                        else if (msgs.FirstChild.Name.Contains(ActionType.Mod.ToString()))
                        {
                            if (ConstStrings.VendorModRq == msgs.FirstChild.Name)
                            {
                                if (handleOrSkipVendorExport(exReq, msgs, ConstStrings.VendorMod)) continue;
                            }
                            else if (ConstStrings.BillModRq == msgs.FirstChild.Name)
                            {
                                if (handleOrSkipBillExport(msgs, ConstStrings.BillMod)) continue;
                            }
                            else if (ConstStrings.BillPaymentCheckModRq == msgs.FirstChild.Name)
                            {
                                if (handleOrSkipBillPaymentExport(ConstStrings.BillPaymentCheckMod, ref msgs, ref journalEntryAmount, ref billLocalAmount, ref billCurrency, ref sentPayExchangeRate)) continue;
                            }
                            else if (ConstStrings.BillPaymentCreditCardModRq == msgs.FirstChild.Name)
                            {
                                if (handleOrSkipBillPaymentExport(ConstStrings.BillPaymentCreditCardMod, ref msgs, ref journalEntryAmount, ref billLocalAmount, ref billCurrency, ref sentPayExchangeRate)) continue;
                            }

                            // msgs is passed so that hasBeenBilledInQB can look at the bill mod
                            // before anything is sent.
                            exReq.ResponseXml = ProcessModRequest(xmlDocument.InnerXml, exReq, msgs);

                            if (ConstStrings.BillPaymentCheckModRq == msgs.FirstChild.Name ||
                                ConstStrings.BillPaymentCreditCardModRq == msgs.FirstChild.Name)
                            {
                                addJournalEntry(exReq.ResponseXml, journalEntryAmount, billLocalAmount, billCurrency, sentPayExchangeRate);
                            }
                        }
                        else if (msgs.FirstChild.Name.Contains(ActionType.Del.ToString()))
                        {
                            // Only transaction deletes whose TxnDelType is a check or credit-card
                            // bill payment need the exchange data read before the delete, because
                            // the payment must still exist in QB to be queried.
                            if (ConstStrings.BillPaymentCheck ==
                                msgs.FirstChild.SelectSingleNode(ConstStrings.TxnDelTypeNode).FirstChild.Value)
                            {
                                string txnId = msgs.FirstChild.SelectSingleNode(ConstStrings.TxnID).FirstChild.Value;
                                if (handleOrSkipBillPaymentDeletion(ConstStrings.BillPaymentCheck, txnId, ref journalEntryAmount, ref billLocalAmount, ref billCurrency, ref sentPayExchangeRate)) continue;
                            }
                            else if (ConstStrings.BillPaymentCreditCard ==
                                msgs.FirstChild.SelectSingleNode(ConstStrings.TxnDelTypeNode).FirstChild.Value)
                            {
                                string txnId = msgs.FirstChild.SelectSingleNode(ConstStrings.TxnID).FirstChild.Value;
                                if (handleOrSkipBillPaymentDeletion(ConstStrings.BillPaymentCreditCard, txnId, ref journalEntryAmount, ref billLocalAmount, ref billCurrency, ref sentPayExchangeRate)) continue;
                            }

                            // The delete is sent even when PostProcessing later reports a failure;
                            // the journal entry below checks the reply's status itself.
                            exReq.ResponseXml = ProcessDeleteRequest(xmlDocument.InnerXml, exReq);

                            if (ConstStrings.BillPaymentCheck ==
                                msgs.FirstChild.SelectSingleNode(ConstStrings.TxnDelTypeNode).FirstChild.Value ||
                                ConstStrings.BillPaymentCreditCard ==
                                msgs.FirstChild.SelectSingleNode(ConstStrings.TxnDelTypeNode).FirstChild.Value)
                            {
                                // The sign is flipped so that addJournalEntry swaps debit and
                                // credit accounts, reversing the entry made for the payment;
                                // example: 8.333 becomes -8.333, posted as 8.33 with the accounts
                                // swapped.
                                journalEntryAmount *= -1;
                                addJournalEntry(exReq.ResponseXml, journalEntryAmount, billLocalAmount, billCurrency, sentPayExchangeRate);
                            }
                        }
                    }
                    catch (QBExceptions e)
                    {
                        // A missing dependency ID gets a synthetic error response built from the
                        // request: the request element is emptied, given the status attributes,
                        // and the Rq node name is turned into Rs.
                        if (e.ErrorCode == ErrorCodes.DependencyIdMissing)
                        {
                            SyncUtil.addThreadActionLogEntry("  1 QB Update failed due to:");
                            SyncUtil.addThreadActionLogEntry("    " + e.Message);

                            System.Xml.XmlDocument failedResponse = new System.Xml.XmlDocument();
                            failedResponse.LoadXml(exReq.QueryXml);

                            XmlElement failedResponseRoot = (XmlElement)failedResponse.SelectSingleNode("QBXML/QBXMLMsgsRq/*");
                            failedResponseRoot.RemoveAll();
                            failedResponseRoot.SetAttribute("requestID", exReq.RequestId);
                            failedResponseRoot.SetAttribute("statusCode", Convert.ToInt32(ErrorCodes.DependencyIdMissing).ToString());
                            failedResponseRoot.SetAttribute("statusSeverity", "Error");
                            failedResponseRoot.SetAttribute("statusMessage", "Blocked due to failed update of a previous object");

                            // Replacing "QBXMLMsgsRq" with "QBXMLMsgsRs" in the text turns the
                            // emptied request into a response shape that later steps can read.
                            exReq.ResponseXml = failedResponse.OuterXml.Replace("QBXMLMsgsRq", "QBXMLMsgsRs");
                        }
                        else if (e.ErrorCode == ErrorCodes.ThreeWayMatchFailedMissingDimensionBill || e.ErrorCode == ErrorCodes.ThreeWayMatchFailedMissingDimensionIr)
                        {
                            // With three-way matching off, no response is written for these codes,
                            // but the record is still counted as failed below.
                            if (enabled3WayMatch)
                            {
                                SyncUtil.addThreadActionLogEntry("  1 QB Update failed due to:");
                                SyncUtil.addThreadActionLogEntry("    " + e.Message);

                                System.Xml.XmlDocument failedResponse = new System.Xml.XmlDocument();
                                failedResponse.LoadXml(exReq.QueryXml);

                                XmlElement failedResponseRoot = (XmlElement)failedResponse.SelectSingleNode("QBXML/QBXMLMsgsRq/*");
                                failedResponseRoot.RemoveAll();
                                failedResponseRoot.SetAttribute("requestID", exReq.RequestId);
                                failedResponseRoot.SetAttribute("statusCode", Convert.ToInt32(e.ErrorCode).ToString());
                                failedResponseRoot.SetAttribute("statusSeverity", "Error");
                                failedResponseRoot.SetAttribute("statusMessage", ConstStrings.ThreeWayMatchFailedMissingDimensionBill);

                                exReq.ResponseXml = failedResponse.OuterXml.Replace("QBXMLMsgsRq", "QBXMLMsgsRs");
                            }
                        }

                        // Every QBExceptions that reaches this handler counts the record as
                        // failed, whether or not a response was written for it.
                        SyncUtil.getSyncCounts().incrementCount(
                                  exReq.Type.getSyncTypeByEnumOrgType(), SyncDirectionEnum.download, SyncCountStatusEnum.failed);
                    }
                    catch (Exception e)
                    {
                        // Any other failure ends only this record: it is logged and counted as
                        // failed, and the remaining records are still processed.
                        SyncUtil.addThreadActionLogEntry("  1 QB Update failed due to:");
                        SyncUtil.addThreadActionLogEntry("    " + e.Message);
                        SyncUtil.getSyncCounts().incrementCount(
                                  exReq.Type.getSyncTypeByEnumOrgType(), SyncDirectionEnum.download, SyncCountStatusEnum.failed);
                    }
                }
            }
            catch (Exception)
            {
                // An exception here will stop the update thread, so we have to catch all exceptions here. 
            }
        }

        /// <summary>
        /// For a bill add linked to a purchase order, it looks for linked item receipts whose line
        /// quantities match the bill and deletes them so the bill takes their place. It tries a
        /// single matching receipt first, then the sum of all receipts. It does nothing when
        /// three-way matching is off or the bill has no LinkToTxn TxnID.
        /// </summary>
        private void HandleItemReceiptMatch(XmlNode msgs)
        {
            if (!enabled3WayMatch)
            {
                return;
            }

            try
            {
                // The purchase order id is taken from the first LinkToTxn/TxnID anywhere in the
                // request.
                string purchaseOrderId = XmlUtil.GetValueByExpression(msgs, "//LinkToTxn/TxnID");
                if (!string.IsNullOrEmpty(purchaseOrderId))
                {
                    // The bill's key map is built from its item lines; a duplicate line key throws
                    // a QBExceptions that ends the whole record.
                    Dictionary<string, string> billItemLineQtyMap = BuildLineQuantityMap(msgs, "//ItemLineAdd");

                    //Query linked item receipts
                    QbQueryGenerator purchaseOrderQueryGenerator = new QbQueryGenerator(PurchaseOrderType.getTypeName(), DAOPersistent.GetSupportedXMLVersion());
                    purchaseOrderQueryGenerator.IncludeLinkedTxns("1");
                    purchaseOrderQueryGenerator.IncludeLineItems("0");
                    purchaseOrderQueryGenerator.WithTxnId(purchaseOrderId);
                    string purchaseOrderResponse = SyncUtil.qbProcessXml(purchaseOrderQueryGenerator.Build());

                    XmlDocument responseDocument = new XmlDocument();
                    responseDocument.LoadXml(purchaseOrderResponse);
                    // Keeps only LinkedTxn entries whose TxnType contains "ItemReceipt"; each one
                    // is queried separately below for its line items.
                    XmlNodeList linkedItemReceiptIds = responseDocument.SelectNodes("/QBXML/QBXMLMsgsRs/*/*/LinkedTxn[contains(TxnType, 'ItemReceipt')]");

                    QbQueryGenerator itemReceiptQueryGenerator = new QbQueryGenerator(ItemReceiptType.getTypeName(), DAOPersistent.GetSupportedXMLVersion());
                    itemReceiptQueryGenerator.IncludeLineItems("1");
                    itemReceiptQueryGenerator.IncludeLinkedTxns("0");
                    bool itemReceiptDeleted = false;
                    Dictionary<string, string> totalItemReceiptLineQtyMap = new Dictionary<string, string>();
                    List<string> linkedItemReceiptIdList = new List<string>();
                    foreach (XmlNode linkedItemReceiptId in linkedItemReceiptIds)
                    {
                        string receiptId = XmlUtil.GetValueOfChildNode(linkedItemReceiptId, ConstStrings.TxnID);

                        //Query Line Item info
                        QbQueryGenerator itemReceiptDetailQueryGenerator = new QbQueryGenerator(ItemReceiptType.getTypeName(), DAOPersistent.GetSupportedXMLVersion());
                        itemReceiptDetailQueryGenerator.IncludeLineItems("1");
                        itemReceiptDetailQueryGenerator.IncludeLinkedTxns("0");
                        itemReceiptDetailQueryGenerator.WithTxnId(receiptId);

                        string itemReceiptDetailResponse = SyncUtil.qbProcessXml(itemReceiptDetailQueryGenerator.Build());
                        responseDocument.LoadXml(itemReceiptDetailResponse);
                        Dictionary<string, string> individualItemReceiptLineQtyMap = BuildLineQuantityMap(responseDocument.SelectSingleNode("//ItemReceiptQueryRs"), "//ItemLineRet");
                        AddItemReceiptToSumMap(individualItemReceiptLineQtyMap, totalItemReceiptLineQtyMap);

                        // A single receipt matches only when its key set equals the bill's and
                        // each quantity string is equal; the first such receipt is deleted and the
                        // search stops.
                        if (IsBillItemReceiptMatchFound(individualItemReceiptLineQtyMap, billItemLineQtyMap))
                        {
                            //We have found an item receipt matches the bill, delete it
                            string linkedItemReceiptRefNumber = XmlUtil.GetValueOfChildNode(linkedItemReceiptId, ConstStrings.RefNumber);
                            itemReceiptDeleted = DeleteItemReceipt(receiptId);

                            SyncUtil.addThreadActionLogEntry("Coverting item receipt to bill. Ref Number:" + linkedItemReceiptRefNumber);
                            // Receipts checked before the match stay in linkedItemReceiptIdList,
                            // but the list is used only when no single receipt matched.
                            break;
                        }
                        linkedItemReceiptIdList.Add(receiptId);
                    }

                    // If no single receipt matched, the summed quantities of all receipts are
                    // compared with the bill; every receipt is then deleted, and success requires
                    // a non-empty list and every delete to succeed.
                    if (!itemReceiptDeleted)
                    {
                        if (IsBillItemReceiptMatchFound(totalItemReceiptLineQtyMap, billItemLineQtyMap))
                        {
                            // Starting at false for an empty list keeps "no receipts" from
                            // counting as converted.
                            itemReceiptDeleted = linkedItemReceiptIdList.Count > 0;
                            foreach (string linkedItemReceiptId in linkedItemReceiptIdList)
                            {
                                itemReceiptDeleted &= DeleteItemReceipt(linkedItemReceiptId);
                            }
                        }

                        // Both outcomes are only logged, and the bill is still sent afterwards,
                        // whether or not a receipt was deleted.
                        if (!itemReceiptDeleted)
                        {
                            string billRefNumber = XmlUtil.GetValueOfChildNode(msgs, "//" + ConstStrings.RefNumber);
                            SyncUtil.addThreadActionLogEntry("Could not convert item receipt to a bill. Item receipt is either deleted or an item receipt match is not found for bill: " + billRefNumber);
                        }
                    }
                }
            }
            catch (QBExceptions e)
            {
                SyncUtil.addThreadActionLogEntry("Failed to match bill with item receipts. Error message: " + e);
                // QB exceptions, including the duplicate-key failures from BuildLineQuantityMap,
                // are logged and rethrown; any other error is only logged and the bill still goes
                // out.
                throw e;
            }
            catch (Exception e)
            {
                SyncUtil.addThreadActionLogEntry("Failed to match bill with item receipts. Error message: " + e);
            }
        }

        /// <summary>
        /// Deletes one item receipt by TxnID and returns false when the reply is null or contains
        /// an error severity attribute, found by a plain substring test.
        /// </summary>
        private static bool DeleteItemReceipt(string linkedItemReceiptId)
        {
            QbQueryGenerator itemReceiptDeleteQueryGenerator = new QbQueryGenerator(ItemReceiptType.getTypeName(), DAOPersistent.GetSupportedXMLVersion());
            itemReceiptDeleteQueryGenerator.WithAction(QbAction.Delete);
            itemReceiptDeleteQueryGenerator.WithTxnId(linkedItemReceiptId);

            string deleteItemReceiptResponse = SyncUtil.qbProcessXml(itemReceiptDeleteQueryGenerator.Build());

            if (deleteItemReceiptResponse == null || deleteItemReceiptResponse.Contains("statusSeverity=\"Error\""))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds each receipt line quantity into the running totals under the same key, treating an
        /// empty quantity as 0. Example: a key with totals "2" plus a new line "3" becomes "5".
        /// </summary>
        private void AddItemReceiptToSumMap(Dictionary<string, string> itemReceiptLineQuantityMap, Dictionary<string, string> itemReceiptTotalQtyMap)
        {
            try
            {
                foreach (KeyValuePair<string, string> dictionaryEntry in itemReceiptLineQuantityMap)
                {
                    string key = dictionaryEntry.Key;
                    // Quantities are parsed with the invariant culture, so a decimal point, not a
                    // comma, is expected.
                    string value = !string.IsNullOrEmpty(dictionaryEntry.Value) ? dictionaryEntry.Value : "0";

                    double totalQty;

                    string currentTotal;
                    if (itemReceiptTotalQtyMap.TryGetValue(key, out currentTotal))
                    {
                        // Fractional quantities add up as they are.
                        totalQty = Convert.ToDouble(currentTotal, CultureInfo.InvariantCulture) + Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        totalQty = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }

                    // The total is written back as an invariant-culture string, which is the form
                    // IsBillItemReceiptMatchFound compares against the bill's text.
                    itemReceiptTotalQtyMap[key] = totalQty.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // A parse failure stops the summing for this receipt, after any keys already
                // added, and is only logged; matching then goes on with partial totals.
                SyncUtil.addThreadActionLogEntry("ERROR: failed to update item receipt sum dictionary.");
            }
        }

        /// <summary>
        /// True only when both maps have the same number of keys, every bill key exists in the
        /// receipt map, and the quantity strings are equal as text. For example, a bill line "5"
        /// matches a summed "5" but not "5.0".
        /// </summary>
        private bool IsBillItemReceiptMatchFound(Dictionary<string, string> itemReceiptLineQuantityMap, Dictionary<string, string> billLineQuantityMap)
        {
            // Counts are checked first, so an extra receipt line, or an extra bill line, fails the
            // match without comparing keys.
            if (itemReceiptLineQuantityMap.Count == billLineQuantityMap.Count)
            {
                bool result = true;
                foreach (KeyValuePair<string, string> dictionaryEntry in billLineQuantityMap)
                {
                    string value;
                    if (itemReceiptLineQuantityMap.TryGetValue(dictionaryEntry.Key, out value))
                    {
                        // All keys are compared before the result is returned, but a missing key
                        // returns false at once.
                        result &= (value == dictionaryEntry.Value);
                    }
                    else
                    {
                        return false;
                    }
                }

                return result;
            }

            return false;
        }

        /// <summary>
        /// Builds a map from a line key (item-customer-cost-class) to the quantity text, for each
        /// node the XPath selects under the given node. A null node gives an empty map. Two lines
        /// with the same key throw a QBExceptions, with the bill or item-receipt message chosen by
        /// the XPath.
        /// </summary>
        private Dictionary<string, string> BuildLineQuantityMap(XmlNode node, string xPathExpression)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (node != null)
            {
                XmlNodeList linkedNodes = node.SelectNodes(xPathExpression);
                foreach (XmlNode nodeEntry in linkedNodes)
                {
                    String customerListId = XmlUtil.GetListIdFromNode(nodeEntry.SelectSingleNode(ConstStrings.CustomerRef));
                    String amount = XmlUtil.GetValueOfNode(nodeEntry.SelectSingleNode(ConstStrings.Cost));
                    string classListId = XmlUtil.GetListIdFromNode(nodeEntry.SelectSingleNode(ConstStrings.ClassRef));
                    string nodeQuantity = XmlUtil.GetValueOfChildNode(nodeEntry, ConstStrings.Quantity);
                    string itemId = XmlUtil.GetValueOfChildNode(nodeEntry, ConstStrings.ItemRef);
                    itemId = ExtractTempRef(nodeEntry, itemId);

                    // Example key: item "I1", customer "C1", cost "10.00", no class gives
                    // "I1-C1-10.00-"; missing parts become empty segments.
                    string key = itemId + "-" + customerListId + "-" + amount + "-" + classListId;
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary.Add(key, nodeQuantity);
                    }
                    else
                    {
                        string billRefNumber = XmlUtil.GetValueOfChildNode(node, "//" + ConstStrings.RefNumber);
                        // Bill item lines are selected with an ItemLineAdd path, so that text
                        // decides which message is used.
                        if (xPathExpression.Contains(ConstStrings.ItemLineAdd))
                        {
                            QBExceptions ex = new QBExceptions(ConstStrings.Bill + " " + billRefNumber + " " + ConstStrings.ThreeWayMatchFailedMissingDimensionBill);
                            ex.setDefaultErrorCode();
                            throw ex;
                        }
                        else
                        {
                            QBExceptions ex = new QBExceptions(ConstStrings.Bill + " " + billRefNumber + " " + ConstStrings.ThreeWayMatchFailedMissingDimensionIR);
                            ex.setDefaultErrorCode();
                            throw ex;
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// When a line has no ItemRef value, the value of a TmpItemRef node becomes the item id,
        /// and that node is removed from the document. The "//" path searches from the document
        /// root, so successive calls take TmpItemRef nodes in document order. Removal also strips
        /// them from the bill request that is later sent.
        /// </summary>
        private static string ExtractTempRef(XmlNode nodeEntry, string itemId)
        {
            XmlNode tempItemRefNode = nodeEntry.SelectSingleNode("//TmpItemRef");
            if (tempItemRefNode != null && string.IsNullOrEmpty(itemId))
            {
                itemId = XmlUtil.GetValueOfNode(tempItemRefNode);
                tempItemRefNode.ParentNode.RemoveChild(tempItemRefNode);
            }
            return itemId;
        }

        /// <summary>
        /// Validates the vendor's CurrencyRef. On failure it drops the CurrencyRef when
        /// multi-currency-off mode is on, and otherwise returns true so the caller skips the
        /// record. No CurrencyRef means valid.
        /// </summary>
        private bool handleOrSkipVendorExport(DownloadRequest exReq, XmlNode msgs, string vendorAction)
        {
            bool isSkip = false;

            XmlNode vendorNode = msgs.FirstChild.SelectSingleNode(vendorAction);
            XmlNode currencyRefNode = vendorNode.SelectSingleNode(ConstStrings.CurrencyRef);
            string action = vendorAction.Equals(ConstStrings.VendorAdd) ? ConstStrings.VendorAddRq : ConstStrings.VendorModRq;
            // isValidCurrency may rewrite the currency code to its name, or remove the CurrencyRef
            // itself, before this check.
            if (!isValidCurrency(ref currencyRefNode, action, exReq))
            {
                if (isMultiCurrencyOffNonUsdSyncEnabled)
                {
                    vendorNode.RemoveChild(currencyRefNode);
                }
                else
                {
                    isSkip = true;
                }
            }

            return isSkip;
        }

        /// <summary>
        /// In multi-currency-off mode with an ExchangeRate present, removes APAccountRef and
        /// ExchangeRate and converts every expense-line and item-line Amount by the rate. It never
        /// asks to skip the record.
        /// </summary>
        private bool handleOrSkipBillExport(XmlNode msgs, string billAction)
        {
            bool isSkip = false;

            if (isMultiCurrencyOffNonUsdSyncEnabled)
            {
                XmlNode billNode = msgs.FirstChild.SelectSingleNode(billAction);
                string expenseLineAction = billAction.Equals(ConstStrings.BillAdd) ? ConstStrings.ExpenseLineAdd : ConstStrings.ExpenseLineMod;
                string itemLineAction = billAction.Equals(ConstStrings.BillAdd) ? ConstStrings.ItemLineAdd : ConstStrings.ItemLineMod;
                XmlNode exchangeRateNode = billNode.SelectSingleNode(ConstStrings.ExchangeRate);
                if (exchangeRateNode != null)
                {
                    // Example: ExchangeRate 1.25 and a line Amount of 80.00 give 100.00, rounded
                    // to two places and written back as "0.00" text.
                    double exchangeRate = Convert.ToDouble(exchangeRateNode.FirstChild.Value);

                    //Remove APAccountRef and ExchangeRate node
                    billNode.RemoveChild(billNode.SelectSingleNode(ConstStrings.APAccountRef));
                    billNode.RemoveChild(billNode.SelectSingleNode(ConstStrings.ExchangeRate));

                    //Calculate new amount for expense lines
                    XmlNodeList expenseLines = billNode.SelectNodes(expenseLineAction);
                    for (int i = 0; i < expenseLines.Count; i++)
                    {
                        XmlNode amountNode = expenseLines[i].SelectSingleNode(ConstStrings.Amount).FirstChild;
                        double fAmount = Convert.ToDouble(amountNode.Value);
                        double newAmount = Math.Round(fAmount * exchangeRate, 2);
                        amountNode.Value = string.Format("{0:0.00}", newAmount);
                    }

                    //Calculate new amount for item lines
                    XmlNodeList itemLines = billNode.SelectNodes(itemLineAction);
                    for (int i = 0; i < itemLines.Count; i++)
                    {
                        XmlNode amountNode = itemLines[i].SelectSingleNode(ConstStrings.Amount).FirstChild;
                        double fAmount = Convert.ToDouble(amountNode.Value);
                        double newAmount = Math.Round(fAmount * exchangeRate, 2);
                        amountNode.Value = string.Format("{0:0.00}", newAmount);
                    }

                }
            }

            // Always false, so bills are never skipped here.
            return isSkip;
        }

        /// <summary>
        /// In multi-currency-off mode with an ExchangeRate, converts the applied payment amount,
        /// reads the bill and payment exchange data, and computes the journal amount for the
        /// exchange difference. APAccountRef and ExchangeRate are then removed. It never asks to
        /// skip the record.
        /// </summary>
        private bool handleOrSkipBillPaymentExport(string billPaymentAction, ref XmlNode msgs, ref double journalEntryAmount, ref double billLocalAmount, ref string billCurrency, ref double sentPayExchangeRate)
        {
            bool skip = false;
            if (isMultiCurrencyOffNonUsdSyncEnabled)
            {
                // Add actions use the AppliedToTxnAdd element and mod actions the AppliedToTxnMod
                // element; only the first applied transaction's PaymentAmount is read and changed.
                string billPaymentAppliedToTxnAction = billPaymentAction.Equals(ConstStrings.BillPaymentCheckAdd) || billPaymentAction.Equals(ConstStrings.BillPaymentCreditCardAdd) ? ConstStrings.AppliedToTxnAdd : ConstStrings.AppliedToTxnMod;
                XmlNode billPaymentNode = msgs.FirstChild.SelectSingleNode(billPaymentAction);
                XmlNode exchangeRateNode = billPaymentNode.SelectSingleNode(ConstStrings.ExchangeRate);
                if (exchangeRateNode != null)
                {
                    XmlNode amountNode = billPaymentNode.SelectSingleNode(billPaymentAppliedToTxnAction).
                        SelectSingleNode(ConstStrings.PaymentAmount);
                    double sendPayAmount = Convert.ToDouble(amountNode.FirstChild.Value);
                    double exchangeRate = Convert.ToDouble(exchangeRateNode.FirstChild.Value);
                    // Example: PaymentAmount 100 at ExchangeRate 1.25 is written back as 125.00.
                    // The comparisons below still use the original 100.
                    double newSendPayAmount = Math.Round(sendPayAmount * exchangeRate, 2);
                    amountNode.FirstChild.Value = string.Format("{0:0.00}", newSendPayAmount);

                    string billPayQbId = string.Empty;
                    // The payment is looked up by the message set's newMessageSetID, with an empty
                    // QB id; getBillFxPayData throws if no data comes back.
                    string billPayId = msgs.Attributes[ConstStrings.NewMessageSetId].Value;
                    BillFxPayData billFxPay = new BillFxPayData();
                    getBillFxPayData(billPayId, billPayQbId, ref billFxPay);
                    billLocalAmount = billFxPay.billLocalAmount;
                    billCurrency = billFxPay.billCurrency;
                    sentPayExchangeRate = billFxPay.sentPayExchangeRate;

                    //Recalculate the payment amount only for a full payment; a partial payment is synced as it is
                    if (sendPayAmount == billLocalAmount)
                    {
                        // Full payment: the amount is replaced with the bill's local amount at the
                        // bill's rate. Example: 100 / 0.8 gives 125.00.
                        amountNode.FirstChild.Value = string.Format("{0:0.00}", Math.Round(billLocalAmount / billFxPay.billExchangeRate, 2));
                        // Example: local 100, payment rate 0.75, bill rate 0.8 gives 133.333 - 125
                        // = 8.333, which becomes a positive journal entry of 8.33.
                        journalEntryAmount = billLocalAmount / sentPayExchangeRate - billLocalAmount / billFxPay.billExchangeRate;
                    }
                    else if (sendPayAmount > billLocalAmount)
                    {
                        // Overpayment keeps the converted amount. Example: 120 / 0.75 - 100 / 0.8
                        // = 160 - 125 = 35.
                        journalEntryAmount = sendPayAmount / sentPayExchangeRate - billLocalAmount / billFxPay.billExchangeRate;
                    }
                    else
                    {
                        // Partial payment: journalEntryAmount stays 0, so addJournalEntry posts
                        // nothing; only a warning with the ref number and both amounts is logged.
                        XmlNode refNumberNode = billPaymentNode.SelectSingleNode(ConstStrings.RefNumber);
                        string refNumber = refNumberNode != null ? refNumberNode.FirstChild.Value : string.Empty;
                        string warnMsg = "  1 partial payment is downloaded but no journal entry will be recorded for the amount difference from foreign exchange rates.";
                        warnMsg = warnMsg + "(REF#: " + refNumber + ", bill amount: " + string.Format("{0:0.00}", billLocalAmount) + ", payment amount: " + string.Format("{0:0.00}", sendPayAmount) + ")";
                        SyncUtil.addThreadActionLogEntry(warnMsg);
                    }
                    // Both nodes are removed after the amount is rewritten; APAccountRef must
                    // exist or RemoveChild throws and the record fails.
                    XmlNode apAccountNode = billPaymentNode.SelectSingleNode(ConstStrings.APAccountRef);
                    billPaymentNode.RemoveChild(apAccountNode);
                    billPaymentNode.RemoveChild(exchangeRateNode);
                }
            }

            return skip;
        }

        /// <summary>
        /// For a payment delete in multi-currency-off mode, queries the payment in QB by TxnID,
        /// reads its amount and exchange data, and computes the journal amount that the caller will
        /// negate to reverse the original entry. It never asks to skip the record.
        /// </summary>
        private bool handleOrSkipBillPaymentDeletion(string txnDelType, string txnId, ref double journalEntryAmount, ref double billLocalAmount, ref string billCurrency, ref double sentPayExchangeRate)
        {
            bool skip = false;
            if (isMultiCurrencyOffNonUsdSyncEnabled)
            {
                XmlNode billPayNode = null;
                string query = txnDelType == ConstStrings.BillPaymentCheck ? ConstStrings.BillPaymentCheckQueryByTxnId : ConstStrings.BillPaymentCreditCardQueryByTxnId;
                // The query always uses the RequestHead3 head, not the version taken from
                // exportRequest.
                string response = SyncUtil.qbProcessXml(ConstStrings.RequestHead3 + query.Replace("#txnId#", txnId));

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(response);
                XmlNodeList billPaymentRetNodes = txnDelType == ConstStrings.BillPaymentCheck ? 
                    xmlDocument.GetElementsByTagName(ConstStrings.BillPaymentCheckRet) : 
                    xmlDocument.GetElementsByTagName(ConstStrings.BillPaymentCreditCardRet);
                if (billPaymentRetNodes.Count > 0)
                {
                    // Only the first returned payment is used; none found logs the TxnId and
                    // throws.
                    billPayNode = billPaymentRetNodes.Item(0);//only one returned
                }
                else
                {
                    SyncUtil.addThreadActionLogEntry("  1 payment transaction deletion failed: cannot find quickbooks payment transaction with TxnId=" + txnId);
                    // A missing payment aborts the record with a plain Exception, which the
                    // per-record handler logs and counts as failed.
                    throw new Exception("Failed to get TxnId for processing payment export.");
                }

                double qbBillPayAmount = Convert.ToDouble(billPayNode.SelectSingleNode(ConstStrings.Amount).FirstChild.Value);
                string qbBillPayQbId = billPayNode.SelectSingleNode(ConstStrings.TxnID).FirstChild.Value;
                string appTxnBillPayId = string.Empty;
                BillFxPayData billFxPay = new BillFxPayData();
                getBillFxPayData(appTxnBillPayId, qbBillPayQbId, ref billFxPay);
                billLocalAmount = billFxPay.billLocalAmount;
                billCurrency = billFxPay.billCurrency;
                sentPayExchangeRate = billFxPay.sentPayExchangeRate;
                // The QB amount is compared with the full-payment amount after rounding. Example:
                // 125.00 equals 100 / 0.8, so the journal amount is 8.333, which the caller
                // negates.
                if (qbBillPayAmount == Math.Round(billLocalAmount / billFxPay.billExchangeRate, 2))
                {

                    journalEntryAmount = billLocalAmount / sentPayExchangeRate - billLocalAmount / billFxPay.billExchangeRate;
                }
                else if (qbBillPayAmount > Math.Round(billLocalAmount / billFxPay.billExchangeRate, 2))
                {
                    journalEntryAmount = qbBillPayAmount / sentPayExchangeRate - billLocalAmount / billFxPay.billExchangeRate;
                }
            }

            return skip;
        }

        /// <summary>
        /// Holds the bill and payment exchange values read by getBillFxPayData; all of them are
        /// filled at once from one service reply.
        /// </summary>
        private class BillFxPayData
        {
            public double billAmount;
            public string billPaymentStatus = string.Empty;
            public double billExchangeRate;
            public string billCurrency = string.Empty;
            public double billLocalAmount;
            public double sentPayAmount;
            public double sentPayExchangeRate;
            public string sentPayCurrency = string.Empty;
            public double sentPayLocalAmount;
        }

        /// <summary>
        /// Fetches the bill and payment exchange data through QBDServiceManager, by message set id
        /// or by QB id. The caller passes one of them empty. A missing BillFxPayData node logs and
        /// throws. Every listed child must exist, or reading it throws.
        /// </summary>
        private void getBillFxPayData(string billPayId, string billPayQbId, ref BillFxPayData billFxPay)
        {
            String resultXml = QBDServiceManager.GetBillFxPayData(this.session.id, DAOPersistent.GetSupportedXMLVersion(), billPayId, billPayQbId);
            XmlDocument document = new XmlDocument();
            document.LoadXml(resultXml);
            XmlNode billFxPayNode = document.SelectSingleNode(ConstStrings.BillFxPayData);
            if (billFxPayNode == null)
            {
                string errorMsg = "Failed to get Bill and Payment Data for processing payment export";
                SyncUtil.addThreadActionLogEntry(errorMsg);
                throw new Exception(errorMsg);
            }
            billFxPay.billPaymentStatus = billFxPayNode.SelectSingleNode(ConstStrings.BillPaymentStatus).FirstChild.Value;
            billFxPay.billAmount = Convert.ToDouble(billFxPayNode.SelectSingleNode(ConstStrings.BillAmount).FirstChild.Value);
            billFxPay.billExchangeRate = Convert.ToDouble(billFxPayNode.SelectSingleNode(ConstStrings.BillExchangeRate).FirstChild.Value);
            billFxPay.billCurrency = billFxPayNode.SelectSingleNode(ConstStrings.BillCurrency).FirstChild.Value;
            billFxPay.billLocalAmount = Convert.ToDouble(billFxPayNode.SelectSingleNode(ConstStrings.BillLocalAmount).FirstChild.Value);
            billFxPay.sentPayAmount = Convert.ToDouble(billFxPayNode.SelectSingleNode(ConstStrings.SentPayAmount).FirstChild.Value);
            billFxPay.sentPayExchangeRate = Convert.ToDouble(billFxPayNode.SelectSingleNode(ConstStrings.SentPayExchangeRate).FirstChild.Value);
            billFxPay.sentPayCurrency = billFxPayNode.SelectSingleNode(ConstStrings.SentPayCurrency).FirstChild.Value;
            billFxPay.sentPayLocalAmount = Convert.ToDouble(billFxPayNode.SelectSingleNode(ConstStrings.SentPayLocalAmount).FirstChild.Value);
        }

        /// <summary>
        /// Posts a two-line journal entry for the exchange difference after a payment action. It
        /// runs only if the payment reply succeeded, multi-currency-off mode is on and the amount
        /// is non-zero. Returns true only when QB accepted the entry; the callers here ignore the
        /// result.
        /// </summary>
        private bool addJournalEntry(string xmlResponse, double amount, double billAmount, string billCurrency, double paymentExchangeRate)
        {
            bool flag = false;
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlResponse);
            XmlNode msgsRsNode = document.SelectSingleNode(ConstStrings.MsgsRsNode);
            XmlNode rsNode = msgsRsNode.FirstChild;
            // The payment reply must have a response element with a statusCode attribute; the
            // entry is skipped for any status other than success.
            if (rsNode != null && ConstStrings.Succeed == rsNode.Attributes[ConstStrings.StatusCode].Value &&
                isMultiCurrencyOffNonUsdSyncEnabled && amount != 0)
            {
                try
                {
                    string debitAccountId = qbFxGainLossAccountId;
                    string creditAccountId = qbFundPaymentAccountId;
                    // Negative amounts, such as those produced for deletes, swap the accounts and
                    // post the absolute value, so both lines always carry a positive amount.
                    if (amount < 0)
                    {
                        debitAccountId = qbFundPaymentAccountId;
                        creditAccountId = qbFxGainLossAccountId;
                        amount = -amount;
                    }

                    // Rounding can turn a tiny difference into zero, for example 0.004 into 0.00,
                    // and then nothing is posted.
                    amount = Math.Round(amount, 2);
                    //To avoid journalEntnry amount to be too small error from QB
                    if (amount != 0)
                    {
                        // Example memo: bill amount 100, currency EUR and rate 0.75 give "100.00
                        // EUR payment @ USD 0.75 per EUR".
                        string memo = string.Format("{0:0.00}", billAmount) + ' ' + billCurrency + ' ' + "payment @ USD " + Convert.ToString(paymentExchangeRate) + " per " + billCurrency;
                        string jeDebitLine = ConstStrings.JournalEntryDebitLine;
                        jeDebitLine = jeDebitLine.Replace("#accountId#", debitAccountId);
                        jeDebitLine = jeDebitLine.Replace("#amount#", string.Format("{0:0.00}", amount));
                        jeDebitLine = jeDebitLine.Replace("#memo#", memo);
                        string jeCreditLine = ConstStrings.JournalEntryCreditLine;
                        jeCreditLine = jeCreditLine.Replace("#accountId#", creditAccountId);
                        jeCreditLine = jeCreditLine.Replace("#amount#", string.Format("{0:0.00}", amount));
                        jeCreditLine = jeCreditLine.Replace("#memo#", memo);
                        // The debit line comes before the credit line, both with the same amount
                        // and memo, between the fixed request head and tail.
                        string xmlRequest = ConstStrings.RequestHead3 + ConstStrings.JournalEntryAddRqHead + jeDebitLine + jeCreditLine + ConstStrings.JournalEntryAddRqTail;
                        String addJournalEntryResponse = SyncUtil.qbProcessXml(xmlRequest);
                        document.LoadXml(addJournalEntryResponse);
                        XmlNode rootNode = document.SelectSingleNode(ConstStrings.MsgsRsNode);
                        XmlNode entityNode = rootNode.FirstChild;
                        if (ConstStrings.Succeed == entityNode.Attributes[ConstStrings.StatusCode].Value)
                        {
                            flag = true;
                        }
                        else
                        {
                            SyncUtil.addThreadActionLogEntry("Failed to add JournalEntry for foreign exchange gain/loss: " + entityNode.Attributes[ConstStrings.StatusMessage].Value);
                        }
                    }
                }
                catch (QBExceptions e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    SyncUtil.addThreadActionLogEntry(e);
                }
            }

            return flag;
        }

        /// <summary>
        /// Rewrites a CurrencyRef's FullName from a currency code to its name and reports whether
        /// the currency is usable. A null node, or a node without FullName text, is valid. A name
        /// that comes back empty removes the CurrencyRef and still counts as valid. Any
        /// QBExceptions from the lookup returns false.
        /// </summary>
        public bool isValidCurrency(ref XmlNode currencyRefNode, string action, DownloadRequest exReq)
        {
            if (currencyRefNode == null)
            {
                return true;
            }
            XmlNode nameNode = currencyRefNode.SelectSingleNode(ConstStrings.FullName);
            if (nameNode != null && nameNode.FirstChild != null && nameNode.FirstChild.Value != null)
            {
                try
                {
                    //Change the currency code to Name 
                    nameNode.FirstChild.Value = SyncUtil.getCurrencyName(nameNode.FirstChild.Value);
                    // An empty name means the currency is unknown locally, so the reference is
                    // dropped and the vendor goes out without a currency.
                    if (nameNode.FirstChild.Value == "")
                    { //Name not found so remove this node
                        currencyRefNode.ParentNode.RemoveChild(currencyRefNode);
                    }
                }
                catch (QBExceptions ex)
                {
                    // Outside multi-currency-off mode, an unknown currency writes a synthetic
                    // failed response and counts the record as failed, because the caller will
                    // then skip it. In that mode the caller removes the CurrencyRef instead, so
                    // nothing is recorded here.
                    if (ex.ErrorCode == ErrorCodes.CurrencyNotFound && !isMultiCurrencyOffNonUsdSyncEnabled)
                    {
                        SyncUtil.addThreadActionLogEntry("  1 QB Update (action=" + action + ", fenlerioId=" + exReq.FenlerioId + ") failed due to:");
                        SyncUtil.addThreadActionLogEntry("    " + ex.Message);

                        System.Xml.XmlDocument failedResponse = new System.Xml.XmlDocument();
                        failedResponse.LoadXml(exReq.QueryXml);

                        XmlElement failedResponseRoot = (XmlElement)failedResponse.SelectSingleNode("QBXML/QBXMLMsgsRq/*");
                        failedResponseRoot.RemoveAll();
                        failedResponseRoot.SetAttribute("requestID", exReq.RequestId);
                        failedResponseRoot.SetAttribute("statusCode", Convert.ToInt32(ErrorCodes.CurrencyNotFound).ToString());
                        failedResponseRoot.SetAttribute("statusSeverity", "Error");
                        failedResponseRoot.SetAttribute("statusMessage", ConstStrings.CurrencyNotFoundError);

                        exReq.ResponseXml = failedResponse.OuterXml.Replace("QBXMLMsgsRq", "QBXMLMsgsRs");

                        SyncUtil.getSyncCounts().incrementCount(exReq.Type.getSyncTypeByEnumOrgType(),
                            SyncDirectionEnum.download, SyncCountStatusEnum.failed);
                    }

                    // False is returned for every QBExceptions, including codes other than
                    // CurrencyNotFound, which get no response or count here.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If no account Id returned, reset the Id in response then let us record as "successfull update".   
        /// </summary>
        private string CheckIdInResponse(ref string response, SyncType type, string request)
        {
            // Acts only on a successful add reply with exactly one response element that has no
            // children, meaning no record came back. Every other reply is returned unchanged.
            string fullName = string.Empty;
            string xmlResponse = response;

            if (string.IsNullOrEmpty(response))
            {
                return xmlResponse;
            }
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.LoadXml(response);
            XmlNode msgsRsNode = xmlDocument.SelectSingleNode(ConstStrings.MsgsRsNode);

            //If only one node under the response and it has no children, no record was returned.
            if (1 == msgsRsNode.ChildNodes.Count && msgsRsNode.FirstChild.ChildNodes.Count == 0)
            {
                string status = msgsRsNode.FirstChild.Attributes[ConstStrings.StatusCode].Value;
                if (ConstStrings.Succeed == status)
                {
                    // These checks compare the SyncType object to strings with object.Equals; when
                    // one holds, the reply is marked with NoAcctIdError and stored back through
                    // ref.
                    if (Equals(type, "Bill") ||
                        Equals(type, "BillPaymentCheck") ||
                        Equals(type, "BillPaymentCreditCard") ||
                        Equals(type, "VendorCredit"))
                    {
                        // Setting NoAcctIdError on both the message set and the response element
                        // makes PostProcessing count it as failed but keep the transaction's
                        // message set.
                        msgsRsNode.Attributes[ConstStrings.MessageSetStatusCode].Value = ConstStrings.NoAcctIdError;
                        msgsRsNode.FirstChild.Attributes[ConstStrings.StatusCode].Value = ConstStrings.NoAcctIdError;
                        response = xmlDocument.InnerXml;
                        xmlResponse = response;
                    }
                    else //Try to find the new available ID, and response the original request. 
                    {
                        // Otherwise the record is looked up by name: the request's single
                        // ParentRef and Name give the full name, with the parent's full name
                        // queried first when a parent exists.
                        string parentId = string.Empty;
                        string name = string.Empty;
                        //Get the info from original request
                        AnalyzeRequest(request, ref parentId, ref name);
                        //Construct new query request

                        if (!string.IsNullOrEmpty(parentId))
                        {
                            string queryParentName = ConstructQueryFullNameRequest(type, parentId);
                            String queryParentNameResponse = ProcessRequest(queryParentName);
                            // The full name is the parent's full name, then
                            // ConstStrings.ParentPrefix, then the child's name; without a parent
                            // it is just the name.
                            fullName = GetParentName(queryParentNameResponse) + ConstStrings.ParentPrefix + name;
                        }
                        else
                        {
                            fullName = name;
                        }

                        string requestByFullName = ConstructRequestByFullName(type, fullName);
                        //The record may not be found by the name we created, so keep the original response when nothing comes back.
                        string requestByFullNameResult = ProcessRequest(requestByFullName);
                        // An empty lookup reply, including one for a type
                        // ConstructRequestByFullName does not handle, keeps the original reply.
                        if (string.IsNullOrEmpty(requestByFullNameResult))
                        {
                            xmlResponse = response;
                        }
                        else
                        {
                            System.Xml.XmlDocument newXmlDocument = new System.Xml.XmlDocument();
                            newXmlDocument.LoadXml(requestByFullNameResult);
                            // The found record is grafted into the original response element, so
                            // the requestID and status attributes of the add reply are kept.
                            msgsRsNode.FirstChild.InnerXml = newXmlDocument.SelectSingleNode(ConstStrings.MsgsRsNode).FirstChild.InnerXml;
                            xmlResponse = xmlDocument.InnerXml;
                        }
                    }
                }
            }

            return xmlResponse;
        }

        /// <summary>
        /// Reads the parent id and name from a request, only when exactly one ParentRef or Name
        /// element exists. The whole InnerText of ParentRef is taken. Parse errors leave both ref
        /// values as they were.
        /// </summary>
        public void AnalyzeRequest(string xml, ref string parentId, ref string name)
        {
            XmlDocument document = new XmlDocument();

            try
            {
                document.LoadXml(xml);

                XmlNodeList parentNodes = document.GetElementsByTagName(ConstStrings.ParentRef);
                if (1 == parentNodes.Count)
                {
                    parentId = parentNodes.Item(0).InnerText;
                }

                XmlNodeList nameNodes = document.GetElementsByTagName(ConstStrings.Name);
                if (1 == nameNodes.Count)
                {
                    name = nameNodes.Item(0).InnerText;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the text of the single FullName element in a reply, or empty when there are
        /// none, more than one, or the XML cannot be parsed.
        /// </summary>
        public string GetParentName(string xml)
        {
            XmlDocument document = new XmlDocument();
            string parentName = string.Empty;

            try
            {
                document.LoadXml(xml);

                XmlNodeList nameNodes = document.GetElementsByTagName(ConstStrings.FullName);
                if (1 == nameNodes.Count)
                {
                    parentName = nameNodes.Item(0).InnerText;
                }
            }
            catch (Exception)
            {
            }

            return parentName;
        }

        /// <summary>
        /// Builds a full-name query by ListID for account or department types only. For any other
        /// type nothing is loaded, the ListID lookup throws inside the try, and the empty document
        /// yields an empty string.
        /// </summary>
        public string ConstructQueryFullNameRequest(SyncType objectType, string parentId)
        {
            XmlDocument document = new XmlDocument();

            try
            {
                if (objectType.getSyncTypeByEnumOrgType() != null)
                {
                    switch ((SyncTypeEnum)objectType.getSyncTypeByEnumOrgType())
                    {
                        case SyncTypeEnum.account:
                            document.LoadXml(ConstStrings.RequestHead + ConstStrings.AccountFullNameRequest);
                            break;

                        case SyncTypeEnum.department:
                            document.LoadXml(ConstStrings.RequestHead + ConstStrings.ClassFullNameRequest);
                            break;
                    }
                }

                // The ListID is written into the first request element under the QBXMLMsgsNode
                // path of the template.
                document.SelectSingleNode(ConstStrings.QBXMLMsgsNode).FirstChild
                    .SelectSingleNode(ConstStrings.ListID).InnerText = parentId;

            }
            catch (Exception)
            {
            }

            return document.InnerXml;
        }

        /// <summary>
        /// Builds a query by full name for account, department or vendor types; any other type, or
        /// an empty name, returns an empty string.
        /// </summary>
        public string ConstructRequestByFullName(SyncType objectType, string fullName)
        {
            string finalResult = string.Empty;
            if (string.IsNullOrEmpty(fullName) || string.IsNullOrEmpty(fullName))
            {
                return finalResult;
            }
            XmlDataDocument document = new XmlDataDocument();

            object syncTypeObject = objectType.getSyncTypeByEnumOrgType();
            if (syncTypeObject is SyncTypeEnum)
            {
                switch ((SyncTypeEnum)syncTypeObject)
                {
                    case SyncTypeEnum.account:
                        document.LoadXml(ConstStrings.RequestHead + ConstStrings.AccountQueryByFullName);
                        document.SelectSingleNode(ConstStrings.AccountFullNameNode).InnerText = fullName;
                        finalResult = document.InnerXml;
                        break;

                    case SyncTypeEnum.department:
                        document.LoadXml(ConstStrings.RequestHead + ConstStrings.ClassQueryByFullName);
                        document.SelectSingleNode(ConstStrings.ClassFullNameNode).InnerText = fullName;
                        finalResult = document.InnerXml;
                        break;

                    case SyncTypeEnum.vendor:
                        document.LoadXml(ConstStrings.RequestHead + ConstStrings.VendorQueryByFullName);
                        document.SelectSingleNode(ConstStrings.VendorFullNameNode).InnerText = fullName;
                        finalResult = document.InnerXml;
                        break;
                }
            }

            return finalResult;
        }

        /// <summary>
        /// Merges every record's stored message-set response into one QBXML response document, in
        /// list order, tagging each with the record's FenlerioId. Records without ResponseXml are
        /// left out.
        /// </summary>
        public static string GetSyncResultByBatch(List<DownloadRequest> records)
        {
            XmlDocument document = new XmlDocument();
            XmlDocument tempDocument = new XmlDocument();
            XmlNode qbxmlNode, tempNode;
            StringBuilder sb = new StringBuilder();

            try
            {
                document.LoadXml(ConstStrings.XmlHead + ConstStrings.ResponseHeadXml);
                qbxmlNode = document.SelectSingleNode(ConstStrings.QBXMLNode);

                if (records.Count == 0)
                {
                    Environment.Exit(0);
                }

                foreach (DownloadRequest record in records)
                {
                    // Each response is parsed into the reused tempDocument and its Msgs node is
                    // copied as text, so one document can be reloaded for every record.
                    if (!string.IsNullOrEmpty(record.ResponseXml))
                    {
                        tempDocument.LoadXml(record.ResponseXml);
                        // The FenlerioId goes on the first response element, or on the message-set
                        // node itself when it has no children.
                        tempNode = tempDocument.SelectSingleNode(ConstStrings.MsgsNode);
                        ((XmlElement)(tempNode.FirstChild ?? tempNode)).SetAttribute(ConstStrings.MilaniaId, record.FenlerioId);

                        sb.Append(tempNode.OuterXml);
                    }
                }

                // The QBXML node's content is replaced only after the loop, so any parse error
                // leaves the header template without any responses.
                qbxmlNode.InnerXml = sb.ToString();
            }
            catch (Exception)
            {
                //Ignore any XML parsing exception.
            }

            return document.InnerXml;
        }

    }
}
