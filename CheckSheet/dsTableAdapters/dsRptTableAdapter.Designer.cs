namespace CheckSheet.dsTableAdapters {

/// <summary>
///Represents the connection and commands used to retrieve and save data.
///</summary>
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
[global::System.ComponentModel.ToolboxItem(true)]
[global::System.ComponentModel.DataObjectAttribute(true)]
[global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
    ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
public class dsRptTableAdapter : global::System.ComponentModel.Component {
        
    private global::System.Data.SqlClient.SqlDataAdapter _adapter;
        
    private global::System.Data.SqlClient.SqlConnection _connection;
        
    private global::System.Data.SqlClient.SqlTransaction _transaction;
        
    private global::System.Data.SqlClient.SqlCommand[] _commandCollection;
        
    private bool _clearBeforeFill;
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public dsRptTableAdapter() {
        this.ClearBeforeFill = true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    protected internal global::System.Data.SqlClient.SqlDataAdapter Adapter {
        get {
            if ((this._adapter == null)) {
                this.InitAdapter();
            }
            return this._adapter;
        }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    internal global::System.Data.SqlClient.SqlConnection Connection {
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
                    this.CommandCollection[i].Connection = value;
                }
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    internal global::System.Data.SqlClient.SqlTransaction Transaction {
        get {
            return this._transaction;
        }
        set {
            this._transaction = value;
            for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                this.CommandCollection[i].Transaction = this._transaction;
            }
            if (((this.Adapter != null) 
                        && (this.Adapter.DeleteCommand != null))) {
                this.Adapter.DeleteCommand.Transaction = this._transaction;
            }
            if (((this.Adapter != null) 
                        && (this.Adapter.InsertCommand != null))) {
                this.Adapter.InsertCommand.Transaction = this._transaction;
            }
            if (((this.Adapter != null) 
                        && (this.Adapter.UpdateCommand != null))) {
                this.Adapter.UpdateCommand.Transaction = this._transaction;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    protected global::System.Data.SqlClient.SqlCommand[] CommandCollection {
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
        this._adapter = new global::System.Data.SqlClient.SqlDataAdapter();
        global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
        tableMapping.SourceTable = "Table";
        tableMapping.DataSetTable = "dsRpt";
        tableMapping.ColumnMappings.Add("linegroupcode", "linegroupcode");
        tableMapping.ColumnMappings.Add("linename", "linename");
        tableMapping.ColumnMappings.Add("model", "model");
        tableMapping.ColumnMappings.Add("partnumber", "partnumber");
        tableMapping.ColumnMappings.Add("machineid", "machineid");
        tableMapping.ColumnMappings.Add("machinename", "machinename");
        tableMapping.ColumnMappings.Add("inspectid", "inspectid");
        tableMapping.ColumnMappings.Add("equid", "equid");
        tableMapping.ColumnMappings.Add("itemno", "itemno");
        tableMapping.ColumnMappings.Add("itemname", "itemname");
        tableMapping.ColumnMappings.Add("whoid", "whoid");
        tableMapping.ColumnMappings.Add("whochecklist", "whochecklist");
        tableMapping.ColumnMappings.Add("freqid", "freqid");
        tableMapping.ColumnMappings.Add("frequency", "frequency");
        tableMapping.ColumnMappings.Add("howcheck", "howcheck");
        tableMapping.ColumnMappings.Add("criteriatext", "criteriatext");
        tableMapping.ColumnMappings.Add("criteriamin", "criteriamin");
        tableMapping.ColumnMappings.Add("criteriamax", "criteriamax");
        tableMapping.ColumnMappings.Add("unitid", "unitid");
        tableMapping.ColumnMappings.Add("unit", "unit");
        tableMapping.ColumnMappings.Add("flagdel", "flagdel");
        tableMapping.ColumnMappings.Add("create_user", "create_user");
        tableMapping.ColumnMappings.Add("create_datetime", "create_datetime");
        tableMapping.ColumnMappings.Add("update_user", "update_user");
        tableMapping.ColumnMappings.Add("update_datetime", "update_datetime");
        tableMapping.ColumnMappings.Add("input_method", "input_method");
        tableMapping.ColumnMappings.Add("input_x", "input_x");
        tableMapping.ColumnMappings.Add("input_type", "input_type");
        tableMapping.ColumnMappings.Add("inspection_type", "inspection_type");
        tableMapping.ColumnMappings.Add("hd1", "hd1");
        tableMapping.ColumnMappings.Add("hd2", "hd2");
        tableMapping.ColumnMappings.Add("hd3", "hd3");
        tableMapping.ColumnMappings.Add("hd4", "hd4");
        tableMapping.ColumnMappings.Add("hd5", "hd5");
        tableMapping.ColumnMappings.Add("hd6", "hd6");
        tableMapping.ColumnMappings.Add("hd7", "hd7");
        tableMapping.ColumnMappings.Add("hd8", "hd8");
        tableMapping.ColumnMappings.Add("hd9", "hd9");
        tableMapping.ColumnMappings.Add("hd10", "hd10");
        tableMapping.ColumnMappings.Add("d1", "d1");
        tableMapping.ColumnMappings.Add("d2", "d2");
        tableMapping.ColumnMappings.Add("d3", "d3");
        tableMapping.ColumnMappings.Add("d4", "d4");
        tableMapping.ColumnMappings.Add("d5", "d5");
        tableMapping.ColumnMappings.Add("d6", "d6");
        tableMapping.ColumnMappings.Add("d7", "d7");
        tableMapping.ColumnMappings.Add("d8", "d8");
        tableMapping.ColumnMappings.Add("d9", "d9");
        tableMapping.ColumnMappings.Add("d10", "d10");
        tableMapping.ColumnMappings.Add("n1", "n1");
        tableMapping.ColumnMappings.Add("n2", "n2");
        tableMapping.ColumnMappings.Add("n3", "n3");
        tableMapping.ColumnMappings.Add("n4", "n4");
        tableMapping.ColumnMappings.Add("n5", "n5");
        tableMapping.ColumnMappings.Add("n6", "n6");
        tableMapping.ColumnMappings.Add("n7", "n7");
        tableMapping.ColumnMappings.Add("n8", "n8");
        tableMapping.ColumnMappings.Add("n9", "n9");
        tableMapping.ColumnMappings.Add("n10", "n10");
        tableMapping.ColumnMappings.Add("chkd1", "chkd1");
        tableMapping.ColumnMappings.Add("appd1", "appd1");
        tableMapping.ColumnMappings.Add("appd2", "appd2");
        tableMapping.ColumnMappings.Add("appd3", "appd3");
        tableMapping.ColumnMappings.Add("appd4", "appd4");
        tableMapping.ColumnMappings.Add("appd5", "appd5");
        tableMapping.ColumnMappings.Add("appd6", "appd6");
        tableMapping.ColumnMappings.Add("appd7", "appd7");
        tableMapping.ColumnMappings.Add("appd8", "appd8");
        tableMapping.ColumnMappings.Add("appd9", "appd9");
        tableMapping.ColumnMappings.Add("appd10", "appd10");
        tableMapping.ColumnMappings.Add("appn1", "appn1");
        tableMapping.ColumnMappings.Add("appn2", "appn2");
        tableMapping.ColumnMappings.Add("appn3", "appn3");
        tableMapping.ColumnMappings.Add("appn4", "appn4");
        tableMapping.ColumnMappings.Add("appn5", "appn5");
        tableMapping.ColumnMappings.Add("appn6", "appn6");
        tableMapping.ColumnMappings.Add("appn7", "appn7");
        tableMapping.ColumnMappings.Add("appn8", "appn8");
        tableMapping.ColumnMappings.Add("appn9", "appn9");
        tableMapping.ColumnMappings.Add("appn10", "appn10");
        tableMapping.ColumnMappings.Add("modeltype", "modeltype");
        tableMapping.ColumnMappings.Add("chkd2", "chkd2");
        tableMapping.ColumnMappings.Add("chkd3", "chkd3");
        tableMapping.ColumnMappings.Add("chkd4", "chkd4");
        tableMapping.ColumnMappings.Add("chkd5", "chkd5");
        tableMapping.ColumnMappings.Add("chkd6", "chkd6");
        tableMapping.ColumnMappings.Add("chkd7", "chkd7");
        tableMapping.ColumnMappings.Add("chkd8", "chkd8");
        tableMapping.ColumnMappings.Add("chkd9", "chkd9");
        tableMapping.ColumnMappings.Add("chkd10", "chkd10");
        tableMapping.ColumnMappings.Add("chkn1", "chkn1");
        tableMapping.ColumnMappings.Add("chkn2", "chkn2");
        tableMapping.ColumnMappings.Add("chkn3", "chkn3");
        tableMapping.ColumnMappings.Add("chkn4", "chkn4");
        tableMapping.ColumnMappings.Add("chkn5", "chkn5");
        tableMapping.ColumnMappings.Add("chkn6", "chkn6");
        tableMapping.ColumnMappings.Add("chkn7", "chkn7");
        tableMapping.ColumnMappings.Add("chkn8", "chkn8");
        tableMapping.ColumnMappings.Add("chkn9", "chkn9");
        tableMapping.ColumnMappings.Add("chkn10", "chkn10");
        tableMapping.ColumnMappings.Add("hd11", "hd11");
        tableMapping.ColumnMappings.Add("hd12", "hd12");
        tableMapping.ColumnMappings.Add("hd13", "hd13");
        tableMapping.ColumnMappings.Add("hd14", "hd14");
        tableMapping.ColumnMappings.Add("d11", "d11");
        tableMapping.ColumnMappings.Add("d12", "d12");
        tableMapping.ColumnMappings.Add("d13", "d13");
        tableMapping.ColumnMappings.Add("d14", "d14");
        tableMapping.ColumnMappings.Add("n11", "n11");
        tableMapping.ColumnMappings.Add("n12", "n12");
        tableMapping.ColumnMappings.Add("n13", "n13");
        tableMapping.ColumnMappings.Add("n14", "n14");
        tableMapping.ColumnMappings.Add("chkd11", "chkd11");
        tableMapping.ColumnMappings.Add("chkd12", "chkd12");
        tableMapping.ColumnMappings.Add("chkd13", "chkd13");
        tableMapping.ColumnMappings.Add("chkd14", "chkd14");
        tableMapping.ColumnMappings.Add("chkn11", "chkn11");
        tableMapping.ColumnMappings.Add("chkn12", "chkn12");
        tableMapping.ColumnMappings.Add("chkn13", "chkn13");
        tableMapping.ColumnMappings.Add("chkn14", "chkn14");
        tableMapping.ColumnMappings.Add("appd11", "appd11");
        tableMapping.ColumnMappings.Add("appd12", "appd12");
        tableMapping.ColumnMappings.Add("appd13", "appd13");
        tableMapping.ColumnMappings.Add("appd14", "appd14");
        tableMapping.ColumnMappings.Add("appn11", "appn11");
        tableMapping.ColumnMappings.Add("appn12", "appn12");
        tableMapping.ColumnMappings.Add("appn13", "appn13");
        tableMapping.ColumnMappings.Add("appn14", "appn14");
        tableMapping.ColumnMappings.Add("partno_hd", "partno_hd");
        tableMapping.ColumnMappings.Add("partname_hd", "partname_hd");
        tableMapping.ColumnMappings.Add("icsno", "icsno");
        tableMapping.ColumnMappings.Add("icsname", "icsname");
        tableMapping.ColumnMappings.Add("report_type", "report_type");
        tableMapping.ColumnMappings.Add("hd15", "hd15");
        tableMapping.ColumnMappings.Add("hd17", "hd17");
        tableMapping.ColumnMappings.Add("hd18", "hd18");
        tableMapping.ColumnMappings.Add("hd19", "hd19");
        tableMapping.ColumnMappings.Add("hd20", "hd20");
        tableMapping.ColumnMappings.Add("d15", "d15");
        tableMapping.ColumnMappings.Add("d16", "d16");
        tableMapping.ColumnMappings.Add("d17", "d17");
        tableMapping.ColumnMappings.Add("d18", "d18");
        tableMapping.ColumnMappings.Add("d19", "d19");
        tableMapping.ColumnMappings.Add("d20", "d20");
        tableMapping.ColumnMappings.Add("n15", "n15");
        tableMapping.ColumnMappings.Add("n16", "n16");
        tableMapping.ColumnMappings.Add("n17", "n17");
        tableMapping.ColumnMappings.Add("n18", "n18");
        tableMapping.ColumnMappings.Add("n19", "n19");
        tableMapping.ColumnMappings.Add("n20", "n20");
        tableMapping.ColumnMappings.Add("chkd15", "chkd15");
        tableMapping.ColumnMappings.Add("chkd16", "chkd16");
        tableMapping.ColumnMappings.Add("chkd17", "chkd17");
        tableMapping.ColumnMappings.Add("chkd18", "chkd18");
        tableMapping.ColumnMappings.Add("chkd19", "chkd19");
        tableMapping.ColumnMappings.Add("chkd20", "chkd20");
        tableMapping.ColumnMappings.Add("chkn15", "chkn15");
        tableMapping.ColumnMappings.Add("chkn16", "chkn16");
        tableMapping.ColumnMappings.Add("chkn17", "chkn17");
        tableMapping.ColumnMappings.Add("chkn18", "chkn18");
        tableMapping.ColumnMappings.Add("chkn19", "chkn19");
        tableMapping.ColumnMappings.Add("chkn20", "chkn20");
        tableMapping.ColumnMappings.Add("appd15", "appd15");
        tableMapping.ColumnMappings.Add("appd16", "appd16");
        tableMapping.ColumnMappings.Add("appd17", "appd17");
        tableMapping.ColumnMappings.Add("appd18", "appd18");
        tableMapping.ColumnMappings.Add("appd19", "appd19");
        tableMapping.ColumnMappings.Add("appd20", "appd20");
        tableMapping.ColumnMappings.Add("appn15", "appn15");
        tableMapping.ColumnMappings.Add("appn16", "appn16");
        tableMapping.ColumnMappings.Add("appn17", "appn17");
        tableMapping.ColumnMappings.Add("appn18", "appn18");
        tableMapping.ColumnMappings.Add("appn19", "appn19");
        tableMapping.ColumnMappings.Add("appn20", "appn20");
        tableMapping.ColumnMappings.Add("lamp", "lamp");
        tableMapping.ColumnMappings.Add("std_qty", "std_qty");
        tableMapping.ColumnMappings.Add("add_qty", "add_qty");
        tableMapping.ColumnMappings.Add("dip_qty", "dip_qty");
        tableMapping.ColumnMappings.Add("customerno", "customerno");
        tableMapping.ColumnMappings.Add("customername", "customername");
        tableMapping.ColumnMappings.Add("std_qty1", "std_qty1");
        tableMapping.ColumnMappings.Add("add_qty1", "add_qty1");
        tableMapping.ColumnMappings.Add("dip_qty1", "dip_qty1");
        tableMapping.ColumnMappings.Add("hd21", "hd21");
        tableMapping.ColumnMappings.Add("hd22", "hd22");
        tableMapping.ColumnMappings.Add("hd23", "hd23");
        tableMapping.ColumnMappings.Add("hd24", "hd24");
        tableMapping.ColumnMappings.Add("hd25", "hd25");
        tableMapping.ColumnMappings.Add("hd26", "hd26");
        tableMapping.ColumnMappings.Add("hd27", "hd27");
        tableMapping.ColumnMappings.Add("hd28", "hd28");
        tableMapping.ColumnMappings.Add("hd29", "hd29");
        tableMapping.ColumnMappings.Add("hd30", "hd30");
        tableMapping.ColumnMappings.Add("hd31", "hd31");
        tableMapping.ColumnMappings.Add("d21", "d21");
        tableMapping.ColumnMappings.Add("d22", "d22");
        tableMapping.ColumnMappings.Add("d23", "d23");
        tableMapping.ColumnMappings.Add("d24", "d24");
        tableMapping.ColumnMappings.Add("d25", "d25");
        tableMapping.ColumnMappings.Add("d26", "d26");
        tableMapping.ColumnMappings.Add("d27", "d27");
        tableMapping.ColumnMappings.Add("d28", "d28");
        tableMapping.ColumnMappings.Add("d29", "d29");
        tableMapping.ColumnMappings.Add("d30", "d30");
        tableMapping.ColumnMappings.Add("d31", "d31");
        tableMapping.ColumnMappings.Add("n21", "n21");
        tableMapping.ColumnMappings.Add("n22", "n22");
        tableMapping.ColumnMappings.Add("n23", "n23");
        tableMapping.ColumnMappings.Add("n24", "n24");
        tableMapping.ColumnMappings.Add("n25", "n25");
        tableMapping.ColumnMappings.Add("n26", "n26");
        tableMapping.ColumnMappings.Add("n27", "n27");
        tableMapping.ColumnMappings.Add("n28", "n28");
        tableMapping.ColumnMappings.Add("n29", "n29");
        tableMapping.ColumnMappings.Add("n30", "n30");
        tableMapping.ColumnMappings.Add("n31", "n31");
        tableMapping.ColumnMappings.Add("chkd21", "chkd21");
        tableMapping.ColumnMappings.Add("chkd22", "chkd22");
        tableMapping.ColumnMappings.Add("chkd23", "chkd23");
        tableMapping.ColumnMappings.Add("chkd24", "chkd24");
        tableMapping.ColumnMappings.Add("chkd25", "chkd25");
        tableMapping.ColumnMappings.Add("chkd26", "chkd26");
        tableMapping.ColumnMappings.Add("chkd27", "chkd27");
        tableMapping.ColumnMappings.Add("chkd28", "chkd28");
        tableMapping.ColumnMappings.Add("chkd29", "chkd29");
        tableMapping.ColumnMappings.Add("chkd30", "chkd30");
        tableMapping.ColumnMappings.Add("chkd31", "chkd31");
        tableMapping.ColumnMappings.Add("chkn21", "chkn21");
        tableMapping.ColumnMappings.Add("chkn22", "chkn22");
        tableMapping.ColumnMappings.Add("chkn23", "chkn23");
        tableMapping.ColumnMappings.Add("chkn24", "chkn24");
        tableMapping.ColumnMappings.Add("chkn25", "chkn25");
        tableMapping.ColumnMappings.Add("chkn26", "chkn26");
        tableMapping.ColumnMappings.Add("chkn27", "chkn27");
        tableMapping.ColumnMappings.Add("chkn28", "chkn28");
        tableMapping.ColumnMappings.Add("chkn29", "chkn29");
        tableMapping.ColumnMappings.Add("chkn30", "chkn30");
        tableMapping.ColumnMappings.Add("chkn31", "chkn31");
        tableMapping.ColumnMappings.Add("appd21", "appd21");
        tableMapping.ColumnMappings.Add("appd22", "appd22");
        tableMapping.ColumnMappings.Add("appd23", "appd23");
        tableMapping.ColumnMappings.Add("appd24", "appd24");
        tableMapping.ColumnMappings.Add("appd25", "appd25");
        tableMapping.ColumnMappings.Add("appd26", "appd26");
        tableMapping.ColumnMappings.Add("appd27", "appd27");
        tableMapping.ColumnMappings.Add("appd28", "appd28");
        tableMapping.ColumnMappings.Add("appd29", "appd29");
        tableMapping.ColumnMappings.Add("appd30", "appd30");
        tableMapping.ColumnMappings.Add("appd31", "appd31");
        tableMapping.ColumnMappings.Add("appn21", "appn21");
        tableMapping.ColumnMappings.Add("appn22", "appn22");
        tableMapping.ColumnMappings.Add("appn23", "appn23");
        tableMapping.ColumnMappings.Add("appn24", "appn24");
        tableMapping.ColumnMappings.Add("appn25", "appn25");
        tableMapping.ColumnMappings.Add("appn26", "appn26");
        tableMapping.ColumnMappings.Add("appn27", "appn27");
        tableMapping.ColumnMappings.Add("appn28", "appn28");
        tableMapping.ColumnMappings.Add("appn29", "appn29");
        tableMapping.ColumnMappings.Add("appn30", "appn30");
        tableMapping.ColumnMappings.Add("appn31", "appn31");
        tableMapping.ColumnMappings.Add("piz1", "piz1");
        tableMapping.ColumnMappings.Add("piz2", "piz2");
        tableMapping.ColumnMappings.Add("piz3", "piz3");
        tableMapping.ColumnMappings.Add("piz4", "piz4");
        tableMapping.ColumnMappings.Add("value_x", "value_x");
        tableMapping.ColumnMappings.Add("value_r", "value_r");
        tableMapping.ColumnMappings.Add("processname", "processname");
        tableMapping.ColumnMappings.Add("tolling", "tolling");
        tableMapping.ColumnMappings.Add("decision", "decision");
        tableMapping.ColumnMappings.Add("remark_other", "remark_other");
        tableMapping.ColumnMappings.Add("changepoint", "changepoint");
        tableMapping.ColumnMappings.Add("result1", "result1");
        tableMapping.ColumnMappings.Add("action1", "action1");
        tableMapping.ColumnMappings.Add("result2", "result2");
        tableMapping.ColumnMappings.Add("action2", "action2");
        tableMapping.ColumnMappings.Add("remark", "remark");
        tableMapping.ColumnMappings.Add("item_main_no", "item_main_no");
        tableMapping.ColumnMappings.Add("item_main_name", "item_main_name");
        tableMapping.ColumnMappings.Add("toolname", "toolname");
        tableMapping.ColumnMappings.Add("toolid", "toolid");
        tableMapping.ColumnMappings.Add("pizlink", "pizlink");
        tableMapping.ColumnMappings.Add("hd16", "hd16");
        this._adapter.TableMappings.Add(tableMapping);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitConnection() {
        this._connection = new global::System.Data.SqlClient.SqlConnection();
        this._connection.ConnectionString = global::System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitCommandCollection() {
        this._commandCollection = new global::System.Data.SqlClient.SqlCommand[1];
        this._commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
        this._commandCollection[0].Connection = this.Connection;
        this._commandCollection[0].CommandText = @"select '' as processname, '' as piz1,'' as piz2,'' as piz3,'' as piz4, 0.00 as value_x,0.00 as value_r, std_qty,add_qty,dip_qty, '' as customerno,'' as customername, '' as partno_hd,'' as partname_hd,'' as icsno,'' as icsname ,lamp, case when  charindex('LHD',model)>0 then 'LHD' else 'RHD' end as modeltype, d.linegroupcode,d.linename,d.model,d.partnumber,c.machineid,c.machinename,a.*,
'' as hd1,'' as hd2,'' as hd3,'' as hd4,'' as hd5,'' as hd6,'' as hd7,'' as hd8,'' as hd9,'' as hd10, '' as hd11,'' as hd12,'' as hd13,'' as hd14,	'' as hd15,'' as hd16,'' as hd17,'' as hd18,'' as hd19,'' as hd20,'' as hd21,'' as hd22,'' as hd23,'' as hd24,'' as hd25,'' as hd26,'' as hd27,'' as hd28,'' as hd29,'' as hd30,'' as hd31,
'' as d1,'' as d2,'' as d3,'' as d4,'' as d5,'' as d6,'' as d7,'' as d8,'' as d9,'' as d10, '' as d11,'' as d12,'' as d13,'' as d14,'' as d15,'' as d16,'' as d17,'' as d18,'' as d19,'' as d20, '' as d21,'' as d22,'' as d23,'' as d24,'' as d25,'' as d26,'' as d27,'' as d28,'' as d29,'' as d30,'' as d31,
'' as n1,'' as n2,'' as n3,'' as n4,'' as n5,'' as n6,'' as n7,'' as n8,'' as n9,'' as n10, '' as n11,'' as n12,'' as n13,'' as n14,'' as n15,'' as n16,'' as n17,'' as n18,'' as n19,'' as n20, '' as n21, '' as n22, '' as n23, '' as n24, '' as n25, '' as n26, '' as n27, '' as n28, '' as n29, '' as n30, '' as n31, 
'' as chkd1,'' as chkd2,'' as chkd3,'' as chkd4,'' as chkd5,'' as chkd6,'' as chkd7,'' as chkd8,'' as chkd9,'' as chkd10,  '' as chkd11,'' as chkd12,'' as chkd13,'' as chkd14,'' as chkd15,'' as chkd16,'' as chkd17,'' as chkd18,'' as chkd19,'' as chkd20,'' as chkd21,'' as chkd22,'' as chkd23,'' as chkd24,'' as chkd25,'' as chkd26,'' as chkd27,'' as chkd28,'' as chkd29,'' as chkd30,'' as chkd31,
'' as chkn1,'' as chkn2,'' as chkn3,'' as chkn4,'' as chkn5,'' as chkn6,'' as chkn7,'' as chkn8,'' as chkn9,'' as chkn10, '' as chkn11,'' as chkn12,'' as chkn13,'' as chkn14,'' as chkn15,'' as chkn16,'' as chkn17,'' as chkn18,'' as chkn19,'' as chkn20,'' as chkn21,'' as chkn22,'' as chkn23,'' as chkn24,'' as chkn25,'' as chkn26,'' as chkn27,'' as chkn28,'' as chkn29,'' as chkn30,'' as chkn31,
'' as appd1,'' as  appd2,'' as  appd3,'' as  appd4,'' as  appd5,'' as  appd6,'' as  appd7,'' as  appd8,'' as  appd9,'' as appd10,'' as appd11,'' as appd12,'' as appd13,'' as appd14,'' as appd15,'' as appd16,'' as appd17,'' as appd18,'' as appd19,'' as appd20,'' as appd21,'' as appd22,'' as appd23,'' as appd24,'' as appd25,'' as appd26,'' as appd27,'' as appd28,'' as appd29,'' as appd30,'' as appd31,
'' as  appn1,'' as  appn2,'' as  appn3,'' as  appn4,'' as  appn5,'' as  appn6,'' as  appn7,'' as  appn8,'' as  appn9,'' as  appn10, '' as appn11,'' as appn12,'' as appn13,'' as appn14,'' as appn15,'' as appn16,'' as appn17,'' as appn18,'' as appn19,'' as appn20,'' as appn21,'' as appn22,'' as appn23,'' as appn24,'' as appn25,'' as appn26,'' as appn27,'' as appn28,'' as appn29,'' as appn30,'' as appn31,'' as changepoint,'' as result1,'' as action1,'' as result2,'' as action2,'' as remark,'' as toolname,'' as toolid
from InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid ";
        this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
    public virtual int Fill(ds.dsRptDataTable dataTable) {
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
    public virtual ds.dsRptDataTable GetData() {
        this.Adapter.SelectCommand = this.CommandCollection[0];
        ds.dsRptDataTable dataTable = new ds.dsRptDataTable();
        this.Adapter.Fill(dataTable);
        return dataTable;
    }
}
}
#pragma warning restore 1591
