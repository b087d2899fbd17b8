namespace CheckSheet
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.TextBox txtUserName;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
