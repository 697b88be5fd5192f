/*
 * Reads and resets per-company sync timestamps, and gathers diagnostic text about the QuickBooks
 * host, the company file and the local SQLite settings database. The string constants name
 * QuickBooks object types and serve as the keys that the type-based sync-time methods switch on,
 * with a literal "Item" used alongside them. GetSupportedXMLVersion and GetQBDInfo both send the
 * same host query through SyncUtil and parse its reply, logging parse errors instead of throwing
 * them. Sync times are read either straight from the setting table or through LastSyncTime, whose
 * changes are written only when Update is called.
 */
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Data.Database;
using NorviDex.Data.Database.PlogDataSetTableAdapters;
using NorviDex.Resources;
using Interop.QBXMLRP2;
using System;
using System.Data;
using System.Data.SQLite;
using System.Text;
using System.Xml;

namespace NorviDex.Data.QB
{
    public static class DAOPersistent
    {
        /// <summary>
        /// Type names that callers pass as the type argument; the switches compare with
        /// case-sensitive string equality, so a caller's string must match a value exactly to hit
        /// its branch.
        /// </summary>
        public const string Account = "Account";

        public const string Class = "Class";

        public const string Vendor = "Vendor";

        public const string Bill = "Bill";

        public const string BillPaymentCheck = "BillPaymentCheck";

        public const string Check = "Check";

        public const string ItemService = "ItemService";

        public const string Customer = "Customer";

        public const string BillPaymentCreditCard = "BillPaymentCreditCard";

        public const string JournalEntry = "JournalEntry";

        public const string VendorCredit = "VendorCredit";

        public const string Invoice = "Invoice";

        public const string ReceivePayment = "ReceivePayment";

        public const string CreditCardCharge = "CreditCardCharge";

        public const string CreditCardCredit = "CreditCardCredit";

        public const string PurchaseOrder = "PurchaseOrder";

        /// <summary>
        /// Matches the company path case-insensitively by lower-casing both the column and the
        /// argument. Returns null when no row matches or lastsynctime holds DB null, so callers
        /// must handle null rather than an empty string. A null companyPath throws at ToLower.
        /// </summary>
        public static string GetLastSyncTime(string companyPath)
        {
            using SQLiteConnection connection = new SQLiteConnection(SystemProperties.DataSource);
            connection.Open();
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = "SELECT * FROM setting WHERE lower(companypath) = @company";
            command.Parameters.AddWithValue("@company", companyPath.ToLower());
            using SQLiteDataReader reader = command.ExecuteReader();
            string result = null;
            // Only the first row is read; further rows with the same lower-cased path are ignored.
            if (reader.Read() && reader["lastsynctime"] != DBNull.Value)
            {
                result = (string)reader["lastsynctime"];
            }
            reader.Close();
            connection.Close();
            return result;
        }

