/*
 * Serves one page method, calldata, that returns a page of distinct ValueID and ValueName pairs
 * from a caller-named table as DataSet XML. The filter text before '*' is matched with LIKE
 * against both columns. The text after '*', or a whole filter containing "$and", becomes
 * column=value conditions. InspectionItem rows also get a resultstatus taken from today's
 * InspectionInput records, and view_UserControl is ordered by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Web.Services;

namespace ALPHA
{
    public partial class frmCallData : System.Web.UI.Page
    {
        [WebMethod]
        public static string calldata(string ctl, string colid, string colname, string tbl, string currentpage, string pagesize, string filter)
        {

            ALPHA.FcSql.Function FN = new ALPHA.FcSql.Function();
            // Names go into the statement bracket-quoted, the page numbers as numbers, the filter's values as parameters.
            colid = SqlName(colid); colname = SqlName(colname);
            // int.Parse throws on non-numeric input, so bad page values fail before any SQL is
            // built.
            currentpage = int.Parse(currentpage).ToString(); pagesize = int.Parse(pagesize).ToString();
            List<SqlParameter> args = new List<SqlParameter>();
            string strSQL = string.Empty;
            string fielter2 = string.Empty;
            string[] splstr = null;
            // For example, "ab*line_no|L01" gives the LIKE text "ab" and the conditions
            // "line_no|L01". Anything after a second '*' is dropped.
            if (filter.IndexOf('*')!=-1)
            {
                splstr = filter.Split('*');
                filter = splstr[0];
                fielter2 = splstr[1];
            }

            // A filter containing "$and" becomes conditions only and replaces any text that came
            // after '*'.
            if (filter.IndexOf("$and") != -1) 
            {
                fielter2 = filter;
                filter = "";   
            }
            
            // Quotes are removed when the text contains > or < but not <>. It still goes into the
            // LIKE parameter.
            if (filter.IndexOf("<>") == -1)
            {
                if (filter.IndexOf(">") != -1)
                {
                    filter = filter.Replace("'", "");
                }
                else if (filter.IndexOf("<") != -1)
                {
                    filter = filter.Replace("'", "");
                }
            }

            if (filter.Length > 0)
            {  
                // For example, "ab" becomes "%ab%" and the condition " and ([id] like @filter or
                // [name] like @filter)".
                args.Add(new SqlParameter("@filter", "%" + filter + "%"));
                filter = string.Format(" and ({0} like @filter or {1} like @filter)", colid, colname);
            }
           
            if (fielter2.Length > 0)
            {
                // The condition after '*' (or a filter with "$and"): column|value pairs, each " and [column]=value".
                string[] pairs = fielter2.Replace("$and", "").Split('|');
                // For example, "$andline_no|L01|status|1" gives " and [line_no]=@where0 and
                // [status]=@where2". An odd trailing element is ignored, and indexes 0, 2, 4 keep
                // the parameter names distinct.
                for (int i = 0; i + 1 < pairs.Length; i += 2)
                {
                    filter += string.Format(" and {0}=@where{1}", SqlName(pairs[i].Trim()), i);
                    args.Add(new SqlParameter("@where" + i, pairs[i + 1]));
                }
                
            }

            DataSet ds = new DataSet();

            if (tbl == "InspectionItem")
            {
                try
                {
                    // Rows are numbered after distinct and then sliced. Page 3 with size 10 keeps
                    // RowNum 21 through 30, and only rows with flagdel=0 count.
                    strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName,'' as resultstatus from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, SqlName(tbl), filter, colname);
                    ds = FN.SQL_DataSet(strSQL.ToString(), args.ToArray());

                    // Runs one query per returned row and copies the first result1 of today's
                    // type-4 inspection into resultstatus. Rows without one keep ''.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        string strSQL2 =
                        string.Format("select result1 from InspectionInput Where itemno='{0}' and inspectiontype='4' and inspectiondate between '{1} 00:00:00' and '{1} 23:59:59' ",
                         dr["ValueID"].ToString(), DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                        DataTable dtins = FN.SQL_DataTable(strSQL2);

                        if (dtins.Rows.Count > 0) {
                            dr["resultstatus"] = dtins.Rows[0]["result1"].ToString();
                        }
                        
                    }

                    // With no rows, the query reruns without the resultstatus column.
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, SqlName(tbl), filter, colname);
                        // Fresh copies are needed because the original parameters still belong to
                        // the first command's collection.
                        ds = FN.SQL_DataSet(strSQL.ToString(), args.Select(a => new SqlParameter(a.ParameterName, a.Value)).ToArray());
                    }
                }
                catch
                {
                    // Any failure in the try block reruns the query ordered by ValueID as
                    // decimal(18,2). This format string has no {4}, so the filter conditions and
                    // parameters are left out. Errors here propagate.
                    strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by convert(decimal(18,2),ValueID))  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName,'' as resultstatus from {3} Where flagdel=0) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, SqlName(tbl), filter, colname);
                    ds = FN.SQL_DataSet(strSQL.ToString());

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        string strSQL2 =
                        string.Format("select result1 from InspectionInput Where itemno='{0}' and inspectiontype='4' and inspectiondate between '{1} 00:00:00' and '{1} 23:59:59' ",
                         dr["ValueID"].ToString(), DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                        DataTable dtins = FN.SQL_DataTable(strSQL2);
                        if (dtins.Rows.Count > 0)
                        {
                            dr["resultstatus"] = dtins.Rows[0]["result1"].ToString();
                        }
                    }
                }
            }
            else if (tbl == "view_UserControl")
            {
                // Same paging, but numbered by ValueName.
                strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueName)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, SqlName(tbl), filter, colname);
                ds = FN.SQL_DataSet(strSQL.ToString(), args.ToArray());
            }
            else  
            {
                strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, SqlName(tbl), filter, colname);
                ds = FN.SQL_DataSet(strSQL.ToString(), args.ToArray());
            }
            
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        // A table or column name as a bracket-quoted identifier.
        private static string SqlName(string name)
        {
            // Closing brackets are doubled so the name cannot end the quoted identifier early. For
            // example, "a]b" becomes "[a]]b]", and "dbo.T" becomes the single identifier
            // "[dbo.T]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        
    }
}
