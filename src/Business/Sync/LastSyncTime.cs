/*
 * Keeps, per company file, the sync state of six entity kinds (account, class, vendor, customer,
 * item, invoice) in rows of a SQLite SyncTime table, keyed by entity type name and lowercased
 * company path. The constructor fills the table, starts every field at a default time and then
 * overrides fields with the non-empty values of any matching row. Setters record the current
 * daylight-saving state beside each last sync time, and getters use it to shift the stored time
 * back by an hour. Update writes all six rows back, inserting those that are missing. Static
 * helpers format times with the standard, non-daylight UTC offset appended.
 */
namespace NorviDex.Business.Sync
{
    using NorviDex.Common;
    using NorviDex.Common.Type;
    using NorviDex.Data.Database;
    using PlogDataSetTableAdapters = NorviDex.Data.Database.PlogDataSetTableAdapters;
    using NorviDex.Resources;
    using System;
    using System.Data;

    public class LastSyncTime
    {
        /// <summary>
        /// Each entity has four fields: last sync time (text with the offset appended), start time
        /// of the current run, synced flag held as a "True"/"False" string, and the daylight state
        /// recorded when the last sync time was set.
        /// </summary>
        private string accountCurrentStartSyncTime;
        private bool accountIsDaylight;
        private string accountIsSynced;
        private string accountSyncTime;
        private string classCurrentStartSyncTime;
        private bool classIsDaylight;
        private string classIsSynced;
        private string classSyncTime;
        private string customerCurrentStartSyncTime;
        private bool customerIsDaylight;
        private string customerIsSynced;
        private string customerSyncTime;
        /// <summary>
        /// Separates the time-format message from the inner exception text in Update.
        /// </summary>
        private const string ENTER = "\r\n";
        private string invoiceCurrentStartSyncTime;
        private bool invoiceIsDaylight;
        private string invoiceIsSynced;
        private string invoiceSyncTime;
        private string itemCurrentStartSyncTime;
        private bool itemIsDaylight;
        private string itemIsSynced;
        private string itemSyncTime;
        /// <summary>
        /// Lowercased company path; it is the second key column of every row this instance reads or
        /// writes.
        /// </summary>
        private string mCompany;
        /// <summary>
        /// Instance adapter whose connection is set in InitializeLastSyncTime. Update reuses it, so
        /// that method must have run first, which the constructor guarantees.
        /// </summary>
        private PlogDataSetTableAdapters.SyncTimeTableAdapter syncTimeTA;
        /// <summary>
        /// Local copy of the whole table, used only to test whether a key exists; it is refilled
        /// before each such check.
        /// </summary>
        private PlogDataSet.SyncTimeDataTable syncTimeTable;
        private string vendorCurrentStartSyncTime;
        private bool vendorIsDaylight;
        private string vendorIsSynced;
        private string vendorSyncTime;

