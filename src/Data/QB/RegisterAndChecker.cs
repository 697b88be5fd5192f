using Microsoft.Win32;
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using NorviDex.Resources;

namespace NorviDex.Data.QB
{
    /// <summary>
    /// Check the quick book.
    /// </summary>
    public class RegisterAndChecker
    {

        /// <summary>
        /// Enter to new line.
        /// </summary>
        private const string ENTER = "\r\n";

        /// <summary>
        /// TabKey.
        /// </summary>
        private const string TabKey = "\t";

        /// <summary>
        /// Checks the status response info.
        /// </summary>
        /// <returns><c>true</c>, if status response info was checked,
        /// <c>false</c> otherwise.</returns>
        /// <param name="qbXMLMsgsRsNodeList">QBXMLMSGSRS nodes.</param>
        /// <param name="verbose">If set to <c>true</c> verbose.</param>
        private static bool CheckStatusResponseInfo(XmlNodeList
             qbXMLMsgsRsNodeList, bool verbose)
        {
            bool isOk = false;
            try
            {
                // Only exactly one matching response node is accepted; none, or duplicates, give
                // false.
                if (qbXMLMsgsRsNodeList.Count == 1)
                {
                    XmlAttributeCollection rsAttributes =
                        qbXMLMsgsRsNodeList.Item(0).Attributes;

                    // A missing attribute makes GetNamedItem return null, and .Value then throws;
                    // the catch below turns that into false.
                    string resultStatusCode = rsAttributes.GetNamedItem
                        (ConstStrings.StatusCode).Value;
                    string resultStatusSeverity = rsAttributes.GetNamedItem
                        (ConstStrings.StatusSeverity).Value;
                    string resultStatusMessage = rsAttributes.GetNamedItem
                        (ConstStrings.StatusMessage).Value;

                    string ok = ConstStrings.Succeed;
                    string already = ConstStrings.QBStatusCode_3180;
                    // Besides ConstStrings.Succeed, ConstStrings.QBStatusCode_3180 is also treated as success,
                    // so the check passes for either of the two codes.
                    if (ok != resultStatusCode && already != resultStatusCode)
                    {
                        if (verbose)
                        {
                            MessageBox.Show(ConstStrings.QuickBooksReturnedError +
                                 ENTER + TabKey + ConstStrings.ErrorCode +
                                 resultStatusCode + ENTER + TabKey
                                + ConstStrings.Severity + resultStatusSeverity +
                                ENTER + TabKey +
                                ConstStrings.ErrorMessage + resultStatusMessage +
                                ENTER);
                        }
                    }
                    else
                    {
                        isOk = true;
                    }
                }
            }
            catch (Exception)
            {
                //this exception is get no rs node
            }
            return isOk;
        }

