namespace CheckSheet
{
    public partial class Setup
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_docnostart;
        protected global::System.Web.UI.WebControls.TextBox txt_docnostart;
        protected global::System.Web.UI.WebControls.Label lbl_hostip;
        protected global::System.Web.UI.WebControls.TextBox txt_hostip;
        protected global::System.Web.UI.WebControls.Label lbl_smtpaddress;
        protected global::System.Web.UI.WebControls.TextBox txt_smtpaddress;
        protected global::System.Web.UI.WebControls.Label lbl_port;
        protected global::System.Web.UI.WebControls.TextBox txt_port;
        protected global::System.Web.UI.WebControls.Label lbl_email;
        protected global::System.Web.UI.WebControls.TextBox txt_email;
        protected global::System.Web.UI.WebControls.Label lbl_password;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Label lbl_repassword;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
