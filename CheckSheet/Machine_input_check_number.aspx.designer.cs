namespace CheckSheet
{
    public partial class Machine_input_check_number
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;

        protected global::System.Web.UI.WebControls.Label lbl_checkitem;

        protected global::System.Web.UI.WebControls.Label txt_checkitem;

        protected global::System.Web.UI.WebControls.Label lbl_procedure;

        protected global::System.Web.UI.WebControls.Label txt_procedure;

        protected global::System.Web.UI.WebControls.Label lbl_criteria;

        protected global::System.Web.UI.WebControls.Label txt_criteria;

        protected global::System.Web.UI.WebControls.Label lbl_method;

        protected global::System.Web.UI.WebControls.Label txt_method;

        protected global::System.Web.UI.WebControls.Label lbl_result;

        protected global::System.Web.UI.WebControls.TextBox txt_result;

        protected global::System.Web.UI.WebControls.Label lbl_notice;

        protected global::System.Web.UI.WebControls.TextBox txt_notice;

        protected global::System.Web.UI.WebControls.Label lbl_img;

        protected global::System.Web.UI.WebControls.Button btnfil_takephoto;

        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
    }
}
