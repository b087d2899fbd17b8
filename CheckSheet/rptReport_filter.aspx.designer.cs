namespace CheckSheet
{
    public partial class rptReport_filter
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.TextBox txt_lamp;
        protected global::System.Web.UI.WebControls.Button btnfil_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linename;
        protected global::System.Web.UI.WebControls.Button btnfil_linename;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.TextBox txt_model;
        protected global::System.Web.UI.WebControls.Button btnfil_model;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_month;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkmonth;
        protected global::System.Web.UI.WebControls.Label lbl_year;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkyear;
        protected global::System.Web.UI.WebControls.Label lbl_week;
        protected global::System.Web.UI.WebControls.DropDownList ddl_week;
        protected global::System.Web.UI.WebControls.Label lbltype;
        protected global::System.Web.UI.WebControls.DropDownList ddl_type;
        protected global::System.Web.UI.WebControls.DropDownList ddlxrchart;
        protected global::System.Web.UI.WebControls.Button btnshow;
        protected global::System.Web.UI.WebControls.Button btnreload;
    }
}
