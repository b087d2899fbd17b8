/*
 * Serves one page of distinct id and name pairs from a caller-named table, as DataSet XML. The
 * filter text is split into a search term, matched with LIKE against both columns, and a list of
 * conditions turned into parameterized clauses; Name brackets every table and column name.
 * ROW_NUMBER numbers the distinct rows and BETWEEN keeps one page. InspectionItem pages also get a
 * resultstatus column from today's type '4' InspectionInput rows, and view_UserControl pages are
 * ordered by name rather than id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data;
using System.Web.Configuration;
using System.Globalization;
using System.Data.SqlClient;


namespace CheckSheet
{
    public partial class frmCallData : System.Web.UI.Page
    {
        [WebMethod]
        public static string calldata(string ctl, string colid, string colname, string tbl, string currentpage, string pagesize, string filter)
        {
            FcSql.Function fc = new FcSql.Function();
            string strSQL = string.Empty;
            string strFilterType = string.Empty;
            string strFilterWhere = string.Empty;
            string[] arrfilter;
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
            // Builds @w0, @w1 and so on from values at call time; each query gets new SqlParameter
            // objects because one parameter cannot belong to two commands' collections at once.
            Func<SqlParameter[]> parameters = () => values.Select((v, i) => new SqlParameter("@w" + i, v)).ToArray();
            // Text before the first '*' is the search term and text between the first and second
            // '*' holds the conditions, so "pump*status=1" gives term "pump" and condition
            // status=1.
            if (filter.IndexOf('*') != -1)
            {
                arrfilter= filter.Split('*');
                filter = arrfilter[0];
                strFilterWhere= arrfilter[1];
            }
            // A filter holding "$and" is taken wholly as conditions, leaving no search term.
            if (filter.IndexOf("$and") != -1)
            {
                strFilterWhere = filter;
                filter="";
            }
            // Quotes are stripped from a term containing > or < but not <>.
            if (filter.IndexOf("<>") != -1)
            {
            }
            else if (filter.IndexOf(">") != -1)
            {
                filter = filter.Replace("'", "");
            }
            else if (filter.IndexOf("<") != -1)
            {
                filter = filter.Replace("'", "");
            }
            
            if (filter.Length > 0)
            {
                // With colid id, colname name and term ab, this appends " and ([id] like '%ab%' or
                // [name] like '%ab%')".
                filter = string.Format(" and ({0} like '%{2}%' or {1} like '%{2}%')", Name(colid), Name(colname), filter.Replace("'", "''"));
            }
            if (strFilterWhere.Length > 0)
            {
                // strFilterWhere: conditions joined by '|', each "column=value", "column not like=pattern" or
                // "column in table.column2=value" (the column's value is that of a row of table whose column2 is value)
                foreach (string condition in strFilterWhere.Replace("$","").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Splitting at the first '=' only lets a value contain '='; a condition
                    // without '=' leaves no namevalue[1] and throws. A three-word name selects the
                    // in or not form, so "code in Tbl.col=5" gives " and [code] in (select [code]
                    // from [Tbl] where [col]=@wN)".
                    string[] namevalue = condition.Split(new[] { '=' }, 2);
                    string[] name = namevalue[0].Split(' ');
                    if (name.Length == 3 && name[1] == "in")
                        filter = filter + string.Format(" and {0} in (select {0} from {1} where {2}=@w{3})", Name(name[0]), Name(name[2].Split('.')[0]), Name(name[2].Split('.')[1]), values.Count);
                    else if (name.Length == 3 && name[1] == "not")
                        filter = filter + string.Format(" and {0} not like @w{1}", Name(name[0]), values.Count);
                    else
                        filter = filter + string.Format(" and {0}=@w{1}", Name(namevalue[0]), values.Count);
                    // Adding after formatting makes values.Count at format time the index of this
                    // value, so @w0 pairs with the first condition.
                    values.Add(namevalue[1]);
                }
            }
            DataSet ds = new DataSet();
            // For each page row, the first result1 of today's type '4' InspectionInput row with
            // that itemno fills resultstatus, at one extra query per row. An empty page runs the
            // query again without the resultstatus column.
            if (tbl == "InspectionItem")
            {
                try
                {
                    // Page 3 with size 10 keeps RowNum 21 to 30.
                    strSQL = @" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName,'' as resultstatus from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ";
                    strSQL = string.Format(strSQL, int.Parse(currentpage), int.Parse(pagesize), Name(colid), Name(tbl), filter, Name(colname));
                    ds = fc.SQL_DataSet(strSQL.ToString(), parameters());
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        string resultsql = string.Format("select result1 from InspectionInput Where itemno='{0}' and inspectiontype='4' and inspectiondate between '{1} 00:00:00' and '{1} 23:59:59' ", dr["ValueID"].ToString().Replace("'", "''"), DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                        DataTable dt = fc.SQL_DataTable(resultsql);
                        if (dt.Rows.Count > 0)
                        {
                            dr["resultstatus"] =  dt.Rows[0]["result1"].ToString();
                        }
                    }
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        strSQL = @" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ";
                        strSQL = string.Format(strSQL, int.Parse(currentpage), int.Parse(pagesize), Name(colid), Name(tbl), filter, Name(colname));
                        ds = fc.SQL_DataSet(strSQL.ToString(), parameters());
                    }


                }
                catch
                {
                    // Reached when the first query left no table, since a failed Fill returns a
                    // DataSet without Tables[0], or when a later step throws. This form orders
                    // ValueID as decimal(18,2) and has no {4} slot, so the search term and
                    // conditions are not applied.
                    strSQL = @" Select * from (Select *,ROW_NUMBER() OVER (order by convert(decimal(18,2),ValueID))  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName,'' as resultstatus from {3} Where flagdel=0) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ";
                    strSQL = string.Format(strSQL, int.Parse(currentpage), int.Parse(pagesize), Name(colid), Name(tbl), filter, Name(colname));
                    ds = fc.SQL_DataSet(strSQL.ToString(), parameters());
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        string resultsql = string.Format("select result1 from InspectionInput Where itemno='{0}' and inspectiontype='4' and inspectiondate between '{1} 00:00:00' and '{1} 23:59:59' ", dr["ValueID"].ToString().Replace("'", "''"), DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                        DataTable dt = fc.SQL_DataTable(resultsql);
                        if (dt.Rows.Count > 0)
                        {
                            dr["resultstatus"] = dt.Rows[0]["result1"].ToString();
                        }
                    }
                }
                
                
            }
            else if (tbl == "view_UserControl")
            {
                strSQL = @" Select * from (Select *,ROW_NUMBER() OVER (order by ValueName)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ";
                strSQL = string.Format(strSQL, int.Parse(currentpage), int.Parse(pagesize), Name(colid), Name(tbl), filter, Name(colname));
                ds = fc.SQL_DataSet(strSQL.ToString(), parameters());
            }
            else
            {
                strSQL = @" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ";
                strSQL = string.Format(strSQL, int.Parse(currentpage), int.Parse(pagesize), Name(colid), Name(tbl), filter, Name(colname));
                ds = fc.SQL_DataSet(strSQL.ToString(), parameters());
            }


            return ds.GetXml();
        }

        // A table or column name as a quoted identifier.
        private static string Name(string name)
        {
            // Doubling ']' keeps the whole text one identifier: a]b becomes [a]]b], and dbo.T
            // becomes the single name [dbo.T]. That is why the in form splits table.column before
            // calling Name.
            return "[" + name.Replace("]", "]]") + "]";
        }
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
