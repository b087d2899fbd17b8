namespace CheckSheet.checkinput
{
    public partial class _4M1E_check_item
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lblmachine;
        protected global::System.Web.UI.WebControls.Button btninspection;
        protected global::System.Web.UI.WebControls.Label txt_lamp_0;
        protected global::System.Web.UI.WebControls.Label txt_linename_0;
        protected global::System.Web.UI.WebControls.Label txt_model_0;
        protected global::System.Web.UI.WebControls.Label txt_date_0;
        protected global::System.Web.UI.WebControls.Label txt_machinename_0;
        protected global::System.Web.UI.WebControls.Label txt_type_0;
        protected global::System.Web.UI.WebControls.Button add_0;
        protected global::System.Web.UI.WebControls.Label txt_idrefno_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