        /// <summary>
        /// Any failure while loading is thrown on, so no partly loaded object is used or written
        /// back. The synced flags are set first.
        /// </summary>
        public LastSyncTime(string qbFilePath)
        {
            this.syncTimeTA = new PlogDataSetTableAdapters.SyncTimeTableAdapter();
            this.syncTimeTable = new PlogDataSet.SyncTimeDataTable();
            try
            {
                this.vendorIsSynced = ConstStrings.False;
                this.classIsSynced = ConstStrings.False;
                this.accountIsSynced = ConstStrings.False;
                this.customerIsSynced = ConstStrings.False;
                this.itemIsSynced = ConstStrings.False;
                this.invoiceIsSynced = ConstStrings.False;
                this.InitializeLastSyncTime(qbFilePath);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Side effect: resets the daylight flags of account, class, vendor and customer to the
        /// current DST state. Item and invoice flags are left as they are.
        /// </summary>
        public string GetInitialTime()
        {
            this.accountIsDaylight = this.classIsDaylight = this.vendorIsDaylight = this.customerIsDaylight = DateTime.Now.IsDaylightSavingTime();
            return GetDefaultTime();
        }
        /// <summary>
        /// Parses ConstStrings.InitialDateTime, converts it to local time and appends the standard
        /// offset. The date is fixed and the offset ignores daylight saving, so repeated calls in
        /// one time zone return the same string. IsSyncedBefore relies on that when it compares
        /// stored times with this value.
        /// </summary>
        public static string GetDefaultTime()
        {
            DateTime time = Convert.ToDateTime(ConstStrings.InitialDateTime);
            // Unless the parsed value already has Local kind, ToLocalTime treats it as UTC.
            time = time.ToLocalTime();
            return (time.ToString(ConstStrings.DateFormat) + GetStandardTimezone());
        }
        /// <summary>
        /// Formats t with ConstStrings.TimezoneUsed, reads hours and minutes from the text after
        /// the first space, and removes the daylight shift so the result is the standard offset.
        /// </summary>
        private static string GetStandardTimezoneImpl(DateTime t)
        {
            // Split on ConstStrings.Space, take the second piece, then split that on
            // ConstStrings.Colon. If the format yields no space or no colon, the indexing throws
            // IndexOutOfRangeException.
            string[] offsetParts = t.ToString(ConstStrings.TimezoneUsed).Split(ConstStrings.Space.ToCharArray())[1].Split(ConstStrings.Colon.ToCharArray());
            int timezoneHours = Convert.ToInt32(offsetParts[0]);
            int minutes = Convert.ToInt32(offsetParts[1]);
            TimeZone current = TimeZone.CurrentTimeZone;
            // For example, if the text after the space reads +02:00 while daylight saving is in
            // effect with a one-hour delta, the hours become 2 − 1 = 1. Only the whole-hour part
            // of the delta is subtracted.
            if (current.IsDaylightSavingTime(t))
            {
                TimeSpan delta = current.GetDaylightChanges(t.Year).Delta;
                timezoneHours -= delta.Hours;
            }
            // A negative hours value already prints its own minus sign, so the plus sign is
            // dropped in that case only.
            string sign = ConstStrings.Plus;
            if (timezoneHours < 0)
            {
                sign = string.Empty;
            }
            return (sign + timezoneHours.ToString(ConstStrings.TwoDigitFormat) + ConstStrings.Colon + minutes.ToString(ConstStrings.TwoDigitFormat));
        }
        /// <summary>
        /// Uses the current moment, so the daylight correction follows today's state.
        /// </summary>
        public static string GetStandardTimezone()
        {
            return GetStandardTimezoneImpl(DateTime.Now);
        }

        /// <summary>
        /// Sets every field to its default first, then overrides it only from a matching row with a
        /// non-empty column. An entity with no row therefore keeps the default time and a False
        /// flag.
        /// </summary>
        private void InitializeLastSyncTime(string company)
        {

            // A new connection is created each time; the adapter is reused by Update.
            this.syncTimeTA.Connection = new System.Data.SQLite.SQLiteConnection(SystemProperties.DataSource);
            // The company path is lowercased so that the key matches the one used by Update and by
            // Delete, which lowercases too.
            this.mCompany = company.ToLower();
            // The whole table is loaded, and Rows.Find then looks up each entity locally. Find
            // requires a primary key on the table.
            this.syncTimeTA.Fill(this.syncTimeTable);
            // GetInitialTime also sets the daylight flags of account, class, vendor and customer.
            // The item and invoice flags keep false unless a row supplies them.
            string initialTime = this.GetInitialTime();
            this.accountSyncTime = initialTime;
            this.classSyncTime = initialTime;
            this.vendorSyncTime = initialTime;
            this.customerSyncTime = initialTime;
            this.itemSyncTime = initialTime;
            this.invoiceSyncTime = initialTime;
            this.accountCurrentStartSyncTime = initialTime;
            this.classCurrentStartSyncTime = initialTime;
            this.vendorCurrentStartSyncTime = initialTime;
            this.customerCurrentStartSyncTime = initialTime;
            this.itemCurrentStartSyncTime = initialTime;
            this.invoiceCurrentStartSyncTime = initialTime;
            this.accountIsSynced = false.ToString();
            this.classIsSynced = false.ToString();
            this.vendorIsSynced = false.ToString();
            this.customerIsSynced = false.ToString();
            this.itemIsSynced = false.ToString();
            this.invoiceIsSynced = false.ToString();
            DataRow row = null;
            // Key values must follow the primary-key column order: entity type name first, then
            // company.
            object[] keyValues = new object[] { QBType.Account.ToString(), this.mCompany };
            row = this.syncTimeTable.Rows.Find(keyValues);
            if (row != null)
            {
                // The direct string cast assumes the column is never DBNull. A DBNull throws, and
                // the constructor throws it on.
                if (((string)row[ConstStrings.LastSyncTime]) != string.Empty)
                {
                    this.accountSyncTime = (string)row[ConstStrings.LastSyncTime];
                }
                if (((string)row[ConstStrings.IsSynced]) != string.Empty)
                {
                    this.accountIsSynced = (string)row[ConstStrings.IsSynced];
                }
                if (((string)row[ConstStrings.CurrentStartTime]) != string.Empty)
                {
                    this.accountCurrentStartSyncTime = (string)row[ConstStrings.CurrentStartTime];
                }
                if (((string)row[ConstStrings.IsDaylightSaving]) != string.Empty)
                {
                    this.accountIsDaylight = Convert.ToBoolean(row[ConstStrings.IsDaylightSaving]);
                }
            }
            // Class, vendor, customer, item and invoice below repeat the account pattern with
            // their own key and fields.
            keyValues = new object[] { QBType.Class.ToString(), this.mCompany };
            row = this.syncTimeTable.Rows.Find(keyValues);
            if (row != null)
            {
                if (((string)row[ConstStrings.LastSyncTime]) != string.Empty)
                {
                    this.classSyncTime = (string)row[ConstStrings.LastSyncTime];
                }
                if (((string)row[ConstStrings.IsSynced]) != string.Empty)
                {
                    this.classIsSynced = (string)row[ConstStrings.IsSynced];
                }
                if (((string)row[ConstStrings.CurrentStartTime]) != string.Empty)
                {
                    this.classCurrentStartSyncTime = (string)row[ConstStrings.CurrentStartTime];
                }
                if (((string)row[ConstStrings.IsDaylightSaving]) != string.Empty)
                {
                    this.classIsDaylight = Convert.ToBoolean(row[ConstStrings.IsDaylightSaving]);
                }
            }
            keyValues = new object[] { QBType.Vendor.ToString(), this.mCompany };
            row = this.syncTimeTable.Rows.Find(keyValues);
            if (row != null)
            {
                if (((string)row[ConstStrings.LastSyncTime]) != string.Empty)
                {
                    this.vendorSyncTime = (string)row[ConstStrings.LastSyncTime];
                }
                if (((string)row[ConstStrings.IsSynced]) != string.Empty)
                {
                    this.vendorIsSynced = (string)row[ConstStrings.IsSynced];
                }
                if (((string)row[ConstStrings.CurrentStartTime]) != string.Empty)
                {
                    this.vendorCurrentStartSyncTime = (string)row[ConstStrings.CurrentStartTime];
                }
                if (((string)row[ConstStrings.IsDaylightSaving]) != string.Empty)
                {
                    this.vendorIsDaylight = Convert.ToBoolean(row[ConstStrings.IsDaylightSaving]);
                }
            }
            keyValues = new object[] { QBType.Customer.ToString(), this.mCompany };
            row = this.syncTimeTable.Rows.Find(keyValues);
            if (row != null)
            {
                if (((string)row[ConstStrings.LastSyncTime]) != string.Empty)
                {
                    this.customerSyncTime = (string)row[ConstStrings.LastSyncTime];
                }
                if (((string)row[ConstStrings.IsSynced]) != string.Empty)
                {
                    this.customerIsSynced = (string)row[ConstStrings.IsSynced];
                }
                if (((string)row[ConstStrings.CurrentStartTime]) != string.Empty)
                {
                    this.customerCurrentStartSyncTime = (string)row[ConstStrings.CurrentStartTime];
                }
                if (((string)row[ConstStrings.IsDaylightSaving]) != string.Empty)
                {
                    this.customerIsDaylight = Convert.ToBoolean(row[ConstStrings.IsDaylightSaving]);
                }
            }
            keyValues = new object[] { QBType.Item.ToString(), this.mCompany };
            row = this.syncTimeTable.Rows.Find(keyValues);
            if (row != null)
            {
                if (((string)row[ConstStrings.LastSyncTime]) != string.Empty)
                {
                    this.itemSyncTime = (string)row[ConstStrings.LastSyncTime];
                }
                if (((string)row[ConstStrings.IsSynced]) != string.Empty)
                {
                    this.itemIsSynced = (string)row[ConstStrings.IsSynced];
                }
                if (((string)row[ConstStrings.CurrentStartTime]) != string.Empty)
                {
                    this.itemCurrentStartSyncTime = (string)row[ConstStrings.CurrentStartTime];
                }
                if (((string)row[ConstStrings.IsDaylightSaving]) != string.Empty)
                {
                    this.itemIsDaylight = Convert.ToBoolean(row[ConstStrings.IsDaylightSaving]);
                }
            }
            keyValues = new object[] { QBType.Invoice.ToString(), this.mCompany };
            row = this.syncTimeTable.Rows.Find(keyValues);
            if (row != null)
            {
                if (((string)row[ConstStrings.LastSyncTime]) != string.Empty)
                {
                    this.invoiceSyncTime = (string)row[ConstStrings.LastSyncTime];
                }
                if (((string)row[ConstStrings.IsSynced]) != string.Empty)
                {
                    this.invoiceIsSynced = (string)row[ConstStrings.IsSynced];
                }
                if (((string)row[ConstStrings.CurrentStartTime]) != string.Empty)
                {
                    this.invoiceCurrentStartSyncTime = (string)row[ConstStrings.CurrentStartTime];
                }
                if (((string)row[ConstStrings.IsDaylightSaving]) != string.Empty)
                {
                    this.invoiceIsDaylight = Convert.ToBoolean(row[ConstStrings.IsDaylightSaving]);
                }
            }
        }

        /// <summary>
        /// Current local time with the standard offset. Any exception during formatting is
        /// swallowed and an empty string is returned.
        /// </summary>
        public static string GetDateTime()
        {
            string str = string.Empty;
            try
            {
                str = DateTime.Now.ToString(ConstStrings.DateFormat) + GetStandardTimezone();
            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// Removes the rows of one company path through the shared static adapter. It returns true
        /// only when the adapter reports at least 3 affected rows. Any exception yields false.
        /// </summary>
        public static bool Delete(string companyPath)
        {
            bool flag = false;
            try
            {
                syncTimeTADelete.Connection = new System.Data.SQLite.SQLiteConnection(SystemProperties.DataSource);
                flag = syncTimeTADelete.DeleteRecord(companyPath.ToLower()) >= 3;
            }
            catch (Exception)
            {
            }
            return flag;
        }
        /// <summary>
        /// Sets the last sync time of the entity that matches the given sync type, which also
        /// records the current daylight state. It then calls Update, which writes all six rows, not
        /// just that one.
        /// </summary>
        public void markUploadComplete(SyncType entity, string time)
        {
            object syncTypeEnum = entity.getSyncTypeByEnumOrgType();
            // If getSyncTypeByEnumOrgType returns anything other than a SyncTypeEnum, control
            // falls through to the throw below.
            if(syncTypeEnum is SyncTypeEnum syncTypeValue) {
                switch (syncTypeValue)
                {
                    case SyncTypeEnum.account:
                        this.AccountLastSyncTime = time;
                        this.Update();
                        break;
                    // department is stored in the class fields.
                    case SyncTypeEnum.department:
                        this.ClassLastSyncTime = time;
                        this.Update();
                        break;
                    case SyncTypeEnum.vendor:
                        this.VendorLastSyncTime = time;
                        this.Update();
                        break;
                    case SyncTypeEnum.customer:
                        this.CustomerLastSyncTime = time;
                        this.Update();
                        break;
                    case SyncTypeEnum.item:
                        this.ItemLastSyncTime = time;
                        this.Update();
                        break;
                    case SyncTypeEnum.invoice:
                        this.InvoiceLastSyncTime = time;
                        this.Update();
                        break;
                    // Any SyncTypeEnum value without a case here, for example a value added later,
                    // throws with the entity name.
                    default:
                        throw new Exception("unrecognized SyncType: " + entity.getEntityName());
                }
                return;
            }
            throw new Exception("unrecognized SyncType: " + entity.getEntityName());

        }


        /// <summary>
        /// Parses the stored text and converts it to local time. If the time was stored during
        /// daylight saving, it subtracts one fixed hour, then appends today's standard offset. For
        /// example, a stored value read as 14:30 with isDaylight true is returned as 13:30 plus
        /// that offset. Text that cannot be parsed throws FormatException from the getter.
        /// </summary>
        private string GetDateTimeByTimezone(string originalTime, bool isDaylight)
        {
            DateTime time = Convert.ToDateTime(originalTime);
            time = time.ToLocalTime();
            if (isDaylight)
            {
                TimeSpan span = new TimeSpan(1, 0, 0);
                time = time.Subtract(span);
            }
            return (time.ToString(ConstStrings.DateFormat) + GetStandardTimezone());
        }

        /// <summary>
        /// Writes the in-memory state of all six entities. Each entity gets UpdateLastSyncTime if
        /// its row exists and Insert otherwise. Every boolean is written as its ToString text.
        /// </summary>
        public void Update()
        {
            try
            {
                // Insert and UpdateLastSyncTime are called on the adapter, not on syncTimeTable.
                // The table is refilled here so that Find sees rows inserted by earlier calls;
                // without it, a second Update could insert the same key again.
                this.syncTimeTA.Fill(this.syncTimeTable);
                object[] keyValues = new object[] { QBType.Account.ToString(), this.mCompany };
                if (this.syncTimeTable.Rows.Find(keyValues) != null)
                {
                    this.syncTimeTA.UpdateLastSyncTime(this.accountSyncTime, this.accountCurrentStartSyncTime, this.accountIsSynced, this.accountIsDaylight.ToString(), QBType.Account.ToString(), this.mCompany);
                }
                else
                {
                    this.syncTimeTA.Insert(QBType.Account.ToString(), this.mCompany, this.accountSyncTime, this.accountCurrentStartSyncTime, this.accountIsSynced, this.accountIsDaylight.ToString());
                }
                keyValues = new object[] { QBType.Class.ToString(), this.mCompany };
                if (this.syncTimeTable.Rows.Find(keyValues) != null)
                {
                    this.syncTimeTA.UpdateLastSyncTime(this.classSyncTime, this.classCurrentStartSyncTime, this.classIsSynced, this.classIsDaylight.ToString(), QBType.Class.ToString(), this.mCompany);
                }
                else
                {
                    this.syncTimeTA.Insert(QBType.Class.ToString(), this.mCompany, this.classSyncTime, this.classCurrentStartSyncTime, this.classIsSynced, this.classIsDaylight.ToString());
                }
                keyValues = new object[] { QBType.Vendor.ToString(), this.mCompany };
                if (this.syncTimeTable.Rows.Find(keyValues) != null)
                {
                    this.syncTimeTA.UpdateLastSyncTime(this.vendorSyncTime, this.vendorCurrentStartSyncTime, this.vendorIsSynced, this.vendorIsDaylight.ToString(), QBType.Vendor.ToString(), this.mCompany);
                }
                else
                {
                    this.syncTimeTA.Insert(QBType.Vendor.ToString(), this.mCompany, this.vendorSyncTime, this.vendorCurrentStartSyncTime, this.vendorIsSynced, this.vendorIsDaylight.ToString());
                }
                keyValues = new object[] { QBType.Customer.ToString(), this.mCompany };
                if (this.syncTimeTable.Rows.Find(keyValues) != null)
                {
                    this.syncTimeTA.UpdateLastSyncTime(this.customerSyncTime, this.customerCurrentStartSyncTime, this.customerIsSynced, this.customerIsDaylight.ToString(), QBType.Customer.ToString(), this.mCompany);
                }
                else
                {
                    this.syncTimeTA.Insert(QBType.Customer.ToString(), this.mCompany, this.customerSyncTime, this.customerCurrentStartSyncTime, this.customerIsSynced, this.customerIsDaylight.ToString());
                }
                keyValues = new object[] { QBType.Item.ToString(), this.mCompany };
                if (this.syncTimeTable.Rows.Find(keyValues) != null)
                {
                    this.syncTimeTA.UpdateLastSyncTime(this.itemSyncTime, this.itemCurrentStartSyncTime, this.itemIsSynced, this.itemIsDaylight.ToString(), QBType.Item.ToString(), this.mCompany);
                }
                else
                {
                    this.syncTimeTA.Insert(QBType.Item.ToString(), this.mCompany, this.itemSyncTime, this.itemCurrentStartSyncTime, this.itemIsSynced, this.itemIsDaylight.ToString());
                }
                keyValues = new object[] { QBType.Invoice.ToString(), this.mCompany };
                if (this.syncTimeTable.Rows.Find(keyValues) != null)
                {
                    this.syncTimeTA.UpdateLastSyncTime(this.invoiceSyncTime, this.invoiceCurrentStartSyncTime, this.invoiceIsSynced, this.invoiceIsDaylight.ToString(), QBType.Invoice.ToString(), this.mCompany);
                }
                else
                {
                    this.syncTimeTA.Insert(QBType.Invoice.ToString(), this.mCompany, this.invoiceSyncTime, this.invoiceCurrentStartSyncTime, this.invoiceIsSynced, this.invoiceIsDaylight.ToString());
                }
            }
            catch (FormatException exception)
            {
                // A FormatException is rethrown as a plain Exception whose message starts with
                // ConstStrings.TimeFormatError.
                throw new Exception(string.Concat(ConstStrings.TimeFormatError, ENTER, exception.Message));
            }
            catch (Exception ex)
            {
                // Any other failure is rethrown as a plain Exception carrying only the original
                // message, so callers cannot catch it by its original type.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Compares the raw stored strings, not the converted getter values, with GetDefaultTime().
        /// </summary>
        public bool IsSyncedBefore
        {
            get
            {
                string initialTime = GetDefaultTime();
                // True only when account, class and vendor all differ from the default. Customer,
                // item and invoice are not checked.
                return ((this.accountSyncTime != initialTime) && ((this.classSyncTime != initialTime) && (this.vendorSyncTime != initialTime)));
            }
        }
        /// <summary>
        /// Each LastSyncTime getter returns the stored time adjusted through GetDateTimeByTimezone
        /// with that entity's daylight flag, so it can differ from the value last set.
        /// </summary>
        public string VendorLastSyncTime
        {
            get
            {
                return this.GetDateTimeByTimezone(this.vendorSyncTime, this.vendorIsDaylight);
            }
            set
            {
                // The value is stored as given, without conversion, and the daylight flag records
                // the state at the moment of setting. Each LastSyncTime setter works this way.
                this.vendorSyncTime = value;
                this.vendorIsDaylight = DateTime.Now.IsDaylightSavingTime();
            }
        }
        public string ClassLastSyncTime
        {
            get
            {
                return this.GetDateTimeByTimezone(this.classSyncTime, this.classIsDaylight);
            }
            set
            {
                this.classSyncTime = value;
                this.classIsDaylight = DateTime.Now.IsDaylightSavingTime();
            }
        }
        public string AccountLastSyncTime
        {
            get
            {
                return this.GetDateTimeByTimezone(this.accountSyncTime, this.accountIsDaylight);
            }
            set
            {
                this.accountSyncTime = value;
                this.accountIsDaylight = DateTime.Now.IsDaylightSavingTime();
            }
        }
        public string CustomerLastSyncTime
        {
            get
            {
                return this.GetDateTimeByTimezone(this.customerSyncTime, this.customerIsDaylight);
            }
            set
            {
                this.customerSyncTime = value;
                this.customerIsDaylight = DateTime.Now.IsDaylightSavingTime();
            }
        }
        public string ItemLastSyncTime
        {
            get
            {
                return this.GetDateTimeByTimezone(this.itemSyncTime, this.itemIsDaylight);
            }
            set
            {
                this.itemSyncTime = value;
                this.itemIsDaylight = DateTime.Now.IsDaylightSavingTime();
            }
        }
        public string InvoiceLastSyncTime
        {
            get
            {
                return this.GetDateTimeByTimezone(this.invoiceSyncTime, this.invoiceIsDaylight);
            }
            set
            {
                this.invoiceSyncTime = value;
                this.invoiceIsDaylight = DateTime.Now.IsDaylightSavingTime();
            }
        }
        /// <summary>
        /// The IsSynced properties keep the flag as text so it can be written to the table as is.
        /// </summary>
        public bool AccountIsSynced
        {
            get
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case and returns false
                // for null. Any other text from the table throws FormatException.
                return Convert.ToBoolean(this.accountIsSynced);
            }
            set
            {
                this.accountIsSynced = value.ToString();
            }
        }
        public bool VendorIsSynced
        {
            get
            {
                return Convert.ToBoolean(this.vendorIsSynced);
            }
            set
            {
                this.vendorIsSynced = value.ToString();
            }
        }
        public bool ClassIsSynced
        {
            get
            {
                return Convert.ToBoolean(this.classIsSynced);
            }
            set
            {
                this.classIsSynced = value.ToString();
            }
        }
        public bool CustomerIsSynced
        {
            get
            {
                return Convert.ToBoolean(this.customerIsSynced);
            }
            set
            {
                this.customerIsSynced = value.ToString();
            }
        }
        public bool ItemIsSynced
        {
            get
            {
                return Convert.ToBoolean(this.itemIsSynced);
            }
            set
            {
                this.itemIsSynced = value.ToString();
            }
        }
        public bool InvoiceIsSynced
        {
            get
            {
                return Convert.ToBoolean(this.invoiceIsSynced);
            }
            set
            {
                this.invoiceIsSynced = value.ToString();
            }
        }
        /// <summary>
        /// The CurrentStartSyncTime properties pass the raw text through in both directions, with
        /// no timezone adjustment, unlike the LastSyncTime properties.
        /// </summary>
        public string VendorCurrentStartSyncTime
        {
            get
            {
                return this.vendorCurrentStartSyncTime;
            }
            set
            {
                this.vendorCurrentStartSyncTime = value;
            }
        }
        public string ClassCurrentStartSyncTime
        {
            get
            {
                return this.classCurrentStartSyncTime;
            }
            set
            {
                this.classCurrentStartSyncTime = value;
            }
        }
        public string AccountCurrentStartSyncTime
        {
            get
            {
                return this.accountCurrentStartSyncTime;
            }
            set
            {
                this.accountCurrentStartSyncTime = value;
            }
        }
        public string CustomerCurrentStartSyncTime
        {
            get
            {
                return this.customerCurrentStartSyncTime;
            }
            set
            {
                this.customerCurrentStartSyncTime = value;
            }
        }
        public string ItemCurrentStartSyncTime
        {
            get
            {
                return this.itemCurrentStartSyncTime;
            }
            set
            {
                this.itemCurrentStartSyncTime = value;
            }
        }
        public string InvoiceCurrentStartSyncTime
        {
            get
            {
                return this.invoiceCurrentStartSyncTime;
            }
            set
            {
                this.invoiceCurrentStartSyncTime = value;
            }
        }

        /// <summary>
        /// Shared by every call to the static Delete. Delete assigns it a new connection each time.
        /// </summary>
        private static PlogDataSetTableAdapters.SyncTimeTableAdapter syncTimeTADelete = new PlogDataSetTableAdapters.SyncTimeTableAdapter();
    }

}
