/*
 * Reorders and completes the list records in a qbXML response, and rewrites IDs and payees in
 * outgoing request XML. SolveObjectDependency walks every record under each response inside the
 * first QBXMLMsgsRs element and hands it to AddDependency. AddDependency finds ParentRef and
 * account references and passes them to InsertParentRef or InsertAccountRef. Whatever node those
 * add or move is fed back into AddDependency, so chains of references are followed recursively.
 * Records the response lacks are fetched from QuickBooks through template queries in
 * mapOfQueryString sent by SyncUtil.qbProcessXml. The static TranslateDependencyID swaps prefixed
 * temporary IDs for entries of Writer.TempIdMap, and AddPayeeForBillPayment copies a bill's vendor
 * into bill payment requests.
 */
using System;
using System.Collections;
using NorviDex.Business.Import;
using NorviDex.Data.QB;
using NorviDex.Resources;
using NorviDex.Common;
using System.Xml;
using NorviDex.Source.Common;
using System.Collections.Generic;

namespace NorviDex.Business.Sync
{
    public class DependencyHandler
    {
        /// <summary>
        /// Sentinel returned by both GetRetNodeIndex overloads when no record matches; callers test
        /// for it with "&lt; 0" or "&gt;= 0".
        /// </summary>
        private const int NOTFOUND = -1;
        /// <summary>
        /// Maps a record element name to the query template that can fetch one record of that kind
        /// by ListID.
        /// </summary>
        private Hashtable mapOfQueryString;
        private string companyPath;

