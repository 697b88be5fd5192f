/*
 * Prepares and checks a QuickBooks integration through the registry and through subscription
 * requests. CheckTheQuickBooks reads the QuickBooks keys under HKEY_LOCAL_MACHINE and stops the
 * install when there is no QuickBooks install or only Simple Start editions. Register, UnRegister,
 * CheckPlugInIsInstalled and QueryListenerPath manage a COM class entry under HKEY_CLASSES_ROOT
 * whose LocalServer32 default value names the listener executable. AddToQB, DelFromQB and
 * QuerySubscriptions build qbXML subscription messages and send them through
 * ProcessQBRequest.HandleSubProcessQBRequestNoSession. Replies are judged by the statusCode
 * attributes they carry, and the verbose flag decides whether progress and failures are shown in
 * message boxes.
 */
using Microsoft.Win32;
using System;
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
            // Stays false unless exactly one response node is found and its status code passes. A
            // missing statusCode, statusSeverity or statusMessage attribute makes GetNamedItem
            // return null, so reading Value throws, and the catch below leaves the result false.
            bool isOk = false;
            try
            {
                // Zero nodes, or two or more of the same response tag, fail the check. For
                // example, a reply with no UIExtensionSubscriptionAddRs element returns false
                // without showing any message.
                if (qbXMLMsgsRsNodeList.Count == 1)
                {
                    XmlAttributeCollection rsAttributes =
                        qbXMLMsgsRsNodeList.Item(0).Attributes;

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
                        // The box lists the code, severity and message on separate tab-indented
                        // lines, so the user sees what QuickBooks said about this one
                        // subscription.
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
            // Any failure while parsing or checking the reply ends in the catch, which returns
            // false.
            try
            {
                bool okEvent = false;
                XmlDocument doc = new XmlDocument();
                // HandleSubProcessQBRequestNoSession returns an empty string when the request
                // fails, and LoadXml throws on an empty string, so a failed request reaches the
                // catch and returns false.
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

                // Each of the two response lists is checked on its own. With verbose set, a
                // failing check shows its own error box before the overall result box below.
                bool okFile = CheckStatusResponseInfo(uiFileRsnList, verbose);
                // Both the menu-extension and the UI-event subscription responses must pass for
                // the add to count as successful. The result is shown and returned.
                okEvent = CheckStatusResponseInfo(uiEventRsnList, verbose);
                if (okFile && okEvent)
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
                // True only when both the menu-extension reply and the UI-event reply each carried
                // a passing status code.
                return okFile && okEvent;
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    // Shows the full exception text, stack trace included, only when verbose is
                    // set.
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
            // Starts as true. It becomes false when both QuickBooks keys are missing, when no key
            // shows an edition other than Simple Start, or when any exception is thrown, including
            // one from HasNonSimpleStartVersion.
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
                // Either key alone is enough to continue. The warning shows only when both keys
                // are absent.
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
                    // The install is rejected only if neither key passes HasNonSimpleStartVersion.
                    // A null key counts as not passing.
                    if (!HasNonSimpleStartVersion(qbKey) && !HasNonSimpleStartVersion(qbKey32))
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
        /// Checks whether the key has a QuickBooks version that is not Simple Start.
        /// </summary>
        /// <returns><c>true</c>, if a version other than Simple Start was
        /// found,<c>false</c> otherwise.</returns>
        /// <param name="qbKey">QB key.</param>
        private static bool HasNonSimpleStartVersion(RegistryKey qbKey)
        {
            // Stays false for a null key and for a key with no version subkeys.
            bool hasFullVersion = false;
            if (qbKey != null)
            {
                // Each subkey is taken as one installed version; its own subkeys are then searched
                // for editions.
                string[] versionKeyNames = qbKey.GetSubKeyNames();
                // One flag per version subkey, all false at first; a flag is set when that version
                // has the matching edition subkey.
                bool[] isSimpleStart = new bool[versionKeyNames.Length];
                for (int i = 0; i < versionKeyNames.Length; i++)
                {
                    // The path is rebuilt from the key's full name with ConstStrings.LocalMachine
                    // removed and ConstStrings.Slash added, so the version subkey can be reopened
                    // from Registry.LocalMachine. It is the same on every pass.
                    string qbKeyPath = qbKey.ToString().Replace
                        (ConstStrings.LocalMachine, string.Empty) +
                        ConstStrings.Slash;
                    using RegistryKey versionKey = Registry.LocalMachine.OpenSubKey(qbKeyPath + versionKeyNames[i]);
                    // If the reopened version key is null, this throws, and the exception goes up
                    // to CheckTheQuickBooks, which then returns false.
                    string[] editionKeyNames = versionKey.GetSubKeyNames();
                    foreach (string item in editionKeyNames)
                    {
                        // The edition name is lowercased before it is compared, so differences in
                        // case in the registry do not matter; the first match marks the version
                        // and ends its search.
                        if (item.ToLower() == ConstStrings.Atomlimited)
                        {
                            isSimpleStart[i] = true;
                            break;
                        }
                    }
                }

                // Becomes true as soon as one version lacks the matching edition. For example,
                // versions flagged [true, false] give true, while [true, true] give false.
                bool matchQB = false;
                for (int i = 0; i < isSimpleStart.Length; i++)
                {
                    matchQB = matchQB || (!isSimpleStart[i]);
                }

                if (matchQB)
                {
                    hasFullVersion = true;
                }
            }
            return hasFullVersion;
        }

        /// <summary>
        /// Checks the plug in is installed.
        /// <para>Description: Checking whether is installed</para>
        /// </summary>
        /// <returns><c>true</c>, if plug in is installed was checked, 
        /// <c>false</c> otherwise.</returns>
        public static bool CheckPlugInIsInstalled()
        {
            // Any exception while opening the key leaves this false, so the method then reports
            // the plug-in as installed.
            bool keyMissing = false;
            try
            {
                // The key name is ConstStrings.ClsidKeyPrefix plus the GUID in braces format,
                // uppercased, the same name that Register creates.
                if (Registry.ClassesRoot.OpenSubKey(ConstStrings.ClsidKeyPrefix +
                                                    guid.ToString(ConstStrings.GuidBracesFormat).ToUpper())
                    == null)
                {
                    keyMissing = true;
                }
            }
            catch (Exception)
            {

            }
            return !keyMissing;
        }


        /// <summary>
        /// Queries the listener path.
        /// </summary>
        /// <returns>The listener path.</returns>
        public static string QueryListenerPath()
        {
            // Here the GUID text is not uppercased. Only a missing class key gives the empty
            // string; a missing LocalServer32 subkey or default value throws a
            // NullReferenceException from the call chain below.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(
                                  ConstStrings.ClsidKeyPrefix +
                                  guid.ToString(ConstStrings.GuidBracesFormat));
            if (key != null)
            {
                // GetValue(null) reads the key's default value, which Register sets to the
                // listener's full path.
                return key.OpenSubKey(ConstStrings.LocalServer32).GetValue
                     (null).ToString();
            }

            return "";
        }
        /// <summary>
        /// The key.
        /// </summary>
        static RegistryKey clsidKey = null;

        /// <summary>
        /// The sub key.
        /// </summary>
        static RegistryKey localServerKey = null;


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
            // The empty company path is enough here because subscription requests go through
            // ProcessSubscription, which takes no company file. This constructor sets retryTimes
            // to 1, so each step is tried once without sleeping.
            ProcessQBRequest qbRequest = new ProcessQBRequest(string.Empty);
            // HandleSubProcessQBRequestNoSession swallows exceptions and closes the connection in
            // its finally block, so a failure gives an empty string instead of an exception.
            string responseXml = qbRequest.HandleSubProcessQBRequestNoSession(qbXmlRequest);
            // A failure here is swallowed inside CloseQBConnection because its one try does not
            // rethrow.
            qbRequest.CloseQBConnection();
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
                // Shown before any registry change, so the user sees this even if the write fails.
                MessageBox.Show("Registering Listener in registry...");
            }
            try
            {
                // CreateSubKey opens the key if it exists and creates it if not, so registering
                // twice overwrites the same entry rather than failing.
                clsidKey = Registry.ClassesRoot.CreateSubKey(ConstStrings.ClsidKeyPrefix +
                                                             guid.ToString(ConstStrings.GuidBracesFormat).ToUpper());
                localServerKey = clsidKey.CreateSubKey(ConstStrings.LocalServer32);
                // Setting a null name writes the key's default value: the listener executable's
                // path in the application's startup folder.
                localServerKey.SetValue(null, Application.StartupPath + "\\FenlerioQbListener.exe");
                // The child key is closed before its parent. Both are shared static fields and are
                // reassigned on every call.
                localServerKey.Close();
                clsidKey.Close();
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    MessageBox.Show(e.ToString());
                }
                // Any failure, such as lacking rights to write HKEY_CLASSES_ROOT, gives false.
                // Keys created before the failure are left in place.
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
                // DeleteSubKeyTree throws when the subkey does not exist, so checking first makes
                // unregistering an absent entry return true.
                if (Registry.ClassesRoot.OpenSubKey(ConstStrings.ClsidKeyPrefix +
                           guid.ToString(ConstStrings.GuidBracesFormat)) != null)
                {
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
            // Builds the add request one node at a time. An exception stops the build, and the XML
            // built so far is returned.
            XmlDocument qbxmldoc = new XmlDocument();
            try
            {
                qbxmldoc.AppendChild(
                    qbxmldoc.CreateXmlDeclaration(
                        ConstStrings.XmlVersion, null, null));
                // The processing instruction is named by the lowercased ConstStrings.QBXML, with
                // ConstStrings.QBXMLVersion as its data.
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
                XmlElement extSubscriberId =
                    qbxmldoc.CreateElement(ConstStrings.SubscriberID);
                // The same subscriber ID is used in QuerySubscriptions and in the delete request,
                // so those calls act on the subscription created here.
                extSubscriberId.InnerText = ConstStrings.MenuSubscriberId;
                uiExtAdd.AppendChild(extSubscriberId);
                //<COMCallback Info>
                XmlElement comCallbackInfo =
                    qbxmldoc.CreateElement(ConstStrings.COMCallbackInfo);
                // The callback names the application and the COM class that QuickBooks activates
                // when a menu item is clicked.
                uiExtAdd.AppendChild(comCallbackInfo);

                XmlElement extAppName = qbxmldoc.CreateElement("AppName");
                extAppName.InnerText = ConstStrings.PlugName;
                comCallbackInfo.AppendChild(extAppName);

                XmlElement extClsid = qbxmldoc.CreateElement
                    (ConstStrings.CLSID);
                // The class ID comes from ConstStrings.ListenerClsid, not from the guid field that
                // Register writes to the registry.
                extClsid.InnerText = ConstStrings.ListenerClsid;
                comCallbackInfo.AppendChild(extClsid);

                XmlElement menuExtSub =
                    qbxmldoc.CreateElement(ConstStrings.MenuExtensionSubscription);
                uiExtAdd.AppendChild(menuExtSub);

                XmlElement addToMenu = qbxmldoc.CreateElement
                    (ConstStrings.AddToMenu);
                // Places the submenu under the menu named by ConstStrings.File.
                addToMenu.InnerText = ConstStrings.File;
                menuExtSub.AppendChild(addToMenu);

                XmlElement submenu = qbxmldoc.CreateElement
                    (ConstStrings.Submenu);
                menuExtSub.AppendChild(submenu);
                XmlElement syncMenuItem = qbxmldoc.CreateElement
                    (ConstStrings.MenuItem);
                // Each of the three menu items pairs a MenuText with an EventTag. The tag is what
                // tells the listener which item was clicked.
                submenu.AppendChild(syncMenuItem);
                XmlElement syncMenuText = qbxmldoc.CreateElement
                    (ConstStrings.MenuText);
                syncMenuText.InnerText = ConstStrings.SyncMenu;
                syncMenuItem.AppendChild(syncMenuText);

                XmlElement syncEventTag = qbxmldoc.CreateElement
                    (ConstStrings.EventTag);
                syncEventTag.InnerText = ConstStrings.ClickSync;
                syncMenuItem.AppendChild(syncEventTag);

                XmlElement detailsMenuItem = qbxmldoc.CreateElement
                    (ConstStrings.MenuItem);
                submenu.AppendChild(detailsMenuItem);
                XmlElement detailsMenuText = qbxmldoc.CreateElement
                    (ConstStrings.MenuText);
                detailsMenuText.InnerText = ConstStrings.ViewTransactionDetailsMenu;
                detailsMenuItem.AppendChild(detailsMenuText);

                XmlElement detailsEventTag = qbxmldoc.CreateElement
                    (ConstStrings.EventTag);
                detailsEventTag.InnerText = ConstStrings.ClickViewTransactionDetails;
                detailsMenuItem.AppendChild(detailsEventTag);


                XmlElement helpMenuItem = qbxmldoc.CreateElement
                    (ConstStrings.MenuItem);
                submenu.AppendChild(helpMenuItem);
                XmlElement helpMenuText = qbxmldoc.CreateElement
                    (ConstStrings.MenuText);
                helpMenuText.InnerText = ConstStrings.HelpMenu;
                helpMenuItem.AppendChild(helpMenuText);

                XmlElement helpEventTag = qbxmldoc.CreateElement
                    (ConstStrings.EventTag);
                helpEventTag.InnerText = ConstStrings.ClickHelp;
                helpMenuItem.AppendChild(helpEventTag);


                //<UIEventSubscriptionAddRq>
                XmlElement uiEventAddRq = qbxmldoc.CreateElement
                                              (ConstStrings.UIEventSubscriptionAddRq);
                // The UI-event request is a second sibling under the same QBXMLSubscriptionMsgsRq,
                // so both subscriptions are added in one round trip and answered in one reply.
                qbxmlSubscriptionMsgsRq.AppendChild(uiEventAddRq);
                //<UIEventSubscriptionAdd>
                XmlElement uiEventAdd = qbxmldoc.CreateElement
                                            (ConstStrings.UIEventSubscriptionAdd);
                uiEventAddRq.AppendChild(uiEventAdd);
                XmlElement eventSubscriberId =
                    qbxmldoc.CreateElement(ConstStrings.SubscriberID);
                // This request uses a different subscriber ID from the menu extension, matching
                // the second query and delete entries.
                eventSubscriberId.InnerText = ConstStrings.CompanyFileEventSubscriberId;
                uiEventAdd.AppendChild(eventSubscriberId);
                //<COMCallback Info>
                XmlElement comCallbackInfoTwo =
                    qbxmldoc.CreateElement(ConstStrings.COMCallbackInfo);
                uiEventAdd.AppendChild(comCallbackInfoTwo);

                XmlElement eventAppName = qbxmldoc.CreateElement("AppName");
                eventAppName.InnerText = ConstStrings.PlugName;
                comCallbackInfoTwo.AppendChild(eventAppName);

                XmlElement eventClsid = qbxmldoc.CreateElement
                    (ConstStrings.CLSID);
                eventClsid.InnerText = ConstStrings.ListenerClsid;
                comCallbackInfoTwo.AppendChild(eventClsid);

                XmlElement deliveryPolicy = qbxmldoc.CreateElement
                    (ConstStrings.DeliveryPolicy);
                // Sets the delivery policy from ConstStrings.DeliverAlways.
                deliveryPolicy.InnerText = ConstStrings.DeliverAlways;
                uiEventAdd.AppendChild(deliveryPolicy);

                XmlElement companyFileEventSub =
                    qbxmldoc.CreateElement(ConstStrings.CompanyFileEventSubscription);
                uiEventAdd.AppendChild(companyFileEventSub);

                // Two operation elements are added, one for close and one for open, so the
                // listener is told about both company file events.
                XmlElement closeOperation = qbxmldoc.CreateElement
                    (ConstStrings.CompanyFileEventOperation);
                closeOperation.InnerText = ConstStrings.Close;
                companyFileEventSub.AppendChild(closeOperation);

                XmlElement openOperation = qbxmldoc.CreateElement
                    (ConstStrings.CompanyFileEventOperation);
                openOperation.InnerText = ConstStrings.Open;
                companyFileEventSub.AppendChild(openOperation);
            }
            catch (Exception)
            {
                // ignored
            }

            // On success this holds the declaration, the processing instruction and the QBXML
            // root, giving a complete request string.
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
            // Builds one SubscriptionDelRq for each subscriber ID, each naming its subscription
            // type. CheckStatusForAdding is not used for this reply; DelFromQB reads the two
            // responses itself.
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
                XmlElement extDelRq = qbxmldocDel.CreateElement(
                                         ConstStrings.SubscriptionDelRq);
                qbxmlSubscriptionMsgsRq.AppendChild(extDelRq);

                XmlElement extSubscriberId = qbxmldocDel.CreateElement(
                                           ConstStrings.SubscriberID);
                extSubscriberId.InnerText = ConstStrings.MenuSubscriberId;

                extDelRq.AppendChild(extSubscriberId);

                XmlElement extSubscriptionType = qbxmldocDel.CreateElement(
                                           ConstStrings.SubscriptionType);
                // The menu subscription is deleted with type ConstStrings.UIExtension, and the
                // event subscription below with ConstStrings.UI.
                extSubscriptionType.InnerText = ConstStrings.UIExtension;
                extDelRq.AppendChild(extSubscriptionType);

                // <SubscriptionDelRq>
                XmlElement eventDelRq = qbxmldocDel.CreateElement(
                                           ConstStrings.SubscriptionDelRq);
                qbxmlSubscriptionMsgsRq.AppendChild(eventDelRq);

                XmlElement eventSubscriberId = qbxmldocDel.CreateElement(
                                            ConstStrings.SubscriberID);
                eventSubscriberId.InnerText = ConstStrings.CompanyFileEventSubscriberId;
                eventDelRq.AppendChild(eventSubscriberId);

                XmlElement eventSubscriptionType = qbxmldocDel.CreateElement(
                                            ConstStrings.SubscriptionType);
                eventSubscriptionType.InnerText = ConstStrings.UI;
                eventDelRq.AppendChild(eventSubscriptionType);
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
                // The one-argument constructor means one try per step and no sleeping between
                // failures.
                ProcessQBRequest qbRequest = new ProcessQBRequest(string.Empty);
                string qbXmlRequestAdd = GetSubscriptionAddXML();
                // HandleSubProcessQBRequestNoSession opens the connection again itself and closes
                // it in its finally block.
                qbRequest.OpenQBConnection();
                string responseXmlAdd = qbRequest.HandleSubProcessQBRequestNoSession
                                            (qbXmlRequestAdd);
                // With retryTimes 1, a failed close is caught inside CloseQBConnection and not
                // rethrown.
                qbRequest.CloseQBConnection();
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
            // Created outside the try, so a failure constructing the COM processor goes up to the
            // caller instead of returning false.
            ProcessQBRequest qbRequest = new ProcessQBRequest(string.Empty);
            try
            {
                string qbXmlRequestDel = GetSubscriptionDelXML();
                qbRequest.OpenQBConnection();
                string responseXmlDel = qbRequest.HandleSubProcessQBRequestNoSession
                                            (qbXmlRequestDel);
                qbRequest.CloseQBConnection();
                XmlDocument doc = new XmlDocument();
                // An empty reply from a failed request makes LoadXml throw, so it returns false.
                doc.LoadXml(responseXmlDel);
                // The responses are read by position in document order: item 0 is taken as the
                // menu deletion and item 1 as the event deletion, matching the order of the
                // request.
                XmlNodeList delRsList = doc.GetElementsByTagName(ConstStrings.SubscriptionDelRs);
                XmlAttributeCollection extDelRsAttributes = delRsList
                        .Item(0).Attributes;


                string extDelStatusCode = extDelRsAttributes.GetNamedItem(ConstStrings.StatusCode).Value;
                // Severity and message are read and thrown away. A missing attribute still throws
                // and leads to false.
                extDelRsAttributes.GetNamedItem(ConstStrings.StatusSeverity).Value.ToString();
                extDelRsAttributes.GetNamedItem(ConstStrings.StatusMessage).Value.ToString();
                XmlAttributeCollection eventDelRsAttributes = delRsList.Item(1).Attributes;
                // The second delete response, of the UI event subscription; a missing one throws
                // and the exception path returns false.
                string eventDelStatusCode = eventDelRsAttributes.GetNamedItem(ConstStrings.StatusCode).Value;
                eventDelRsAttributes.GetNamedItem(ConstStrings.StatusSeverity).Value.ToString();
                eventDelRsAttributes.GetNamedItem(ConstStrings.StatusMessage).Value.ToString();

                //Check to see how the method process the request
                string statusCode = ConstStrings.Succeed;
                // Unlike adding, only ConstStrings.Succeed counts as success here.
                if (extDelStatusCode != statusCode || eventDelStatusCode != statusCode)
                {
                    // The whole reply XML is shown so the user can see which of the two deletions
                    // failed.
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
                // Covers parse errors, missing response nodes or attributes, and connection
                // failures alike.
                return false;
            }
            return true;
        }
    }
}
