/*
 * Builds a change query, keeps the records from its response that should be uploaded, splits them
 * into batches and counts the successful results per type. ConstructImportRequest makes one
 * request: modified-since and deleted-since queries for Account, Class, Vendor and Customer, where
 * the Customer entry also asks for items and invoices. CalculateObjectNumByType walks the response
 * and passes each record's times to GetObjectAction, which picks Add, Mod, Del or nothing. Each
 * kept record is tagged with that operation, its times are rewritten as millisecond offsets, and
 * it is counted per type in retNodeList and the counters. DivideResponseXmlByBatch reads
 * retNodeList, so it must run after CalculateObjectNumByType. UpdateByResponse maps each
 * successful result back to a type through its Url or through the requestID that batching stamped
 * on the record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NorviDex.Business.Sync;
using NorviDex.Resources;
using System.Xml;

namespace NorviDex.Data.QB
{
    public class ImportRequest
    {
        /// <summary>
        /// Type names in the order Account, Class, Vendor, Customer; this order sets the order of
        /// the modified queries and of the deleted queries.
        /// </summary>
        private ArrayList types;
        /// <summary>
        /// Records kept by SortRetNodes, in response order, across every message set and every
        /// call; CalculateObjectNumByType clears it only when it fails.
        /// </summary>
        ArrayList retNodeList;
        /// <summary>
        /// Per-type totals returned to the caller; a key is present only when its count is above
        /// zero.
        /// </summary>
        private Hashtable objectNum;
        /// <summary>
        /// These counters are not reset, so records from all message sets of a response add up into
        /// one total per type.
        /// </summary>
        private int accountNum;
        private int classNum;
        private int vendorNum;
        private int customerNum;
        private string companyPath;
        /// <summary>
        /// Per-id time tables that GetObjectAction consults; an entry for an id causes a record to
        /// be skipped unless its modified or deleted time is later than the stored time.
        /// </summary>
        Hashtable accountMap;
        Hashtable vendorMap;
        Hashtable classMap;
        Hashtable customerMap;
        /// <summary>
        /// Element names; CustomerRet, InvoiceRet and ListDeletedRet are the ones matched in
        /// SortRetNodes and GetRetNodeObjectType, while the other branches there use ConstStrings
        /// or literals.
        /// </summary>
        private const string AccountRet = "AccountRet";
        private const string VendorRet = "VendorRet";
        private const string ClassRet = "ClassRet";
        private const string CustomerRet = "CustomerRet";
        private const string InvoiceRet = "InvoiceRet";
        private const string ItemRet = "ItemRet";
        private const string ListDeletedRet = "ListDeletedRet";

        /// <summary>
        /// The path selects which company's last sync times, history and dependency handling every
        /// later call uses.
        /// </summary>
        public ImportRequest(string path)
        {
            retNodeList = new ArrayList();
            objectNum = new Hashtable();
            companyPath = path;
            accountMap = new Hashtable();
            classMap = new Hashtable();
            vendorMap = new Hashtable();
            customerMap = new Hashtable();
            types = new ArrayList { "Account", "Class", "Vendor", "Customer" };
        }

        /// <summary>
        /// Wraps the kept records in response documents of at most 200 records each, and gives
        /// every document a fresh message set id. The size check runs before a record is appended,
        /// so a batch is emitted only when record 201 arrives: 450 records give batches of 200, 200
        /// and 50. An empty retNodeList gives an empty list.
        /// </summary>
        public ArrayList DivideResponseXmlByBatch()
        {
            ArrayList xmlArrayList = new ArrayList();
            string msgInSetXml = string.Empty;
            int recordCount = 0;

            foreach (var retNode in retNodeList)
            {
                // execute after reading each 200 nodes
                if (recordCount >= 200)
                {
                    // Each batch is a complete document built from the same head, so the caller
                    // can post each one on its own.
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(ConstStrings.XmlHead + ConstStrings.ResponseHeadXml);
                    XmlNode qbxmlMsgsRs = xDoc.SelectSingleNode(ConstStrings.QBXMLMsgsRsNode);
                    ((XmlElement)qbxmlMsgsRs).SetAttribute(ConstStrings.NewMessageSetId, Guid.NewGuid().ToString());

                    // Assigning InnerXml replaces whatever the head template held under the
                    // message set node with this batch's records.
                    qbxmlMsgsRs.InnerXml = msgInSetXml;

                    xmlArrayList.Add(xDoc.InnerXml);

                    // Resetting here means the record that triggered the flush becomes the first
                    // record of the next batch.
                    recordCount = 0;
                    msgInSetXml = string.Empty;
                }

                XmlElement responseRS = (XmlElement)retNode;
                // The id is set on the kept node itself. GetObjectTypeByRequestId later looks up
                // this same lowercase requestID attribute in the posted messages to trace a result
                // back to its record type.
                responseRS.SetAttribute("requestID", Guid.NewGuid().ToString());

                msgInSetXml += responseRS.OuterXml;
                recordCount++;
            }

            // Emits the final partial batch; when the record count is an exact multiple of 200,
            // this holds the last full batch.
            if (string.Empty != msgInSetXml)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(ConstStrings.XmlHead + ConstStrings.ResponseHeadXml);
                XmlNode msg = xmlDoc.SelectSingleNode(ConstStrings.QBXMLMsgsRsNode);
                ((XmlElement)msg).SetAttribute(ConstStrings.NewMessageSetId, Guid.NewGuid().ToString());
                msg.InnerXml = msgInSetXml;

                xmlArrayList.Add(xmlDoc.InnerXml);
            }

            return xmlArrayList;
        }

        /// <summary>
        /// An empty string returns objectNum unchanged, including counts from an earlier call. If
        /// the message set node is missing, the foreach over null throws a NullReferenceException,
        /// which the catch turns into a cleared list.
        /// </summary>
        public Hashtable CalculateObjectNumByType(string queryResultXml)
        {
            XmlDocument queryResultXMLDoc = new XmlDocument();
            if (string.Empty.Equals(queryResultXml))
                return objectNum;

            // Any failure empties the upload list and goes on to the caller. Hashtable.Add throws
            // if a type key is already present, so a second successful call on the same instance
            // fails here.
            try
            {
                queryResultXMLDoc.LoadXml(queryResultXml);
                // Each child is one query response; its own children are the records that are
                // sorted.
                foreach (XmlNode rs in queryResultXMLDoc.SelectSingleNode(ConstStrings.QBXMLMsgsRsNode))
                {
                    SortRetNodes(rs);
                }

                // Counts are logged and added only when above zero, so a missing key in the result
                // means zero records of that type.
                if (accountNum > 0)
                {
                    SyncUtil.addThreadActionLogEntry("\tFound " + accountNum + " Account(s)");
                    objectNum.Add(ConstStrings.Account, accountNum);
                }
                if (classNum > 0)
                {
                    SyncUtil.addThreadActionLogEntry("\tFound " + classNum + " Class(es)");
                    objectNum.Add(ConstStrings.Class, classNum);
                }
                if (vendorNum > 0)
                {
                    SyncUtil.addThreadActionLogEntry("\tFound " + vendorNum + " Vendor(s)");
                    objectNum.Add(ConstStrings.Vendor, vendorNum);
                }
                if (customerNum > 0)
                {
                    SyncUtil.addThreadActionLogEntry("\tFound " + customerNum + " Customer(s)");
                    objectNum.Add(ConstStrings.Customer, customerNum);
                }
            }
            catch (Exception)
            {
                retNodeList.Clear();
                throw;
            }

            return objectNum;
        }

        /// <summary>
        /// Sorts one query response. A record is kept only when GetObjectAction returns a non-empty
        /// operation, and then it is tagged, its times are converted, it is added to retNodeList
        /// and it is counted in both the local counter and the shared upload total. Name checks use
        /// Contains, and deletions are tested first.
        /// </summary>
        private void SortRetNodes(XmlNode rs)
        {
            string type, operation = string.Empty, id = string.Empty;

            // A response with no records, as an empty query result has, contributes nothing.
            if (0 == rs.ChildNodes.Count)
            {
                return;
            }

            foreach (XmlNode node in rs.ChildNodes)
            {
                // On the first sync, skip jobs that are closed or not awarded
                if ((!new LastSyncTime(companyPath).IsSyncedBefore) && (node.InnerXml.Contains("<JobStatus>Closed</JobStatus>") || node.InnerXml.Contains("<JobStatus>NotAwarded</JobStatus>")))
                    continue;

                XmlElement nodeElement = (XmlElement)node;
                // Every matched branch reads createdNode.InnerText, so a record without
                // TimeCreated throws here and CalculateObjectNumByType then clears the list.
                XmlNode createdNode = node.SelectSingleNode(ConstStrings.TimeCreated);

                if (node.Name.Contains(ConstStrings.ListDeletedRet))
                {
                    // The deleted type text chooses the bucket. Types other than the ones tested
                    // below are dropped without being counted.
                    type = node.SelectSingleNode(ConstStrings.ListDelTypeNode).InnerText;
                    id = node.SelectSingleNode(ConstStrings.ListID).InnerText;
                    XmlNode deletedNode = node.SelectSingleNode(ConstStrings.TimeDeleted);
                    // Verify the action of the object ---delete
                    if (ConstStrings.Account == type)
                    {
                        // TimeDeleted is passed in the modified-time slot; for deletions
                        // GetObjectAction compares it with any stored time for the id.
                        operation = GetObjectAction(ActionType.Del, createdNode.InnerText, deletedNode.InnerText, ObjectType.Account.ToString(), id);
                        if (string.Empty != operation)
                        {
                            nodeElement.SetAttribute(ConstStrings.OperationType, ActionType.Del.ToString());
                            // Times are rewritten only after GetObjectAction has read them as date
                            // text; converting first would turn each parse into a FormatException
                            // and force Del or Add.
                            createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                            deletedNode.InnerText = GetMillisecondsSinceServerTime(deletedNode.InnerText);
                            retNodeList.Add(node);
                            accountNum++;
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.account, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                        }
                    }
                    else if (ConstStrings.Class == type)
                    {
                        operation = GetObjectAction(ActionType.Del, createdNode.InnerText, deletedNode.InnerText, ObjectType.Class.ToString(), id);
                        if (string.Empty != operation)
                        {
                            nodeElement.SetAttribute(ConstStrings.OperationType, ActionType.Del.ToString());
                            createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                            deletedNode.InnerText = GetMillisecondsSinceServerTime(deletedNode.InnerText);
                            retNodeList.Add(node);
                            classNum++;
                            // Class records are counted under the department upload total.
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.department, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                        }
                    }
                    else if (ConstStrings.Vendor == type)
                    {
                        operation = GetObjectAction(ActionType.Del, createdNode.InnerText, deletedNode.InnerText, ObjectType.Vendor.ToString(), id);
                        if (string.Empty != operation)
                        {
                            nodeElement.SetAttribute(ConstStrings.OperationType, ActionType.Del.ToString());
                            createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                            deletedNode.InnerText = GetMillisecondsSinceServerTime(deletedNode.InnerText);
                            retNodeList.Add(node);
                            vendorNum++;
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.vendor, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                        }
                    }
                    else if (ConstStrings.Customer == type || "Invoice" == type || "Item" == type)
                    {
                        // Invoice and Item deletions share the Customer bucket: Customer last sync
                        // time, customerMap, customerNum and the customer upload total.
                        operation = GetObjectAction(ActionType.Del, createdNode.InnerText, deletedNode.InnerText, ObjectType.Customer.ToString(), id);
                        if (string.Empty != operation)
                        {
                            nodeElement.SetAttribute(ConstStrings.OperationType, ActionType.Del.ToString());
                            createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                            deletedNode.InnerText = GetMillisecondsSinceServerTime(deletedNode.InnerText);
                            retNodeList.Add(node);
                            customerNum++;
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.customer, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                        }
                    }
                }
                else if (node.Name.Contains(ConstStrings.AccountRet))
                {
                    XmlNode modifiedNode = node.SelectSingleNode(ConstStrings.TimeModified);
                    id = node.SelectSingleNode(ConstStrings.ListID).InnerText;
                    // Verify the action of the object ---add or modify
                    operation = GetObjectAction(ActionType.Mod, createdNode.InnerText, modifiedNode.InnerText, ObjectType.Account.ToString(), id);
                    if (string.Empty != operation)
                    {
                        // Unlike the deleted branch, the attribute takes whichever of Add or Mod
                        // GetObjectAction returned.
                        nodeElement.SetAttribute(ConstStrings.OperationType, operation);
                        createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                        modifiedNode.InnerText = GetMillisecondsSinceServerTime(modifiedNode.InnerText);
                        retNodeList.Add(node);
                        accountNum++;
                        SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.account, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                    }
                }
                else if (node.Name.Contains(ConstStrings.ClassRet))
                {
                    XmlNode modifiedNode = node.SelectSingleNode(ConstStrings.TimeModified);
                    id = node.SelectSingleNode(ConstStrings.ListID).InnerText;
                    operation = GetObjectAction(ActionType.Mod, createdNode.InnerText, modifiedNode.InnerText, ObjectType.Class.ToString(), id);
                    if (string.Empty != operation)
                    {
                        nodeElement.SetAttribute(ConstStrings.OperationType, operation);
                        createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                        modifiedNode.InnerText = GetMillisecondsSinceServerTime(modifiedNode.InnerText);
                        retNodeList.Add(node);
                        classNum++;
                        SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.department, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                    }
                }
                else if (node.Name.Contains(ConstStrings.VendorRet))
                {
                    XmlNode modifiedNode = node.SelectSingleNode(ConstStrings.TimeModified);
                    id = node.SelectSingleNode(ConstStrings.ListID).InnerText;
                    operation = GetObjectAction(ActionType.Mod, createdNode.InnerText, modifiedNode.InnerText, ObjectType.Vendor.ToString(), id);
                    if (string.Empty != operation)
                    {
                        nodeElement.SetAttribute(ConstStrings.OperationType, operation);
                        createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                        modifiedNode.InnerText = GetMillisecondsSinceServerTime(modifiedNode.InnerText);
                        retNodeList.Add(node);
                        vendorNum++;
                        SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.vendor, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                    }
                }
                else if (node.Name.Contains(CustomerRet) || (node.Name.StartsWith("Item") && node.Name.EndsWith("Ret")) || node.Name.Contains(InvoiceRet))
                {
                    // Any element starting with Item and ending with Ret, such as an item subtype,
                    // lands here with customers and invoices and is counted as Customer.
                    XmlNode modifiedNode = node.SelectSingleNode(ConstStrings.TimeModified);
                    // Invoices carry a TxnID in place of a ListID.
                    id = (node.SelectSingleNode(ConstStrings.ListID) ?? node.SelectSingleNode(ConstStrings.TxnID)).InnerText;
                    operation = GetObjectAction(ActionType.Mod, createdNode.InnerText, modifiedNode.InnerText, ObjectType.Customer.ToString(), id);
                    if (string.Empty != operation)
                    {
                        nodeElement.SetAttribute(ConstStrings.OperationType, operation);
                        createdNode.InnerText = GetMillisecondsSinceServerTime(createdNode.InnerText);
                        modifiedNode.InnerText = GetMillisecondsSinceServerTime(modifiedNode.InnerText);
                        retNodeList.Add(node);
                        customerNum++;
                        SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.customer, SyncDirectionEnum.upload, SyncCountStatusEnum.total);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the offset of a date from ConstStrings.ServerTime as a millisecond string. For a
        /// time exactly one second after ServerTime, the tick difference is 10,000,000, which gives
        /// "1000"; an earlier time gives a negative value. Unparsable input gives "0".
        /// </summary>
        private string GetMillisecondsSinceServerTime(string dateTime)
        {
            string milliseconds = string.Empty;
            // ServerTime is parsed outside the try, so a bad value there propagates as an
            // exception instead of becoming zero.
            DateTime serverTime = Convert.ToDateTime(ConstStrings.ServerTime);
            try
            {
                DateTime time = Convert.ToDateTime(dateTime);
                TimeSpan offset = new TimeSpan(time.Ticks - serverTime.Ticks);
                milliseconds = offset.TotalMilliseconds.ToString();
            }
            catch (FormatException)
            {
                // Subtracting the server time from itself gives a zero span, so a bad input date
                // gives "0".
                TimeSpan offset = new TimeSpan(serverTime.Ticks - serverTime.Ticks);
                milliseconds = offset.TotalMilliseconds.ToString();
            }
            return milliseconds;
        }

        /// <summary>
        /// Returns "Add", "Mod", "Del" or an empty string meaning skip. It compares the record's
        /// times with the last sync time stored for objectType and with any time stored for the id
        /// in that type's map.
        /// </summary>
        private string GetObjectAction(ActionType actionType, string createdTime, string modifiedTime, string objectType, string id)
        {
            // The last sync time is looked up per object type, so items and invoices, which arrive
            // as Customer, use the Customer time.
            string lastSyncTime = DAOPersistent.GetLastSyncTime(companyPath, objectType);
            Hashtable timeMap = new Hashtable();
            string operation = string.Empty;
            // Types without a case keep the new empty table, so every id lookup for them misses.
            switch (objectType)
            {
                case ConstStrings.Account:
                    timeMap = accountMap;
                    break;
                case ConstStrings.Class:
                    timeMap = classMap;
                    break;
                case ConstStrings.Vendor:
                    timeMap = vendorMap;
                    break;
                // The literal "Customer" matches ObjectType.Customer.ToString(). Any other
                // objectType leaves timeMap as a new, empty table.
                case "Customer":
                    timeMap = customerMap;
                    break;
            }

            try
            {
                // Example: with last sync at 10:00, a record created at 10:30 is Add; one created
                // at 09:00 and modified at 11:00 is Mod; one created at 09:00 and modified at
                // 09:30 is skipped. Equal times do not count as after.
                if (actionType == ActionType.Mod)
                {
                    if (DateTime.Compare(Convert.ToDateTime(createdTime), Convert.ToDateTime(lastSyncTime)) > 0)
                    {
                        // With a stored time, a record created after the last sync is sent only if
                        // it changed after that stored time. It is Add when created and modified
                        // times are equal, otherwise Mod.
                        if (timeMap[id] != null)
                        {
                            if (DateTime.Compare(Convert.ToDateTime(timeMap[id]), Convert.ToDateTime(modifiedTime)) < 0)
                            {
                                operation = DateTime.Compare(Convert.ToDateTime(createdTime), Convert.ToDateTime(modifiedTime)) == 0 ? ActionType.Add.ToString() : ActionType.Mod.ToString();
                            }
                            else
                            {
                                operation = string.Empty;
                            }
                        }
                        else
                        {
                            operation = ActionType.Add.ToString();
                        }
                    }
                    else if (DateTime.Compare(Convert.ToDateTime(modifiedTime), Convert.ToDateTime(lastSyncTime)) > 0)
                    {
                        // Applies to records created before the last sync but modified after it.
                        if (timeMap[id] != null)
                        {
                            operation = DateTime.Compare(Convert.ToDateTime(timeMap[id]), Convert.ToDateTime(modifiedTime)) < 0 ? ActionType.Mod.ToString() : string.Empty;
                        }
                        else
                        {
                            operation = ActionType.Mod.ToString();
                        }
                    }

                    // Before any sync has happened, every record processed here becomes Add,
                    // overriding even a skip decided above.
                    if (!new LastSyncTime(companyPath).IsSyncedBefore)
                    {
                        operation = ActionType.Add.ToString();
                    }
                }
                else if (actionType == ActionType.Del)
                {
                    // For deletions, modifiedTime holds the deletion time; a stored time keeps the
                    // deletion only if the stored time is earlier.
                    if (timeMap[id] != null)
                    {
                        operation = DateTime.Compare(Convert.ToDateTime(timeMap[id]), Convert.ToDateTime(modifiedTime)) < 0 ? ActionType.Del.ToString() : string.Empty;
                    }
                    else
                    {
                        // With no stored time, a deletion is sent only for objects created before
                        // the last sync. Example: last sync 10:00, created 10:15 and deleted 10:30
                        // gives an empty result.
                        if (DateTime.Compare(Convert.ToDateTime(createdTime), Convert.ToDateTime(lastSyncTime)) < 0)
                        {
                            operation = ActionType.Del.ToString();
                        }
                        else
                        {
                            operation = string.Empty;
                        }
                    }
                }
            }
            catch (FormatException)
            {
                // Any unparsable time, including the stored last sync time, forces Del for
                // deletions and Add otherwise. In the Mod path it jumps past the first-sync
                // override, which would also give Add.
                operation = actionType == ActionType.Del ? ActionType.Del.ToString() : ActionType.Add.ToString();
            }

            return operation;
        }

        /// <summary>
        /// Keeps the latest time per id: an existing entry is replaced only by a strictly later
        /// time. Any exception, such as an unparsable stored or new time, is swallowed and the map
        /// stays as it was.
        /// </summary>
        private void InsertToTimeMap(ref Hashtable timeMap, string id, string modifyTime)
        {
            try
            {
                if (timeMap.ContainsKey(id))
                {
                    if (DateTime.Compare(Convert.ToDateTime(timeMap[id]), Convert.ToDateTime(modifyTime)) < 0)
                    {
                        timeMap.Remove(id);
                        timeMap.Add(id, modifyTime);
                    }
                }
                else
                {
                    timeMap.Add(id, modifyTime);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends the request through SyncUtil and hands the reply to DependencyHandler. Any
        /// exception in either step is swallowed, and the result is then the empty string.
        /// </summary>
        public string ProcessRequest(string requestXml)
        {
            DependencyHandler dependencyHandler = new DependencyHandler(companyPath);
            string processResult = string.Empty;

            try
            {
                string responseXml = SyncUtil.qbProcessXml(requestXml);
                processResult = dependencyHandler.SolveObjectDependency(responseXml);
            }
            catch (Exception) { }

            return processResult;
        }

        /// <summary>
        /// Counts successful results (statusCode 0) per type in a table that starts at zero for the
        /// four types. Example: two results whose Url holds "/Vendor" and one whose RequestID
        /// matches a posted AccountRet give Vendor 2 and Account 1.
        /// </summary>
        public Hashtable UpdateByResponse(XmlNode msg, XmlNode postMsgs)
        {
            string objType = string.Empty;
            Hashtable resMap = new Hashtable();
            resMap.Add(ConstStrings.Account, 0);
            resMap.Add(ConstStrings.Class, 0);
            resMap.Add(ConstStrings.Vendor, 0);
            resMap.Add(ConstStrings.Customer, 0);

            // The XPath is relative, so only direct Rs children of msg are counted.
            foreach (XmlNode rs in msg.SelectNodes("Rs[@statusCode='0']"))
            {
                objType = FindObjectTypeInResponse(rs);
                if (string.IsNullOrEmpty(objType) && rs.Attributes["RequestID"] != null)
                {
                    objType = GetObjectTypeByRequestId(postMsgs, rs.Attributes["RequestID"].Value);
                }
                if (!string.IsNullOrEmpty(objType))
                {
                    // A type outside the four seeded keys, such as "Item" or "Invoice" found
                    // through a request id, is added as a new key. Convert.ToInt32 of the missing
                    // null value gives 0, so that key becomes 1, and the default case logs it.
                    resMap[objType] = Convert.ToInt32(resMap[objType]) + 1;
                    switch (objType)
                    {
                        case ConstStrings.Account:
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.account, SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                            break;
                        case ConstStrings.Class:
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.department, SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                            break;
                        case ConstStrings.Vendor:
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.vendor, SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                            break;
                        // The literal "Customer" is ConstStrings.Customer, counted as a key above.
                        case "Customer":
                            SyncUtil.getSyncCounts().incrementCount(SyncTypeEnum.customer, SyncDirectionEnum.upload, SyncCountStatusEnum.success);
                            break;
                        default:
                            SyncUtil.addThreadActionLogEntry("cannot mark result as successful due to unknown objtype: " + objType);
                            break;
                    }
                }
            }

            return resMap;
        }

        /// <summary>
        /// Integer division gives one step per hundred, with a floor of 1 for inputs under 100: 250
        /// gives 2, while 99 or 0 gives 1.
        /// </summary>
        private int GetUpdateNumberEveryTime(int succeedNum)
        {
            if (succeedNum / 100 != 0)
            {
                return succeedNum / 100;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Finds the posted record whose requestID attribute, set during batching, equals the
        /// result's RequestID. No match yields null, and the type is then empty.
        /// </summary>
        private string GetObjectTypeByRequestId(XmlNode postedMsgs, string requestId)
        {
            // requestID
            string xpath = "*[@requestID='" + requestId + "']";
            XmlNode retNode = postedMsgs.SelectSingleNode(xpath);
            return GetRetNodeObjectType(retNode);
        }

        /// <summary>
        /// Uses exact element names, unlike the Contains checks in SortRetNodes, so only "ItemRet"
        /// maps to Item. A deleted record reports its deleted type text, such as Account.
        /// </summary>
        private string GetRetNodeObjectType(XmlNode retNode)
        {
            string type = string.Empty;
            if (null != retNode)
            {
                switch (retNode.Name)
                {
                    case "AccountRet":
                        type = ConstStrings.Account;
                        break;
                    case "VendorRet":
                        type = ConstStrings.Vendor;
                        break;
                    case "ClassRet":
                        type = ConstStrings.Class;
                        break;
                    case "CustomerRet":
                        type = ConstStrings.Customer;
                        break;
                    case "ItemRet":
                        type = "Item";
                        break;
                    case "InvoiceRet":
                        type = "Invoice";
                        break;
                    case ListDeletedRet:
                        type = retNode.SelectSingleNode(ConstStrings.ListDelTypeNode).InnerText;
                        break;
                    default:
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// Tests the Url in order and takes the first match: ChartOfAccount gives Account,
        /// Department gives Class, Vendor gives Vendor, and Job gives Customer. A missing Url or no
        /// match returns empty, so the caller falls back to the RequestID.
        /// </summary>
        private string FindObjectTypeInResponse(XmlNode node)
        {
            // if object is new added, it does not have RetmainInfo. it has only url
            string type = string.Empty;
            XmlNode urlNode = node.SelectSingleNode(ConstStrings.Url);
            if (null != urlNode)
            {
                if (urlNode.InnerText.Contains("/ChartOfAccount"))
                {
                    type = ConstStrings.Account;
                }
                else if (urlNode.InnerText.Contains("/Department"))
                {
                    type = ConstStrings.Class;
                }
                else if (urlNode.InnerText.Contains("/Vendor"))
                {
                    type = ConstStrings.Vendor;
                }
                else if (urlNode.InnerText.Contains("/Job"))
                {
                    type = ConstStrings.Customer;
                }
            }

            return type;
        }

        // Build list deleted query request
        private XmlNodeList GetListDeletedNodes()
        {
            // Indexing children by count relies on the deleted-requests node holding the prototype
            // query as its first child, with each copy appended after it.
            int count = 0;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(ConstStrings.RequestXml);
            XmlNode deletedRequests = xmlDoc.SelectSingleNode(ConstStrings.DeletedPath);
            XmlNode listDeletedRequest = xmlDoc.SelectSingleNode(ConstStrings.ListDeletedRq);
            // Each pass fills the dates for one type; the range runs from that type's stored last
            // sync time to LastSyncTime.GetDateTime().
            foreach (string type in types)
            {
                if (count != 0)
                {
                    // The copy is taken from the prototype, which already holds the previous
                    // type's values; the lines below overwrite all three fields.
                    deletedRequests.AppendChild(xmlDoc.ImportNode(listDeletedRequest, true));
                }

                deletedRequests.ChildNodes[count].SelectSingleNode(ConstStrings.ListDelTypeNode).InnerText = type;
                deletedRequests.ChildNodes[count].SelectSingleNode(ConstStrings.FromDeletedDate).InnerText = DAOPersistent.GetLastSyncTime(companyPath, type);
                deletedRequests.ChildNodes[count].SelectSingleNode(ConstStrings.ToDeletedDate).InnerText = LastSyncTime.GetDateTime();
                count++;
            }

            return deletedRequests.ChildNodes;
        }

        /// <summary>
        /// Appends one modified-since query per type to the template's message node and returns
        /// every child now under that node. Customer is built from literal text because it adds
        /// item and invoice queries beside the customer query.
        /// </summary>
        private XmlNodeList GetModifiedDateNodes()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(ConstStrings.RequestXml);

            XmlNode qbxmlMsgs = xmlDoc.SelectSingleNode(ConstStrings.QBXMLMsgsPath);

            foreach (string type in types)
            {

                if (type.Equals("Customer"))
                {
                    // The $${...} markers are plain text in this verbatim string and are filled by
                    // Replace below. The start date marker appears three times, and Replace fills
                    // each occurrence.
                    string customerRq = @"<CustomerQueryRq><ActiveStatus>$${activeStatus}</ActiveStatus>$${startDateQuery}<ToModifiedDate>$${endDate}</ToModifiedDate>
                            <IncludeRetElement>ListID</IncludeRetElement>
                            <IncludeRetElement>Name</IncludeRetElement>
                            <IncludeRetElement>TimeCreated</IncludeRetElement>
                            <IncludeRetElement>TimeModified</IncludeRetElement>
                            <IncludeRetElement>JobDesc</IncludeRetElement>
                            <IncludeRetElement>IsActive</IncludeRetElement>
                            <IncludeRetElement>ParentRef</IncludeRetElement>
                            <IncludeRetElement>JobStatus</IncludeRetElement>
                        </CustomerQueryRq>
                        <ItemQueryRq><ActiveStatus>All</ActiveStatus>$${startDateQuery}<ToModifiedDate>$${endDate}</ToModifiedDate></ItemQueryRq>
                        <InvoiceQueryRq>
                            <ModifiedDateRangeFilter>
                                $${startDateQuery}
                                <ToModifiedDate>$${endDate}</ToModifiedDate>
                            </ModifiedDateRangeFilter>
                            <IncludeLineItems>1</IncludeLineItems>
                        </InvoiceQueryRq>";

                    // First sync: no lower date bound, and only active customers are requested.
                    // Later syncs add a From date and request all statuses. The item query always
                    // asks for all statuses.
                    string startDateQuery = "";
                    string activeStatus = "ActiveOnly";
                    if (new LastSyncTime(companyPath).IsSyncedBefore == true)
                    {
                        startDateQuery = "<FromModifiedDate>" + DAOPersistent.GetLastSyncTime(companyPath, type) + "</FromModifiedDate>";
                        activeStatus = "All";
                    }
                    customerRq = customerRq.Replace("$${activeStatus}", activeStatus);
                    customerRq = customerRq.Replace("$${startDateQuery}", startDateQuery);
                    customerRq = customerRq.Replace("$${endDate}", LastSyncTime.GetDateTime());

                    // A fragment lets the three sibling query elements from one string be appended
                    // together.
                    var documentFragment = xmlDoc.CreateDocumentFragment();
                    documentFragment.InnerXml = customerRq;

                    qbxmlMsgs.AppendChild(documentFragment);
                }
                else
                {
                    qbxmlMsgs.AppendChild(xmlDoc.ImportNode(GetModifiedDateNode(xmlDoc, type), true));
                }
            }
            return qbxmlMsgs.ChildNodes;
        }

        /// <summary>
        /// Sets the date range in place on the template's query node for the type. The dates are
        /// either direct children of the query or inside a date-range wrapper. A query with neither
        /// layout leaves fromNode null and throws.
        /// </summary>
        private XmlNode GetModifiedDateNode(XmlDocument xmlDoc, string type)
        {
            XmlNode queryNode = xmlDoc.SelectSingleNode(ConstStrings.ImportPath + type + ConstStrings.QueryRq);
            XmlNode fromNode = xmlDoc.SelectSingleNode(ConstStrings.ImportPath + type + ConstStrings.QueryRq + ConstStrings.FromModifyDateNode);
            XmlNode toNode = xmlDoc.SelectSingleNode(ConstStrings.ImportPath + type + ConstStrings.QueryRq + ConstStrings.ToModifyDateNode);

            if (fromNode == null)
            {
                fromNode = xmlDoc.SelectSingleNode(ConstStrings.ImportPath + type + ConstStrings.QueryRq + ConstStrings.ModifyDateRange + ConstStrings.FromModifyDateNode);
                toNode = xmlDoc.SelectSingleNode(ConstStrings.ImportPath + type + ConstStrings.QueryRq + ConstStrings.ModifyDateRange + ConstStrings.ToModifyDateNode);
            }

            // On the first sync the From element is removed, so the query is bounded only by the
            // To date.
            if (new LastSyncTime(companyPath).IsSyncedBefore == true)
            {
                fromNode.InnerText = DAOPersistent.GetLastSyncTime(companyPath, type);
            }
            else
            {
                fromNode.ParentNode.RemoveChild(fromNode);
            }

            toNode.InnerText = LastSyncTime.GetDateTime();
            return queryNode;
        }

        /// <summary>
        /// Imports the modified queries first and the deleted queries after them into a fresh
        /// template. It returns the head, with its default version swapped for the supported one,
        /// followed by the inner XML of the request node, which excludes the request node's own
        /// tag.
        /// </summary>
        private string ConstructDeletedAndModifyQueryRequest(XmlNodeList deleted, XmlNodeList modified)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(ConstStrings.RequestXml);

            XmlNode body = xmlDoc.SelectSingleNode(ConstStrings.RequestNode);
            foreach (XmlNode node in modified)
            {
                body.SelectSingleNode(ConstStrings.QBXMLMsgsNode).AppendChild(xmlDoc.ImportNode(node, true));
            }
            foreach (XmlNode node in deleted)
            {
                body.SelectSingleNode(ConstStrings.QBXMLMsgsNode).AppendChild(xmlDoc.ImportNode(node, true));
            }

            return ConstStrings.RequestHead.Replace(ConstStrings.DefaultVersion, DAOPersistent.GetSupportedXMLVersion()) + body.InnerXml;
        }

        /// <summary>
        /// Deleted nodes are built first, but ConstructDeletedAndModifyQueryRequest puts the
        /// modified queries ahead of them in the request.
        /// </summary>
        public string ConstructImportRequest()
        {
            var deletedNodes = this.GetListDeletedNodes();
            var modifiedNodes = this.GetModifiedDateNodes();
            return this.ConstructDeletedAndModifyQueryRequest(deletedNodes, modifiedNodes);
        }
    }
}