        public DependencyHandler(string path)
        {
            companyPath = path;

            // Every item subtype shares the same item query. A record whose element name is not a
            // key here has no template to look up, so it cannot be fetched by ID.
            mapOfQueryString = new Hashtable();
            mapOfQueryString.Add("AccountRet", ConstStrings.AccountQuery);
            mapOfQueryString.Add("ClassRet", ConstStrings.ClassQuery);
            mapOfQueryString.Add("CustomerRet", ConstStrings.CustomerQuery);
            mapOfQueryString.Add("ItemServiceRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemNonInventoryRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemOtherChargeRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemInventoryRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemInventoryAssemblyRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemFixedAssetRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemSubtotalRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemDiscountRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemPaymentRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemSalesTaxRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemSalesTaxGroupRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("ItemGroupRet", ConstStrings.ItemQuery);
            mapOfQueryString.Add("VendorRet", ConstStrings.VendorQuery);
        }

        /// <summary>
        /// Returns null for null input. Any exception, including parse errors and a missing
        /// messages response, is swallowed, and whatever the document holds at that point is
        /// serialized.
        /// </summary>
        public string SolveObjectDependency(string xmlResultWithoutDependency)
        {
            if (xmlResultWithoutDependency == null)
            {
                return null;
            }
            XmlDocument resultDocument = new XmlDocument();
            try
            {
                resultDocument.LoadXml(xmlResultWithoutDependency);
                // One child list per response element, so each response's records are reordered
                // only among their own siblings.
                XmlNodeList[] nodesListArray = GetRetNodesLists(resultDocument);
                foreach(XmlNodeList nodesList in nodesListArray)
                {
                    XmlNodeList retNodesList = nodesList;
                    // The walk follows NextSibling instead of indexing the list. Records inserted
                    // or moved go before the current node, so the walk does not revisit them; the
                    // recursion in AddDependency covers them instead.
                    for(XmlNode node = retNodesList.Item(0); node != null; node = node.NextSibling)
                    {
                        AddDependency(ref node, ref retNodesList, ref resultDocument);
                    }
                }
            }
            catch (Exception)
            {
            }
            return resultDocument.OuterXml;
        }

        /// <summary>
        /// Assumes the first QBXMLMsgsRs element exists; if it does not, Item(0) is null and the
        /// resulting exception is caught by SolveObjectDependency.
        /// </summary>
        private XmlNodeList[] GetRetNodesLists(XmlDocument document)
        {
            XmlNodeList rsNodesList = document.GetElementsByTagName(ConstStrings.QBXMLMsgsRs).Item(0).ChildNodes;
            XmlNodeList[] retNodesLists = new XmlNodeList[rsNodesList.Count];
            for (int i = 0; i < retNodesLists.Length; i++)
            {
                retNodesLists[i] = rsNodesList.Item(i).ChildNodes;
            }
            return retNodesLists;
        }

        /// <summary>
        /// Scans only the direct children of node. Each dependency found can add or move a record,
        /// and that record is scanned in turn before the scan continues.
        /// </summary>
        private void AddDependency(ref XmlNode node, ref XmlNodeList retList, ref XmlDocument document)//judge whether ret contain dependency
        {
            if(node == null)
            {
                return ;
            }
            XmlNodeList children = node.ChildNodes;
            string nodeName;
            for (int j = 0; j < children.Count; j++)
            {
                nodeName = children.Item(j).Name;
                if (ConstStrings.ParentRef == nodeName)
                {
                    // The first child of the ParentRef element is read as the parent's ListID.
                    string listID = children.Item(j).FirstChild.InnerText;
                    XmlNode ret = InsertParentRef(listID, ref node, ref retList);
                    AddDependency(ref ret, ref retList, ref document);
                }
                // Both element names lead to the same account lookup. FindAccountRef supplies the
                // reference, so a SalesOrPurchase block is resolved through the AccountRef nested
                // inside it.
                if (ConstStrings.SalesOrPurchase == nodeName || ConstStrings.AccountRef==nodeName)
                {
                    // If no AccountRef sits under this record or one level below it,
                    // FindAccountRef returns null and the dereference throws, which ends
                    // SolveObjectDependency with the document as modified so far.
                    string listID = FindAccountRef(ref node).FirstChild.InnerText;
                    // Accounts are searched across the whole document, not just the current
                    // response, because they may sit in a separate account response.
                    XmlNodeList accountRetList = document.GetElementsByTagName("AccountRet");
                    XmlNode ret = InsertAccountRef(listID, ref accountRetList, ref document);
                    AddDependency(ref ret, ref accountRetList, ref document);
                }
            }
        }

        /// <summary>
        /// Returns the node that must be scanned next, or null when the parent already comes before
        /// the child or QuickBooks returned nothing.
        /// </summary>
        private XmlNode InsertParentRef(string listID, ref XmlNode retNode, ref XmlNodeList retList)
        {
            XmlNode AddedNode = null;
            int retNodeIndx = GetRetNodeIndex(retNode, retList);
            int listIDIndx = GetRetNodeIndex(listID, retList);
            if (listIDIndx >= 0)//被依赖列表中已经存在的情况，对列表进行位置调整
            {
                // Only a parent found later than the child is moved. A parent already earlier
                // leaves AddedNode null, which ends this branch of the recursion.
                if (listIDIndx > retNodeIndx)
                {
                    // InsertBefore moves the existing parent node rather than copying it.
                    retNode.ParentNode.InsertBefore(retList.Item(listIDIndx), retNode);
                    // retList is the live child list, so after the move the parent occupies the
                    // child's old index. For example, with the child at 2 and the parent at 5, the
                    // parent moves to 2 and Item(2) returns it.
                    AddedNode = retList.Item(retNodeIndx);
                }
            }
            else//被依赖列表中不存在的情况，向其中插入之后进行位置调整
            {
                // The new record is queried with the same element name as the child, so a
                // ParentRef is resolved as a record of the same kind.
                XmlNode ret = QueryQBObjectWithId(listID, retNode.Name);
                if (ret != null)
                {
                    // The copy is placed directly before the child, and the returned copy is
                    // scanned for its own parent.
                    AddedNode = InsertNodeBefore(ret, ref retNode);
                }
            }
            return AddedNode;
        }

        /// <summary>
        /// Appends a missing account after the last existing account record, or creates the account
        /// response block when the result has none; accounts already present return null and are
        /// not reordered, and an account QuickBooks does not return adds nothing and returns null.
        /// </summary>
        private XmlNode InsertAccountRef(string listID, ref XmlNodeList accountRetList, ref XmlDocument document)
        {
            XmlNode AddedNode = null;
            // The account must be absent from all AccountRet elements; otherwise nothing changes
            // and null is returned.
            if (GetRetNodeIndex(listID, accountRetList) < 0)
            {
                XmlNode ret = QueryQBObjectWithId(listID, "AccountRet");
                if (ret == null)
                {
                    return AddedNode;
                }
                if (accountRetList.Count == 0)
                {
                    XmlNodeList qrs = document.GetElementsByTagName(ConstStrings.AccountQueryRs);
                    if (qrs.Count == 0)
                    {
                        // With no account response in the document at all, the whole response
                        // wrapper from QuickBooks is imported and placed first in the messages
                        // response.
                        XmlNode retrs = QueryQBObjectRsNodeWithId(listID, "AccountRet");
                        XmlNode firstRs = document.GetElementsByTagName(ConstStrings.QBXMLMsgsRs).Item(0);
                        firstRs.InsertBefore(document.ImportNode(retrs, true), firstRs.FirstChild);
                    }
                    else
                    {
                        qrs.Item(0).AppendChild(document.ImportNode(ret, true));
                    }
                    // qrs is read after the insertion because the list from GetElementsByTagName
                    // reflects later changes to the document.
                    AddedNode = qrs.Item(0).FirstChild;
                }
                else
                {
                    // New accounts go after the last AccountRet in document order.
                    XmlNode lastNode = accountRetList.Item(accountRetList.Count - 1);
                    AddedNode = InsertNodeAfter(ret, ref lastNode);
                }
            }
            return AddedNode;
        }

        private int GetRetNodeIndex(string listID, XmlNodeList retList)
        {
            int retNodeIndex = NOTFOUND;
            for (int i = 0; i < retList.Count; i++)
            {
                // Treats each record's first child text as its ID.
                if (listID == retList.Item(i).FirstChild.InnerText)
                {
                    retNodeIndex = i;
                    break;
                }
            }
            return retNodeIndex;
        }

        private int GetRetNodeIndex(XmlNode retNode, XmlNodeList retList)
        {
            int retIndex = NOTFOUND;
            for (int i = 0; i < retList.Count; i++)
            {
                // Compares node identity, not content, so only the same XmlNode instance counts as
                // found.
                if (retNode == retList.Item(i))
                {
                    retIndex = i;
                    break;
                }
            }
            return retIndex;
        }

        /// <summary>
        /// Builds a new element in the target document from the name and inner XML of a node owned
        /// by a different document. Attributes of toBeInserted are not carried over.
        /// </summary>
        private XmlNode InsertNodeBefore(XmlNode toBeInserted, ref XmlNode node)
        {
            XmlNode addedNode = node.OwnerDocument.CreateNode(XmlNodeType.Element, toBeInserted.Name, string.Empty);
            addedNode.InnerXml = toBeInserted.InnerXml;
            node.ParentNode.InsertBefore(addedNode, node);
            return addedNode;
        }

        private XmlNode InsertNodeAfter(XmlNode toBeInserted, ref XmlNode node)
        {
            XmlNode addedNode = node.OwnerDocument.CreateNode(XmlNodeType.Element, toBeInserted.Name, string.Empty);
            addedNode.InnerXml = toBeInserted.InnerXml;
            node.ParentNode.InsertAfter(addedNode, node);
            return addedNode;
        }

        /// <summary>
        /// Searches the whole document and returns the first AccountRef in document order whose
        /// parent or grandparent is retNode, or null if none matches.
        /// </summary>
        private XmlNode FindAccountRef(ref XmlNode retNode)
        {
            XmlNode accountRef = null;
            XmlNodeList accountRefList = retNode.OwnerDocument.GetElementsByTagName(ConstStrings.AccountRef);
            for(int i = 0; i < accountRefList.Count; i++)
            {
                // The grandparent test matches a reference wrapped one level deep, for example
                // inside a SalesOrPurchase block.
                if (retNode == accountRefList.Item(i).ParentNode.ParentNode)
                {
                    accountRef = accountRefList.Item(i);
                    break;
                }
                else if (retNode == accountRefList.Item(i).ParentNode)
                {
                    accountRef = accountRefList.Item(i);
                    break;
                }
            }
            return accountRef;
        }

        /// <summary>
        /// Returns the first matching record from a separate document, or null when the reply is
        /// null, empty or holds no element of that name.
        /// </summary>
        private XmlNode QueryQBObjectWithId(string listID, string retNodeName)
        {
            string queryXml = (string) mapOfQueryString[retNodeName];
            XmlNode resultNode = null;
            XmlDocument document = new XmlDocument();
            document.LoadXml(queryXml);
            XmlNode msgsRq = document.GetElementsByTagName(ConstStrings.QBXMLMsgsRq).Item(0);
            XmlNode listNode = document.CreateNode(XmlNodeType.Element,ConstStrings.ListID ,string.Empty);
            listNode.InnerText = listID;
            // The ListID filter is appended to the first child of the request messages element,
            // which the template is expected to hold.
            msgsRq.FirstChild.AppendChild(listNode);
            string result = SyncUtil.qbProcessXml(document.OuterXml);
            if (!string.IsNullOrEmpty(result))
            {
                XmlDocument resultDocument = new XmlDocument();
                resultDocument.LoadXml(result);
                XmlNodeList retList = resultDocument.GetElementsByTagName(retNodeName);
                if (retList.Count > 0)
                {
                    resultNode = retList.Item(0);
                }
                else
                {
                    resultNode = null;
                }
            }
            return resultNode;
        }

        /// <summary>
        /// Unlike QueryQBObjectWithId, this returns the parent of the first match, that is, the
        /// response element that wraps the record.
        /// </summary>
        private XmlNode QueryQBObjectRsNodeWithId(string listID, string retNodeName)
        {
            string queryXml = (string)mapOfQueryString[retNodeName];
            XmlDocument document = new XmlDocument();
            document.LoadXml(queryXml);
            XmlNode msgsRq = document.GetElementsByTagName(ConstStrings.QBXMLMsgsRq).Item(0);
            XmlNode listNode = document.CreateNode(XmlNodeType.Element, ConstStrings.ListID, string.Empty);
            listNode.InnerText = listID;
            msgsRq.FirstChild.AppendChild(listNode);
            string result = SyncUtil.qbProcessXml(document.OuterXml);
            XmlDocument resultDocument = new XmlDocument();
            // There is no null or empty check on the reply here, so an empty reply makes LoadXml
            // throw out of InsertAccountRef.
            resultDocument.LoadXml(result);
            XmlNode resultNode;
            XmlNodeList retList = resultDocument.GetElementsByTagName(retNodeName);
            if (retList.Count > 0)
            {
                resultNode = retList.Item(0).ParentNode;
            }
            else
            {
                resultNode = null;
            }
            return resultNode;
        }
        
        /// <summary>
        /// Null returns null and the empty string returns itself. A missing mapping for a prefixed
        /// ID throws a QBExceptions with ErrorCodes.DependencyIdMissing, while any other failure is
        /// swallowed and the current document is returned.
        /// </summary>
        public static string TranslateDependencyID(string xmlWithDependencyID)
        {
            if (xmlWithDependencyID == null)
            {
                return null;
            }
            if (string.Empty == xmlWithDependencyID)
            {
                return string.Empty;
            }
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(xmlWithDependencyID);
                XmlNodeList nodeList = document.GetElementsByTagName(ConstStrings.ListID);
                string idValue;
                for (int i = 0; i < nodeList.Count; i++)
                {
                    idValue = nodeList.Item(i).InnerText;
                    // Only values that start with ConstStrings.DependencyIdPrefix are replaced;
                    // real IDs pass through unchanged.
                    if (IsDependencyId(idValue))
                    {
                        try
                        {
                            // The map is already read inside the log message, so a missing key is
                            // raised there before the assignment runs.
                            Logger.Instance.logInfo("Replacing Dependency ListId: " + nodeList.Item(i).InnerText + " with " + Writer.TempIdMap[idValue]);
                            nodeList.Item(i).InnerText = Writer.TempIdMap[idValue];
                        }
                        catch (KeyNotFoundException keyNotFoundException)
                        {
                            throw new QBExceptions("missing id: " + idValue + ", assume previous failure")
                                      {ErrorCode = ErrorCodes.DependencyIdMissing};
                        }
                    }
                }
                // Transaction IDs are rewritten the same way as list IDs, using the same map.
                XmlNodeList txnIDList = document.GetElementsByTagName(ConstStrings.TxnID);
                for (int i = 0; i < txnIDList.Count; i++)
                {
                    idValue = txnIDList.Item(i).InnerText;

                    if (IsDependencyId(idValue))
                    {
                        try
                        {
                            Logger.Instance.logInfo("Replacing Dependency TxnID: " + txnIDList.Item(i).InnerText + " with " + Writer.TempIdMap[idValue]);
                            txnIDList.Item(i).InnerText = Writer.TempIdMap[idValue];
                        }
                        catch (KeyNotFoundException keyNotFoundException)
                        {
                            throw new QBExceptions("missing id: " + idValue + ", assume previous failure")
                                      {ErrorCode = ErrorCodes.DependencyIdMissing};
                        }
                    }
                }
                // CreditTxnID elements get the same rewrite as the two loops above.
                XmlNodeList CreditTxnIDList = document.GetElementsByTagName("CreditTxnID");
                for (int i = 0; i < CreditTxnIDList.Count; i++)
                {
                    idValue = CreditTxnIDList.Item(i).InnerText;

                    if (IsDependencyId(idValue))
                    {
                        try
                        {
                            Logger.Instance.logInfo("Replacing Dependency CreditTxnID: " + CreditTxnIDList.Item(i).InnerText + " with " + Writer.TempIdMap[idValue]);
                            CreditTxnIDList.Item(i).InnerText = Writer.TempIdMap[idValue];
                        }
                        catch (KeyNotFoundException keyNotFoundException)
                        {
                            throw new QBExceptions("missing id: " + idValue + ", assume previous failure")
                                      {ErrorCode = ErrorCodes.DependencyIdMissing};
                        }
                    }
                }
            }
            catch (QBExceptions qbException)
            {
                throw qbException;
            }
            catch (Exception exception)
            {
            }
            return document.OuterXml;
        }

