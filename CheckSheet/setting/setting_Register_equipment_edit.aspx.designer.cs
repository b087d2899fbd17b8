namespace CheckSheet.setting
{
    public partial class Register_equipment_edit
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lblhdsub;
        protected global::System.Web.UI.WebControls.Label lbl_linegroup;
        protected global::System.Web.UI.WebControls.TextBox txt_linegroup;
        protected global::System.Web.UI.WebControls.Button btnfil_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.TextBox txt_linename;
        protected global::System.Web.UI.WebControls.Button btnfil_linename;
        protected global::System.Web.UI.WebControls.Label lbl_partnumber;
        protected global::System.Web.UI.WebControls.TextBox txt_partnumber;
        protected global::System.Web.UI.WebControls.Button btnfil_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_machinename;
        protected global::System.Web.UI.WebControls.TextBox txt_MachineName;
        protected global::System.Web.UI.WebControls.Label lbl_machineno;
        protected global::System.Web.UI.WebControls.TextBox txt_MachineNo;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
