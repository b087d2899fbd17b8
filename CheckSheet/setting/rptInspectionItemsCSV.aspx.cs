/*
 * Renders the inspection item list in a local ReportViewer report. Page_Load passes the filter and
 * item query values to _genReport. _genReport builds the dataset through _genDataSource, sets the
 * hdpara header text from item, then attaches the data and refreshes the viewer.
 */
namespace CheckSheet.setting
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public partial class rptInspectionItemsCSV : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                try
                {
                    // A missing query value throws on ToString, and every exception is swallowed
                    // here, so the page shows the viewer without data.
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
            rptview.LocalReport.ReportPath = "setting/rptInspectionItemsCSV.rdlc";

            Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource();

            // The name dsRpt has to match the dataset name inside the .rdlc file.
            rds.Name = "dsRpt";
            DataTable dt;
            dt = _genDataSource(filter);
            rds.Value = dt;
            // Clearing before the later Add keeps a single dsRpt source in the viewer.
            rptview.LocalReport.DataSources.Clear();

            string _para = string.Empty;
            // An item of "L|M" gives "  Line nameL  ModelM", and an empty side is left out. An
            // item without '|' leaves hdpara empty.
            if (item.IndexOf('|') != -1)
            {
                string[] _data = item.Split('|');
                if (_data[0].Length > 0)
                {
                    _para = _para + "  Line name" + _data[0];
                }
                if (_data[1].Length > 0)
                {
                    _para = _para + "  Model" + _data[1];
                }
            }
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
                // filter: "column=value" of the line group (lamp, linename, model, partnumber), joined by '|'
                string where = string.Empty;
                System.Collections.Generic.List<SqlParameter> parameters = new System.Collections.Generic.List<SqlParameter>();
                // Example: "linename=A|model=B" yields " and b.[linename]=@f0 and b.[model]=@f1"
                // with @f0 = A and @f1 = B. Values are passed as parameters, and column names are
                // bracketed with any ']' doubled.
                foreach (string condition in filter.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Splitting at the first '=' only lets a value contain '='. A condition with
                    // no '=' throws on namevalue[1].
                    string[] namevalue = condition.Split(new[] { '=' }, 2);
                    where = where + string.Format(" and b.[{0}]=@f{1}", namevalue[0].Replace("]", "]]"), parameters.Count);
                    parameters.Add(new SqlParameter("@f" + parameters.Count, namevalue[1]));
                }
                // "Where 1=1" keeps the SQL valid when filter is empty. In that case every joined
                // row is returned, oldest creation first.
                lstrSQL = string.Format(
                    "select a.equid, b.linegroupid,b.linename,b.model as partnumber,c.machineid,c.machinename,e.inspectionid, e.inspectionname,d.* from EquipmentList as a inner join LineGroupMaster as b on  a.linegroupid=b.linegroupid "+
                                " inner join machineMaster as c on a.machineid=c.machineid inner join InspectionItem as d on"+
                                " a.equid=d.equid inner join mst_Inspection as e on d.inspection_type=e.inspectionid Where 1=1  {0} Order by d.Create_datetime ", where);
                dt = _dc.SQL_DataTable(lstrSQL.ToString(), parameters.ToArray());
                _dc.closeconnection();
            }
            return dt;
        }
    }
}
