namespace CheckSheet
{
    public partial class CheckItemSelect
    {
        protected global::System.Web.UI.WebControls.Label lbluserid;
        protected global::System.Web.UI.WebControls.Label lblfullname;
        protected global::System.Web.UI.WebControls.Label lblposition;
        protected global::System.Web.UI.WebControls.Button btnmcc;
        protected global::System.Web.UI.WebControls.Button btnxr;
        protected global::System.Web.UI.WebControls.Button btnjcc;
        protected global::System.Web.UI.WebControls.Button btn4m1e;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
