namespace CheckSheet
{
    public partial class rpt4MCSV_filter
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label lblPageName;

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

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txt_MachineName;

        protected global::System.Web.UI.WebControls.Button btnfil_machine;

        protected global::System.Web.UI.WebControls.TextBox txt_MachineID;

        protected global::System.Web.UI.WebControls.ImageButton imb_RDate;

        protected global::System.Web.UI.WebControls.ImageButton imb_RDate1;

        protected global::System.Web.UI.WebControls.Button btnshow;

        protected global::System.Web.UI.WebControls.Button btnreload;
    }
}
