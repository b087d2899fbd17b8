namespace CheckSheet.approve
{
    public partial class Jig_inspection_sub_result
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
        protected global::System.Web.UI.WebControls.Label txt_machinename;
        protected global::System.Web.UI.WebControls.Label txt_Tool_0;
        protected global::System.Web.UI.WebControls.Label txt_Serial_0;
        protected global::System.Web.UI.WebControls.Label txt_No_0;
        protected global::System.Web.UI.WebControls.Label txt_Items_0;
        protected global::System.Web.UI.WebControls.Label txt_Result_0;
        protected global::System.Web.UI.WebControls.Label txt_Comment_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
