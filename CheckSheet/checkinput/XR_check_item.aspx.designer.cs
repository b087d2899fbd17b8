namespace CheckSheet.checkinput
{
    public partial class XR_check_item
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_checkdate;
        protected global::System.Web.UI.WebControls.Label txt_checkdate;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_machine;
        protected global::System.Web.UI.WebControls.Label txt_machine;
        protected global::System.Web.UI.WebControls.Label lbl_inspector;
        protected global::System.Web.UI.WebControls.Label txt_inspector;
        protected global::System.Web.UI.WebControls.Label txt_item_0;
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
