namespace CheckSheet
{

    public partial class RegisterJig
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnCSVUpload;
        protected global::System.Web.UI.WebControls.Label lbl_linegroup;
        protected global::System.Web.UI.WebControls.TextBox txt_linegroup;
        protected global::System.Web.UI.WebControls.Button btnfil_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linename;
        protected global::System.Web.UI.WebControls.Button btnfil_linename;
        protected global::System.Web.UI.WebControls.Label lbl_jigname;
        protected global::System.Web.UI.WebControls.TextBox txt_jigname;
        protected global::System.Web.UI.WebControls.Label lbl_serial;
        protected global::System.Web.UI.WebControls.TextBox txt_serial;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.ImageButton imgdel_0;
        protected global::System.Web.UI.WebControls.Label txt_SeqNo_0;
        protected global::System.Web.UI.WebControls.Label txt_LineGroup_0;
        protected global::System.Web.UI.WebControls.Label txt_LineName_0;
        protected global::System.Web.UI.WebControls.Label txt_JigName_0;
        protected global::System.Web.UI.WebControls.Label txt_Serial_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
