namespace CheckSheet.setting
{
    public partial class rptLinegroupCSV_filter
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnshow;
        protected global::System.Web.UI.WebControls.Button btnreload;
    }
}
