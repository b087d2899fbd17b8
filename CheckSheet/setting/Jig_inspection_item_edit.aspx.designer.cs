namespace CheckSheet.setting
{
    public partial class Jig_inspection_item_edit
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnCSVUpload;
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
        protected global::System.Web.UI.WebControls.Label lbl_jigname;
        protected global::System.Web.UI.WebControls.TextBox txt_jigname;
        protected global::System.Web.UI.WebControls.Label lbl_serial;
        protected global::System.Web.UI.WebControls.TextBox txt_serial;
        protected global::System.Web.UI.WebControls.ImageButton imb_RDate;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
