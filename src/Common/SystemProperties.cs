/*
 * Holds process-wide settings in static fields that the static constructor fills once, before any
 * member is first used. The constructor derives the file paths from the workspace directory. It
 * creates the XML config file if it is absent, seeding it from a backup file when one exists. It
 * then reads the settings in init and initializes the database file; any failure in these steps
 * shows an error box and exits the process. init also adds missing domain-address and debug
 * elements to the config and saves the file. Most getters return cached values, while the version
 * and registry getters read live on each call, and the two diagnostic methods gather them all for
 * display.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using NorviDex.Resources;
using System.Collections.Generic;
using NorviDex.Data.Database;

namespace NorviDex.Common
{
    public class SystemProperties
    {
		/// <summary>
		/// These fields stay empty or false until the static constructor sets them; the
		/// config-derived ones keep those defaults if no config file is found when init runs.
		/// </summary>
		private static string workSpaceDirectory = String.Empty;
        private static string configFile = String.Empty;
        private static string configBackup = String.Empty;
        private static string hostname = String.Empty;
        private static string onlinehelp = String.Empty;
        private static string timeout = String.Empty;
        private static string upgradepath = String.Empty;
        private static bool isDebugMode = false;
        private static bool isErrorOccurs = false;
        private static string domainAddress = String.Empty;
        private static string dbFilePath = String.Empty;
        private static string dataSource = String.Empty;
        private static string assemblyVersion = String.Empty;
        private static string logDirectory = String.Empty;
        public static readonly string SyncAppWindowName = "Sync Dashboard";
        public static readonly string SyncAppName = "MilaNiaDashboard";
        private const string ENTER = "\r\n";

        /// <summary>
        /// The path fields must be set first because InitializeConfigFile, CreateConfigFile and
        /// init all read configFile and workSpaceDirectory. The second
        /// UserFolder.WorkSpaceDirectory read repeats the registry lookup and folder creation.
        /// </summary>
        static SystemProperties()
        {
            try
            {
                workSpaceDirectory = UserFolder.WorkSpaceDirectory;
                configFile = workSpaceDirectory + ConstStrings.ConfigFile;
                configBackup = workSpaceDirectory + ConstStrings.ConfigBackup;
                dbFilePath = workSpaceDirectory + ConstStrings.PlogFile;
                dataSource = ConstStrings.DataSource + dbFilePath;
                assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                logDirectory = UserFolder.WorkSpaceDirectory + ConstStrings.Logs;

                InitializeConfigFile();
                init();
                DBFile.InitializeDBFile();
            }
            catch (Exception e)
            {
                // init shows its own message box and then rethrows, so a config error shows two
                // boxes before the process exits. For a TypeInitializationException the inner
                // exception's message is shown instead of the wrapper's.
                String message = (e is TypeInitializationException) ? e.InnerException.Message : e.Message;
                MessageBox.Show("Failed to read and initialize System Properties..." + "\n"
                    + message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Environment.Exit does not return, so no caller goes on with a half-set class
                // after a failure here.
                Environment.Exit(-1);
            }
        }

        public static string ConfigFilePath
        {
            get { return configFile; }
        }

		public static string WorkSpaceDirectory
        {
            get
            {
                return workSpaceDirectory;
            }
        }

        public static string OnlineHelp
        {
            get
            {
                return onlinehelp;
            }
        }

        public static string HostName
        {
            get
            {
                return hostname;
            }
        }

        public static string TimeOut
        {
            get
            {
                return timeout;
            }
        }

        public static string UpgradePath
        {
            get
            {
                return upgradepath;
            }
        }

        public static bool IsDebugMode
        {
            get
            {
                return isDebugMode;
            }
        }

        public static string DomainAddress
        {
            get
            {
                return domainAddress;
            }
        }

        public bool IsErrorOccurs
        {
            get
            {
                return isErrorOccurs;
            }
        }

        public static string DBFilePath
        {
            get
            {
                return dbFilePath;
            }

        }
        public static string DataSource
        {
            get
            {
                return dataSource;
            }
        }

        public static string AssemblyVersion
        {
            get
            {
                return assemblyVersion;
            }
        }

        public static string LogDirectory
        {
            get
            {
                return logDirectory;
            }
        }

        public static string WindowsVersion
        {
            get
            {
                return Environment.OSVersion.VersionString;
            }
        }

        public static string DotNetVersion
        {
            get
            {
                return Environment.Version.ToString();
            }
        }

        /// <summary>
        /// Reads the default (unnamed) value of the user-folder key under HKEY_CURRENT_USER on
        /// every access. A missing key returns an empty string, and so does a missing value,
        /// because Convert.ToString(null) gives an empty string. The key is disposed after the
        /// read.
        /// </summary>
        public static string DataFolderSettingRegCurrentUser
        {
            get
            {
                Microsoft.Win32.RegistryKey regKeyMilania
                     = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConstStrings.UserFolderKey);
                if (regKeyMilania == null)
                    return "";
                using (regKeyMilania)
                    return Convert.ToString(regKeyMilania.GetValue(String.Empty));
            }
        }

        /// <summary>
        /// Same lookup as the current-user property, but under HKEY_LOCAL_MACHINE.
        /// </summary>
        public static string DataFolderRegLocalMachine
        {
            get
            {
                Microsoft.Win32.RegistryKey regKeyMilania
                   = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ConstStrings.UserFolderKey);
                if (regKeyMilania == null)
                    return "";
                using (regKeyMilania)
                    return Convert.ToString(regKeyMilania.GetValue(String.Empty));
            }
        }

        /// <summary>
        /// A SortedDictionary orders entries by key with the default string comparer, so they come
        /// out alphabetically rather than in the order written here. A duplicate key in this
        /// initializer would throw on every call. Building it reads the registry twice.
        /// </summary>
        public static SortedDictionary<string, string> getDiagnosticProperties()
        {
            return new SortedDictionary<string, string>
            {
                    {"WorkSpaceDirectory",WorkSpaceDirectory},
                    {"ConfigFilePath",ConfigFilePath},
                    {"OnlineHelp",OnlineHelp},
                    {"HostName",HostName},
                    {"TimeOut",TimeOut},
                    {"UpgradePath",UpgradePath},
                    {"DomainAddress",DomainAddress},
                    {"DbFilePath",DBFilePath},
                    {"DataSource",DataSource},
                    {"AssemblyVersion",AssemblyVersion},
                    {"LogDirectory",LogDirectory},
                    {"WindowsVersion",WindowsVersion},
                    {"DotNetVersion",DotNetVersion},
                    {"DataFolderSettingRegCurrentUser",DataFolderSettingRegCurrentUser},
                    {"DataFolderRegLocalMachine",DataFolderRegLocalMachine}
            };
        }

        /// <summary>
        /// Produces a header line and then one "Key: Value" line per property, each ended by
        /// Environment.NewLine; for example, "HostName: " followed by the host name.
        /// </summary>
        public static string getDiagnosticInfo()
        {
            StringBuilder props = new StringBuilder();
            props.Append("Diagnostics Properties: ").Append(Environment.NewLine);
            var diagnosticProperties = SystemProperties.getDiagnosticProperties();
            foreach (var e in diagnosticProperties)
            {
                props.Append(e.Key).Append(": ").Append(e.Value).Append(Environment.NewLine);
            }
            return props.ToString();
        }


        /// <summary>
        /// read config file ON RESTART
        /// </summary>
        private static void init()
        {
            try
            {
                // If the config file is absent, nothing is read and every setting keeps its empty
                // or false default.
                if (IsConfigFileExisting())
                {
                    var config = new XmlDocument();
                    config.Load(configFile);
                    // Each lookup takes the first element with that tag name. If the element is
                    // missing, the [0] indexer returns null and reading InnerText throws, which
                    // lands in the catch below.
                    onlinehelp = config.DocumentElement.GetElementsByTagName(ConstStrings.OnLineHelp)[0].InnerText;
                    hostname = config.DocumentElement.GetElementsByTagName(ConstStrings.HostName)[0].InnerText;
                    timeout = config.DocumentElement.GetElementsByTagName(ConstStrings.TimeOut)[0].InnerText;
                    upgradepath = config.DocumentElement.GetElementsByTagName(ConstStrings.PlugInUpgradeURL)[0].InnerText;

                    //  temporary solution to provide access to domain name of host
                    if (config.GetElementsByTagName(ConstStrings.DomainAddress).Count == 0)
                    {
                        // The new element is placed right after the first upgrade-URL element
                        // inside the first application-settings element, and the file is saved at
                        // once so later runs take the else branch. InsertAfter throws if that
                        // upgrade-URL element is not a direct child of the settings element.
                        var appSettings
                            = config.GetElementsByTagName(ConstStrings.ApplicationSettings)[0];//root element
                        var orderNextNode = config.DocumentElement.GetElementsByTagName(ConstStrings.PlugInUpgradeURL);//next node
                        var newdomainAddressElem = config.CreateNode(ConstStrings.Element,ConstStrings.DomainAddress, null);
                        newdomainAddressElem.InnerText = ConstStrings.DomainAddressValue;
                        appSettings.InsertAfter(newdomainAddressElem, orderNextNode[0]);
                        config.Save(configFile);
                        domainAddress = ConstStrings.DomainAddressValue;
                    }
                    else 
                    {
                        domainAddress = config.GetElementsByTagName(ConstStrings.DomainAddress)[0].InnerText;
                    }

                    if (config.DocumentElement.GetElementsByTagName(ConstStrings.Debug).Count == 0)
                    {
                        var appSettings
                                = config.GetElementsByTagName(ConstStrings.ApplicationSettings)[0];//root element
                        // This step anchors on the domain-address element that the block above
                        // guarantees, so the two blocks must stay in this order; the debug element
                        // is inserted right after it and written as "False".
                        var orderNextNode = config.DocumentElement.GetElementsByTagName(ConstStrings.DomainAddress);//next node
                        var newdebugElement = config.CreateNode(ConstStrings.Element, ConstStrings.Debug, null);
                        newdebugElement.InnerText = false.ToString();
                        appSettings.InsertAfter(newdebugElement, orderNextNode[0]);
                        config.Save(configFile);
                        isDebugMode = false;
                    }
                    else
                    {
                        String isdebug = config.DocumentElement.GetElementsByTagName(ConstStrings.Debug)[0].InnerText;
                        // Only "true" or "false", in any letter case, is accepted; for example,
                        // "TRUE" parses to true. Any other text leaves isDebugMode false instead
                        // of throwing.
                        if (isdebug.ToLower() == false.ToString().ToLower()
                            || isdebug.ToLower() == true.ToString().ToLower())
                        {
                            isDebugMode = Boolean.Parse(isdebug);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // After this box, the flag is set and the exception is rethrown, so the static
                // constructor shows its own box and exits.
                MessageBox.Show(ConstStrings.ErrorInConfigFile + ENTER +
                                   ConstStrings.CorrectFileOrReinstall + ENTER +
                                   ConstStrings.Detail + ENTER +
                                   e.Message,
                               ConstStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                isErrorOccurs = true;

                throw e;
            }
        }


        /// <summary>
        /// Check config.xml exiting
        /// </summary>
        /// <returns>boolean</returns>
        public static bool IsConfigFileExisting()
        {
            return File.Exists(configFile);
        }

        /// <summary>
        /// CREATE CONFIG FILE ON FIRST RUN
        /// Create config.xml file if this file doesn't
        /// exist in application data folder
        /// </summary>
        private static bool CreateConfigFile()
        {
            // The directory is created first because StreamWriter does not create missing folders.
            if (!Directory.Exists(workSpaceDirectory))
            {
                Directory.CreateDirectory(workSpaceDirectory);
            }

            // The new file starts with the text of ConstStrings.CreatingConfigFile, and any backup
            // values are then copied in. The method returns true whatever UpdateConfigFile
            // reports.
            var configWriter = new StreamWriter(configFile);
            configWriter.WriteLine(ConstStrings.CreatingConfigFile);
            configWriter.Flush();
            configWriter.Close();

            UpdateConfigFile();
            return true;
        }

        /// <summary>
        /// If the backup config file exists, copy the values of its settings into the matching
        /// elements of config.xml.
        /// </summary>
        private static bool UpdateConfigFile()
        {
            var isSuccessful = false;
            try
            {
                if (File.Exists(configBackup))
                {
                    var backupDoc = new XmlDocument();
                    var configDoc = new XmlDocument();
                    backupDoc.Load(configBackup);
                    configDoc.Load(configFile);

                    //iterate all the nods in backup
                    foreach (XmlNode cNode in backupDoc.DocumentElement.FirstChild.ChildNodes)
                    {
                        // Only the children of the backup root's first child are read, and each
                        // updates only the first element of the same tag name already in
                        // config.xml. For example, a backup HostName value replaces the text of
                        // config's first HostName element, while a backup element with no match is
                        // dropped. A load or parse error is swallowed before Save, which leaves
                        // config.xml unchanged.
                        if (configDoc.DocumentElement.GetElementsByTagName(cNode.Name).Count > 0)
                        {
                            configDoc.DocumentElement.GetElementsByTagName(cNode.Name)[0].InnerText = cNode.InnerText;
                        }
                    }

                    configDoc.Save(configFile);
                }
            }
            catch (Exception)
            {
            }

            return isSuccessful;

        }

        /// <summary>
        /// To control creating the config file in the workspace
        /// </summary>
        private static void InitializeConfigFile()
        {
            // An existing config file is never overwritten; a new one is created only when none
            // exists.
            if (!IsConfigFileExisting())
                CreateConfigFile();
        }
    }
}
