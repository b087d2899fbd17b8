/*
 * Renders the line group master list in a local ReportViewer report. Page_Load reads the query
 * values, _genReport attaches the dsRpt dataset and an empty hdpara parameter, and _genDataSource
 * loads the rows.
 */
namespace CheckSheet.setting
{
    using System;
    using System.Data;

    public partial class rptLinegroupCSV : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                try
                {
                    // Missing query values throw on ToString and are swallowed, which leaves the
                    // viewer empty.
                    _genReport(Page.Request["filter"].ToString(), Page.Request["item"].ToString());
                }
                catch
                {

                }
            }
        }
        private void _genReport(string filter, string item)
        {
            rptview.ProcessingMode = Microsoft.Reporting.WebForms.ProcessingMode.Local;
            rptview.LocalReport.ReportPath = "setting/rptLinegroupCSV.rdlc";

            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource();

            rds.Name = "dsRpt";
            DataTable dt;
            dt = _genDataSource(filter);
            rds.Value = dt;
            // Existing sources are cleared so that only this dsRpt is attached after the Add
            // below.
            rptview.LocalReport.DataSources.Clear();

            string _para = string.Empty;
            Microsoft.Reporting.WebForms.ReportParameter rp = new Microsoft.Reporting.WebForms.ReportParameter("hdpara", _para);
            rptview.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter[] { rp });

            rptview.LocalReport.DataSources.Add(rds);
            rptview.LocalReport.Refresh();
        }
        private DataTable _genDataSource(string filter)
        {
            DataTable dt = new DataTable();

            string sql = string.Empty;
            using (var _dc = new FcSql.Function())
            {
                string lstrSQL = string.Empty;
                // Returns every LineGroupMaster row ordered by Create_datetime, with model also
                // exposed first as partnumber. The format string has no placeholder, so the rows
                // do not depend on filter.
                lstrSQL = string.Format("select model as partnumber, * from LineGroupMaster Order by Create_datetime ", filter);
                dt = _dc.SQL_DataTable(lstrSQL.ToString());
                _dc.closeconnection();
            }
            return dt;
        }
    }
}
