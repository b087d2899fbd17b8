namespace CheckSheet
{
    public partial class RegisterLine
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnCSVUpload;
        protected global::System.Web.UI.WebControls.Button btnCSVDownload;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.TextBox txt_lamp;
        protected global::System.Web.UI.WebControls.Button btnfil_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.TextBox txt_model;
        protected global::System.Web.UI.WebControls.Label lbl_partnumber;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_img;
        protected global::System.Web.UI.WebControls.Button btnfil_takephoto;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Label txt_SeqNo_0;
        protected global::System.Web.UI.WebControls.Label txt_Lamp_0;
        protected global::System.Web.UI.WebControls.Label txt_LineGroup_0;
        protected global::System.Web.UI.WebControls.Label txt_LineName_0;
        protected global::System.Web.UI.WebControls.Label txt_Model_0;
        protected global::System.Web.UI.WebControls.Label txt_PartNumber_0;
        protected global::System.Web.UI.WebControls.Button del1_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
