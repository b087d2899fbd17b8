namespace CheckSheet.approve
{
    public partial class XR_checklist_create
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.TextBox txt_lamp;
        protected global::System.Web.UI.WebControls.Button btnfil_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linename;
        protected global::System.Web.UI.WebControls.Button btnfil_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.TextBox txt_model;
        protected global::System.Web.UI.WebControls.Button btnfil_model;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_month;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkmonth;
        protected global::System.Web.UI.WebControls.Label lbl_year;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkyear;
        protected global::System.Web.UI.WebControls.Button btnview;
        protected global::System.Web.UI.WebControls.Label lblhd;
        protected global::System.Web.UI.WebControls.Button btncreatenextmonth;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
