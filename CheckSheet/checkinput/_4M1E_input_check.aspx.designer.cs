namespace CheckSheet.checkinput
{
    public partial class _4M1E_input_check
    {
        protected global::System.Web.UI.WebControls.Label lblPageName;
        protected global::System.Web.UI.WebControls.Label lbl_model;
        protected global::System.Web.UI.WebControls.Label txt_model;
        protected global::System.Web.UI.WebControls.Label txt_partnumber;
        protected global::System.Web.UI.WebControls.Label lbl_typename;
        protected global::System.Web.UI.WebControls.TextBox txt_typename;
        protected global::System.Web.UI.WebControls.TextBox txt_typeno;
        protected global::System.Web.UI.WebControls.Button btnfil_type;
        protected global::System.Web.UI.WebControls.Label lbl_detail;
        protected global::System.Web.UI.WebControls.TextBox txt_detail;
        protected global::System.Web.UI.WebControls.Label lbl_result2;
        protected global::System.Web.UI.WebControls.TextBox txt_actioncase2;
        protected global::System.Web.UI.WebControls.Button btnok2;
        protected global::System.Web.UI.WebControls.Button btnng2;
        protected global::System.Web.UI.WebControls.Label txt_seqno_0;
        protected global::System.Web.UI.WebControls.Label txt_items_0;
        protected global::System.Web.UI.WebControls.Button btnok_0;
        protected global::System.Web.UI.WebControls.Button btnng_0;
        protected global::System.Web.UI.WebControls.Label lbl_lot;
        protected global::System.Web.UI.WebControls.TextBox txt_lot;
        protected global::System.Web.UI.WebControls.Label lbl_orderqty;
        protected global::System.Web.UI.WebControls.TextBox txt_orderqty;
        protected global::System.Web.UI.WebControls.Label lbl_wasteqty;
        protected global::System.Web.UI.WebControls.TextBox txt_wasteqty;
        protected global::System.Web.UI.WebControls.Label lbl_result1;
        protected global::System.Web.UI.WebControls.Button btnok1;
        protected global::System.Web.UI.WebControls.Button btnng1;
        protected global::System.Web.UI.WebControls.Label lbl_actioncase1;
        protected global::System.Web.UI.WebControls.TextBox txt_actioncase1;
        protected global::System.Web.UI.WebControls.Label lbl_notice;
        protected global::System.Web.UI.WebControls.TextBox txt_notice;
        protected global::System.Web.UI.WebControls.Label lbl_img;
        protected global::System.Web.UI.WebControls.Button btnfil_takephoto;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Button btnrequestapprove;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
