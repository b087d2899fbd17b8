namespace CheckSheet.checkinput
{
    public partial class Machine_check_item
    {
        protected global::System.Web.UI.WebControls.Label lbl_checkdate;
        protected global::System.Web.UI.WebControls.Label txt_checkdate;
        protected global::System.Web.UI.WebControls.Label lbl_inspectorid;
        protected global::System.Web.UI.WebControls.Label txt_inspectorid;
        protected global::System.Web.UI.WebControls.Label lbl_inspectorname;
        protected global::System.Web.UI.WebControls.Label txt_inspectorname;
        protected global::System.Web.UI.WebControls.Label lbl_factory;
        protected global::System.Web.UI.WebControls.Label txt_factory;
        protected global::System.Web.UI.WebControls.Label lbl_process;
        protected global::System.Web.UI.WebControls.Label txt_process;
        protected global::System.Web.UI.WebControls.Label lbl_line;
        protected global::System.Web.UI.WebControls.Label txt_line;
        protected global::System.Web.UI.WebControls.Label lbl_doctype;
        protected global::System.Web.UI.WebControls.Label txt_doctype;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_type;
        protected global::System.Web.UI.WebControls.Label txt_type;
        protected global::System.Web.UI.WebControls.Label lbl_machinescan;
        protected global::System.Web.UI.WebControls.TextBox txt_machineid;
        protected global::System.Web.UI.WebControls.Button btnfil_machinescan;
        protected global::System.Web.UI.WebControls.TextBox txt_machinename;
        protected global::System.Web.UI.WebControls.Label txt_item_0;
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
        protected global::System.Web.UI.WebControls.Button btnback;
        protected global::System.Web.UI.WebControls.Label lbl_grouptype;
    }
}
