/*
 * Describes one entity for sync. Subclasses supply the entity name and enum, and may override the
 * list or transaction kind, the query templates and the node matching. getQbModifiedQuery joins
 * the modified-query template with the deleted-query template and fills the placeholders; on a
 * first sync it leaves out the delete query and the start dates. withShellOrg and Build allow
 * fluent setup, and the shell flag switches getSyncTypeByEnumOrgType to DivvySyncTypeEnum.
 */
using System;
using System.Xml;
using NorviDex.Business.Sync;

namespace NorviDex.Common.Type {
    /// <summary>
    /// Base abstraction of QB entity sync types.
    /// </summary>
    public abstract class SyncType {
        protected bool _isShellOrg;

        public SyncType withShellOrg(bool _isShellOrg) {
            this._isShellOrg = _isShellOrg;

            return this;
        }

        public SyncType Build() {
            return this;
        }

        public abstract string getEntityName();

        public abstract SyncTypeEnum getSyncTypeEnum();

        /// <summary>
        /// Get the SyncType dependent upon current org_type (BILL or SHELL)
        /// </summary>
        /// <returns></returns>
        public object getSyncTypeByEnumOrgType() {
            SyncTypeEnum e = getSyncTypeEnum();
            
            // The member is looked up by name, so DivvySyncTypeEnum needs a member with the same
            // name, or Enum.Parse throws an ArgumentException.
            if(_isShellOrg)
                return Enum.Parse(typeof(DivvySyncTypeEnum), e.ToString());   
            else 
                return e;
        }

        /// <summary>
        /// To string method is Overridden
        /// </summary>
        /// <returns></returns>
        public override String ToString() {
            return getEntityName();
        }

        /// <summary>
        /// Build the sync xml input: the modified query and, unless it is the first sync, the deleted query
        /// </summary>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public String getQbModifiedQuery(String endDate) {
            return getQbModifiedQuery(null, endDate);
        }

        public String getQbModifiedQuery(String startDate, String endDate) {
            bool isFirstSync = false;
            try {
                // A start date earlier than the fixed cutoff also counts as a first sync. A start
                // date that cannot be parsed is logged and treated as not a first sync.
                isFirstSync = startDate == null || startDate.Length == 0
                              || Convert.ToDateTime(startDate).CompareTo(Convert.ToDateTime("1990-1-2")) < 0;
            }
            catch (Exception e) {
                SyncUtil.addThreadActionLogEntry(e.StackTrace);
            }

            var lastModQuery = getLastModQuery();
            var lastDelQuery = getLastDelQuery();

            var modFromParamTemplate = getModFromParamTemplate(isFirstSync);
            var delFromParamTemplate = (isFirstSync) ? "" : "<FromDeletedDate>${startDate}</FromDeletedDate>";
            // The from-parameter templates are substituted before ${startDate} because they
            // contain ${startDate} themselves. For example, with startDate "X", the modified
            // filter becomes <FromModifiedDate>X</FromModifiedDate>.
            return (lastModQuery + ((isFirstSync) ? "" : lastDelQuery))
                .Replace("${modFromParam}", modFromParamTemplate)
                .Replace("${delFromParam}", delFromParamTemplate)
                .Replace("${entityName}", getEntityName())
                .Replace("${startDate}", (isFirstSync) ? "" : startDate)
                .Replace("${endDate}", endDate);
        }

        protected virtual string getModFromParamTemplate(bool isFirstSync)
        {
            return (isFirstSync) ?  ""
                : "<FromModifiedDate>${startDate}</FromModifiedDate>";
        }

        protected virtual string getLastModQuery() {
            return @"
                <${entityName}QueryRq>
                    <ActiveStatus>All</ActiveStatus>
                    ${modFromParam}
                    <ToModifiedDate>${endDate}</ToModifiedDate>
                </${entityName}QueryRq>";
        }

        protected virtual string getLastDelQuery() {
            // ${delKind} is filled here, giving ListDeletedQueryRq for list types and
            // TxnDeletedQueryRq for transaction types; getQbModifiedQuery fills the other
            // placeholders.
            return @"
                <${delKind}DeletedQueryRq>
                    <${delKind}DelType>${entityName}</${delKind}DelType>
                    <DeletedDateRangeFilter>
                        ${delFromParam}
                        <ToDeletedDate>${endDate}</ToDeletedDate>
                    </DeletedDateRangeFilter>
                </${delKind}DeletedQueryRq>".Replace("${delKind}", isListType() ? "List" : "Txn");
        }

        public virtual bool isRetNodeType(XmlNode retNode) {
            // && binds tighter than ||, so a node matches either by name prefix plus the Ret
            // suffix, or by containing a delete-type tag that starts with the entity name. The
            // prefix test can also accept entities whose names start with this one.
            return retNode.Name.StartsWith(getEntityName()) && retNode.Name.EndsWith("Ret")
                || retNode.InnerXml.Contains("<ListDelType>" + getEntityName())
                || retNode.InnerXml.Contains("<TxnDelType>" + getEntityName());
        }

        public virtual bool isRqNodeType(XmlNode rqNode) {
            return rqNode.Name.StartsWith(getEntityName()) && rqNode.Name.EndsWith("Rq")
                || rqNode.InnerXml.Contains("<ListDelType>" + getEntityName())
                || rqNode.InnerXml.Contains("<TxnDelType>" + getEntityName());
        }

        public virtual bool isListType() {
            return true;
        }

        public bool isTxnType() {
            return !isListType();
        }

        public virtual string getFenlerioName() {
            throw new Exception("not implemented");
        }

        public virtual bool isActionFromLinkedTxn() { 
            return false; 
        }
    }
}
