namespace CheckSheet
{

    public partial class RegisterEquipment
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnaddline;
        protected global::System.Web.UI.WebControls.Button btnaddmachine;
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
        protected global::System.Web.UI.WebControls.Button btnselect;
        protected global::System.Web.UI.WebControls.Label lblmachine;
        protected global::System.Web.UI.WebControls.Button btninspection;
        protected global::System.Web.UI.WebControls.Label txt_lamp_0;
        protected global::System.Web.UI.WebControls.Label txt_linename_0;
        protected global::System.Web.UI.WebControls.Label txt_model_0;
        protected global::System.Web.UI.WebControls.Label txt_machinename_0;
        protected global::System.Web.UI.WebControls.Label txt_machineno_0;
        protected global::System.Web.UI.WebControls.Button add_0;
        protected global::System.Web.UI.WebControls.Button del_0;
        protected global::System.Web.UI.WebControls.Label txt_partnumber_0;
        protected global::System.Web.UI.WebControls.Label txt_linegroup_0;
        protected global::System.Web.UI.WebControls.Label lbljig;
        protected global::System.Web.UI.WebControls.Button btnaddjig;
        protected global::System.Web.UI.WebControls.Label txt_lamp1_0;
        protected global::System.Web.UI.WebControls.Label txt_linename1_0;
        protected global::System.Web.UI.WebControls.Label txt_model1_0;
        protected global::System.Web.UI.WebControls.Label txt_jigname_0;
        protected global::System.Web.UI.WebControls.Label txt_serial_0;
        protected global::System.Web.UI.WebControls.Label txt_expdate_0;
        protected global::System.Web.UI.WebControls.Button editjig_0;
        protected global::System.Web.UI.WebControls.Button del1_0;
        protected global::System.Web.UI.WebControls.Label txt_partnumber1_0;
        protected global::System.Web.UI.WebControls.Label txt_linegroup1_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