        /// <summary>
        /// Checks the status for adding.
        /// </summary>
        /// <param name="strResponse">String response.</param>
        /// <param name="verbose">If set to <c>true</c> verbose.</param>
        /// <returns><c>true</c>, if both subscriptions were added.</returns>
        private static bool CheckStatusForAdding(string strResponse,
            bool verbose)
        {
            try
            {
                bool haveRet = false;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);

                //<QBXMLMsgsRs>
                //<UIExtensionSubscriptionAddRs requestID="" statusCode="0" statusSeverity="Info" statusMessage="Status OK" />
                //</QBXMLMsgsRs> 

                //<UIEventSubscriptionAddRs requestID="" statusCode="0" statusSeverity="Info" statusMessage="Status OK" />

                XmlNodeList uiFileRsnList =
                    doc.GetElementsByTagName
                    (ConstStrings.UIExtensionSubscriptionAddRs);
                XmlNodeList uiEventRsnList =
                    doc.GetElementsByTagName
                    (ConstStrings.UIEventSubscriptionAddRs);

                bool okFile = CheckStatusResponseInfo(uiFileRsnList, verbose);
                // Both the menu-extension and the UI-event subscription responses must pass for
                // the add to count as successful. The result is shown and returned.
                haveRet = CheckStatusResponseInfo(uiEventRsnList, verbose);
                if (okFile && haveRet)
                {
                    if (verbose)
                    {
                        MessageBox.Show
                            ("Add menu to QuickBooks successful: "
                             + ENTER + strResponse);
                    }
                }
                else
                {
                    if (verbose)
                    {
                        MessageBox.Show("Add menu to QuickBooks failed: "
                            + ENTER + strResponse);
                    }
                }
                return okFile && haveRet;
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    MessageBox.Show(e.ToString());
                }
                return false;
            }
        }

        /// <summary>
        /// Check QuickBooks.
        /// <para>Description: 
        /// Check the type of CPU of the QuickBooks</para>
        /// </summary>
        /// <returns><c>true</c>, if QuickBooks was checked,<c>false</c> otherwise.</returns>
        public static bool CheckTheQuickBooks()
        {
            bool quickbooksIsOK = true;
            try
            {
                //The location queried in the system register table
                using RegistryKey qbKey =
                    Registry.LocalMachine.OpenSubKey
                    (ConstStrings.QuickBooksKey);
                using RegistryKey qbKey32 =
                    Registry.LocalMachine.OpenSubKey
                    (ConstStrings.QBsKey6432);
                // Two registry locations are checked, so an install is found under either registry
                // view.
                if (qbKey == null && qbKey32 == null)
                {
                    MessageBox.Show(
                        ConstStrings.NoQuickBooksMessage,
                        ConstStrings.StopInstallTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    quickbooksIsOK = false;
                }
                else
                {
                    // The install is rejected only if neither key passes CheckIn32Or64OS. A null
                    // key counts as not passing.
                    if (!CheckIn32Or64OS(qbKey) && !CheckIn32Or64OS(qbKey32))
                    {
                        MessageBox.Show(
                            ConstStrings.OnlySimpleStartVersionMessage1 +
                            ENTER + ConstStrings.OnlySimpleStartVersionMessage2,
                            ConstStrings.StopInstallTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        quickbooksIsOK = false;
                    }
                }
            }
            catch (Exception)
            {
                quickbooksIsOK = false;
            }
            return quickbooksIsOK;
        }

        /// <summary>
        /// Checks the i n32 or 64 OS.
        /// </summary>
        /// <returns><c>true</c>, if i n32 or 64 OS was 
        /// checked,<c>false</c> otherwise.</returns>
        /// <param name="qbKey">QB key.</param>
        private static bool CheckIn32Or64OS(RegistryKey qbKey)
        {
            bool isEmpty = false;
            if (qbKey != null)
            {
                string[] sCurrentUserkeyName = qbKey.GetSubKeyNames();
                bool[] isOk = new bool[sCurrentUserkeyName.Length];
                for (int i = 0; i < sCurrentUserkeyName.Length; i++)
                {
                    // Builds a path relative to HKLM by stripping the hive prefix from the key's
                    // full name and appending a separator before the subkey name.
                    string buff = qbKey.ToString().Replace
                        (ConstStrings.LocalMachine, string.Empty) +
                        ConstStrings.Slash;
                    // OpenSubKey returns null if the subkey cannot be opened; GetSubKeyNames then
                    // throws, and CheckTheQuickBooks treats the exception as a failed check.
                    using RegistryKey versionKey = Registry.LocalMachine.OpenSubKey(buff + sCurrentUserkeyName[i]);
                    string[] subSubKeyNames = versionKey.GetSubKeyNames();
                    foreach (string item in subSubKeyNames)
                    {
                        if (item.ToLower() == ConstStrings.Atomlimited)
                        {
                            isOk[i] = true;
                            break;
                        }
                    }
                }

                bool matchQB = false;
                for (int i = 0; i < isOk.Length; i++)
                {
                    // The result is true if at least one version subkey lacks a child equal to
                    // ConstStrings.Atomlimited. With no version subkeys at all it is false.
                    matchQB = matchQB || (!isOk[i]);
                }

                if (matchQB)
                {
                    isEmpty = true;
                }
            }
            return isEmpty;
        }

        /// <summary>
        /// Checks the plug in is installed.
        /// <para>Description: Checking whether is installed</para>
        /// </summary>
        /// <returns><c>true</c>, if plug in is installed was checked, 
        /// <c>false</c> otherwise.</returns>
        public static bool CheckPlugInIsInstalled()
        {
            bool resultFlag = false;
            try
            {
                // The key is built here from the upper-case braced GUID; the result is true when
                // the CLSID key exists and false when it is absent or the lookup throws.
                if (Registry.ClassesRoot.OpenSubKey(ConstStrings.ClsidKeyPrefix +
                                                    guid.ToString(ConstStrings.GuidBracesFormat).ToUpper())
                    == null)
                {
                    resultFlag = true;
                }
            }
            catch (Exception)
            {

            }
            return !resultFlag;
        }


        /// <summary>
        /// Queries the listener path.
        /// </summary>
        /// <returns>The listener path.</returns>
        public static string QueryListenerPath()
        {
            // This lookup uses the GUID without ToUpper, unlike Register. A key without a
            // LocalServer32 subkey or default value throws here rather than returning the empty
            // string.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(
                                  ConstStrings.ClsidKeyPrefix +
                                  guid.ToString(ConstStrings.GuidBracesFormat));
            if (key != null)
            {
                return key.OpenSubKey(ConstStrings.LocalServer32).GetValue
                     (null).ToString();
            }

            return "";
        }
        /// <summary>
        /// The key.
        /// </summary>
        static RegistryKey key = null;

        /// <summary>
        /// The sub key.
        /// </summary>
        static RegistryKey subKey = null;


        /// <summary>
        /// The GUID.
        /// </summary>   
        public static Guid guid = new Guid("62447F81-CC95-446f-8201-94F0614E49D5");

        /// <summary>
        /// Queries the subscriptions.
        /// </summary>
        /// <returns>The subscriptions.</returns>
        public static string QuerySubscriptions()
        {
            //establish the request message
            string qbXmlRequest =
                "<?xml version=\"1.0\" ?>" + ENTER +
                "<?qbxml version=\"4.0\"?>" + ENTER +
                "<QBXML>" + ENTER +
                "<QBXMLSubscriptionMsgsRq>" + ENTER +

                "<DataEventSubscriptionQueryRq>" + ENTER +
                "<SubscriberID>" + ConstStrings.MenuSubscriberId + "</SubscriberID>" + ENTER +
                "</DataEventSubscriptionQueryRq >" + ENTER +

                "<DataEventSubscriptionQueryRq>" + ENTER +
                "<SubscriberID>" + ConstStrings.CompanyFileEventSubscriberId + "</SubscriberID>" + ENTER +
                "</DataEventSubscriptionQueryRq >" + ENTER +

                "</QBXMLSubscriptionMsgsRq>" + ENTER +
                "</QBXML> ";
            // An empty path is enough here, since subscription requests need no session. The extra
            // close after the call repeats the close already done in
            // HandleSubProcessQBRequestNoSession.
            ProcessQBRequest dealQB = new ProcessQBRequest(string.Empty);
            string responseXml = dealQB.HandleSubProcessQBRequestNoSession(qbXmlRequest);
            dealQB.CloseQBConnection();
            return responseXml;


        }

        /// <summary>
        /// Register the specified verbose.
        /// </summary>
        /// <returns>The register.</returns>
        /// <param name="verbose">If set to <c>true</c> verbose.</param>
        public static bool Register(bool verbose)
        {
            if (verbose)
            {
                MessageBox.Show("Registering Listener in registry...");
            }
            try
            {
                key = Registry.ClassesRoot.CreateSubKey(ConstStrings.ClsidKeyPrefix +
                                                        guid.ToString(ConstStrings.GuidBracesFormat).ToUpper());
                subKey = key.CreateSubKey(ConstStrings.LocalServer32);
                // The listener path is taken from the startup folder of the current process, so
                // registering from another folder points the CLSID at an executable there.
                subKey.SetValue(null, Application.StartupPath + "\\FenlerioQbListener.exe");
                subKey.Close();
                key.Close();
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    MessageBox.Show(e.ToString());
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Un the register.
        /// </summary>
        /// <returns><c>true</c>, if register was un, <c>false</c> otherwise.</returns>
        /// <param name="verbose">If set to <c>true</c> verbose.</param>
        public static bool UnRegister(bool verbose)
        {
            if (verbose)
            {
                MessageBox.Show("Unregistering Listener from registry...");
            }
            try
            {
                if (Registry.ClassesRoot.OpenSubKey(ConstStrings.ClsidKeyPrefix +
                           guid.ToString(ConstStrings.GuidBracesFormat)) != null)
                {
                    // The key and all its subkeys are removed; a missing key still counts as a
                    // successful unregister.
                    Registry.ClassesRoot.DeleteSubKeyTree(
                        ConstStrings.ClsidKeyPrefix + guid.ToString(ConstStrings.GuidBracesFormat));
                }
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    MessageBox.Show(e.ToString());
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the subscription add XML.
        /// </summary>
        /// <returns>The subscription add XML.</returns>
        private static string GetSubscriptionAddXML()
        {
            XmlDocument qbxmldoc = new XmlDocument();
            try
            {
                // Declaration and processing instruction must come before the root element, or the
                // document is rejected by qbXML parsing.
                qbxmldoc.AppendChild(
                    qbxmldoc.CreateXmlDeclaration(
                        ConstStrings.XmlVersion, null, null));
                qbxmldoc.AppendChild(qbxmldoc.CreateProcessingInstruction(
                    ConstStrings.QBXML.ToLower(), ConstStrings.QBXMLVersion));
                //<QBXML>
                XmlElement qbxml = qbxmldoc.CreateElement(ConstStrings.QBXML);
                qbxmldoc.AppendChild(qbxml);
                //<QBXMLSubscriptionMsgsRq>
                XmlElement qbxmlSubscriptionMsgsRq = qbxmldoc.CreateElement(
                    ConstStrings.QBXMLSubscriptionMsgsRq);
                qbxml.AppendChild(qbxmlSubscriptionMsgsRq);
                //<UIExtensionSubscriptionAddRq>
                XmlElement uiExtAddRq = qbxmldoc.CreateElement(
                    ConstStrings.UIExtensionSubscriptionAddRq);
                qbxmlSubscriptionMsgsRq.AppendChild(uiExtAddRq);
                //<UIExtensionSubscriptionAdd>
                XmlElement uiExtAdd = qbxmldoc.CreateElement(
                    ConstStrings.UIExtensionSubscriptionAdd);
                uiExtAddRq.AppendChild(uiExtAdd);
                XmlElement element17 =
                    qbxmldoc.CreateElement(ConstStrings.SubscriberID);
                element17.InnerText = ConstStrings.MenuSubscriberId;
                uiExtAdd.AppendChild(element17);
                //<COMCallback Info>
                XmlElement comCallbackInfo =
                    qbxmldoc.CreateElement(ConstStrings.COMCallbackInfo);
                uiExtAdd.AppendChild(comCallbackInfo);

                XmlElement element19 = qbxmldoc.CreateElement("AppName");
                element19.InnerText = ConstStrings.PlugName;
                comCallbackInfo.AppendChild(element19);

                XmlElement element20 = qbxmldoc.CreateElement
                    (ConstStrings.CLSID);
                element20.InnerText = ConstStrings.ListenerClsid;
                comCallbackInfo.AppendChild(element20);

                XmlElement menuExtSub =
                    qbxmldoc.CreateElement(ConstStrings.MenuExtensionSubscription);
                uiExtAdd.AppendChild(menuExtSub);

                XmlElement element22 = qbxmldoc.CreateElement
                    (ConstStrings.AddToMenu);
                element22.InnerText = ConstStrings.File;
                menuExtSub.AppendChild(element22);

                XmlElement element23 = qbxmldoc.CreateElement
                    (ConstStrings.Submenu);
                menuExtSub.AppendChild(element23);
                XmlElement element24 = qbxmldoc.CreateElement
                    (ConstStrings.MenuItem);
                element23.AppendChild(element24);
                XmlElement element25 = qbxmldoc.CreateElement
                    (ConstStrings.MenuText);
                element25.InnerText = ConstStrings.SyncMenu;
                element24.AppendChild(element25);

                XmlElement element26 = qbxmldoc.CreateElement
                    (ConstStrings.EventTag);
                element26.InnerText = ConstStrings.ClickSync;
                element24.AppendChild(element26);

                XmlElement element27 = qbxmldoc.CreateElement
                    (ConstStrings.MenuItem);
                element23.AppendChild(element27);
                XmlElement element28 = qbxmldoc.CreateElement
                    (ConstStrings.MenuText);
                element28.InnerText = ConstStrings.ViewTransactionDetailsMenu;
                element27.AppendChild(element28);

                XmlElement element29 = qbxmldoc.CreateElement
                    (ConstStrings.EventTag);
                element29.InnerText = ConstStrings.ClickViewTransactionDetails;
                element27.AppendChild(element29);


                XmlElement element30 = qbxmldoc.CreateElement
                    (ConstStrings.MenuItem);
                element23.AppendChild(element30);
                XmlElement element31 = qbxmldoc.CreateElement
                    (ConstStrings.MenuText);
                element31.InnerText = ConstStrings.HelpMenu;
                element30.AppendChild(element31);

                XmlElement element32 = qbxmldoc.CreateElement
                    (ConstStrings.EventTag);
                element32.InnerText = ConstStrings.ClickHelp;
                element30.AppendChild(element32);


                //<UIEventSubscriptionAddRq>
                XmlElement uiEventAddRq = qbxmldoc.CreateElement
                                              (ConstStrings.UIEventSubscriptionAddRq);
                qbxmlSubscriptionMsgsRq.AppendChild(uiEventAddRq);
                //<UIEventSubscriptionAdd>
                XmlElement uiEventAdd = qbxmldoc.CreateElement
                                            (ConstStrings.UIEventSubscriptionAdd);
                uiEventAddRq.AppendChild(uiEventAdd);
                XmlElement element34 =
                    qbxmldoc.CreateElement(ConstStrings.SubscriberID);
                element34.InnerText = ConstStrings.CompanyFileEventSubscriberId;
                uiEventAdd.AppendChild(element34);
                //<COMCallback Info>
                XmlElement comCallbackInfoTwo =
                    qbxmldoc.CreateElement(ConstStrings.COMCallbackInfo);
                uiEventAdd.AppendChild(comCallbackInfoTwo);

                XmlElement elementTwo19 = qbxmldoc.CreateElement("AppName");
                elementTwo19.InnerText = ConstStrings.PlugName;
                comCallbackInfoTwo.AppendChild(elementTwo19);

                XmlElement element20Two = qbxmldoc.CreateElement
                    (ConstStrings.CLSID);
                element20Two.InnerText = ConstStrings.ListenerClsid;
                comCallbackInfoTwo.AppendChild(element20Two);

                XmlElement element35 = qbxmldoc.CreateElement
                    (ConstStrings.DeliveryPolicy);
                element35.InnerText = ConstStrings.DeliverAlways;
                uiEventAdd.AppendChild(element35);

                XmlElement companyFileEventSub =
                    qbxmldoc.CreateElement(ConstStrings.CompanyFileEventSubscription);
                uiEventAdd.AppendChild(companyFileEventSub);

                XmlElement element37 = qbxmldoc.CreateElement
                    (ConstStrings.CompanyFileEventOperation);
                element37.InnerText = ConstStrings.Close;
                // Subscribes to both the close and the open event of the company file.
                companyFileEventSub.AppendChild(element37);

                XmlElement element38 = qbxmldoc.CreateElement
                    (ConstStrings.CompanyFileEventOperation);
                element38.InnerText = ConstStrings.Open;
                companyFileEventSub.AppendChild(element38);
            }
            catch (Exception)
            {
                // ignored
            }

            // Any exception while building is swallowed, and a partial document is returned and
            // sent as is.
            return qbxmldoc.OuterXml;
        }

        /// <summary>
        /// Gets the subscription Delete XML.
        /// <para>Description: 
        /// Establish the request message XML.</para>
        /// </summary>
        /// <returns>The subscription del XM.</returns>
        private static string GetSubscriptionDelXML()
        {
            XmlDocument qbxmldocDel = new XmlDocument();
            try
            {
                qbxmldocDel.AppendChild(qbxmldocDel.CreateXmlDeclaration(ConstStrings.XmlVersion, null, null));
                qbxmldocDel.AppendChild(qbxmldocDel.CreateProcessingInstruction
                                        (ConstStrings.QBXML.ToLower(), ConstStrings.QBXMLVersion));
                XmlElement qbxmlDel = qbxmldocDel.CreateElement(ConstStrings.QBXML);
                qbxmldocDel.AppendChild(qbxmlDel);

                XmlElement qbxmlSubscriptionMsgsRq =
                    qbxmldocDel.CreateElement(ConstStrings.QBXMLSubscriptionMsgsRq);
                qbxmlDel.AppendChild(qbxmlSubscriptionMsgsRq);

                // <SubscriptionDelRq>
                XmlElement element = qbxmldocDel.CreateElement(
                                         ConstStrings.SubscriptionDelRq);
                qbxmlSubscriptionMsgsRq.AppendChild(element);

                XmlElement element16 = qbxmldocDel.CreateElement(
                                           ConstStrings.SubscriberID);
                element16.InnerText = ConstStrings.MenuSubscriberId;

                element.AppendChild(element16);

                XmlElement element17 = qbxmldocDel.CreateElement(
                                           ConstStrings.SubscriptionType);
                element17.InnerText = ConstStrings.UIExtension;
                element.AppendChild(element17);

                // <SubscriptionDelRq>
                XmlElement element18 = qbxmldocDel.CreateElement(
                                           ConstStrings.SubscriptionDelRq);
                qbxmlSubscriptionMsgsRq.AppendChild(element18);

                XmlElement document19 = qbxmldocDel.CreateElement(
                                            ConstStrings.SubscriberID);
                document19.InnerText = ConstStrings.CompanyFileEventSubscriberId;
                element18.AppendChild(document19);

                XmlElement document20 = qbxmldocDel.CreateElement(
                                            ConstStrings.SubscriptionType);
                document20.InnerText = ConstStrings.UI;
                element18.AppendChild(document20);
            }
            catch (Exception)
            {
                //ignored
            }
            return qbxmldocDel.OuterXml;
        }

        /// <summary>
        /// Adds to QB.
        /// </summary>
        /// <returns><c>true</c>, if to QB was added, 
        /// <c>false</c> otherwise.</returns>
        /// <param name="verbose">If set to <c>true</c> verbose.</param>
        public static bool AddToQB(bool verbose)
        {
            if (verbose)
            {
                MessageBox.Show("Adding QB Menu Item...");
            }
            try
            {
                ProcessQBRequest dealQB = new ProcessQBRequest(string.Empty);
                StringBuilder qbXmlRequestAdd = new StringBuilder(
                                                    GetSubscriptionAddXML());
                // HandleSubProcessQBRequestNoSession opens and closes its own connection, so this
                // open and the close after it add extra connection cycles, and each open adds
                // another depot entry.
                dealQB.OpenQBConnection();
                string responseXmlAdd = dealQB.HandleSubProcessQBRequestNoSession
                                            (qbXmlRequestAdd.ToString());
                dealQB.CloseQBConnection();
                // A rejected subscription returns false, as an exception does.
                if (!CheckStatusForAdding(responseXmlAdd, verbose))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    MessageBox.Show(e.ToString());
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dels from QB.
        /// </summary>
        /// <returns><c>true</c>, if from QB was dels, <c>false</c> otherwise.</returns>
        /// <param name="verbose">If set to <c>true</c> verbose.</param>
        public static bool DelFromQB(bool verbose)
        {
            if (verbose)
            {
                MessageBox.Show("Deleting QB Menu Item...");
            }
            ProcessQBRequest dealQB = new ProcessQBRequest(string.Empty);
            try
            {
                StringBuilder qbXmlRequestDel = new StringBuilder(
                                                    GetSubscriptionDelXML());
                dealQB.OpenQBConnection();
                string responseXmlDel = dealQB.HandleSubProcessQBRequestNoSession
                                            (qbXmlRequestDel.ToString());
                dealQB.CloseQBConnection();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(responseXmlDel);
                XmlNodeList rsNodeList2 = doc.GetElementsByTagName(ConstStrings.SubscriptionDelRs);
                // If there is no SubscriptionDelRs node, Item(0) is null and the exception path
                // returns false.
                XmlAttributeCollection qbSubDelRsAttributes = rsNodeList2
                        .Item(0).Attributes;


                string delor0 = qbSubDelRsAttributes.GetNamedItem(ConstStrings.StatusCode).Value;
                qbSubDelRsAttributes.GetNamedItem(ConstStrings.StatusSeverity).Value.ToString();
                qbSubDelRsAttributes.GetNamedItem(ConstStrings.StatusMessage).Value.ToString();
                XmlAttributeCollection qbSubDelRsAttributes2 = rsNodeList2.Item(1).Attributes;
                // The second delete response, of the UI event subscription; a missing one throws
                // and the exception path returns false.
                string delor = qbSubDelRsAttributes2.GetNamedItem(ConstStrings.StatusCode).Value;
                qbSubDelRsAttributes2.GetNamedItem(ConstStrings.StatusSeverity).Value.ToString();
                qbSubDelRsAttributes2.GetNamedItem(ConstStrings.StatusMessage).Value.ToString();

                //Check to see how the method process the request
                string statusCode = ConstStrings.Succeed;
                // Unlike adding, only ConstStrings.Succeed counts as success here.
                if (delor0 != statusCode || delor != statusCode)
                {
                    if (verbose)
                    {
                        MessageBox.Show("Remove menu from QuickBooks failed: "
                            + ENTER + responseXmlDel);
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    MessageBox.Show(e.ToString());
                }
                return false;
            }
            return true;
        }
    }
}
