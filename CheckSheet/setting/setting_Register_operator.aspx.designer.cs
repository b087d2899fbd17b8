namespace CheckSheet.setting
{
    public partial class Register_operator
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnCSVUpload;
        protected global::System.Web.UI.WebControls.Button btnCSVDownload;
        protected global::System.Web.UI.WebControls.Label lbl_inspectionname;
        protected global::System.Web.UI.WebControls.TextBox txt_inspectionname;
        protected global::System.Web.UI.WebControls.Button btnfil_inspection;
        protected global::System.Web.UI.WebControls.TextBox txt_inspectionid;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.TextBox txt_lamp;
        protected global::System.Web.UI.WebControls.Button btnfil_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linename;
        protected global::System.Web.UI.WebControls.Button btnfil_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.TextBox txt_model;
        protected global::System.Web.UI.WebControls.Button btnfil_model;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txt_empname;
        protected global::System.Web.UI.WebControls.Button btnfil_empid;
        protected global::System.Web.UI.WebControls.TextBox txt_empid;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txt_authorityname;
        protected global::System.Web.UI.WebControls.Button btnfil_authority;
        protected global::System.Web.UI.WebControls.TextBox txt_authorityid;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Label txt_SeqNo_0;
        protected global::System.Web.UI.WebControls.Label txt_lamp_0;
        protected global::System.Web.UI.WebControls.Label txt_linename_0;
        protected global::System.Web.UI.WebControls.Label txt_model_0;
        protected global::System.Web.UI.WebControls.Label txt_usercode_0;
        protected global::System.Web.UI.WebControls.Label txt_empid_0;
        protected global::System.Web.UI.WebControls.Label txt_empname_0;
        protected global::System.Web.UI.WebControls.Label txt_approvelevel_0;
        protected global::System.Web.UI.WebControls.Button del_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
