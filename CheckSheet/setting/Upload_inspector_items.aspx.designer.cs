namespace CheckSheet.setting
{
    public partial class Upload_inspector_items
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected global::System.Web.UI.WebControls.Label lbl_upload;
        protected global::AjaxControlToolkit.AsyncFileUpload AsyncFileUpload2;
    }
}
