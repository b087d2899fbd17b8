namespace CheckSheet.checkinput
{
    public partial class Condition_check_sheet
    {
        protected global::System.Web.UI.WebControls.Label lbl_lotno;
        protected global::System.Web.UI.WebControls.Label txt_lotno;
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Button btnnew;
        protected global::System.Web.UI.WebControls.Button btnremove;
        protected global::System.Web.UI.WebControls.Label lbl_line;
        protected global::System.Web.UI.WebControls.Label txt_line;
        protected global::System.Web.UI.WebControls.Label lbl_doctype;
        protected global::System.Web.UI.WebControls.Label txt_doctype;
        protected global::System.Web.UI.WebControls.Label lbl_modelno;
        protected global::System.Web.UI.WebControls.Label txt_modelno;
        protected global::System.Web.UI.WebControls.Label lbl_type;
        protected global::System.Web.UI.WebControls.Label txt_type;
        protected global::System.Web.UI.WebControls.Label lbl_machine;
        protected global::System.Web.UI.WebControls.Label txt_machine;
        protected global::System.Web.UI.WebControls.Label lbl_date;
        protected global::System.Web.UI.WebControls.Label txt_date;
        protected global::System.Web.UI.WebControls.Label lbl_shift;
        protected global::System.Web.UI.WebControls.Label txt_shift;
        protected global::System.Web.UI.WebControls.Button btn_back;
        protected global::System.Web.UI.WebControls.Button btn_next;
        protected global::System.Web.UI.WebControls.Label lbl_navi;
        protected global::System.Web.UI.WebControls.Label txt_seqno_0;
        protected global::System.Web.UI.WebControls.Label txt_id_0;
        protected global::System.Web.UI.WebControls.Label txt_standard_0;
        protected global::System.Web.UI.WebControls.Button btnfil_takephoto_0;
        protected global::System.Web.UI.WebControls.Label txt_criteria_0;
        protected global::System.Web.UI.WebControls.Button btnok_0;
        protected global::System.Web.UI.WebControls.Button btnng_0;
        protected global::System.Web.UI.WebControls.TextBox txt_result_0;
        protected global::System.Web.UI.WebControls.Button btnsavereault_0;
        protected global::System.Web.UI.WebControls.Label lbl_docversion;
        protected global::System.Web.UI.WebControls.Label txt_docversion;
        protected global::System.Web.UI.WebControls.Label lbl_notice;
        protected global::System.Web.UI.WebControls.TextBox txt_notice;
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
