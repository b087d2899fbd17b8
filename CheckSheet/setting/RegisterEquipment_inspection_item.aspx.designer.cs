namespace CheckSheet.setting
{

    public partial class RegisterEquipment_inspection_item
    {
        protected global::System.Web.UI.WebControls.Label lblhd;
        protected global::System.Web.UI.WebControls.Label lbl_lamp;
        protected global::System.Web.UI.WebControls.Label txt_lamp;
        protected global::System.Web.UI.WebControls.Label lbl_linename;
        protected global::System.Web.UI.WebControls.Label txt_linename;
        protected global::System.Web.UI.WebControls.Label txt_linegroup;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_machine;
        protected global::System.Web.UI.WebControls.Label txt_machine;
        protected global::System.Web.UI.WebControls.Label lblmachine;
        protected global::System.Web.UI.WebControls.Button btnaddmachine;
        protected global::System.Web.UI.WebControls.Label lbl_filter;
        protected global::System.Web.UI.WebControls.TextBox txt_filter;
        protected global::System.Web.UI.WebControls.TextBox txt_SeqNo_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Item_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Who_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Freq_0;
        protected global::System.Web.UI.WebControls.TextBox txt_How_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Crit_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Unit_0;
        protected global::System.Web.UI.WebControls.Button edit_0;
        protected global::System.Web.UI.WebControls.Button del_0;
        protected global::System.Web.UI.WebControls.Label lblXR;
        protected global::System.Web.UI.WebControls.Button btnaddxr;
        protected global::System.Web.UI.WebControls.TextBox txt_SeqNo1_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Item1_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Who1_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Freq1_0;
        protected global::System.Web.UI.WebControls.TextBox txt_How1_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Crit1_0;
        protected global::System.Web.UI.WebControls.TextBox txt_Unit1_0;
        protected global::System.Web.UI.WebControls.Button edit1_0;
        protected global::System.Web.UI.WebControls.Button del1_0;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
