namespace CheckSheet
{
    public partial class CheckItemResultApprove
    {
        protected global::System.Web.UI.WebControls.Label lbldt1;
        protected global::System.Web.UI.WebControls.Label lbl_shift;
        protected global::System.Web.UI.WebControls.DropDownList ddl_shift;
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
        protected global::System.Web.UI.WebControls.Button btninspection;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
