namespace ALPHA
{
    public partial class UserMaster
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Button btnnew;

        protected global::System.Web.UI.WebControls.TextBox txt_SeqNo_0;

        protected global::System.Web.UI.WebControls.TextBox txt_UserID_0;

        protected global::System.Web.UI.WebControls.TextBox txt_Password_0;

        protected global::System.Web.UI.WebControls.TextBox txt_Name_0;

        protected global::System.Web.UI.WebControls.DropDownList ddl_LineNo_0;

        protected global::System.Web.UI.WebControls.DropDownList ddl_Leader_0;

        protected global::System.Web.UI.WebControls.DropDownList ddl_Act_0;

        protected global::System.Web.UI.WebControls.Button btnsave_0;
    }
}
