namespace CheckSheet.approve
{
    public partial class Approve
    {
        protected global::System.Web.UI.WebControls.TextBox txtPubFilter;
        protected global::System.Web.UI.WebControls.Button btnclose;
        protected global::System.Web.UI.WebControls.Button btnclosepiz;
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_notice;
        protected global::System.Web.UI.WebControls.TextBox txt_notice;
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
        protected global::System.Web.UI.WebControls.Label lbluserid;
        protected global::System.Web.UI.WebControls.Label lblfullname;
        protected global::System.Web.UI.WebControls.Label lblposition;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;
    }
}
