namespace CheckSheet.setting
{
    public partial class Machine_inspection_item_edit
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lblsubhd;
        protected global::System.Web.UI.WebControls.Label lbl_checkitem;
        protected global::System.Web.UI.WebControls.TextBox txt_checkitem;
        protected global::System.Web.UI.WebControls.Label lbl_who;
        protected global::System.Web.UI.WebControls.TextBox txt_whoId;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txt_WhoName;
        protected global::System.Web.UI.WebControls.Button btnfil_who;
        protected global::System.Web.UI.WebControls.Label lbl_frequency;
        protected global::System.Web.UI.WebControls.TextBox txt_frequencyId;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txt_frequencyName;
        protected global::System.Web.UI.WebControls.Button btnfil_frequency;
        protected global::System.Web.UI.WebControls.Label lbl_dayweek;
        protected global::System.Web.UI.WebControls.DropDownList ddl_dayweek;
        protected global::System.Web.UI.WebControls.Label lbl_Date;
        protected global::System.Web.UI.WebControls.TextBox txt_Date;
        protected global::System.Web.UI.WebControls.Label lbl_how;
        protected global::System.Web.UI.WebControls.TextBox txt_how;
        protected global::System.Web.UI.WebControls.Label lbl_inputmethod;
        protected global::System.Web.UI.WebControls.TextBox txt_inputmethodId;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txt_inputmethodName;
        protected global::System.Web.UI.WebControls.Button btnfil_inputmethod;
        protected global::System.Web.UI.WebControls.Label lbl_unit;
        protected global::System.Web.UI.WebControls.TextBox txt_unitId;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox txt_unitName;
        protected global::System.Web.UI.WebControls.Button btnfil_unit;
        protected global::System.Web.UI.WebControls.Label lbl_x;
        protected global::System.Web.UI.WebControls.TextBox txt_x;
        protected global::System.Web.UI.WebControls.Label lbl_upperlimit;
        protected global::System.Web.UI.WebControls.TextBox txt_upperlimit;
        protected global::System.Web.UI.WebControls.Label lbl_lowerlimit;
        protected global::System.Web.UI.WebControls.TextBox txt_lowerlimit;
        protected global::System.Web.UI.WebControls.Label lbltype;
        protected global::System.Web.UI.WebControls.DropDownList ddl_type;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
