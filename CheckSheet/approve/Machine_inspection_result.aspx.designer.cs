namespace CheckSheet.approve
{
    public partial class Machine_inspection_result
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnconfirm;
        protected global::System.Web.UI.WebControls.Button btnapprove;
        protected global::System.Web.UI.WebControls.Button btncsvdownload;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.TextBox txt_lamp;
        protected global::System.Web.UI.WebControls.Button btnfil_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_process;
        protected global::System.Web.UI.WebControls.TextBox txt_process;
        protected global::System.Web.UI.WebControls.Button btnfil_process;
        protected global::System.Web.UI.WebControls.Label lbl_line;
        protected global::System.Web.UI.WebControls.TextBox txt_line;
        protected global::System.Web.UI.WebControls.Button btnfil_line;
        protected global::System.Web.UI.WebControls.Label lbl_doctype;
        protected global::System.Web.UI.WebControls.TextBox txt_doctype;
        protected global::System.Web.UI.WebControls.Button btnfil_doctype;
        protected global::System.Web.UI.WebControls.TextBox txt_grouptype;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.TextBox txt_model;
        protected global::System.Web.UI.WebControls.Button btnfil_model;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_month;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkmonth;
        protected global::System.Web.UI.WebControls.Label lbl_year;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkyear;
        protected global::System.Web.UI.WebControls.Button btnselect;
        protected global::System.Web.UI.WebControls.Button btncreatenextmonth;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
