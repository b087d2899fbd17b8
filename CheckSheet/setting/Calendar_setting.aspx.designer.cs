namespace CheckSheet.setting
{
    public partial class Calendar_setting
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lblsubhd;
        protected global::System.Web.UI.WebControls.Label lbl_month;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkmonth;
        protected global::System.Web.UI.WebControls.Label lbl_year;
        protected global::System.Web.UI.WebControls.DropDownList txt_checkyear;
        protected global::System.Web.UI.WebControls.Button btnselect;
        protected global::System.Web.UI.WebControls.Label lblhd;
        protected global::System.Web.UI.WebControls.Button btnset;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
