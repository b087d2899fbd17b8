namespace CheckSheet.approve
{
    public partial class Machine_inspection_sub_result
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnconfirm;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.Label txt_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.Label txt_linename;
        protected global::System.Web.UI.WebControls.Label txt_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_machine;
        protected global::System.Web.UI.WebControls.Label txt_machinename;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
