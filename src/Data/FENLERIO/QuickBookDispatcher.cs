// Client proxy for the service's SOAP dispatcher, written in the form wsdl.exe generates. The
// generated file was not part of the sources; this one carries only the synchronous calls the
// program makes (document/literal, wrapped, namespace http://ws.fenlerio.com/).
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace NorviDex.Data.FENLERIO
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1099.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "QuickBookDispatcherSoapBinding", Namespace = QuickBookDispatcher.Ns)]
    public partial class QuickBookDispatcher : SoapHttpClientProtocol
    {
        /// <summary>Namespace of the SOAP messages and of the message types.</summary>
        public const string Ns = "http://ws.fenlerio.com/";

        /// <summary>
        /// Points at the configured domain; callers that know a pod address set Url afterwards.
        /// </summary>
        public QuickBookDispatcher()
        {
            this.Url = NorviDex.Common.SystemProperties.DomainAddress + NorviDex.Resources.ConstStrings.QuickBooksDispatcher;
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiLoginResult login(string userName, string password, string pluginId, string version)
        {
            object[] results = this.Invoke("login", new object[] { userName, password, pluginId, version });
            return ((WaiLoginResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiBooleanResult logout(SoapSessionId session)
        {
            object[] results = this.Invoke("logout", new object[] { session });
            return ((WaiBooleanResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiCompanyInfosResult getCompanyInfos(SoapSessionId session)
        {
            object[] results = this.Invoke("getCompanyInfos", new object[] { session });
            return ((WaiCompanyInfosResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiExportActionCountResult queryExportActionsCount(SoapSessionId session)
        {
            object[] results = this.Invoke("queryExportActionsCount", new object[] { session });
            return ((WaiExportActionCountResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringArrayResult queryImportActions(SoapSessionId session, string pluginId)
        {
            object[] results = this.Invoke("queryImportActions", new object[] { session, pluginId });
            return ((WaiStringArrayResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult getErrorPage(SoapSessionId session)
        {
            object[] results = this.Invoke("getErrorPage", new object[] { session });
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult getLatestVersionUrl()
        {
            object[] results = this.Invoke("getLatestVersionUrl", new object[0]);
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult importData(SoapSessionId session, SoapImportedMessage message, string pluginId)
        {
            object[] results = this.Invoke("importData", new object[] { session, message, pluginId });
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult getExportActions(SoapSessionId session, string pluginId)
        {
            object[] results = this.Invoke("getExportActions", new object[] { session, pluginId });
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult getExportActionsByBatch(SoapSessionId session, string pluginId)
        {
            object[] results = this.Invoke("getExportActionsByBatch", new object[] { session, pluginId });
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult updateExportResult(SoapSessionId session, string exportResult, string pluginId)
        {
            object[] results = this.Invoke("updateExportResult", new object[] { session, exportResult, pluginId });
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiSyncPreferencesResult getSyncPreferences(SoapSessionId session)
        {
            object[] results = this.Invoke("getSyncPreferences", new object[] { session });
            return ((WaiSyncPreferencesResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiSyncConfigResult getSyncConfig(SoapSessionId session)
        {
            object[] results = this.Invoke("getSyncConfig", new object[] { session });
            return ((WaiSyncConfigResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WaiStringResult getQueryActions(SoapSessionId session, string pluginId)
        {
            object[] results = this.Invoke("getQueryActions", new object[] { session, pluginId });
            return ((WaiStringResult)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void updateSyncQueryResult(SoapSessionId session, string queryResult, string pluginId)
        {
            this.Invoke("updateSyncQueryResult", new object[] { session, queryResult, pluginId });
        }
    }
}
