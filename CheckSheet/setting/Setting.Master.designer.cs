namespace CheckSheet.setting
{
    public partial class Setting
    {
        protected global::System.Web.UI.WebControls.TextBox txtPubFilter;
        protected global::System.Web.UI.WebControls.Button btnclose;
        protected global::System.Web.UI.WebControls.Label lbluserid;
        protected global::System.Web.UI.WebControls.Label lblfullname;
        protected global::System.Web.UI.WebControls.Label lblposition;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;
    }
}
