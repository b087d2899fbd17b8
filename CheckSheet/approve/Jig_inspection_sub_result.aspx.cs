/*
 * Serves a per-machine inspection detail screen, where two static page methods return 10-row pages
 * of DataSet XML to client script. getinspection looks up the session user's approve level and
 * sequence in mst_Approve. It uses the level to filter rows and the sequence to pick which
 * numbered confirm columns are read, then fills display fields on each row before returning.
 * GetInspectionMaster pages the inspection items defined for one machine.
 */
using FcSql;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class Jig_inspection_sub_result : System.Web.UI.Page
    {

        /// <summary>
        /// parahd must be valid Base64, or the call throws before any query runs. The userid
        /// argument is replaced by the session value.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string linegroup, string partnumber, string machinename, string month, string year, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            int pagesize = 10;
            string sSql = string.Empty;
            string cstatus = string.Empty;
            string sSqle = string.Empty;
            string sslv = string.Empty;
            using (Function sqlFun = new Function())
            {
                byte[] paraencode = Convert.FromBase64String(parahd);
                string paradecode = System.Text.Encoding.UTF8.GetString(paraencode);

                try
                {
                    string levstatus = string.Empty;
                    string level = string.Empty;
                    string sqlapp = string.Empty;
                    //check level 
                    string sql_check = string.Format(" select approve_userid,approve_level,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='3' ", SqlText(userid));
                    DataTable dt_app = sqlFun.SQL_DataTable(sql_check);
                    if (dt_app.Rows.Count > 0)
                    {
                        level = dt_app.Rows[0]["approve_level"].ToString();
                        // approve_seq, not approve_level, supplies the number in the confirm
                        // column names. For example, seq 2 reads confirm2_status and
                        // confirm2_notice, both in the query and in the loop below.
                        cstatus = dt_app.Rows[0]["approve_seq"].ToString();
                    }

                    // Level 1 narrows to waiting rows that lack a check, and level 2 to rows
                    // checked in either slot; any other level adds no filter.
                    if (level == "1")
                    {
                        sqlapp = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");
                    }
                    else if (level == "2")
                    {
                        sqlapp = string.Format(" and (check1_status='Y' or check2_status='Y') ");
                    }

                    // Machine names that arrive with &amp; are turned back to & before being
                    // matched against machinename.
                    machinename = machinename.Replace("&amp;", "&");
                    sslv = " and month(inspectiondate)={0} and year(inspectiondate)={1} and a.equid in " +
                           "(select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where " +
                           "a.linegroupid='{2}' and a.partnumber='{3}' and b.machinename='{4}' ) ";

                    sSqle = string.Format(sslv, SqlNumber(month), SqlNumber(year), SqlText(linegroup), SqlText(partnumber), SqlText(machinename));

                    // Rows are numbered by inspection date, then item number, and page n keeps
                    // RowNum (n-1)*10+1 to n*10. recdate, noticeshort and confirm_noticeshort are
                    // selected as empty placeholders so the loop below can fill them in the
                    // DataTable.
                    sSql = string.Format("select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,itemno)  as RowNum, " +
                                         "inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort," +
                                         "confirm{4}_status,confirm{4}_notice,'' as confirm_noticeshort,c.machinename,a.jigid,a.toolname,a.serialnumber,'' as expire_date,a.resultstatus from  " +
                                         "InspectionInput as a inner join EquipmentList as b on a.equid=b.equid " +
                                         "inner join MachineMaster as c on b.machineid=c.machineid " +
                                         "Where a.flagdel=0 and " +
                                         " inspectiontype='3' " +
                                         "{3} {2} " +
                                         ") as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), pagesize, sqlapp, sSqle, cstatus);

                    ds = sqlFun.SQL_DataSet(sSql.ToString());

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // recdate shows the inspection date as dd/MM/yy. noticeshort and
                        // confirm_noticeshort keep at most 15 characters: a 20-character notice is
                        // cut to its first 15, and a 10-character one is kept whole.
                        dr["recdate"] = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));

                        if (dr["notice"].ToString().Length > 15)
                        {
                            dr["noticeshort"] = dr["notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["noticeshort"] = dr["notice"].ToString();
                        }

                        if (dr["confirm" + cstatus + "_notice"].ToString().Length > 15)
                        {
                            dr["confirm_noticeshort"] = dr["confirm" + cstatus + "_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["confirm_noticeshort"] = dr["confirm" + cstatus + "_notice"].ToString();
                        }
                    }

                    sqlFun.closeconnection();
                }
                catch
                {
                    // Errors are rethrown, so this method fails with an exception instead of
                    // returning empty XML.
                    throw;
                }
            }


            return ds.GetXml();
        }

        /// <summary>
        /// Returns one 10-row page of active inspection items for a machine, found by name, line
        /// group and part number. Items are ordered by inspectid converted to int, so item 10
        /// follows 9 rather than 1.
        /// </summary>
        [WebMethod]
        public static string GetInspectionMaster(string currentpage, string linegroup, string partnumber, string machinename)
        {
            DataSet ds;
            int pagesize = 10;
            using (Function sqlFun = new Function())
            {
                string sSql = string.Empty;

                sSql = string.Format("select * from (Select  ROW_NUMBER() OVER (order by convert(int,inspectid))  as RowNum, inspectid,itemname from  " +
                                     "InspectionItem as a " +
                                     "inner join EquipmentList as b on a.equid=b.equid " +
                                     "inner join MachineMaster as c on b.machineid=c.machineid " +
                                     "Where a.flagdel=0 and b.partnumber='{2}' and b.linegroupid='{3}' and c.machinename='{4}' " +
                                     " ) as temp " +
                                     "WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), pagesize, SqlText(partnumber), SqlText(linegroup), SqlText(machinename));



                ds = sqlFun.SQL_DataSet(sSql.ToString());

                sqlFun.closeconnection();
            }
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Doubles single quotes for use inside quoted literals; null passes through.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the parsed int as text, or the literal NULL when parsing fails.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
