/*
 * Builds a WHERE clause from the optional filters, runs one query joining InspectionInput to
 * EquipmentList and left-joining MachineMaster and LineGroupMaster, and sends the rows as a CSV
 * download. Rows whose flagdel is neither 0 nor null are left out. Columns supplies only the
 * header line, and the cells follow the SELECT list by position, so the two lists must keep the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Web;

namespace CheckSheet.approve
{
    // The download of the <Kind>_inspection_csv_download pages: the records of one inspection type
    // ('1' Machine, '2' X-R, '3' Jig, '4' 4M1E) for the filter and dates, as a CSV attachment.
    public static class ApproveCsv
    {
        static readonly string[] Columns = { "linegroupid", "linename", "partnumber", "machinename", "itemno", "itemname", "inspectiondate",
            "resultstatus", "resultvalue", "notice", "jigid", "toolname", "serialnumber", "insp_status", "create_user" };

        public static void Write(HttpResponse response, string type, string linegroup, string linename, string partnumber, string machinename, string from, string to)
        {
            var where = new StringBuilder(" where a.inspectiontype=@type and (a.flagdel=0 or a.flagdel is null)");
            var prms = new List<SqlParameter> { new SqlParameter("@type", type) };
            // Appends a condition and registers its parameter in one step, so the SQL text and the
            // parameter list stay in step and no filter value is spliced into the query.
            Action<string, string, object> add = (cond, name, value) => { where.Append(" and " + cond); prms.Add(new SqlParameter(name, value)); };
            if (!string.IsNullOrEmpty(linegroup)) add("b.linegroupid=@linegroup", "@linegroup", linegroup);
            if (!string.IsNullOrEmpty(linename)) add("d.linename=@linename", "@linename", linename);
            if (!string.IsNullOrEmpty(partnumber)) add("b.partnumber=@partnumber", "@partnumber", partnumber);
            if (!string.IsNullOrEmpty(machinename)) add("c.machinename=@machinename", "@machinename", machinename);
            DateTime d;
            if (DateTime.TryParse(from, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) add("a.inspectiondate>=@from", "@from", d.Date);
            // Both bounds are cut to their date, and to is moved one day on and compared with <.
            // For a to day D this keeps every time before D+1 at 00:00, including 23:59 on D. A
            // value that does not parse adds no bound.
            if (DateTime.TryParse(to, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) add("a.inspectiondate<@to", "@to", d.Date.AddDays(1));

            var csv = new StringBuilder(string.Join(",", Columns) + "\r\n");
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString))
            using (var cmd = new SqlCommand("select b.linegroupid, d.linename, b.partnumber, c.machinename, a.itemno, a.itemname, a.inspectiondate, a.resultstatus, a.resultvalue," +
                " a.notice, a.jigid, a.toolname, a.serialnumber, a.insp_status, a.create_user from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid" +
                " left join MachineMaster as c on b.machineid=c.machineid left join LineGroupMaster as d on b.linegroupid=d.linegroupid" + where +
                " order by a.inspectiondate, c.machinename, a.itemno", conn))
            {
                cmd.Parameters.AddRange(prms.ToArray());
                conn.Open();
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        var cells = new string[r.FieldCount];
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            // Nulls become empty cells and dates use one invariant format, so the
                            // file reads the same under any server culture.
                            var v = r.IsDBNull(i) ? "" : r.GetValue(i) is DateTime ? ((DateTime)r.GetValue(i)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture);
                            // A cell holding a comma, quote or line break is wrapped in quotes
                            // with its inner quotes doubled, e.g. a "b",c becomes "a ""b"",c".
                            cells[i] = v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;
                        }
                        csv.Append(string.Join(",", cells) + "\r\n");
                    }
            }

            // Clear drops page output already buffered, so the body holds only the CSV; End then
            // stops the page after Write.
            response.Clear();
            response.ContentType = "text/csv";
            response.ContentEncoding = Encoding.UTF8;
            response.AddHeader("Content-Disposition", "attachment; filename=inspection_" + type + "_" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".csv");
            response.Write(csv.ToString());
            response.End();
        }
    }
}
