namespace CheckSheet
{
    using System;
    using System.Data;

    // The check-sheet report that rptReport_filter's Show opens: the report adapter's rows (table "dsRpt") for the
    // chosen lamp/line/model/part and check sheet (report_type), or the X-R chart items (xr=Y); hdpara = the filter's words (item).
    public partial class rptReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                _genReport(Page.Request["item"] ?? string.Empty);
            }
        }

        private void _genReport(string item)
        {
            rptview.ProcessingMode = Microsoft.Reporting.WebForms.ProcessingMode.Local;
            rptview.LocalReport.ReportPath = "rptReport.rdlc";

            ds.dsRptDataTable dt = new dsTableAdapters.dsRptTableAdapter().GetData();
            bool xr = Page.Request["xr"] == "Y";
            foreach (DataRow row in dt.Select())
            {
                if (!(_is(row, "lamp", "lamp") && _is(row, "linename", "linename") && _is(row, "model", "model") && _is(row, "partnumber", "partnumber")
                    && row["flagdel"].ToString() != "1" && row["inspection_type"].ToString() == (xr ? "2" : "1") && (xr || _is(row, "report_type", "type"))))
                {
                    row.Delete();
                }
            }
            dt.AcceptChanges();

            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource();
            rds.Name = "dsRpt";
            rds.Value = dt;
            rptview.LocalReport.DataSources.Clear();
            rptview.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter[] { new Microsoft.Reporting.WebForms.ReportParameter("hdpara", item) });
            rptview.LocalReport.DataSources.Add(rds);
            rptview.LocalReport.Refresh();
        }

        // True when the query value name is empty or equals the row's column.
        private bool _is(DataRow row, string column, string name)
        {
            string value = Page.Request[name] ?? string.Empty;
            return value.Length == 0 || row[column].ToString() == value;
        }
    }
}
