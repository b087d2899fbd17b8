namespace CheckSheet.setting
{
    public partial class rptMachineCSV
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm frm;
        protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::Microsoft.Reporting.WebForms.ReportViewer rptview;
    }
}