        /// <summary>
        /// Looks the timestamp up through LastSyncTime instead of querying the table. Only six
        /// types are handled; any other, such as Bill or a misspelt name, yields an empty string,
        /// whereas the single-argument overload yields null when nothing is found.
        /// </summary>
        public static string GetLastSyncTime(string companyPath, string type)
        {
            string result = string.Empty;
            LastSyncTime lastSyncTime = new LastSyncTime(companyPath);
            switch (type)
            {
                case Account:
                    result = lastSyncTime.AccountLastSyncTime;
                    break;
                case Class:
                    result = lastSyncTime.ClassLastSyncTime;
                    break;
                case Vendor:
                    result = lastSyncTime.VendorLastSyncTime;
                    break;
                case Customer:
                    result = lastSyncTime.CustomerLastSyncTime;
                    break;
                // Item has no constant here, so this literal must match the caller's string
                // exactly.
                case "Item":
                    result = lastSyncTime.ItemLastSyncTime;
                    break;
                case Invoice:
                    result = lastSyncTime.InvoiceLastSyncTime;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Puts one type's timestamp back to the default value and then persists it. Update still
        /// runs for an unrecognised type, in which case no property was changed before the call.
        /// </summary>
        public static void ResetSyncTime(string companyPath, string type)
        {
            LastSyncTime lastSyncTime = new LastSyncTime(companyPath);
            switch (type)
            {
                case Account:
                    lastSyncTime.AccountLastSyncTime = LastSyncTime.GetDefaultTime();
                    break;
                case Class:
                    lastSyncTime.ClassLastSyncTime = LastSyncTime.GetDefaultTime();
                    break;
                case Vendor:
                    lastSyncTime.VendorLastSyncTime = LastSyncTime.GetDefaultTime();
                    break;
                case Customer:
                    lastSyncTime.CustomerLastSyncTime = LastSyncTime.GetDefaultTime();
                    break;
                case "Item":
                    lastSyncTime.ItemLastSyncTime = LastSyncTime.GetDefaultTime();
                    break;
                case Invoice:
                    lastSyncTime.InvoiceLastSyncTime = LastSyncTime.GetDefaultTime();
                    break;
            }
            lastSyncTime.Update();
        }

        /// <summary>
        /// Asks the QuickBooks host which qbXML versions it supports. Returns MaxVersion if any
        /// listed version is at least MaxVersion, otherwise DefaultVersion. For example, if the
        /// host lists three versions and only the last reaches MaxVersion, the first two fail the
        /// test and the third sets the result and ends the loop. An empty reply skips parsing, and
        /// a malformed reply or an unparsable version number is logged and leaves DefaultVersion.
        /// </summary>
        public static string GetSupportedXMLVersion()
        {
            string version = ConstStrings.DefaultVersion;
            XmlDocument xmlDocument = new XmlDocument();
            string hostResponse = SyncUtil.qbProcessXml(ConstStrings.HostQuery);
            if (!string.IsNullOrEmpty(hostResponse))
            {
                try
                {
                    xmlDocument.LoadXml(hostResponse);
                    XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(ConstStrings.SupportedQBXMLVersion);
                    if (elementsByTagName != null && elementsByTagName.Count != 0)
                    {
                        foreach (XmlNode item in elementsByTagName)
                        {
                            if (Convert.ToDouble(item.InnerText) >= Convert.ToDouble(ConstStrings.MaxVersion))
                            {
                                version = ConstStrings.MaxVersion;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SyncUtil.addThreadActionLogEntry(ex);
                }
            }
            return version;
        }

        /// <summary>
        /// Formats each HostRet element from the host reply as a "QBD Info:" heading, followed by
        /// one "Name: text" line per child element. If parsing fails, the exception is logged and
        /// whatever text was appended before it is returned. An empty reply gives an empty string.
        /// </summary>
        public static string GetQBDInfo(string path)
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlDocument xmlDocument = new XmlDocument();
            string hostResponse = SyncUtil.qbProcessXml(ConstStrings.HostQuery);
            if (!string.IsNullOrEmpty(hostResponse))
            {
                try
                {
                    xmlDocument.LoadXml(hostResponse);
                    XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("HostRet");
                    if (elementsByTagName != null && elementsByTagName.Count != 0)
                    {
                        foreach (XmlNode hostRet in elementsByTagName)
                        {
                            stringBuilder.Append("QBD Info: ");
                            stringBuilder.Append(Environment.NewLine);
                            foreach (XmlNode childNode in hostRet.ChildNodes)
                            {
                                stringBuilder.Append(childNode.Name);
                                stringBuilder.Append(": ");
                                stringBuilder.Append(childNode.InnerText);
                                stringBuilder.Append(Environment.NewLine);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SyncUtil.addThreadActionLogEntry(ex);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Opens the company file at path without requiring a particular file mode and reads the
        /// first company-name element of the reply. Any failure, including a reply without that
        /// element, is swallowed and gives an empty string.
        /// </summary>
        public static string GetQBCompanyName(string path)
        {
            string companyName = string.Empty;
            ProcessQBRequest processQBRequest = new ProcessQBRequest(path);
            string response = processQBRequest.GetCompanyName(ConstStrings.RequestHead + ConstStrings.CompanyNameQuery, QBFileMode.qbFileOpenDoNotCare);
            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(response);
                    // Item(0) is null when the element is missing, so reading InnerText throws and
                    // is caught below.
                    companyName = xmlDocument.GetElementsByTagName(ConstStrings.CompanyName).Item(0).InnerText;
                }
                catch (Exception)
                {
                }
            }
            return companyName;
        }

        /// <summary>
        /// Builds a plain-text dump of the local database for diagnostics: every column of every
        /// SyncTime row, then only four named columns of each SyncSetting row, with one output line
        /// per row.
        /// </summary>
        public static string getPlogInfo()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("Plog.db3 Contents: ").Append(Environment.NewLine);
            SyncTimeTableAdapter syncTimeTableAdapter = new SyncTimeTableAdapter();
            // Each adapter gets its own connection; Fill opens a closed connection itself and
            // closes it again afterwards.
            syncTimeTableAdapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
            PlogDataSet.SyncTimeDataTable syncTimeTable = new PlogDataSet.SyncTimeDataTable();
            syncTimeTableAdapter.Fill(syncTimeTable);
            stringBuilder.Append("Table Name: ").Append(syncTimeTable.TableName).Append(Environment.NewLine);
            foreach (DataRow row in syncTimeTable.Rows)
            {
                // ItemArray and Columns share the same order, so the running index pairs each
                // value with its column name.
                int columnIndex = 0;
                object[] values = row.ItemArray;
                foreach (object value in values)
                {
                    string columnName = syncTimeTable.Columns[columnIndex++].ToString();
                    stringBuilder.Append(columnName).Append(": ").Append(value)
                        .Append(" ");
                }
                stringBuilder.Append(Environment.NewLine);
            }
            SyncSettingTableAdapter syncSettingTableAdapter = new SyncSettingTableAdapter();
            syncSettingTableAdapter.Connection = new SQLiteConnection(SystemProperties.DataSource);
            PlogDataSet.SyncSettingDataTable syncSettingTable = new PlogDataSet.SyncSettingDataTable();
            syncSettingTableAdapter.Fill(syncSettingTable);
            stringBuilder.Append("Table Name: ").Append(syncSettingTable.TableName).Append(Environment.NewLine);
            foreach (DataRow row in syncSettingTable.Rows)
            {
                int columnIndex = 0;
                object[] values = row.ItemArray;
                foreach (object value in values)
                {
                    string columnName = syncSettingTable.Columns[columnIndex++].ToString();
                    // Whitelist of setting columns; a column added to the table stays out of the
                    // dump until it is named here.
                    if (columnName.Equals("milaniacompany") || columnName.Equals("email") || columnName.Equals("qbcompany") || columnName.Equals("companypath"))
                    {
                        stringBuilder.Append(columnName).Append(": ").Append(value)
                            .Append(" ");
                    }
                }
                stringBuilder.Append(Environment.NewLine);
            }
            return stringBuilder.ToString();
        }
    }
}
