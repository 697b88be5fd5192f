#pragma warning disable 1591

namespace NorviDex.Data.Database.PlogDataSetTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class SyncSettingTableAdapter : global::System.ComponentModel.Component {
        
        private global::System.Data.SQLite.SQLiteDataAdapter _adapter;
        
        private global::System.Data.SQLite.SQLiteConnection _connection;
        
        private global::System.Data.SQLite.SQLiteCommand[] _commandCollection;

        private bool _clearBeforeFill;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public SyncSettingTableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private global::System.Data.SQLite.SQLiteDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal global::System.Data.SQLite.SQLiteConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                this._connection = value;
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::System.Data.SQLite.SQLiteCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected global::System.Data.SQLite.SQLiteCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitAdapter() {
            this._adapter = new global::System.Data.SQLite.SQLiteDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "SyncSetting";
            tableMapping.ColumnMappings.Add("milaniacompany", "milaniacompany");
            tableMapping.ColumnMappings.Add("email", "email");
            tableMapping.ColumnMappings.Add("errorcode", "errorcode");
            tableMapping.ColumnMappings.Add("intervaltime", "intervaltime");
            tableMapping.ColumnMappings.Add("mseconds", "mseconds");
            tableMapping.ColumnMappings.Add("password", "password");
            tableMapping.ColumnMappings.Add("qbcompany", "qbcompany");
            tableMapping.ColumnMappings.Add("preseesionorgnum", "preseesionorgnum");
            tableMapping.ColumnMappings.Add("presessionid", "presessionid");
            tableMapping.ColumnMappings.Add("presessionorgnumver", "presessionorgnumver");
            tableMapping.ColumnMappings.Add("currentlogfile", "currentlogfile");
            tableMapping.ColumnMappings.Add("presessionorgname", "presessionorgname");
            tableMapping.ColumnMappings.Add("presessionbatchsize", "presessionbatchsize");
            tableMapping.ColumnMappings.Add("presessionbatchsizever", "presessionbatchsizever");
            tableMapping.ColumnMappings.Add("presessionallowed", "presessionallowed");
            tableMapping.ColumnMappings.Add("presessionallowedver", "presessionallowedver");
            tableMapping.ColumnMappings.Add("companypath", "companypath");
            tableMapping.ColumnMappings.Add("companystatus", "companystatus");
            tableMapping.ColumnMappings.Add("timecount", "timecount");
            tableMapping.ColumnMappings.Add("isshellorg", "isshellorg");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new global::System.Data.SQLite.SQLiteCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [setting] WHERE (((@IsNull_milaniacompany = 1 AND [milaniacompany] IS" +
                " NULL) OR ([milaniacompany] = @Original_milaniacompany)) AND ((@IsNull_email = 1" +
                " AND [email] IS NULL) OR ([email] = @Original_email)) AND ((@IsNull_errorcode = " +
                "1 AND [errorcode] IS NULL) OR ([errorcode] = @Original_errorcode)) AND ((@IsNull" +
                "_intervaltime = 1 AND [intervaltime] IS NULL) OR ([intervaltime] = @Original_in" +
                "tervaltime)) AND ((@IsNull_mseconds = 1 AND [mseconds] IS NULL) OR ([mseconds] " +
                "= @Original_mseconds)) AND ((@IsNull_password = 1 AND [password] IS NULL) OR ([" +
                "password] = @Original_password)) AND ((@IsNull_qbcompany = 1 AND [qbcompany] IS" +
                " NULL) OR ([qbcompany] = @Original_qbcompany)) AND ((@IsNull_preseesionorgnum =" +
                " 1 AND [preseesionorgnum] IS NULL) OR ([preseesionorgnum] = @Original_preseesion" +
                "orgnum)) AND ((@IsNull_presessionid = 1 AND [presessionid] IS NULL) OR ([presess" +
                "ionid] = @Original_presessionid)) AND ((@IsNull_presessionorgnumver = 1 AND [pre" +
                "sessionorgnumver] IS NULL) OR ([presessionorgnumver] = @Original_presessionorgnu" +
                "mver)) AND ((@IsNull_currentlogfile = 1 AND [currentlogfile] IS NULL) OR ([curre" +
                "ntlogfile] = @Original_currentlogfile)) AND ((@IsNull_presessionorgname = 1 AND " +
                "[presessionorgname] IS NULL) OR ([presessionorgname] = @Original_presessionorgna" +
                "me)) AND ((@IsNull_presessionallowed = 1 AND [presessionallowed] IS NULL) OR ([p" +
                "resessionallowed] = @Original_presessionallowed)) AND ((@IsNull_presessionallowe" +
                "dver = 1 AND [presessionallowedver] IS NULL) OR ([presessionallowedver] = @Origi" +
                "nal_presessionallowedver)) AND ((@IsNull_presessionbatchsize = 1 AND [presession" +
                "batchsize] IS NULL) OR ([presessionbatchsize] = @Original_presessionbatchsize)) " +
                "AND ((@IsNull_presessionbatchsizever = 1 AND [presessionbatchsizever] IS NULL) " +
                "OR ([presessionbatchsizever] = @Original_presessionbatchsizever)) AND ([companyp" +
                "ath] = @Original_companypath) AND ((@IsNull_companystatus = 1 AND [companystatu" +
                "s] IS NULL) OR ([companystatus] = @Original_companystatus)) AND ((@IsNull_timeco" +
                "unt = 1 AND [timecount] IS NULL) OR ([timecount] = @Original_timecount)) AND ((@" +
                "IsNull_isshellorg = 1 AND [isshellorg] IS NULL) OR ([isshellorg] = @Original_is" +
                "shellorg)))";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            global::System.Data.SQLite.SQLiteParameter param0 = new global::System.Data.SQLite.SQLiteParameter();
            param0.ParameterName = "@IsNull_milaniacompany";
            param0.DbType = global::System.Data.DbType.Int32;
            param0.DbType = global::System.Data.DbType.Int32;
            param0.SourceColumn = "milaniacompany";
            param0.SourceVersion = global::System.Data.DataRowVersion.Original;
            param0.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param0);
            global::System.Data.SQLite.SQLiteParameter param1 = new global::System.Data.SQLite.SQLiteParameter();
            param1.ParameterName = "@Original_milaniacompany";
            param1.DbType = global::System.Data.DbType.String;
            param1.SourceColumn = "milaniacompany";
            param1.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param1);
            global::System.Data.SQLite.SQLiteParameter param2 = new global::System.Data.SQLite.SQLiteParameter();
            param2.ParameterName = "@IsNull_email";
            param2.DbType = global::System.Data.DbType.Int32;
            param2.DbType = global::System.Data.DbType.Int32;
            param2.SourceColumn = "email";
            param2.SourceVersion = global::System.Data.DataRowVersion.Original;
            param2.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param2);
            global::System.Data.SQLite.SQLiteParameter param3 = new global::System.Data.SQLite.SQLiteParameter();
            param3.ParameterName = "@Original_email";
            param3.DbType = global::System.Data.DbType.String;
            param3.SourceColumn = "email";
            param3.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param3);
            global::System.Data.SQLite.SQLiteParameter param4 = new global::System.Data.SQLite.SQLiteParameter();
            param4.ParameterName = "@IsNull_errorcode";
            param4.DbType = global::System.Data.DbType.Int32;
            param4.DbType = global::System.Data.DbType.Int32;
            param4.SourceColumn = "errorcode";
            param4.SourceVersion = global::System.Data.DataRowVersion.Original;
            param4.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param4);
            global::System.Data.SQLite.SQLiteParameter param5 = new global::System.Data.SQLite.SQLiteParameter();
            param5.ParameterName = "@Original_errorcode";
            param5.DbType = global::System.Data.DbType.Int64;
            param5.DbType = global::System.Data.DbType.Int64;
            param5.SourceColumn = "errorcode";
            param5.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param5);
            global::System.Data.SQLite.SQLiteParameter param6 = new global::System.Data.SQLite.SQLiteParameter();
            param6.ParameterName = "@IsNull_intervaltime";
            param6.DbType = global::System.Data.DbType.Int32;
            param6.DbType = global::System.Data.DbType.Int32;
            param6.SourceColumn = "intervaltime";
            param6.SourceVersion = global::System.Data.DataRowVersion.Original;
            param6.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param6);
            global::System.Data.SQLite.SQLiteParameter param7 = new global::System.Data.SQLite.SQLiteParameter();
            param7.ParameterName = "@Original_intervaltime";
            param7.DbType = global::System.Data.DbType.String;
            param7.SourceColumn = "intervaltime";
            param7.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param7);
            global::System.Data.SQLite.SQLiteParameter param8 = new global::System.Data.SQLite.SQLiteParameter();
            param8.ParameterName = "@IsNull_mseconds";
            param8.DbType = global::System.Data.DbType.Int32;
            param8.DbType = global::System.Data.DbType.Int32;
            param8.SourceColumn = "mseconds";
            param8.SourceVersion = global::System.Data.DataRowVersion.Original;
            param8.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param8);
            global::System.Data.SQLite.SQLiteParameter param9 = new global::System.Data.SQLite.SQLiteParameter();
            param9.ParameterName = "@Original_mseconds";
            param9.DbType = global::System.Data.DbType.Int64;
            param9.DbType = global::System.Data.DbType.Int64;
            param9.SourceColumn = "mseconds";
            param9.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param9);
            global::System.Data.SQLite.SQLiteParameter param10 = new global::System.Data.SQLite.SQLiteParameter();
            param10.ParameterName = "@IsNull_password";
            param10.DbType = global::System.Data.DbType.Int32;
            param10.DbType = global::System.Data.DbType.Int32;
            param10.SourceColumn = "password";
            param10.SourceVersion = global::System.Data.DataRowVersion.Original;
            param10.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param10);
            global::System.Data.SQLite.SQLiteParameter param11 = new global::System.Data.SQLite.SQLiteParameter();
            param11.ParameterName = "@Original_password";
            param11.DbType = global::System.Data.DbType.String;
            param11.SourceColumn = "password";
            param11.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param11);
            global::System.Data.SQLite.SQLiteParameter param12 = new global::System.Data.SQLite.SQLiteParameter();
            param12.ParameterName = "@IsNull_qbcompany";
            param12.DbType = global::System.Data.DbType.Int32;
            param12.DbType = global::System.Data.DbType.Int32;
            param12.SourceColumn = "qbcompany";
            param12.SourceVersion = global::System.Data.DataRowVersion.Original;
            param12.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param12);
            global::System.Data.SQLite.SQLiteParameter param13 = new global::System.Data.SQLite.SQLiteParameter();
            param13.ParameterName = "@Original_qbcompany";
            param13.DbType = global::System.Data.DbType.String;
            param13.SourceColumn = "qbcompany";
            param13.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param13);
            global::System.Data.SQLite.SQLiteParameter param14 = new global::System.Data.SQLite.SQLiteParameter();
            param14.ParameterName = "@IsNull_preseesionorgnum";
            param14.DbType = global::System.Data.DbType.Int32;
            param14.DbType = global::System.Data.DbType.Int32;
            param14.SourceColumn = "preseesionorgnum";
            param14.SourceVersion = global::System.Data.DataRowVersion.Original;
            param14.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param14);
            global::System.Data.SQLite.SQLiteParameter param15 = new global::System.Data.SQLite.SQLiteParameter();
            param15.ParameterName = "@Original_preseesionorgnum";
            param15.DbType = global::System.Data.DbType.String;
            param15.SourceColumn = "preseesionorgnum";
            param15.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param15);
            global::System.Data.SQLite.SQLiteParameter param16 = new global::System.Data.SQLite.SQLiteParameter();
            param16.ParameterName = "@IsNull_presessionid";
            param16.DbType = global::System.Data.DbType.Int32;
            param16.DbType = global::System.Data.DbType.Int32;
            param16.SourceColumn = "presessionid";
            param16.SourceVersion = global::System.Data.DataRowVersion.Original;
            param16.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param16);
            global::System.Data.SQLite.SQLiteParameter param17 = new global::System.Data.SQLite.SQLiteParameter();
            param17.ParameterName = "@Original_presessionid";
            param17.DbType = global::System.Data.DbType.String;
            param17.SourceColumn = "presessionid";
            param17.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param17);
            global::System.Data.SQLite.SQLiteParameter param18 = new global::System.Data.SQLite.SQLiteParameter();
            param18.ParameterName = "@IsNull_presessionorgnumver";
            param18.DbType = global::System.Data.DbType.Int32;
            param18.DbType = global::System.Data.DbType.Int32;
            param18.SourceColumn = "presessionorgnumver";
            param18.SourceVersion = global::System.Data.DataRowVersion.Original;
            param18.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param18);
            global::System.Data.SQLite.SQLiteParameter param19 = new global::System.Data.SQLite.SQLiteParameter();
            param19.ParameterName = "@Original_presessionorgnumver";
            param19.DbType = global::System.Data.DbType.String;
            param19.SourceColumn = "presessionorgnumver";
            param19.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param19);
            global::System.Data.SQLite.SQLiteParameter param20 = new global::System.Data.SQLite.SQLiteParameter();
            param20.ParameterName = "@IsNull_currentlogfile";
            param20.DbType = global::System.Data.DbType.Int32;
            param20.DbType = global::System.Data.DbType.Int32;
            param20.SourceColumn = "currentlogfile";
            param20.SourceVersion = global::System.Data.DataRowVersion.Original;
            param20.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param20);
            global::System.Data.SQLite.SQLiteParameter param21 = new global::System.Data.SQLite.SQLiteParameter();
            param21.ParameterName = "@Original_currentlogfile";
            param21.DbType = global::System.Data.DbType.String;
            param21.SourceColumn = "currentlogfile";
            param21.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param21);
            global::System.Data.SQLite.SQLiteParameter param22 = new global::System.Data.SQLite.SQLiteParameter();
            param22.ParameterName = "@IsNull_presessionorgname";
            param22.DbType = global::System.Data.DbType.Int32;
            param22.DbType = global::System.Data.DbType.Int32;
            param22.SourceColumn = "presessionorgname";
            param22.SourceVersion = global::System.Data.DataRowVersion.Original;
            param22.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param22);
            global::System.Data.SQLite.SQLiteParameter param23 = new global::System.Data.SQLite.SQLiteParameter();
            param23.ParameterName = "@Original_presessionorgname";
            param23.DbType = global::System.Data.DbType.String;
            param23.SourceColumn = "presessionorgname";
            param23.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param23);
            global::System.Data.SQLite.SQLiteParameter param24 = new global::System.Data.SQLite.SQLiteParameter();
            param24.ParameterName = "@IsNull_presessionallowed";
            param24.DbType = global::System.Data.DbType.Int32;
            param24.DbType = global::System.Data.DbType.Int32;
            param24.SourceColumn = "presessionallowed";
            param24.SourceVersion = global::System.Data.DataRowVersion.Original;
            param24.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param24);
            global::System.Data.SQLite.SQLiteParameter param25 = new global::System.Data.SQLite.SQLiteParameter();
            param25.ParameterName = "@Original_presessionallowed";
            param25.DbType = global::System.Data.DbType.String;
            param25.SourceColumn = "presessionallowed";
            param25.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param25);
            global::System.Data.SQLite.SQLiteParameter param26 = new global::System.Data.SQLite.SQLiteParameter();
            param26.ParameterName = "@IsNull_presessionallowedver";
            param26.DbType = global::System.Data.DbType.Int32;
            param26.DbType = global::System.Data.DbType.Int32;
            param26.SourceColumn = "presessionallowedver";
            param26.SourceVersion = global::System.Data.DataRowVersion.Original;
            param26.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param26);
            global::System.Data.SQLite.SQLiteParameter param27 = new global::System.Data.SQLite.SQLiteParameter();
            param27.ParameterName = "@Original_presessionallowedver";
            param27.DbType = global::System.Data.DbType.String;
            param27.SourceColumn = "presessionallowedver";
            param27.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param27);
            global::System.Data.SQLite.SQLiteParameter param28 = new global::System.Data.SQLite.SQLiteParameter();
            param28.ParameterName = "@IsNull_presessionbatchsize";
            param28.DbType = global::System.Data.DbType.Int32;
            param28.DbType = global::System.Data.DbType.Int32;
            param28.SourceColumn = "presessionbatchsize";
            param28.SourceVersion = global::System.Data.DataRowVersion.Original;
            param28.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param28);
            global::System.Data.SQLite.SQLiteParameter param29 = new global::System.Data.SQLite.SQLiteParameter();
            param29.ParameterName = "@Original_presessionbatchsize";
            param29.DbType = global::System.Data.DbType.String;
            param29.SourceColumn = "presessionbatchsize";
            param29.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param29);
            global::System.Data.SQLite.SQLiteParameter param30 = new global::System.Data.SQLite.SQLiteParameter();
            param30.ParameterName = "@IsNull_presessionbatchsizever";
            param30.DbType = global::System.Data.DbType.Int32;
            param30.DbType = global::System.Data.DbType.Int32;
            param30.SourceColumn = "presessionbatchsizever";
            param30.SourceVersion = global::System.Data.DataRowVersion.Original;
            param30.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param30);
            global::System.Data.SQLite.SQLiteParameter param31 = new global::System.Data.SQLite.SQLiteParameter();
            param31.ParameterName = "@Original_presessionbatchsizever";
            param31.DbType = global::System.Data.DbType.String;
            param31.SourceColumn = "presessionbatchsizever";
            param31.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param31);
            global::System.Data.SQLite.SQLiteParameter param32 = new global::System.Data.SQLite.SQLiteParameter();
            param32.ParameterName = "@Original_companypath";
            param32.DbType = global::System.Data.DbType.String;
            param32.SourceColumn = "companypath";
            param32.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param32);
            global::System.Data.SQLite.SQLiteParameter param33 = new global::System.Data.SQLite.SQLiteParameter();
            param33.ParameterName = "@IsNull_companystatus";
            param33.DbType = global::System.Data.DbType.Int32;
            param33.DbType = global::System.Data.DbType.Int32;
            param33.SourceColumn = "companystatus";
            param33.SourceVersion = global::System.Data.DataRowVersion.Original;
            param33.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param33);
            global::System.Data.SQLite.SQLiteParameter param34 = new global::System.Data.SQLite.SQLiteParameter();
            param34.ParameterName = "@Original_companystatus";
            param34.DbType = global::System.Data.DbType.String;
            param34.SourceColumn = "companystatus";
            param34.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param34);
            global::System.Data.SQLite.SQLiteParameter param35 = new global::System.Data.SQLite.SQLiteParameter();
            param35.ParameterName = "@IsNull_timecount";
            param35.DbType = global::System.Data.DbType.Int32;
            param35.DbType = global::System.Data.DbType.Int32;
            param35.SourceColumn = "timecount";
            param35.SourceVersion = global::System.Data.DataRowVersion.Original;
            param35.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param35);
            global::System.Data.SQLite.SQLiteParameter param36 = new global::System.Data.SQLite.SQLiteParameter();
            param36.ParameterName = "@Original_timecount";
            param36.DbType = global::System.Data.DbType.String;
            param36.SourceColumn = "timecount";
            param36.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param36);
            global::System.Data.SQLite.SQLiteParameter param37 = new global::System.Data.SQLite.SQLiteParameter();
            param37.ParameterName = "@IsNull_isshellorg";
            param37.DbType = global::System.Data.DbType.Int32;
            param37.DbType = global::System.Data.DbType.Int32;
            param37.SourceColumn = "isshellorg";
            param37.SourceVersion = global::System.Data.DataRowVersion.Original;
            param37.SourceColumnNullMapping = true;
            this._adapter.DeleteCommand.Parameters.Add(param37);
            global::System.Data.SQLite.SQLiteParameter param38 = new global::System.Data.SQLite.SQLiteParameter();
            param38.ParameterName = "@Original_isshellorg";
            param38.DbType = global::System.Data.DbType.String;
            param38.SourceColumn = "isshellorg";
            param38.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.DeleteCommand.Parameters.Add(param38);
            this._adapter.InsertCommand = new global::System.Data.SQLite.SQLiteCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = @"INSERT INTO [setting] ([milaniacompany], [email], [errorcode], [intervaltime], [mseconds], [password], [qbcompany], [preseesionorgnum], [presessionid], [presessionorgnumver], [currentlogfile], [presessionorgname], [presessionallowed], [presessionallowedver], [presessionbatchsize], [presessionbatchsizever], [companypath], [companystatus], [timecount], [isshellorg]) VALUES (@milaniacompany, @email, @errorcode, @intervaltime, @mseconds, @password, @qbcompany, @preseesionorgnum, @presessionid, @presessionorgnumver, @currentlogfile, @presessionorgname, @presessionallowed, @presessionallowedver, @presessionbatchsize, @presessionbatchsizever, @companypath, @companystatus, @timecount, @isshellorg)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            global::System.Data.SQLite.SQLiteParameter param39 = new global::System.Data.SQLite.SQLiteParameter();
            param39.ParameterName = "@milaniacompany";
            param39.DbType = global::System.Data.DbType.String;
            param39.SourceColumn = "milaniacompany";
            this._adapter.InsertCommand.Parameters.Add(param39);
            global::System.Data.SQLite.SQLiteParameter param40 = new global::System.Data.SQLite.SQLiteParameter();
            param40.ParameterName = "@email";
            param40.DbType = global::System.Data.DbType.String;
            param40.SourceColumn = "email";
            this._adapter.InsertCommand.Parameters.Add(param40);
            global::System.Data.SQLite.SQLiteParameter param41 = new global::System.Data.SQLite.SQLiteParameter();
            param41.ParameterName = "@errorcode";
            param41.DbType = global::System.Data.DbType.Int64;
            param41.DbType = global::System.Data.DbType.Int64;
            param41.SourceColumn = "errorcode";
            this._adapter.InsertCommand.Parameters.Add(param41);
            global::System.Data.SQLite.SQLiteParameter param42 = new global::System.Data.SQLite.SQLiteParameter();
            param42.ParameterName = "@intervaltime";
            param42.DbType = global::System.Data.DbType.String;
            param42.SourceColumn = "intervaltime";
            this._adapter.InsertCommand.Parameters.Add(param42);
            global::System.Data.SQLite.SQLiteParameter param43 = new global::System.Data.SQLite.SQLiteParameter();
            param43.ParameterName = "@mseconds";
            param43.DbType = global::System.Data.DbType.Int64;
            param43.DbType = global::System.Data.DbType.Int64;
            param43.SourceColumn = "mseconds";
            this._adapter.InsertCommand.Parameters.Add(param43);
            global::System.Data.SQLite.SQLiteParameter param44 = new global::System.Data.SQLite.SQLiteParameter();
            param44.ParameterName = "@password";
            param44.DbType = global::System.Data.DbType.String;
            param44.SourceColumn = "password";
            this._adapter.InsertCommand.Parameters.Add(param44);
            global::System.Data.SQLite.SQLiteParameter param45 = new global::System.Data.SQLite.SQLiteParameter();
            param45.ParameterName = "@qbcompany";
            param45.DbType = global::System.Data.DbType.String;
            param45.SourceColumn = "qbcompany";
            this._adapter.InsertCommand.Parameters.Add(param45);
            global::System.Data.SQLite.SQLiteParameter param46 = new global::System.Data.SQLite.SQLiteParameter();
            param46.ParameterName = "@preseesionorgnum";
            param46.DbType = global::System.Data.DbType.String;
            param46.SourceColumn = "preseesionorgnum";
            this._adapter.InsertCommand.Parameters.Add(param46);
            global::System.Data.SQLite.SQLiteParameter param47 = new global::System.Data.SQLite.SQLiteParameter();
            param47.ParameterName = "@presessionid";
            param47.DbType = global::System.Data.DbType.String;
            param47.SourceColumn = "presessionid";
            this._adapter.InsertCommand.Parameters.Add(param47);
            global::System.Data.SQLite.SQLiteParameter param48 = new global::System.Data.SQLite.SQLiteParameter();
            param48.ParameterName = "@presessionorgnumver";
            param48.DbType = global::System.Data.DbType.String;
            param48.SourceColumn = "presessionorgnumver";
            this._adapter.InsertCommand.Parameters.Add(param48);
            global::System.Data.SQLite.SQLiteParameter param49 = new global::System.Data.SQLite.SQLiteParameter();
            param49.ParameterName = "@currentlogfile";
            param49.DbType = global::System.Data.DbType.String;
            param49.SourceColumn = "currentlogfile";
            this._adapter.InsertCommand.Parameters.Add(param49);
            global::System.Data.SQLite.SQLiteParameter param50 = new global::System.Data.SQLite.SQLiteParameter();
            param50.ParameterName = "@presessionorgname";
            param50.DbType = global::System.Data.DbType.String;
            param50.SourceColumn = "presessionorgname";
            this._adapter.InsertCommand.Parameters.Add(param50);
            global::System.Data.SQLite.SQLiteParameter param51 = new global::System.Data.SQLite.SQLiteParameter();
            param51.ParameterName = "@presessionallowed";
            param51.DbType = global::System.Data.DbType.String;
            param51.SourceColumn = "presessionallowed";
            this._adapter.InsertCommand.Parameters.Add(param51);
            global::System.Data.SQLite.SQLiteParameter param52 = new global::System.Data.SQLite.SQLiteParameter();
            param52.ParameterName = "@presessionallowedver";
            param52.DbType = global::System.Data.DbType.String;
            param52.SourceColumn = "presessionallowedver";
            this._adapter.InsertCommand.Parameters.Add(param52);
            global::System.Data.SQLite.SQLiteParameter param53 = new global::System.Data.SQLite.SQLiteParameter();
            param53.ParameterName = "@presessionbatchsize";
            param53.DbType = global::System.Data.DbType.String;
            param53.SourceColumn = "presessionbatchsize";
            this._adapter.InsertCommand.Parameters.Add(param53);
            global::System.Data.SQLite.SQLiteParameter param54 = new global::System.Data.SQLite.SQLiteParameter();
            param54.ParameterName = "@presessionbatchsizever";
            param54.DbType = global::System.Data.DbType.String;
            param54.SourceColumn = "presessionbatchsizever";
            this._adapter.InsertCommand.Parameters.Add(param54);
            global::System.Data.SQLite.SQLiteParameter param55 = new global::System.Data.SQLite.SQLiteParameter();
            param55.ParameterName = "@companypath";
            param55.DbType = global::System.Data.DbType.String;
            param55.SourceColumn = "companypath";
            this._adapter.InsertCommand.Parameters.Add(param55);
            global::System.Data.SQLite.SQLiteParameter param56 = new global::System.Data.SQLite.SQLiteParameter();
            param56.ParameterName = "@companystatus";
            param56.DbType = global::System.Data.DbType.String;
            param56.SourceColumn = "companystatus";
            this._adapter.InsertCommand.Parameters.Add(param56);
            global::System.Data.SQLite.SQLiteParameter param57 = new global::System.Data.SQLite.SQLiteParameter();
            param57.ParameterName = "@timecount";
            param57.DbType = global::System.Data.DbType.String;
            param57.SourceColumn = "timecount";
            this._adapter.InsertCommand.Parameters.Add(param57);
            global::System.Data.SQLite.SQLiteParameter param58 = new global::System.Data.SQLite.SQLiteParameter();
            param58.ParameterName = "@isshellorg";
            param58.DbType = global::System.Data.DbType.String;
            param58.SourceColumn = "isshellorg";
            this._adapter.InsertCommand.Parameters.Add(param58);
            this._adapter.UpdateCommand = new global::System.Data.SQLite.SQLiteCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = @"UPDATE [setting] SET [milaniacompany] = @milaniacompany, [email] = @email, [errorcode] = @errorcode, [intervaltime] = @intervaltime, [mseconds] = @mseconds, [password] = @password, [qbcompany] = @qbcompany, [preseesionorgnum] = @preseesionorgnum, [presessionid] = @presessionid, [presessionorgnumver] = @presessionorgnumver, [currentlogfile] = @currentlogfile, [presessionorgname] = @presessionorgname, [presessionallowed] = @presessionallowed, [presessionallowedver] = @presessionallowedver, [presessionbatchsize] = @presessionbatchsize, [presessionbatchsizever] = @presessionbatchsizever, [companypath] = @companypath, [companystatus] = @companystatus, [timecount] = @timecount, [isshellorg] = @isshellorg WHERE (((@IsNull_milaniacompany = 1 AND [milaniacompany] IS NULL) OR ([milaniacompany] = @Original_milaniacompany)) AND ((@IsNull_email = 1 AND [email] IS NULL) OR ([email] = @Original_email)) AND ((@IsNull_errorcode = 1 AND [errorcode] IS NULL) OR ([errorcode] = @Original_errorcode)) AND ((@IsNull_intervaltime = 1 AND [intervaltime] IS NULL) OR ([intervaltime] = @Original_intervaltime)) AND ((@IsNull_mseconds = 1 AND [mseconds] IS NULL) OR ([mseconds] = @Original_mseconds)) AND ((@IsNull_password = 1 AND [password] IS NULL) OR ([password] = @Original_password)) AND ((@IsNull_qbcompany = 1 AND [qbcompany] IS NULL) OR ([qbcompany] = @Original_qbcompany)) AND ((@IsNull_preseesionorgnum = 1 AND [preseesionorgnum] IS NULL) OR ([preseesionorgnum] = @Original_preseesionorgnum)) AND ((@IsNull_presessionid = 1 AND [presessionid] IS NULL) OR ([presessionid] = @Original_presessionid)) AND ((@IsNull_presessionorgnumver = 1 AND [presessionorgnumver] IS NULL) OR ([presessionorgnumver] = @Original_presessionorgnumver)) AND ((@IsNull_currentlogfile = 1 AND [currentlogfile] IS NULL) OR ([currentlogfile] = @Original_currentlogfile)) AND ((@IsNull_presessionorgname = 1 AND [presessionorgname] IS NULL) OR ([presessionorgname] = @Original_presessionorgname)) AND ((@IsNull_presessionallowed = 1 AND [presessionallowed] IS NULL) OR ([presessionallowed] = @Original_presessionallowed)) AND ((@IsNull_presessionallowedver = 1 AND [presessionallowedver] IS NULL) OR ([presessionallowedver] = @Original_presessionallowedver)) AND ((@IsNull_presessionbatchsize = 1 AND [presessionbatchsize] IS NULL) OR ([presessionbatchsize] = @Original_presessionbatchsize)) AND ((@IsNull_presessionbatchsizever = 1 AND [presessionbatchsizever] IS NULL) OR ([presessionbatchsizever] = @Original_presessionbatchsizever)) AND ([companypath] = @Original_companypath) AND ((@IsNull_companystatus = 1 AND [companystatus] IS NULL) OR ([companystatus] = @Original_companystatus)) AND ((@IsNull_timecount = 1 AND [timecount] IS NULL) OR ([timecount] = @Original_timecount)) AND ((@IsNull_isshellorg = 1 AND [isshellorg] IS NULL) OR ([isshellorg] = @Original_isshellorg)))";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            global::System.Data.SQLite.SQLiteParameter param59 = new global::System.Data.SQLite.SQLiteParameter();
            param59.ParameterName = "@milaniacompany";
            param59.DbType = global::System.Data.DbType.String;
            param59.SourceColumn = "milaniacompany";
            this._adapter.UpdateCommand.Parameters.Add(param59);
            global::System.Data.SQLite.SQLiteParameter param60 = new global::System.Data.SQLite.SQLiteParameter();
            param60.ParameterName = "@email";
            param60.DbType = global::System.Data.DbType.String;
            param60.SourceColumn = "email";
            this._adapter.UpdateCommand.Parameters.Add(param60);
            global::System.Data.SQLite.SQLiteParameter param61 = new global::System.Data.SQLite.SQLiteParameter();
            param61.ParameterName = "@errorcode";
            param61.DbType = global::System.Data.DbType.Int64;
            param61.DbType = global::System.Data.DbType.Int64;
            param61.SourceColumn = "errorcode";
            this._adapter.UpdateCommand.Parameters.Add(param61);
            global::System.Data.SQLite.SQLiteParameter param62 = new global::System.Data.SQLite.SQLiteParameter();
            param62.ParameterName = "@intervaltime";
            param62.DbType = global::System.Data.DbType.String;
            param62.SourceColumn = "intervaltime";
            this._adapter.UpdateCommand.Parameters.Add(param62);
            global::System.Data.SQLite.SQLiteParameter param63 = new global::System.Data.SQLite.SQLiteParameter();
            param63.ParameterName = "@mseconds";
            param63.DbType = global::System.Data.DbType.Int64;
            param63.DbType = global::System.Data.DbType.Int64;
            param63.SourceColumn = "mseconds";
            this._adapter.UpdateCommand.Parameters.Add(param63);
            global::System.Data.SQLite.SQLiteParameter param64 = new global::System.Data.SQLite.SQLiteParameter();
            param64.ParameterName = "@password";
            param64.DbType = global::System.Data.DbType.String;
            param64.SourceColumn = "password";
            this._adapter.UpdateCommand.Parameters.Add(param64);
            global::System.Data.SQLite.SQLiteParameter param65 = new global::System.Data.SQLite.SQLiteParameter();
            param65.ParameterName = "@qbcompany";
            param65.DbType = global::System.Data.DbType.String;
            param65.SourceColumn = "qbcompany";
            this._adapter.UpdateCommand.Parameters.Add(param65);
            global::System.Data.SQLite.SQLiteParameter param66 = new global::System.Data.SQLite.SQLiteParameter();
            param66.ParameterName = "@preseesionorgnum";
            param66.DbType = global::System.Data.DbType.String;
            param66.SourceColumn = "preseesionorgnum";
            this._adapter.UpdateCommand.Parameters.Add(param66);
            global::System.Data.SQLite.SQLiteParameter param67 = new global::System.Data.SQLite.SQLiteParameter();
            param67.ParameterName = "@presessionid";
            param67.DbType = global::System.Data.DbType.String;
            param67.SourceColumn = "presessionid";
            this._adapter.UpdateCommand.Parameters.Add(param67);
            global::System.Data.SQLite.SQLiteParameter param68 = new global::System.Data.SQLite.SQLiteParameter();
            param68.ParameterName = "@presessionorgnumver";
            param68.DbType = global::System.Data.DbType.String;
            param68.SourceColumn = "presessionorgnumver";
            this._adapter.UpdateCommand.Parameters.Add(param68);
            global::System.Data.SQLite.SQLiteParameter param69 = new global::System.Data.SQLite.SQLiteParameter();
            param69.ParameterName = "@currentlogfile";
            param69.DbType = global::System.Data.DbType.String;
            param69.SourceColumn = "currentlogfile";
            this._adapter.UpdateCommand.Parameters.Add(param69);
            global::System.Data.SQLite.SQLiteParameter param70 = new global::System.Data.SQLite.SQLiteParameter();
            param70.ParameterName = "@presessionorgname";
            param70.DbType = global::System.Data.DbType.String;
            param70.SourceColumn = "presessionorgname";
            this._adapter.UpdateCommand.Parameters.Add(param70);
            global::System.Data.SQLite.SQLiteParameter param71 = new global::System.Data.SQLite.SQLiteParameter();
            param71.ParameterName = "@presessionallowed";
            param71.DbType = global::System.Data.DbType.String;
            param71.SourceColumn = "presessionallowed";
            this._adapter.UpdateCommand.Parameters.Add(param71);
            global::System.Data.SQLite.SQLiteParameter param72 = new global::System.Data.SQLite.SQLiteParameter();
            param72.ParameterName = "@presessionallowedver";
            param72.DbType = global::System.Data.DbType.String;
            param72.SourceColumn = "presessionallowedver";
            this._adapter.UpdateCommand.Parameters.Add(param72);
            global::System.Data.SQLite.SQLiteParameter param73 = new global::System.Data.SQLite.SQLiteParameter();
            param73.ParameterName = "@presessionbatchsize";
            param73.DbType = global::System.Data.DbType.String;
            param73.SourceColumn = "presessionbatchsize";
            this._adapter.UpdateCommand.Parameters.Add(param73);
            global::System.Data.SQLite.SQLiteParameter param74 = new global::System.Data.SQLite.SQLiteParameter();
            param74.ParameterName = "@presessionbatchsizever";
            param74.DbType = global::System.Data.DbType.String;
            param74.SourceColumn = "presessionbatchsizever";
            this._adapter.UpdateCommand.Parameters.Add(param74);
            global::System.Data.SQLite.SQLiteParameter param75 = new global::System.Data.SQLite.SQLiteParameter();
            param75.ParameterName = "@companypath";
            param75.DbType = global::System.Data.DbType.String;
            param75.SourceColumn = "companypath";
            this._adapter.UpdateCommand.Parameters.Add(param75);
            global::System.Data.SQLite.SQLiteParameter param76 = new global::System.Data.SQLite.SQLiteParameter();
            param76.ParameterName = "@companystatus";
            param76.DbType = global::System.Data.DbType.String;
            param76.SourceColumn = "companystatus";
            this._adapter.UpdateCommand.Parameters.Add(param76);
            global::System.Data.SQLite.SQLiteParameter param77 = new global::System.Data.SQLite.SQLiteParameter();
            param77.ParameterName = "@timecount";
            param77.DbType = global::System.Data.DbType.String;
            param77.SourceColumn = "timecount";
            this._adapter.UpdateCommand.Parameters.Add(param77);
            global::System.Data.SQLite.SQLiteParameter param78 = new global::System.Data.SQLite.SQLiteParameter();
            param78.ParameterName = "@isshellorg";
            param78.DbType = global::System.Data.DbType.String;
            param78.SourceColumn = "isshellorg";
            this._adapter.UpdateCommand.Parameters.Add(param78);
            global::System.Data.SQLite.SQLiteParameter param79 = new global::System.Data.SQLite.SQLiteParameter();
            param79.ParameterName = "@IsNull_milaniacompany";
            param79.DbType = global::System.Data.DbType.Int32;
            param79.DbType = global::System.Data.DbType.Int32;
            param79.SourceColumn = "milaniacompany";
            param79.SourceVersion = global::System.Data.DataRowVersion.Original;
            param79.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param79);
            global::System.Data.SQLite.SQLiteParameter param80 = new global::System.Data.SQLite.SQLiteParameter();
            param80.ParameterName = "@Original_milaniacompany";
            param80.DbType = global::System.Data.DbType.String;
            param80.SourceColumn = "milaniacompany";
            param80.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param80);
            global::System.Data.SQLite.SQLiteParameter param81 = new global::System.Data.SQLite.SQLiteParameter();
            param81.ParameterName = "@IsNull_email";
            param81.DbType = global::System.Data.DbType.Int32;
            param81.DbType = global::System.Data.DbType.Int32;
            param81.SourceColumn = "email";
            param81.SourceVersion = global::System.Data.DataRowVersion.Original;
            param81.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param81);
            global::System.Data.SQLite.SQLiteParameter param82 = new global::System.Data.SQLite.SQLiteParameter();
            param82.ParameterName = "@Original_email";
            param82.DbType = global::System.Data.DbType.String;
            param82.SourceColumn = "email";
            param82.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param82);
            global::System.Data.SQLite.SQLiteParameter param83 = new global::System.Data.SQLite.SQLiteParameter();
            param83.ParameterName = "@IsNull_errorcode";
            param83.DbType = global::System.Data.DbType.Int32;
            param83.DbType = global::System.Data.DbType.Int32;
            param83.SourceColumn = "errorcode";
            param83.SourceVersion = global::System.Data.DataRowVersion.Original;
            param83.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param83);
            global::System.Data.SQLite.SQLiteParameter param84 = new global::System.Data.SQLite.SQLiteParameter();
            param84.ParameterName = "@Original_errorcode";
            param84.DbType = global::System.Data.DbType.Int64;
            param84.DbType = global::System.Data.DbType.Int64;
            param84.SourceColumn = "errorcode";
            param84.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param84);
            global::System.Data.SQLite.SQLiteParameter param85 = new global::System.Data.SQLite.SQLiteParameter();
            param85.ParameterName = "@IsNull_intervaltime";
            param85.DbType = global::System.Data.DbType.Int32;
            param85.DbType = global::System.Data.DbType.Int32;
            param85.SourceColumn = "intervaltime";
            param85.SourceVersion = global::System.Data.DataRowVersion.Original;
            param85.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param85);
            global::System.Data.SQLite.SQLiteParameter param86 = new global::System.Data.SQLite.SQLiteParameter();
            param86.ParameterName = "@Original_intervaltime";
            param86.DbType = global::System.Data.DbType.String;
            param86.SourceColumn = "intervaltime";
            param86.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param86);
            global::System.Data.SQLite.SQLiteParameter param87 = new global::System.Data.SQLite.SQLiteParameter();
            param87.ParameterName = "@IsNull_mseconds";
            param87.DbType = global::System.Data.DbType.Int32;
            param87.DbType = global::System.Data.DbType.Int32;
            param87.SourceColumn = "mseconds";
            param87.SourceVersion = global::System.Data.DataRowVersion.Original;
            param87.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param87);
            global::System.Data.SQLite.SQLiteParameter param88 = new global::System.Data.SQLite.SQLiteParameter();
            param88.ParameterName = "@Original_mseconds";
            param88.DbType = global::System.Data.DbType.Int64;
            param88.DbType = global::System.Data.DbType.Int64;
            param88.SourceColumn = "mseconds";
            param88.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param88);
            global::System.Data.SQLite.SQLiteParameter param89 = new global::System.Data.SQLite.SQLiteParameter();
            param89.ParameterName = "@IsNull_password";
            param89.DbType = global::System.Data.DbType.Int32;
            param89.DbType = global::System.Data.DbType.Int32;
            param89.SourceColumn = "password";
            param89.SourceVersion = global::System.Data.DataRowVersion.Original;
            param89.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param89);
            global::System.Data.SQLite.SQLiteParameter param90 = new global::System.Data.SQLite.SQLiteParameter();
            param90.ParameterName = "@Original_password";
            param90.DbType = global::System.Data.DbType.String;
            param90.SourceColumn = "password";
            param90.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param90);
            global::System.Data.SQLite.SQLiteParameter param91 = new global::System.Data.SQLite.SQLiteParameter();
            param91.ParameterName = "@IsNull_qbcompany";
            param91.DbType = global::System.Data.DbType.Int32;
            param91.DbType = global::System.Data.DbType.Int32;
            param91.SourceColumn = "qbcompany";
            param91.SourceVersion = global::System.Data.DataRowVersion.Original;
            param91.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param91);
            global::System.Data.SQLite.SQLiteParameter param92 = new global::System.Data.SQLite.SQLiteParameter();
            param92.ParameterName = "@Original_qbcompany";
            param92.DbType = global::System.Data.DbType.String;
            param92.SourceColumn = "qbcompany";
            param92.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param92);
            global::System.Data.SQLite.SQLiteParameter param93 = new global::System.Data.SQLite.SQLiteParameter();
            param93.ParameterName = "@IsNull_preseesionorgnum";
            param93.DbType = global::System.Data.DbType.Int32;
            param93.DbType = global::System.Data.DbType.Int32;
            param93.SourceColumn = "preseesionorgnum";
            param93.SourceVersion = global::System.Data.DataRowVersion.Original;
            param93.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param93);
            global::System.Data.SQLite.SQLiteParameter param94 = new global::System.Data.SQLite.SQLiteParameter();
            param94.ParameterName = "@Original_preseesionorgnum";
            param94.DbType = global::System.Data.DbType.String;
            param94.SourceColumn = "preseesionorgnum";
            param94.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param94);
            global::System.Data.SQLite.SQLiteParameter param95 = new global::System.Data.SQLite.SQLiteParameter();
            param95.ParameterName = "@IsNull_presessionid";
            param95.DbType = global::System.Data.DbType.Int32;
            param95.DbType = global::System.Data.DbType.Int32;
            param95.SourceColumn = "presessionid";
            param95.SourceVersion = global::System.Data.DataRowVersion.Original;
            param95.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param95);
            global::System.Data.SQLite.SQLiteParameter param96 = new global::System.Data.SQLite.SQLiteParameter();
            param96.ParameterName = "@Original_presessionid";
            param96.DbType = global::System.Data.DbType.String;
            param96.SourceColumn = "presessionid";
            param96.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param96);
            global::System.Data.SQLite.SQLiteParameter param97 = new global::System.Data.SQLite.SQLiteParameter();
            param97.ParameterName = "@IsNull_presessionorgnumver";
            param97.DbType = global::System.Data.DbType.Int32;
            param97.DbType = global::System.Data.DbType.Int32;
            param97.SourceColumn = "presessionorgnumver";
            param97.SourceVersion = global::System.Data.DataRowVersion.Original;
            param97.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param97);
            global::System.Data.SQLite.SQLiteParameter param98 = new global::System.Data.SQLite.SQLiteParameter();
            param98.ParameterName = "@Original_presessionorgnumver";
            param98.DbType = global::System.Data.DbType.String;
            param98.SourceColumn = "presessionorgnumver";
            param98.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param98);
            global::System.Data.SQLite.SQLiteParameter param99 = new global::System.Data.SQLite.SQLiteParameter();
            param99.ParameterName = "@IsNull_currentlogfile";
            param99.DbType = global::System.Data.DbType.Int32;
            param99.DbType = global::System.Data.DbType.Int32;
            param99.SourceColumn = "currentlogfile";
            param99.SourceVersion = global::System.Data.DataRowVersion.Original;
            param99.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param99);
            global::System.Data.SQLite.SQLiteParameter param100 = new global::System.Data.SQLite.SQLiteParameter();
            param100.ParameterName = "@Original_currentlogfile";
            param100.DbType = global::System.Data.DbType.String;
            param100.SourceColumn = "currentlogfile";
            param100.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param100);
            global::System.Data.SQLite.SQLiteParameter param101 = new global::System.Data.SQLite.SQLiteParameter();
            param101.ParameterName = "@IsNull_presessionorgname";
            param101.DbType = global::System.Data.DbType.Int32;
            param101.DbType = global::System.Data.DbType.Int32;
            param101.SourceColumn = "presessionorgname";
            param101.SourceVersion = global::System.Data.DataRowVersion.Original;
            param101.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param101);
            global::System.Data.SQLite.SQLiteParameter param102 = new global::System.Data.SQLite.SQLiteParameter();
            param102.ParameterName = "@Original_presessionorgname";
            param102.DbType = global::System.Data.DbType.String;
            param102.SourceColumn = "presessionorgname";
            param102.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param102);
            global::System.Data.SQLite.SQLiteParameter param103 = new global::System.Data.SQLite.SQLiteParameter();
            param103.ParameterName = "@IsNull_presessionallowed";
            param103.DbType = global::System.Data.DbType.Int32;
            param103.DbType = global::System.Data.DbType.Int32;
            param103.SourceColumn = "presessionallowed";
            param103.SourceVersion = global::System.Data.DataRowVersion.Original;
            param103.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param103);
            global::System.Data.SQLite.SQLiteParameter param104 = new global::System.Data.SQLite.SQLiteParameter();
            param104.ParameterName = "@Original_presessionallowed";
            param104.DbType = global::System.Data.DbType.String;
            param104.SourceColumn = "presessionallowed";
            param104.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param104);
            global::System.Data.SQLite.SQLiteParameter param105 = new global::System.Data.SQLite.SQLiteParameter();
            param105.ParameterName = "@IsNull_presessionallowedver";
            param105.DbType = global::System.Data.DbType.Int32;
            param105.DbType = global::System.Data.DbType.Int32;
            param105.SourceColumn = "presessionallowedver";
            param105.SourceVersion = global::System.Data.DataRowVersion.Original;
            param105.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param105);
            global::System.Data.SQLite.SQLiteParameter param106 = new global::System.Data.SQLite.SQLiteParameter();
            param106.ParameterName = "@Original_presessionallowedver";
            param106.DbType = global::System.Data.DbType.String;
            param106.SourceColumn = "presessionallowedver";
            param106.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param106);
            global::System.Data.SQLite.SQLiteParameter param107 = new global::System.Data.SQLite.SQLiteParameter();
            param107.ParameterName = "@IsNull_presessionbatchsize";
            param107.DbType = global::System.Data.DbType.Int32;
            param107.DbType = global::System.Data.DbType.Int32;
            param107.SourceColumn = "presessionbatchsize";
            param107.SourceVersion = global::System.Data.DataRowVersion.Original;
            param107.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param107);
            global::System.Data.SQLite.SQLiteParameter param108 = new global::System.Data.SQLite.SQLiteParameter();
            param108.ParameterName = "@Original_presessionbatchsize";
            param108.DbType = global::System.Data.DbType.String;
            param108.SourceColumn = "presessionbatchsize";
            param108.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param108);
            global::System.Data.SQLite.SQLiteParameter param109 = new global::System.Data.SQLite.SQLiteParameter();
            param109.ParameterName = "@IsNull_presessionbatchsizever";
            param109.DbType = global::System.Data.DbType.Int32;
            param109.DbType = global::System.Data.DbType.Int32;
            param109.SourceColumn = "presessionbatchsizever";
            param109.SourceVersion = global::System.Data.DataRowVersion.Original;
            param109.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param109);
            global::System.Data.SQLite.SQLiteParameter param110 = new global::System.Data.SQLite.SQLiteParameter();
            param110.ParameterName = "@Original_presessionbatchsizever";
            param110.DbType = global::System.Data.DbType.String;
            param110.SourceColumn = "presessionbatchsizever";
            param110.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param110);
            global::System.Data.SQLite.SQLiteParameter param111 = new global::System.Data.SQLite.SQLiteParameter();
            param111.ParameterName = "@Original_companypath";
            param111.DbType = global::System.Data.DbType.String;
            param111.SourceColumn = "companypath";
            param111.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param111);
            global::System.Data.SQLite.SQLiteParameter param112 = new global::System.Data.SQLite.SQLiteParameter();
            param112.ParameterName = "@IsNull_companystatus";
            param112.DbType = global::System.Data.DbType.Int32;
            param112.DbType = global::System.Data.DbType.Int32;
            param112.SourceColumn = "companystatus";
            param112.SourceVersion = global::System.Data.DataRowVersion.Original;
            param112.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param112);
            global::System.Data.SQLite.SQLiteParameter param113 = new global::System.Data.SQLite.SQLiteParameter();
            param113.ParameterName = "@Original_companystatus";
            param113.DbType = global::System.Data.DbType.String;
            param113.SourceColumn = "companystatus";
            param113.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param113);
            global::System.Data.SQLite.SQLiteParameter param114 = new global::System.Data.SQLite.SQLiteParameter();
            param114.ParameterName = "@IsNull_timecount";
            param114.DbType = global::System.Data.DbType.Int32;
            param114.DbType = global::System.Data.DbType.Int32;
            param114.SourceColumn = "timecount";
            param114.SourceVersion = global::System.Data.DataRowVersion.Original;
            param114.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param114);
            global::System.Data.SQLite.SQLiteParameter param115 = new global::System.Data.SQLite.SQLiteParameter();
            param115.ParameterName = "@Original_timecount";
            param115.DbType = global::System.Data.DbType.String;
            param115.SourceColumn = "timecount";
            param115.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param115);
            global::System.Data.SQLite.SQLiteParameter param116 = new global::System.Data.SQLite.SQLiteParameter();
            param116.ParameterName = "@IsNull_isshellorg";
            param116.DbType = global::System.Data.DbType.Int32;
            param116.DbType = global::System.Data.DbType.Int32;
            param116.SourceColumn = "isshellorg";
            param116.SourceVersion = global::System.Data.DataRowVersion.Original;
            param116.SourceColumnNullMapping = true;
            this._adapter.UpdateCommand.Parameters.Add(param116);
            global::System.Data.SQLite.SQLiteParameter param117 = new global::System.Data.SQLite.SQLiteParameter();
            param117.ParameterName = "@Original_isshellorg";
            param117.DbType = global::System.Data.DbType.String;
            param117.SourceColumn = "isshellorg";
            param117.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._adapter.UpdateCommand.Parameters.Add(param117);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitConnection() {
            this._connection = new global::System.Data.SQLite.SQLiteConnection();
            this._connection.ConnectionString = global::NorviDex.Properties.Settings.Default.ConnectionString;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::System.Data.SQLite.SQLiteCommand[2];
            this._commandCollection[0] = new global::System.Data.SQLite.SQLiteCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT milaniacompany, email, errorcode, intervaltime, mseconds, password, qbcomp" +
                "any, preseesionorgnum, presessionid, presessionorgnumver, currentlogfile, presess" +
                "ionorgname, presessionallowed, presessionallowedver, presessionbatchsize, presess" +
                "ionbatchsizever, companypath, companystatus, timecount, isshellorg FROM setting";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.SQLite.SQLiteCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = @"UPDATE setting
SET milaniacompany = @milaniacompany, email = @email, errorcode = @errorcode, 
      intervaltime = @intervaltime, mseconds = @mseconds, password = @password, 
      qbcompany = @qbcompany, preseesionorgnum = @preseesionorgnum, 
      presessionid = @presessionid, presessionorgnumver = @presessionorgnumver, 
      currentlogfile = @currentlogfile, presessionorgname = @presessionorgname, 
      presessionallowed = @presessionallowed, 
      presessionallowedver = @presessionallowedver, 
      presessionbatchsize = @presessionbatchsize, 
      presessionbatchsizever = @presessionbatchsizever, 
      companystatus = @companystatus, timecount = @timecount, 
      isshellorg = @isshellorg
WHERE (companypath = @companypath)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            global::System.Data.SQLite.SQLiteParameter param0 = new global::System.Data.SQLite.SQLiteParameter();
            param0.ParameterName = "@milaniacompany";
            param0.DbType = global::System.Data.DbType.String;
            param0.Size = 2147483647;
            param0.SourceColumn = "milaniacompany";
            this._commandCollection[1].Parameters.Add(param0);
            global::System.Data.SQLite.SQLiteParameter param1 = new global::System.Data.SQLite.SQLiteParameter();
            param1.ParameterName = "@email";
            param1.DbType = global::System.Data.DbType.String;
            param1.Size = 2147483647;
            param1.SourceColumn = "email";
            this._commandCollection[1].Parameters.Add(param1);
            global::System.Data.SQLite.SQLiteParameter param2 = new global::System.Data.SQLite.SQLiteParameter();
            param2.ParameterName = "@errorcode";
            param2.DbType = global::System.Data.DbType.Int32;
            param2.DbType = global::System.Data.DbType.Int64;
            param2.Size = 8;
            param2.SourceColumn = "errorcode";
            this._commandCollection[1].Parameters.Add(param2);
            global::System.Data.SQLite.SQLiteParameter param3 = new global::System.Data.SQLite.SQLiteParameter();
            param3.ParameterName = "@intervaltime";
            param3.DbType = global::System.Data.DbType.String;
            param3.Size = 2147483647;
            param3.SourceColumn = "intervaltime";
            this._commandCollection[1].Parameters.Add(param3);
            global::System.Data.SQLite.SQLiteParameter param4 = new global::System.Data.SQLite.SQLiteParameter();
            param4.ParameterName = "@mseconds";
            param4.DbType = global::System.Data.DbType.Int32;
            param4.DbType = global::System.Data.DbType.Int64;
            param4.Size = 8;
            param4.SourceColumn = "mseconds";
            this._commandCollection[1].Parameters.Add(param4);
            global::System.Data.SQLite.SQLiteParameter param5 = new global::System.Data.SQLite.SQLiteParameter();
            param5.ParameterName = "@password";
            param5.DbType = global::System.Data.DbType.String;
            param5.Size = 2147483647;
            param5.SourceColumn = "password";
            this._commandCollection[1].Parameters.Add(param5);
            global::System.Data.SQLite.SQLiteParameter param6 = new global::System.Data.SQLite.SQLiteParameter();
            param6.ParameterName = "@qbcompany";
            param6.DbType = global::System.Data.DbType.String;
            param6.Size = 2147483647;
            param6.SourceColumn = "qbcompany";
            this._commandCollection[1].Parameters.Add(param6);
            global::System.Data.SQLite.SQLiteParameter param7 = new global::System.Data.SQLite.SQLiteParameter();
            param7.ParameterName = "@preseesionorgnum";
            param7.DbType = global::System.Data.DbType.String;
            param7.Size = 2147483647;
            param7.SourceColumn = "preseesionorgnum";
            this._commandCollection[1].Parameters.Add(param7);
            global::System.Data.SQLite.SQLiteParameter param8 = new global::System.Data.SQLite.SQLiteParameter();
            param8.ParameterName = "@presessionid";
            param8.DbType = global::System.Data.DbType.String;
            param8.Size = 2147483647;
            param8.SourceColumn = "presessionid";
            this._commandCollection[1].Parameters.Add(param8);
            global::System.Data.SQLite.SQLiteParameter param9 = new global::System.Data.SQLite.SQLiteParameter();
            param9.ParameterName = "@presessionorgnumver";
            param9.DbType = global::System.Data.DbType.String;
            param9.Size = 2147483647;
            param9.SourceColumn = "presessionorgnumver";
            this._commandCollection[1].Parameters.Add(param9);
            global::System.Data.SQLite.SQLiteParameter param10 = new global::System.Data.SQLite.SQLiteParameter();
            param10.ParameterName = "@currentlogfile";
            param10.DbType = global::System.Data.DbType.String;
            param10.Size = 2147483647;
            param10.SourceColumn = "currentlogfile";
            this._commandCollection[1].Parameters.Add(param10);
            global::System.Data.SQLite.SQLiteParameter param11 = new global::System.Data.SQLite.SQLiteParameter();
            param11.ParameterName = "@presessionorgname";
            param11.DbType = global::System.Data.DbType.String;
            param11.Size = 2147483647;
            param11.SourceColumn = "presessionorgname";
            this._commandCollection[1].Parameters.Add(param11);
            global::System.Data.SQLite.SQLiteParameter param12 = new global::System.Data.SQLite.SQLiteParameter();
            param12.ParameterName = "@presessionallowed";
            param12.DbType = global::System.Data.DbType.String;
            param12.Size = 2147483647;
            param12.SourceColumn = "presessionallowed";
            this._commandCollection[1].Parameters.Add(param12);
            global::System.Data.SQLite.SQLiteParameter param13 = new global::System.Data.SQLite.SQLiteParameter();
            param13.ParameterName = "@presessionallowedver";
            param13.DbType = global::System.Data.DbType.String;
            param13.Size = 2147483647;
            param13.SourceColumn = "presessionallowedver";
            this._commandCollection[1].Parameters.Add(param13);
            global::System.Data.SQLite.SQLiteParameter param14 = new global::System.Data.SQLite.SQLiteParameter();
            param14.ParameterName = "@presessionbatchsize";
            param14.DbType = global::System.Data.DbType.String;
            param14.Size = 2147483647;
            param14.SourceColumn = "presessionbatchsize";
            this._commandCollection[1].Parameters.Add(param14);
            global::System.Data.SQLite.SQLiteParameter param15 = new global::System.Data.SQLite.SQLiteParameter();
            param15.ParameterName = "@presessionbatchsizever";
            param15.DbType = global::System.Data.DbType.String;
            param15.Size = 2147483647;
            param15.SourceColumn = "presessionbatchsizever";
            this._commandCollection[1].Parameters.Add(param15);
            global::System.Data.SQLite.SQLiteParameter param16 = new global::System.Data.SQLite.SQLiteParameter();
            param16.ParameterName = "@companystatus";
            param16.DbType = global::System.Data.DbType.String;
            param16.Size = 2147483647;
            param16.SourceColumn = "companystatus";
            this._commandCollection[1].Parameters.Add(param16);
            global::System.Data.SQLite.SQLiteParameter param17 = new global::System.Data.SQLite.SQLiteParameter();
            param17.ParameterName = "@timecount";
            param17.DbType = global::System.Data.DbType.String;
            param17.Size = 2147483647;
            param17.SourceColumn = "timecount";
            this._commandCollection[1].Parameters.Add(param17);
            global::System.Data.SQLite.SQLiteParameter param18 = new global::System.Data.SQLite.SQLiteParameter();
            param18.ParameterName = "@isshellorg";
            param18.DbType = global::System.Data.DbType.String;
            param18.Size = 2147483647;
            param18.SourceColumn = "isshellorg";
            this._commandCollection[1].Parameters.Add(param18);
            global::System.Data.SQLite.SQLiteParameter param19 = new global::System.Data.SQLite.SQLiteParameter();
            param19.ParameterName = "@companypath";
            param19.DbType = global::System.Data.DbType.String;
            param19.Size = 2147483647;
            param19.SourceColumn = "companypath";
            param19.SourceVersion = global::System.Data.DataRowVersion.Original;
            this._commandCollection[1].Parameters.Add(param19);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(PlogDataSet.SyncSettingDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual PlogDataSet.SyncSettingDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            PlogDataSet.SyncSettingDataTable dataTable = new PlogDataSet.SyncSettingDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(PlogDataSet.SyncSettingDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(PlogDataSet dataSet) {
            return this.Adapter.Update(dataSet, "SyncSetting");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_milaniacompany, string Original_email, System.Nullable<long> Original_errorcode, string Original_intervaltime, System.Nullable<long> Original_mseconds, string Original_password, string Original_qbcompany, string Original_preseesionorgnum, string Original_presessionid, string Original_presessionorgnumver, string Original_currentlogfile, string Original_presessionorgname, string Original_presessionallowed, string Original_presessionallowedver, string Original_presessionbatchsize, string Original_presessionbatchsizever, string Original_companypath, string Original_companystatus, string Original_timecount, string Original_isshellorg) {
            if ((Original_milaniacompany == null)) {
                this.Adapter.DeleteCommand.Parameters[0].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[0].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[1].Value = ((object)(Original_milaniacompany));
            }
            if ((Original_email == null)) {
                this.Adapter.DeleteCommand.Parameters[2].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[2].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[3].Value = ((object)(Original_email));
            }
            if ((Original_errorcode.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[4].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[5].Value = ((object)(Original_errorcode.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[4].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((Original_intervaltime == null)) {
                this.Adapter.DeleteCommand.Parameters[6].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[6].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[7].Value = ((object)(Original_intervaltime));
            }
            if ((Original_mseconds.HasValue == true)) {
                this.Adapter.DeleteCommand.Parameters[8].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[9].Value = ((object)(Original_mseconds.Value));
            }
            else {
                this.Adapter.DeleteCommand.Parameters[8].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((Original_password == null)) {
                this.Adapter.DeleteCommand.Parameters[10].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[10].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[11].Value = ((object)(Original_password));
            }
            if ((Original_qbcompany == null)) {
                this.Adapter.DeleteCommand.Parameters[12].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[12].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[13].Value = ((object)(Original_qbcompany));
            }
            if ((Original_preseesionorgnum == null)) {
                this.Adapter.DeleteCommand.Parameters[14].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[14].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[15].Value = ((object)(Original_preseesionorgnum));
            }
            if ((Original_presessionid == null)) {
                this.Adapter.DeleteCommand.Parameters[16].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[16].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[17].Value = ((object)(Original_presessionid));
            }
            if ((Original_presessionorgnumver == null)) {
                this.Adapter.DeleteCommand.Parameters[18].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[18].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[19].Value = ((object)(Original_presessionorgnumver));
            }
            if ((Original_currentlogfile == null)) {
                this.Adapter.DeleteCommand.Parameters[20].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[20].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[21].Value = ((object)(Original_currentlogfile));
            }
            if ((Original_presessionorgname == null)) {
                this.Adapter.DeleteCommand.Parameters[22].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[22].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[23].Value = ((object)(Original_presessionorgname));
            }
            if ((Original_presessionallowed == null)) {
                this.Adapter.DeleteCommand.Parameters[24].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[24].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[25].Value = ((object)(Original_presessionallowed));
            }
            if ((Original_presessionallowedver == null)) {
                this.Adapter.DeleteCommand.Parameters[26].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[26].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[27].Value = ((object)(Original_presessionallowedver));
            }
            if ((Original_presessionbatchsize == null)) {
                this.Adapter.DeleteCommand.Parameters[28].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[28].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[29].Value = ((object)(Original_presessionbatchsize));
            }
            if ((Original_presessionbatchsizever == null)) {
                this.Adapter.DeleteCommand.Parameters[30].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[30].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[31].Value = ((object)(Original_presessionbatchsizever));
            }
            if ((Original_companypath == null)) {
                throw new global::System.ArgumentNullException("Original_companypath");
            }
            else {
                this.Adapter.DeleteCommand.Parameters[32].Value = ((object)(Original_companypath));
            }
            if ((Original_companystatus == null)) {
                this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[33].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[34].Value = ((object)(Original_companystatus));
            }
            if ((Original_timecount == null)) {
                this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[35].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[36].Value = ((object)(Original_timecount));
            }
            if ((Original_isshellorg == null)) {
                this.Adapter.DeleteCommand.Parameters[37].Value = ((object)(1));
                this.Adapter.DeleteCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.DeleteCommand.Parameters[37].Value = ((object)(0));
                this.Adapter.DeleteCommand.Parameters[38].Value = ((object)(Original_isshellorg));
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string milaniacompany, string email, System.Nullable<long> errorcode, string intervaltime, System.Nullable<long> mseconds, string password, string qbcompany, string preseesionorgnum, string presessionid, string presessionorgnumver, string currentlogfile, string presessionorgname, string presessionallowed, string presessionallowedver, string presessionbatchsize, string presessionbatchsizever, string companypath, string companystatus, string timecount, string isshellorg) {
            if ((milaniacompany == null)) {
                this.Adapter.InsertCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[0].Value = ((object)(milaniacompany));
            }
            if ((email == null)) {
                this.Adapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = ((object)(email));
            }
            if ((errorcode.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[2].Value = ((object)(errorcode.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((intervaltime == null)) {
                this.Adapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[3].Value = ((object)(intervaltime));
            }
            if ((mseconds.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[4].Value = ((object)(mseconds.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((password == null)) {
                this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[5].Value = ((object)(password));
            }
            if ((qbcompany == null)) {
                this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[6].Value = ((object)(qbcompany));
            }
            if ((preseesionorgnum == null)) {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = ((object)(preseesionorgnum));
            }
            if ((presessionid == null)) {
                this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = ((object)(presessionid));
            }
            if ((presessionorgnumver == null)) {
                this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = ((object)(presessionorgnumver));
            }
            if ((currentlogfile == null)) {
                this.Adapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[10].Value = ((object)(currentlogfile));
            }
            if ((presessionorgname == null)) {
                this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = ((object)(presessionorgname));
            }
            if ((presessionallowed == null)) {
                this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[12].Value = ((object)(presessionallowed));
            }
            if ((presessionallowedver == null)) {
                this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[13].Value = ((object)(presessionallowedver));
            }
            if ((presessionbatchsize == null)) {
                this.Adapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[14].Value = ((object)(presessionbatchsize));
            }
            if ((presessionbatchsizever == null)) {
                this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = ((object)(presessionbatchsizever));
            }
            if ((companypath == null)) {
                throw new global::System.ArgumentNullException("companypath");
            }
            else {
                this.Adapter.InsertCommand.Parameters[16].Value = ((object)(companypath));
            }
            if ((companystatus == null)) {
                this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = ((object)(companystatus));
            }
            if ((timecount == null)) {
                this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = ((object)(timecount));
            }
            if ((isshellorg == null)) {
                this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[19].Value = ((object)(isshellorg));
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string milaniacompany, string email, System.Nullable<long> errorcode, string intervaltime, System.Nullable<long> mseconds, string password, string qbcompany, string preseesionorgnum, string presessionid, string presessionorgnumver, string currentlogfile, string presessionorgname, string presessionallowed, string presessionallowedver, string presessionbatchsize, string presessionbatchsizever, string companypath, string companystatus, string timecount, string isshellorg, string Original_milaniacompany, string Original_email, System.Nullable<long> Original_errorcode, string Original_intervaltime, System.Nullable<long> Original_mseconds, string Original_password, string Original_qbcompany, string Original_preseesionorgnum, string Original_presessionid, string Original_presessionorgnumver, string Original_currentlogfile, string Original_presessionorgname, string Original_presessionallowed, string Original_presessionallowedver, string Original_presessionbatchsize, string Original_presessionbatchsizever, string Original_companypath, string Original_companystatus, string Original_timecount, string Original_isshellorg) {
            if ((milaniacompany == null)) {
                this.Adapter.UpdateCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[0].Value = ((object)(milaniacompany));
            }
            if ((email == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((object)(email));
            }
            if ((errorcode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((object)(errorcode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((intervaltime == null)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((object)(intervaltime));
            }
            if ((mseconds.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((object)(mseconds.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((password == null)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((object)(password));
            }
            if ((qbcompany == null)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((object)(qbcompany));
            }
            if ((preseesionorgnum == null)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((object)(preseesionorgnum));
            }
            if ((presessionid == null)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((object)(presessionid));
            }
            if ((presessionorgnumver == null)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((object)(presessionorgnumver));
            }
            if ((currentlogfile == null)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((object)(currentlogfile));
            }
            if ((presessionorgname == null)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((object)(presessionorgname));
            }
            if ((presessionallowed == null)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((object)(presessionallowed));
            }
            if ((presessionallowedver == null)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((object)(presessionallowedver));
            }
            if ((presessionbatchsize == null)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((object)(presessionbatchsize));
            }
            if ((presessionbatchsizever == null)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((object)(presessionbatchsizever));
            }
            if ((companypath == null)) {
                throw new global::System.ArgumentNullException("companypath");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((object)(companypath));
            }
            if ((companystatus == null)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((object)(companystatus));
            }
            if ((timecount == null)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((object)(timecount));
            }
            if ((isshellorg == null)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((object)(isshellorg));
            }
            if ((Original_milaniacompany == null)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[21].Value = ((object)(Original_milaniacompany));
            }
            if ((Original_email == null)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(Original_email));
            }
            if ((Original_errorcode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[25].Value = ((object)(Original_errorcode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((Original_intervaltime == null)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(Original_intervaltime));
            }
            if ((Original_mseconds.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(Original_mseconds.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((Original_password == null)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[31].Value = ((object)(Original_password));
            }
            if ((Original_qbcompany == null)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[33].Value = ((object)(Original_qbcompany));
            }
            if ((Original_preseesionorgnum == null)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(Original_preseesionorgnum));
            }
            if ((Original_presessionid == null)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(Original_presessionid));
            }
            if ((Original_presessionorgnumver == null)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(Original_presessionorgnumver));
            }
            if ((Original_currentlogfile == null)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(Original_currentlogfile));
            }
            if ((Original_presessionorgname == null)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(Original_presessionorgname));
            }
            if ((Original_presessionallowed == null)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(Original_presessionallowed));
            }
            if ((Original_presessionallowedver == null)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(Original_presessionallowedver));
            }
            if ((Original_presessionbatchsize == null)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(Original_presessionbatchsize));
            }
            if ((Original_presessionbatchsizever == null)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(Original_presessionbatchsizever));
            }
            if ((Original_companypath == null)) {
                throw new global::System.ArgumentNullException("Original_companypath");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(Original_companypath));
            }
            if ((Original_companystatus == null)) {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(Original_companystatus));
            }
            if ((Original_timecount == null)) {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[56].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(Original_timecount));
            }
            if ((Original_isshellorg == null)) {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[58].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(Original_isshellorg));
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string milaniacompany, string email, System.Nullable<long> errorcode, string intervaltime, System.Nullable<long> mseconds, string password, string qbcompany, string preseesionorgnum, string presessionid, string presessionorgnumver, string currentlogfile, string presessionorgname, string presessionallowed, string presessionallowedver, string presessionbatchsize, string presessionbatchsizever, string companystatus, string timecount, string isshellorg, string Original_milaniacompany, string Original_email, System.Nullable<long> Original_errorcode, string Original_intervaltime, System.Nullable<long> Original_mseconds, string Original_password, string Original_qbcompany, string Original_preseesionorgnum, string Original_presessionid, string Original_presessionorgnumver, string Original_currentlogfile, string Original_presessionorgname, string Original_presessionallowed, string Original_presessionallowedver, string Original_presessionbatchsize, string Original_presessionbatchsizever, string Original_companypath, string Original_companystatus, string Original_timecount, string Original_isshellorg) {
            return this.Update(milaniacompany, email, errorcode, intervaltime, mseconds, password, qbcompany, preseesionorgnum, presessionid, presessionorgnumver, currentlogfile, presessionorgname, presessionallowed, presessionallowedver, presessionbatchsize, presessionbatchsizever, Original_companypath, companystatus, timecount, isshellorg, Original_milaniacompany, Original_email, Original_errorcode, Original_intervaltime, Original_mseconds, Original_password, Original_qbcompany, Original_preseesionorgnum, Original_presessionid, Original_presessionorgnumver, Original_currentlogfile, Original_presessionorgname, Original_presessionallowed, Original_presessionallowedver, Original_presessionbatchsize, Original_presessionbatchsizever, Original_companypath, Original_companystatus, Original_timecount, Original_isshellorg);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateRecord(string milaniacompany, string email, System.Nullable<int> errorcode, string intervaltime, System.Nullable<int> mseconds, string password, string qbcompany, string preseesionorgnum, string presessionid, string presessionorgnumver, string currentlogfile, string presessionorgname, string presessionallowed, string presessionallowedver, string presessionbatchsize, string presessionbatchsizever, string companystatus, string timecount, string isshellorg, string companypath) {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[1];
            if ((milaniacompany == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((object)(milaniacompany));
            }
            if ((email == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((object)(email));
            }
            if ((errorcode.HasValue == true)) {
                command.Parameters[2].Value = ((object)(errorcode.Value));
            }
            else {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((intervaltime == null)) {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[3].Value = ((object)(intervaltime));
            }
            if ((mseconds.HasValue == true)) {
                command.Parameters[4].Value = ((object)(mseconds.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((password == null)) {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[5].Value = ((object)(password));
            }
            if ((qbcompany == null)) {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[6].Value = ((object)(qbcompany));
            }
            if ((preseesionorgnum == null)) {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[7].Value = ((object)(preseesionorgnum));
            }
            if ((presessionid == null)) {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[8].Value = ((object)(presessionid));
            }
            if ((presessionorgnumver == null)) {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[9].Value = ((object)(presessionorgnumver));
            }
            if ((currentlogfile == null)) {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[10].Value = ((object)(currentlogfile));
            }
            if ((presessionorgname == null)) {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[11].Value = ((object)(presessionorgname));
            }
            if ((presessionallowed == null)) {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[12].Value = ((object)(presessionallowed));
            }
            if ((presessionallowedver == null)) {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[13].Value = ((object)(presessionallowedver));
            }
            if ((presessionbatchsize == null)) {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[14].Value = ((object)(presessionbatchsize));
            }
            if ((presessionbatchsizever == null)) {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[15].Value = ((object)(presessionbatchsizever));
            }
            if ((companystatus == null)) {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[16].Value = ((object)(companystatus));
            }
            if ((timecount == null)) {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[17].Value = ((object)(timecount));
            }
            if ((isshellorg == null)) {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[18].Value = ((object)(isshellorg));
            }
            if ((companypath == null)) {
                throw new global::System.ArgumentNullException("companypath");
            }
            else {
                command.Parameters[19].Value = ((object)(companypath));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