        private static bool IsDependencyId(string idValue)
        {
            bool result = false;
            if (idValue.StartsWith(ConstStrings.DependencyIdPrefix))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// If any step fails, the exception is swallowed and the input string is returned
        /// unchanged, because resultXml is reassigned only after every request has been processed.
        /// </summary>
        public string AddPayeeForBillPayment(string xmlWithoutDependencyID)
        {
            string resultXml = xmlWithoutDependencyID;
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(resultXml);
                XmlNodeList requestNodes = document.GetElementsByTagName(ConstStrings.QBXMLMsgsRq).Item(0).ChildNodes;
                XmlNode node;
                for (int i = 0; i < requestNodes.Count; i++)
                {
                    node = requestNodes.Item(i);

                    // Matches by substring, so every request whose element name contains the bill
                    // payment check name is included.
                    if (node.Name.Contains(ConstStrings.BillPaymentCheck))
                    {
                        // The first child of the request is taken as the element that holds the
                        // payee and applied transaction.
                        AddPayeeEntityRef(node.FirstChild);
                    }
                }
                resultXml = document.OuterXml;
            }
            catch (Exception exception)
            {
            }
            return resultXml;
        }

        /// <summary>
        /// Nothing changes unless both a payee reference and an applied transaction are present and
        /// QuickBooks returns the bill. Only the first applied transaction is used.
        /// </summary>
        private void AddPayeeEntityRef(XmlNode node)
        {
            XmlNode payeeNode = FindChildNode(node, ConstStrings.PayeeEntityRef);
            XmlNode appliedBillNode = FindChildNode(node, ConstStrings.AppliedToTxn);
            if (payeeNode != null && appliedBillNode != null)
            {
                // The first child text of the applied transaction is read as the bill's TxnID.
                XmlNode billNode = QueryBillById(appliedBillNode.FirstChild.InnerText);
                if (billNode != null)
                {
                    // Overwrites the payee's first child, normally its ID, with the bill's vendor
                    // ID.
                    string vendorId = FindChildNode(billNode, ConstStrings.VendorRef).FirstChild.InnerText;
                    payeeNode.FirstChild.InnerText = vendorId;
                }
            }
        }

