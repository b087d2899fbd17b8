using System;
using System.Data;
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
            string strSQL = string.Empty;
            string fielter2 = string.Empty;
            string[] splstr = null;
            if (filter.IndexOf('*')!=-1)
            {
                splstr = filter.Split('*');
                filter = splstr[0];
                fielter2 = splstr[1];
            }

            if (filter.IndexOf("$and") != -1) 
            {
                fielter2 = filter;
                filter = "";   
            }
            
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
                filter = string.Format(" and ({0} like '%{2}%' or {1} like '%{2}%')", colid, colname, filter);
            }
           
            if (fielter2.Length > 0)
            {
                filter += fielter2.Replace("$","");
                
            }

            DataSet ds = new DataSet();

            if (tbl == "InspectionItem")
            {
                try
                {
                    strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName,'' as resultstatus from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, tbl, filter, colname);
                    ds = FN.SQL_DataSet(strSQL.ToString());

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

                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, tbl, filter, colname);
                        ds = FN.SQL_DataSet(strSQL.ToString());
                    }
                }
                catch
                {
                    strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by convert(decimal(18,2),ValueID))  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName,'' as resultstatus from {3} Where flagdel=0) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, tbl, filter, colname);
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
                strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueName)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, tbl, filter, colname);
                ds = FN.SQL_DataSet(strSQL.ToString());
            }
            else  
            {
                strSQL = string.Format(" Select * from (Select *,ROW_NUMBER() OVER (order by ValueID)  as RowNum from (Select distinct {2} as ValueID,  {5} as ValueName from {3} Where flagdel=0 {4}) as subtemp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1}   ",
                        currentpage, pagesize, colid, tbl, filter, colname);
                ds = FN.SQL_DataSet(strSQL.ToString());
            }
            
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        
    }
}
