namespace CheckSheet
{

    public partial class Menusetting
    {
        protected global::System.Web.UI.WebControls.Label lbluserid;
        protected global::System.Web.UI.WebControls.Label lblfullname;
        protected global::System.Web.UI.WebControls.Label lblposition;
        protected global::System.Web.UI.WebControls.Button btnsetting0;
        protected global::System.Web.UI.WebControls.Button btnsetting1;
        protected global::System.Web.UI.WebControls.Button btnsetting2;
        protected global::System.Web.UI.WebControls.Button btnsetting3;
        protected global::System.Web.UI.WebControls.Button btnsetting5;
        protected global::System.Web.UI.WebControls.Button btnsetting4;
        protected global::System.Web.UI.WebControls.Button btnsetting6;
        protected global::System.Web.UI.WebControls.Button btnsetting7;
        protected global::System.Web.UI.WebControls.Button btnback;
    }
}
