/*
 * Turns request batches into per-message qbXML requests and prepares modify requests by fetching
 * each record's current EditSequence. SplitToSingleRequest breaks an incoming batch into
 * DownloadRequest objects, strips the app-specific attributes, and wraps each message in a header
 * that carries the host's supported version. Modify requests take two steps: GetQBRequestNodeByID
 * builds a by-ID query for every record being modified, and once QuickBooks has answered,
 * ConstructExportModRequestWithEditSequence inserts the returned EditSequence values into the
 * original modify request. The qbXML version is read from the host once, when the object is built,
 * and used by every header it creates.
 */
using NorviDex.Business.Sync;
using NorviDex.Common.Type;
using NorviDex.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace NorviDex.Data.QB
{
    public class ExportRequest
    {
        private readonly string companyPath;

        private readonly bool isShellOrg;

        /// <summary>
        /// Set in the constructor from the host query. AddQBHead substitutes it for DefaultVersion
        /// in each header, so a later change affects only headers built afterwards.
        /// </summary>
        public string xmlVersion;

        /// <summary>
        /// Construction contacts the QuickBooks host through DAOPersistent; if that query gives
        /// nothing usable, the version stays at DefaultVersion.
        /// </summary>
        public ExportRequest(string path, bool isShellOrg)
        {
            companyPath = path;
            this.isShellOrg = isShellOrg;
            xmlVersion = DAOPersistent.GetSupportedXMLVersion();
        }

        /// <summary>
        /// Builds one query-by-ID request that covers every record in the modify request, starting
        /// from the RequestXml template. Returns null for empty input. Every entry added to
        /// requestNodes is the same parent of the messages node, so the returned node holds all
        /// appended queries. Hashtable order is not defined, so the queries need not follow the
        /// order of the modify request.
        /// </summary>
        public XmlNode GetQBRequestNodeByID(string modRequestXml)
        {
            ArrayList requestNodes = null;
            if (string.IsNullOrEmpty(modRequestXml))
            {
                return null;
            }
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(ConstStrings.RequestXml);
                // Any error here, including duplicate IDs, happens before requestNodes exists, so
                // the catch rethrows it.
                Hashtable idToObjectType = MapBetweenIDsAndObjectType(modRequestXml);
                XmlNode msgsNode = xmlDocument.SelectSingleNode(ConstStrings.QBXMLMsgsPath);
                requestNodes = new ArrayList();
                foreach (DictionaryEntry item in idToObjectType)
                {
                    string objectType = item.Value.ToString();
                    // GetQueryByIDNode fills the template's own query node, and ImportNode appends
                    // a deep copy. A later record of the same type therefore overwrites the
                    // template's ID without changing copies already appended.
                    msgsNode.AppendChild(xmlDocument.ImportNode(GetQueryByIDNode(xmlDocument, objectType, item.Key.ToString()), deep: true));
                    requestNodes.Add(msgsNode.ParentNode);
                }
                // The catch also returns this node when a later record fails, so the result may
                // hold only the queries appended before the error.
                return requestNodes[0] as XmlNode;
            }
            catch (Exception)
            {
                // With no query appended there is nothing to return, so the original error goes on.
                if (requestNodes == null || requestNodes.Count == 0)
                {
                    throw;
                }
                return requestNodes[0] as XmlNode;
            }
        }

        /// <summary>
        /// Maps each record's ID to its object type, which is derived by stripping ModRq from the
        /// message element name. ListID is tried before TxnID. A message with neither gets a fresh
        /// GUID as its key, so it still produces a query. Two messages with the same ID make
        /// Hashtable.Add throw.
        /// </summary>
        private Hashtable MapBetweenIDsAndObjectType(string modXml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(modXml);
            Hashtable hashtable = new Hashtable();
            foreach (XmlNode childNode in xmlDocument.SelectSingleNode(ConstStrings.QBXMLMsgsNode).ChildNodes)
            {
                string objectType = childNode.Name.Replace(ConstStrings.ModRq, string.Empty);
                XmlNode idNode = childNode.SelectSingleNode(objectType + ConstStrings.ModRequestName + ConstStrings.ListIdNode);
                if (idNode == null)
                {
                    idNode = childNode.SelectSingleNode(objectType + ConstStrings.ModRequestName + ConstStrings.TxnIdNode);
                    if (idNode == null)
                    {
                        hashtable.Add(Guid.NewGuid().ToString(), objectType);
                        continue;
                    }
                    hashtable.Add(idNode.InnerText, objectType);
                }
                else
                {
                    hashtable.Add(idNode.InnerText, objectType);
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Selects the template's query node for the type, writes the ID into its TxnID or ListID
        /// child, and returns that node. The ten listed transaction types use TxnID; any other type
        /// uses ListID. If the template has no query node for the type, SelectSingleNode returns
        /// null and setting InnerText throws.
        /// </summary>
        private XmlNode GetQueryByIDNode(XmlDocument xmlDoc, string type, string id)
        {
            XmlNode result = xmlDoc.SelectSingleNode(ConstStrings.ListByIdPath + type + ConstStrings.QueryRq);
            string idNodePath = string.Empty;
            switch (type)
            {
                case "Bill":
                case "BillPaymentCheck":
                case "Check":
                case "BillPaymentCreditCard":
                case "VendorCredit":
                case "JournalEntry":
                case "Invoice":
                case "ReceivePayment":
                case "CreditCardCharge":
                case "CreditCardCredit":
                    idNodePath = ConstStrings.TxnIdNode;
                    break;
                default:
                    idNodePath = ConstStrings.ListIdNode;
                    break;
            }
            xmlDoc.SelectSingleNode(ConstStrings.ListByIdPath + type + ConstStrings.QueryRq + idNodePath).InnerText = id;
            return result;
        }

        /// <summary>
        /// Wraps a single message in the qbXML header, swapping DefaultVersion in the header text
        /// for the version this instance detected, and tags the messages element with the given ID
        /// as its new message set ID. Setting InnerXml from OuterXml re-parses the body into the
        /// new document, so the caller's node is not moved.
        /// </summary>
        private string AddQBHead(XmlNode requestBody, string requestId)
        {
            XmlDocument xmlDocument = new XmlDocument();
            string requestHead = ConstStrings.RequestHead.Replace(ConstStrings.DefaultVersion, xmlVersion);
            xmlDocument.LoadXml(requestHead + ConstStrings.RequestHeadXml);
            XmlNode msgsNode = xmlDocument.SelectSingleNode(ConstStrings.QBXMLMsgsNode);
            ((XmlElement)msgsNode).SetAttribute(ConstStrings.NewMessageSetId, requestId);
            msgsNode.InnerXml = requestBody.OuterXml;
            return xmlDocument.InnerXml;
        }

        /// <summary>
        /// Splits a batch into one DownloadRequest per child of QBXML/QBXMLMsgsRq, each with its
        /// own complete request text. Returns null for empty input. A malformed batch, or a child
        /// matching no sync type, throws and discards the whole list built so far.
        /// </summary>
        public List<DownloadRequest> SplitToSingleRequest(string request)
        {
            if (string.IsNullOrEmpty(request))
            {
                return null;
            }
            List<DownloadRequest> result = new List<DownloadRequest>();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(request);
            foreach (XmlNode childNode in xmlDocument.SelectSingleNode("QBXML/QBXMLMsgsRq").ChildNodes)
            {
                DownloadRequest downloadRequest = new DownloadRequest();
                // A missing requestID gets a new GUID, so every request has an identifier.
                downloadRequest.RequestId = ((childNode.Attributes["requestID"] != null) ? childNode.Attributes["requestID"].Value : Guid.NewGuid().ToString());
                downloadRequest.ReferentialId = string.Empty;
                // referentialID and transactionType are read and then removed, so they do not
                // reach the request text that AddQBHead builds from the node.
                if (childNode.Attributes["referentialID"] != null)
                {
                    downloadRequest.ReferentialId = childNode.Attributes["referentialID"].Value;
                    ((XmlElement)childNode).RemoveAttribute("referentialID");
                }
                if (childNode.Attributes["transactionType"] != null)
                {
                    downloadRequest.FeeType = childNode.Attributes["transactionType"].Value;
                    ((XmlElement)childNode).RemoveAttribute("transactionType");
                }
                // milaniaID is required; a child without it throws.
                downloadRequest.FenlerioId = childNode.Attributes["milaniaID"].Value;
                ((XmlElement)childNode).RemoveAttribute("milaniaID");
                // The candidate list is rebuilt for every message, and the first type whose
                // isRqNodeType accepts the node is used, so an earlier entry wins if two would
                // accept it.
                List<SyncType> syncTypes = new List<SyncType>();
                syncTypes.Add(new VendorType().withShellOrg(isShellOrg).Build());
                syncTypes.Add(new AccountType().withShellOrg(isShellOrg).Build());
                syncTypes.Add(new ClassType().withShellOrg(isShellOrg).Build());
                syncTypes.Add(new JobType().withShellOrg(isShellOrg).Build());
                syncTypes.Add(new BillType());
                syncTypes.Add(new BillPaymentType());
                syncTypes.Add(new VendorCreditType());
                syncTypes.Add(new InvoiceType());
                syncTypes.Add(new InvoicePaymentType());
                syncTypes.Add(new JournalEntryType());
                syncTypes.Add(new CreditCardType().withShellOrg(isShellOrg).Build());
                SyncType syncType = null;
                foreach (SyncType item in syncTypes)
                {
                    if (item.isRqNodeType(childNode))
                    {
                        // Each recognised message adds one to the total download count for its
                        // type before its request text is built.
                        SyncUtil.getSyncCounts().incrementCount(item.getSyncTypeByEnumOrgType(), SyncDirectionEnum.download, SyncCountStatusEnum.total);
                        syncType = item;
                        break;
                    }
                }
                if (syncType == null)
                {
                    throw new Exception("unrecognized type: " + childNode.OuterXml);
                }
                downloadRequest.Type = syncType;
                // Add requests use the milaniaID as their message set ID; all others use
                // requestID, or a new GUID when none is given.
                if (childNode.Name.Contains("AddRq"))
                {
                    downloadRequest.MessageSetId = downloadRequest.FenlerioId;
                    downloadRequest.QueryXml = AddQBHead(childNode, downloadRequest.FenlerioId);
                }
                else
                {
                    downloadRequest.QueryXml = AddQBHead(childNode, downloadRequest.RequestId);
                }
                result.Add(downloadRequest);
            }
            return result;
        }

        /// <summary>
        /// Maps each record ID in a query response to its EditSequence. Empty response elements are
        /// skipped, and the Ret path is derived by replacing QueryRs with Ret in the element name.
        /// A ListID entry is stored only when an EditSequence exists, and TxnID is then never
        /// checked. For a TxnID entry whose Ret has a linked transaction of type PurchaseOrder, the
        /// value gets "+" plus the LinkedTxn+PurchaseOrder marker appended.
        /// ConstructExportModRequestWithEditSequence later strips this marker for bills. Duplicate
        /// IDs make Add throw.
        /// </summary>
        private Hashtable MapEditSequenceAndIds(XmlDocument xmlDoc)
        {
            Hashtable hashtable = new Hashtable();
            foreach (XmlNode childNode in xmlDoc.SelectSingleNode(ConstStrings.QBXMLMsgsRsNode).ChildNodes)
            {
                if (childNode.ChildNodes.Count == 0)
                {
                    continue;
                }
                string xpath = childNode.Name.Replace(ConstStrings.QueryRs, ConstStrings.Ret);
                XmlNode idNode = childNode.SelectSingleNode(xpath + ConstStrings.ListIdNode);
                XmlNode editSequenceNode = childNode.SelectSingleNode(xpath + ConstStrings.EditSequence);
                string purchaseOrderMarker = "";
                XmlNodeList linkedTxnNodes = childNode.SelectNodes(xpath + "/" + ConstStrings.LinkedTxn);
                if (linkedTxnNodes != null)
                {
                    foreach (XmlNode item in linkedTxnNodes)
                    {
                        XmlNode txnTypeNode = item.SelectSingleNode(ConstStrings.TxnType);
                        if (txnTypeNode != null && ConstStrings.PurchaseOrder.Equals(txnTypeNode.InnerText))
                        {
                            purchaseOrderMarker = ConstStrings.LinkedTxn + ConstStrings.PurchaseOrder;
                            break;
                        }
                    }
                }
                if (idNode != null)
                {
                    if (editSequenceNode != null)
                    {
                        hashtable.Add(idNode.InnerText, editSequenceNode.InnerText);
                    }
                    continue;
                }
                idNode = childNode.SelectSingleNode(xpath + ConstStrings.TxnIdNode);
                if (idNode != null && editSequenceNode != null)
                {
                    if (!string.IsNullOrEmpty(purchaseOrderMarker))
                    {
                        hashtable.Add(idNode.InnerText, editSequenceNode.InnerText + "+" + purchaseOrderMarker);
                    }
                    else
                    {
                        hashtable.Add(idNode.InnerText, editSequenceNode.InnerText);
                    }
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Copies the EditSequence values from a query response into the matching modify request
        /// and returns the new request text. An empty response returns an empty string. Any
        /// exception is swallowed, and the request text as edited up to that point is returned;
        /// this is empty if the request itself failed to parse.
        /// </summary>
        public string ConstructExportModRequestWithEditSequence(string modRequestXml, string modResponseXml)
        {
            if (string.IsNullOrEmpty(modResponseXml))
            {
                return string.Empty;
            }
            XmlDocument xmlDocument = new XmlDocument();
            XmlDocument xmlDocument2 = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(modResponseXml);
                xmlDocument2.LoadXml(modRequestXml);
                Hashtable hashtable = MapEditSequenceAndIds(xmlDocument);
                XmlNode xmlNode = xmlDocument2.SelectSingleNode(ConstStrings.QBXMLMsgsNode);
                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    // For BillModRq, removing "Rq" gives BillMod, the element that holds the
                    // record's ID and fields.
                    string modNodeName = childNode.Name.Replace("Rq", string.Empty);
                    string objectType = childNode.Name.Replace(ConstStrings.ModRq, string.Empty);
                    string idNode;
                    switch (objectType)
                    {
                        case "Bill":
                        case "BillPaymentCheck":
                        case "Check":
                        case "BillPaymentCreditCard":
                        case "VendorCredit":
                        case "JournalEntry":
                        case "Invoice":
                        case "ReceivePayment":
                        case "CreditCardCharge":
                        case "CreditCardCredit":
                            idNode = ConstStrings.TxnIdNode;
                            break;
                        default:
                            idNode = ConstStrings.ListIdNode;
                            break;
                    }
                    XmlNode idElement = childNode.SelectSingleNode(modNodeName + idNode);
                    // Created in the response document and imported into the request document,
                    // since a node can be inserted only into the document that owns it.
                    XmlElement editSequence = xmlDocument.CreateElement(ConstStrings.EditSequenceNodeName);
                    bool linkedToPurchaseOrder = false;
                    if (hashtable.Count > 0)
                    {
                        // An ID absent from the map gives a null entry, so ToString throws, ending
                        // the loop and leaving later messages without an EditSequence.
                        editSequence.InnerText = hashtable[idElement.InnerText].ToString();
                        if (objectType.Equals("Bill"))
                        {
                            int index = editSequence.InnerText.IndexOf("+" + ConstStrings.LinkedTxn + ConstStrings.PurchaseOrder);
                            // index > 0 requires some EditSequence text before the marker. For
                            // "12345" followed by "+" and the marker, index is 5, and the value is
                            // cut back to "12345".
                            if (index > 0)
                            {
                                linkedToPurchaseOrder = true;
                                editSequence.InnerText = editSequence.InnerText.Substring(0, index);
                            }
                        }
                    }
                    else
                    {
                        // With no edit sequences in the response at all, a GUID cut to its first
                        // EditSequenceMaxLen characters is used instead.
                        string guid = Guid.NewGuid().ToString();
                        editSequence.InnerText = guid.Remove(Convert.ToInt32(ConstStrings.EditSequenceMaxLen));
                    }
                    // Placed directly after the ID element, since qbXML expects EditSequence to
                    // follow the ID in a modify request.
                    childNode.SelectSingleNode(modNodeName).InsertAfter(xmlDocument2.ImportNode(editSequence, deep: true), idElement);
                    bool linesRemoved = false;
                    // A bill linked to a purchase order has its ItemLineMod and ClearItemLines
                    // elements removed, so only its other fields are sent.
                    if (objectType.Equals("Bill") & linkedToPurchaseOrder)
                    {
                        XmlNode modNode = childNode.SelectSingleNode(modNodeName);
                        XmlNodeList itemLines = modNode.SelectNodes(ConstStrings.ItemLineMod);
                        if (itemLines != null)
                        {
                            foreach (XmlNode itemLine in itemLines)
                            {
                                modNode.RemoveChild(itemLine);
                                linesRemoved = true;
                            }
                        }
                        XmlNode clearItemLines = modNode.SelectSingleNode(ConstStrings.ClearItemLines);
                        if (clearItemLines != null)
                        {
                            modNode.RemoveChild(clearItemLines);
                            linesRemoved = true;
                        }
                    }
                    // A warning naming the bill's RefNumber goes to the action log whenever any
                    // line element was removed; a missing RefNumber leaves a blank in the message.
                    if (linesRemoved)
                    {
                        string refNumber = string.Empty;
                        XmlNode refNumberNode = childNode.SelectSingleNode(modNodeName + "/" + ConstStrings.RefNumber);
                        if (refNumberNode != null)
                        {
                            refNumber = refNumberNode.InnerText;
                        }
                        SyncUtil.addThreadActionLogEntry("*WARNING*: Bill " + refNumber + " was edited in PayDesk but we could not sync the changes to QuickBooks. Line Items on bills linked to a Purchase Order in QuickBooks cannot be edited in PayDesk. Please edit the bill in QuickBooks manually.");
                    }
                }
            }
            catch (Exception)
            {
            }
            return xmlDocument2.InnerXml;
        }
    }
}
