namespace CheckSheet
{

    public partial class RegisterInspection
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
        protected global::System.Web.UI.WebControls.TextBox txt_machinename;
        protected global::System.Web.UI.WebControls.Button btnfil_machinename;
        protected global::System.Web.UI.WebControls.Label lbldt;
        protected global::System.Web.UI.WebControls.Button btnadd;
        protected global::System.Web.UI.WebControls.TextBox txt_SeqNo_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Item_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Who_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Freq_0;
        protected global::System.Web.UI.WebControls.TextBox txt_How_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Crit_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Unit_0;
        protected global::System.Web.UI.WebControls.ImageButton add_0;
        protected global::System.Web.UI.WebControls.ImageButton del_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
