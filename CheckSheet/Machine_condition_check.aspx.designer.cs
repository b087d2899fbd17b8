namespace CheckSheet
{
    public partial class Machine_condition_check
    {
        protected global::System.Web.UI.WebControls.Label lbldt1;
        protected global::System.Web.UI.WebControls.Label lbl_datetime;
        protected global::System.Web.UI.WebControls.TextBox txt_datetime;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.TextBox txt_lamp;
        protected global::System.Web.UI.WebControls.Button btnfil_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.TextBox txt_model;
        protected global::System.Web.UI.WebControls.Button btnfil_model;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_inspectionscan;
        protected global::System.Web.UI.WebControls.TextBox txt_empid;
        protected global::System.Web.UI.WebControls.Button btnfil_inspectionscan;
        protected global::System.Web.UI.WebControls.Button btnfil_empid;
        protected global::System.Web.UI.WebControls.Label lbldump1;
        protected global::System.Web.UI.WebControls.TextBox txt_empname;
        protected global::System.Web.UI.WebControls.Label lbl_machinescan;
        protected global::System.Web.UI.WebControls.TextBox txt_machineid;
        protected global::System.Web.UI.WebControls.Button btnfil_machinescan;
        protected global::System.Web.UI.WebControls.Button btnfil_machine;
        protected global::System.Web.UI.WebControls.Label lbldump2;
        protected global::System.Web.UI.WebControls.TextBox txt_machinename;
        protected global::System.Web.UI.WebControls.Label lbl_img;
        protected global::System.Web.UI.WebControls.Button btninspection;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
