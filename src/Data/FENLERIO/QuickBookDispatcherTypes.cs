// Message types and completed-event arguments of the QuickBookDispatcher SOAP client, in the form
// wsdl.exe generates. The generated file was not part of the sources; only the fields the program
// reads and sets are here.
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace NorviDex.Data.FENLERIO
{
    /// <summary>Session handle the service gives at login and expects on every later call.</summary>
    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapSessionId
    {
        public int batchSize;
        [XmlIgnore]
        public bool batchSizeSpecified;
        public string id;
        public int numOrgs;
        [XmlIgnore]
        public bool numOrgsSpecified;
        public string orgName;
        public bool syncAllowed;
        [XmlIgnore]
        public bool syncAllowedSpecified;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapCompanyInfo
    {
        public string login;
        public string name;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapActionInfo
    {
        public int count;
        [XmlIgnore]
        public bool countSpecified;
        public string type;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapImportedMessage
    {
        public string changedObjsXml;
        public string newMsgId;
        public string oldMsgId;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapNameValueS
    {
        public string name;
        public string value;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapSyncConfig
    {
        public bool syncBillsAndPayments;
    }

    /// <summary>Common part of every answer: resultCode 0 is success.</summary>
    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    [XmlInclude(typeof(WaiLoginResult))]
    [XmlInclude(typeof(WaiBooleanResult))]
    [XmlInclude(typeof(WaiCompanyInfosResult))]
    [XmlInclude(typeof(WaiExportActionCountResult))]
    [XmlInclude(typeof(WaiStringArrayResult))]
    [XmlInclude(typeof(WaiStringResult))]
    [XmlInclude(typeof(WaiSyncPreferencesResult))]
    [XmlInclude(typeof(WaiSyncConfigResult))]
    public partial class WaiResult
    {
        public int resultCode;
        public string message;
        public string errorDetail;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiLoginResult : WaiResult
    {
        public SoapSessionId id;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiBooleanResult : WaiResult
    {
        public bool value;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiCompanyInfosResult : WaiResult
    {
        [XmlArrayItem(IsNullable = false)]
        public SoapCompanyInfo[] companyInfos;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiExportActionCountResult : WaiResult
    {
        [XmlArrayItem(IsNullable = false)]
        public SoapActionInfo[] actions;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiStringArrayResult : WaiResult
    {
        [XmlArrayItem(IsNullable = false)]
        public string[] types;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiStringResult : WaiResult
    {
        public string content;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiSyncPreferencesResult : WaiResult
    {
        [XmlArrayItem(IsNullable = false)]
        public SoapNameValueS[] syncPreferences;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class WaiSyncConfigResult : WaiResult
    {
        public SoapSyncConfig syncConfig;
    }

    /// <summary>
    /// Result holder shared by the completed-event arguments the delegates in
    /// FenlerioWebServiceProxy.cs name; the program makes no asynchronous calls.
    /// </summary>
    public class WaiCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal WaiCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public T Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((T)(this.results[0]));
            }
        }
    }

    public class importDataCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal importDataCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getQueryActionsCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal getQueryActionsCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class queryExportActionsCountCompletedEventArgs : WaiCompletedEventArgs<WaiExportActionCountResult> { internal queryExportActionsCountCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class queryImportActionsCompletedEventArgs : WaiCompletedEventArgs<WaiStringArrayResult> { internal queryImportActionsCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getExportActionsCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal getExportActionsCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getExportActionsByBatchCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal getExportActionsByBatchCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class updateExportResultCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal updateExportResultCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getSyncConfigCompletedEventArgs : WaiCompletedEventArgs<WaiSyncConfigResult> { internal getSyncConfigCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getLatestVersionUrlCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal getLatestVersionUrlCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class uploadLogFileCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal uploadLogFileCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getErrorPageCompletedEventArgs : WaiCompletedEventArgs<WaiStringResult> { internal getErrorPageCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getCompanyInfosCompletedEventArgs : WaiCompletedEventArgs<WaiCompanyInfosResult> { internal getCompanyInfosCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class getSyncPreferencesCompletedEventArgs : WaiCompletedEventArgs<WaiSyncPreferencesResult> { internal getSyncPreferencesCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class canSyncCompletedEventArgs : WaiCompletedEventArgs<WaiBooleanResult> { internal canSyncCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class loginCompletedEventArgs : WaiCompletedEventArgs<WaiLoginResult> { internal loginCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
    public class logoutCompletedEventArgs : WaiCompletedEventArgs<WaiBooleanResult> { internal logoutCompletedEventArgs(object[] r, Exception e, bool c, object s) : base(r, e, c, s) { } }
}
