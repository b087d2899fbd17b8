// Stand-in for Microsoft.Reporting.WebForms (ReportViewer), which NuGet does not serve here.
// A plain report renderer: it reads no .rdlc; it shows the report parameters' values and the
// bound data source's rows as an HTML table.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    public enum ProcessingMode
    {
        Local,
        Remote
    }

    public class ReportDataSource
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class LocalReport
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        public string ReportPath { get; set; }

        public Collection<ReportDataSource> DataSources { get; private set; }

        public IList<ReportParameter> Parameters
        {
            get { return parameters; }
        }

        public void SetParameters(IEnumerable<ReportParameter> values)
        {
            foreach (ReportParameter p in values)
            {
                parameters.RemoveAll(x => x.Name == p.Name);
                parameters.Add(p);
            }
        }

        /// <summary>
        /// Empty here; the real LocalReport.Refresh reprocesses the report.
        /// </summary>
        public void Refresh()
        {
        }
    }

    public class ReportViewer : WebControl
    {
        public ReportViewer()
        {
            LocalReport = new LocalReport();
        }

        /// <summary>
        /// Stored but never read here; the real control uses it to choose local processing or a
        /// report server.
        /// </summary>
        public ProcessingMode ProcessingMode { get; set; }

        public LocalReport LocalReport { get; private set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (ReportParameter p in LocalReport.Parameters)
                writer.Write("<div class=\"report-parameter\">{0}: {1}</div>", HttpUtility.HtmlEncode(p.Name), HttpUtility.HtmlEncode(p.Value));
            foreach (ReportDataSource source in LocalReport.DataSources)
            {
                DataTable table = source.Value as DataTable;
                // Sources that are not a DataTable are skipped here; the real control also binds
                // other enumerable data.
                if (table == null)
                    continue;
                writer.Write("<table class=\"report\" data-source=\"{0}\" border=\"1\"><tr>", HttpUtility.HtmlAttributeEncode(source.Name));
                foreach (DataColumn c in table.Columns)
                    writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(c.ColumnName));
                writer.Write("</tr>");
                foreach (DataRow row in table.Rows)
                {
                    writer.Write("<tr>");
                    foreach (object value in row.ItemArray)
                        writer.Write("<td>{0}</td>", HttpUtility.HtmlEncode(value.ToString()));
                    writer.Write("</tr>");
                }
                writer.Write("</table>");
            }
        }
    }
}
