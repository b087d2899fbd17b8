namespace CheckSheet
{
    public partial class saveimage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
