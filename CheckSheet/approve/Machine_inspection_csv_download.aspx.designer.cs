namespace CheckSheet.approve
{
    public partial class Machine_inspection_csv_download
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;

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

        protected global::System.Web.UI.WebControls.Button btnfil_machine;

        protected global::System.Web.UI.WebControls.ImageButton imb_RDate;

        protected global::System.Web.UI.WebControls.ImageButton imb_RDate1;

        protected global::System.Web.UI.WebControls.Button btncsvdownload;

        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
