namespace CheckSheet
{
    public partial class saveimage1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
