namespace CheckSheet.approve
{
    public partial class XR_inspection_machine_sub_confirm
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.Label txt_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.Label txt_linename;
        protected global::System.Web.UI.WebControls.Label txt_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_machine;
        protected global::System.Web.UI.WebControls.Label txt_machine;
        protected global::System.Web.UI.WebControls.Label txt_Item_0;
        protected global::System.Web.UI.WebControls.Label txt_Date_0;
        protected global::System.Web.UI.WebControls.Label txt_Comment_0;
        protected global::System.Web.UI.WebControls.Button btn_check_0;
        protected global::System.Web.UI.WebControls.Button btn_reject_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
