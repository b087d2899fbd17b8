namespace CheckSheet.checkinput
{
    public partial class Jig_input_check
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label txt_toolname_0;
        protected global::System.Web.UI.WebControls.Label txt_serialnumber_0;
        protected global::System.Web.UI.WebControls.Label txt_expiredate_0;
        protected global::System.Web.UI.WebControls.Button btnok_0;
        protected global::System.Web.UI.WebControls.Button btnng_0;
        protected global::System.Web.UI.WebControls.Button btnfil_takephoto_0;
        protected global::System.Web.UI.WebControls.Label lbl_notice;
        protected global::System.Web.UI.WebControls.TextBox txt_notice;
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
