// Message types and completed-event arguments of the QuickBookDispatcher SOAP client, in the form
// wsdl.exe generates. The generated file was not part of the sources; only the fields the program
// reads and sets are here.
using System;
using System.Xml.Serialization;

namespace NorviDex.Data.FENLERIO
{
    /// <summary>Session handle the service gives at login and expects on every later call.</summary>
    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapSessionId
    {
        /// <summary>
        /// Each int or bool that has a matching Specified flag follows the XmlSerializer
        /// convention. When the flag is false, the element is left out on write; on read, the flag
        /// is false and the value stays at its default when the element was absent.
        /// </summary>
        public int batchSize;
        [XmlIgnore]
        public bool batchSizeSpecified;
        /// <summary>
        /// The session string; Program passes it on its own to GetIsShellOrg.
        /// </summary>
        public string id;
        public int numOrgs;
        [XmlIgnore]
        public bool numOrgsSpecified;
        /// <summary>
        /// ConstStrings.PodEndPointURLParam marks where a pod address starts inside this text.
        /// </summary>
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
        /// <summary>
        /// The body of an importData call: the changed records as one XML string, plus the previous
        /// and new message ids.
        /// </summary>
        public string changedObjsXml;
        public string newMsgId;
        public string oldMsgId;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapNameValueS
    {
        /// <summary>
        /// One sync preference as a name and value pair.
        /// </summary>
        public string name;
        public string value;
    }

    [Serializable]
    [XmlType(Namespace = QuickBookDispatcher.Ns)]
    public partial class SoapSyncConfig
    {
        /// <summary>
        /// There is no Specified flag here, so the value is always written, and an answer without
        /// the element reads as false.
        /// </summary>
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
        /// <summary>
        /// Every answer type inherits these three fields, so the code and message of an error can
        /// be read from any result, whatever its payload.
        /// </summary>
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
        /// <summary>
        /// IsNullable false means null entries are left out of the array rather than written as nil
        /// elements; the same holds for the other arrays below.
        /// </summary>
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
        /// <summary>
        /// The payload of every string-returning call, for example the error page or the export
        /// actions.
        /// </summary>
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
        /// <summary>
        /// Null when the answer carries no syncConfig element.
        /// </summary>
        public SoapSyncConfig syncConfig;
    }

    // The argument types the delegates in FenlerioWebServiceProxy.cs name; the program makes no
    // asynchronous calls.
    public class importDataCompletedEventArgs
    {
    }

    /// <summary>
    /// None of these types has a member, so a handler given one can read no result from it.
    /// </summary>
    public class getQueryActionsCompletedEventArgs
    {
    }

    public class queryExportActionsCountCompletedEventArgs
    {
    }

    public class queryImportActionsCompletedEventArgs
    {
    }

    public class getExportActionsCompletedEventArgs
    {
    }

    public class getExportActionsByBatchCompletedEventArgs
    {
    }

    public class updateExportResultCompletedEventArgs
    {
    }

    public class getSyncConfigCompletedEventArgs
    {
    }

    public class getLatestVersionUrlCompletedEventArgs
    {
    }

    public class uploadLogFileCompletedEventArgs
    {
    }

    public class getErrorPageCompletedEventArgs
    {
    }

    public class getCompanyInfosCompletedEventArgs
    {
    }

    public class getSyncPreferencesCompletedEventArgs
    {
    }

    public class canSyncCompletedEventArgs
    {
    }

    public class loginCompletedEventArgs
    {
    }

    public class logoutCompletedEventArgs
    {
    }
}