        /// <summary>
        /// Returns the first direct child whose name contains the keyword, or null. Substring
        /// matching means a longer name containing the keyword also matches.
        /// </summary>
        private XmlNode FindChildNode(XmlNode parent, string childnamekeyword)
        {
            XmlNode resultNode = null;
            XmlNodeList children = parent.ChildNodes;
            for (int i = 0; i < children.Count; i++)
            {
                if (children.Item(i).Name.Contains(childnamekeyword))
                {
                    resultNode = children.Item(i);
                    break;
                }
            }
            return resultNode;
        }

        private XmlNode QueryBillById(string billid)
        {
            XmlNode resultNode = null;
            XmlDocument document = new XmlDocument();
            document.LoadXml(ConstStrings.BillQueryRq);
            // The template must already contain a TxnID element; only the first one is filled.
            document.GetElementsByTagName(ConstStrings.TxnID).Item(0).InnerText = billid;
            string result = SyncUtil.qbProcessXml(document.OuterXml);
            XmlDocument resultDocument = new XmlDocument();
            // An empty reply makes LoadXml throw, and AddPayeeForBillPayment catches the exception
            // and returns its input.
            resultDocument.LoadXml(result);
            XmlNodeList retList = resultDocument.GetElementsByTagName(ConstStrings.BillRet);
            if (retList.Count != 0)
            {
                resultNode = retList.Item(0);
            }
            return resultNode;
        }
    }
}
