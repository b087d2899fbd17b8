namespace CheckSheet
{

    public partial class CreateUser
    {
        protected global::System.Web.UI.WebControls.Label lbluserid;
        protected global::System.Web.UI.WebControls.Label lblfullname;
        protected global::System.Web.UI.WebControls.Label lblposition;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.TextBox txtUserName;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.TextBox txtRePassword;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.TextBox txtSurname;
        protected global::System.Web.UI.WebControls.TextBox txtPosition;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.CheckBox admin;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnReject;
        protected global::System.Web.UI.WebControls.Button btnback;
        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
