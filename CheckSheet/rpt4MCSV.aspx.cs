/*
 * Renders the 4M1E report in the page's ReportViewer on the first request only, so postbacks leave
 * it as it was. _genReport binds the single DataTable from _genDataSource as the source dsRpt and
 * passes the item text as hdpara. Every filter arrives as a request value. An empty value switches
 * its condition off inside the SQL rather than changing the query text.
 */
namespace CheckSheet
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    // The 4M1E report that rpt4MCSV_filter's Show opens: the 4M1E records (InspectionInput type '4') of the chosen
    // lamp/line/model/part, machine and dates (yyyy-MM-dd, both days included); hdpara = the filter's words (item).
    public partial class rpt4MCSV : System.Web.UI.Page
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
            rptview.LocalReport.ReportPath = "rpt4MCSV.rdlc";

            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource();
            rds.Name = "dsRpt";
            rds.Value = _genDataSource();
            rptview.LocalReport.DataSources.Clear();
            rptview.LocalReport.SetParameters(new Microsoft.Reporting.WebForms.ReportParameter[] { new Microsoft.Reporting.WebForms.ReportParameter("hdpara", item) });
            rptview.LocalReport.DataSources.Add(rds);
            rptview.LocalReport.Refresh();
        }

        private DataTable _genDataSource()
        {
            // Each filter has the form (@p='' or column=@p), so an empty parameter makes the test
            // true for every row. The lamp/line/model test passes when all three are empty.
            // Otherwise it needs a LineGroupMaster row with the record's part number that matches
            // each of them that is given.
            const string sql = "select a.* from InspectionInput as a Where a.inspectiontype='4' and a.flagdel=0"
                + " and (@partnumber='' or a.partnumber=@partnumber)"
                + " and (@lamp='' and @linename='' and @model='' or exists (select l.linegroupid from LineGroupMaster as l Where l.partnumber=a.partnumber"
                + " and (@lamp='' or l.lamp=@lamp) and (@linename='' or l.linename=@linename) and (@model='' or l.model=@model)))"
                + " and (@machineid='' or a.equid in (select equid from EquipmentList Where machineid=@machineid))"
                + " and (@datefrom='' or a.inspectiondate>=@datefrom) and (@dateto='' or a.inspectiondate<=@dateto)"
                + " Order by a.inspectiondate";
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString))
            using (SqlDataAdapter da = new SqlDataAdapter(sql, conn))
            {
                foreach (string name in new[] { "lamp", "linename", "model", "partnumber", "machineid" })
                {
                    // Values are trimmed, and a missing key becomes '', which the query reads as
                    // no filter.
                    da.SelectCommand.Parameters.Add(new SqlParameter("@" + name, SqlDbType.NVarChar, 255) { Value = (Page.Request[name] ?? string.Empty).Trim() });
                }
                string from = (Page.Request["datefrom"] ?? string.Empty).Trim(), to = (Page.Request["dateto"] ?? string.Empty).Trim();
                // Dates go in as text with a time added: from becomes the start of its day and to
                // becomes the day's last whole second, so both days are included. An empty box
                // stays '' and lifts that bound.
                da.SelectCommand.Parameters.Add(new SqlParameter("@datefrom", SqlDbType.NVarChar, 30) { Value = from.Length > 0 ? from + " 00:00:00" : string.Empty });
                da.SelectCommand.Parameters.Add(new SqlParameter("@dateto", SqlDbType.NVarChar, 30) { Value = to.Length > 0 ? to + " 23:59:59" : string.Empty });
                da.Fill(dt);
            }
            return dt;
        }
    }
}
