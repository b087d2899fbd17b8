namespace CheckSheet
{
    public partial class _4M1E_check
    {
        protected global::System.Web.UI.WebControls.Label lbldt1;
        protected global::System.Web.UI.WebControls.Label lbl_datetime;
        protected global::System.Web.UI.WebControls.TextBox txt_datetime;
        protected global::System.Web.UI.WebControls.Label lbl_partnumber;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Button btnfil_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_inspectionscan;
        protected global::System.Web.UI.WebControls.TextBox txt_empid;
        protected global::System.Web.UI.WebControls.Button btnfil_inspectionscan;
        protected global::System.Web.UI.WebControls.Button btnfil_empid;
        protected global::System.Web.UI.WebControls.Label lbldump1;
        protected global::System.Web.UI.WebControls.TextBox txt_empname;
        protected global::System.Web.UI.WebControls.Label lbl_img;
        protected global::System.Web.UI.WebControls.Button btninspection;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
