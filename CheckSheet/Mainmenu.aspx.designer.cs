namespace CheckSheet
{
    public partial class Mainmenu
    {
        protected global::System.Web.UI.WebControls.Label lbluserid;

        protected global::System.Web.UI.WebControls.Label lblfullname;

        protected global::System.Web.UI.WebControls.Label lblposition;

        protected global::System.Web.UI.WebControls.Button btninput;

        protected global::System.Web.UI.WebControls.Button btnresult;

        protected global::System.Web.UI.WebControls.Button btnmaster;

        protected global::System.Web.UI.WebControls.Button btnreport;

        protected global::System.Web.UI.WebControls.Button btnlogout;
    }
}
