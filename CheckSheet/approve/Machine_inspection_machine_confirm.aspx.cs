/*
 * Backs the machine inspection confirm screen, where a level-1 or level-2 approver confirms
 * individual inspection records. getinspection pages through InspectionInput rows awaiting the
 * caller's confirmation, get_inspection_piz fetches one record's insp_piz, and saveconfirm stamps
 * one record's confirm columns. The level comes from mst_Approve for the session user id and picks
 * the confirm1_* or confirm2_* columns in both listing and saving. Once a record's confirm status
 * is 'Y', the approval page's check step can act on it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Web.UI.WebControls;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using System.Text;
using System.Web.Services;

namespace CheckSheet.approve
{
    public partial class Machine_inspection_machine_confirm : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles single quotes before a value is embedded in quoted SQL text; null is returned as
        /// null.
        /// </summary>
        private static string escapesql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Looks up insp_piz for one record by inspidid. Any error is swallowed and the empty
        /// DataSet's XML is returned.
        /// </summary>
        [WebMethod]
        public static string get_inspection_piz(string inspid)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            using (FcSql.Function sqlf = new FcSql.Function())
            {
                try
                {
                    string sql = string.Format("select insp_piz from InspectionInput Where inspidid='{0}'",escapesql(inspid));
                    ds = sqlf.SQL_DataSet(sql);
                    sqlf.closeconnection();
                }
                catch
                {

                }
            }
            return ds.GetXml(); 
        }

        /// <summary>
        /// Writes status, notice, timestamp and the session user into confirm1_* or confirm2_* of a
        /// single record by inspidid. There is no '*' list and no check of other statuses.
        /// Exceptions are swallowed, and flag keeps what it held, which is empty if no update ran.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice,string userid)
        {
            // The userid argument is replaced by the session value before use.
            userid = (string)HttpContext.Current.Session["userid"];
            string flag = string.Empty;
            using (FcSql.Function sqlf = new FcSql.Function())
            {
                try
                {   
                    id = escapesql(id);
                    status = escapesql(status);
                    notice = escapesql(notice);
                    userid = escapesql(userid);

                    string level = string.Empty;
                    string sql= string.Empty;

                    // Only approve_level is needed. The first row decides, and when there is no
                    // row, level stays empty and nothing is written.
                    sql = string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", userid);

                    System.Data.DataTable dt = sqlf.SQL_DataTable(sql);

                    if (dt.Rows.Count > 0)
                    {
                        level = dt.Rows[0]["approve_level"].ToString();
                    }

                    string strsql = string.Empty;

                    if (level == "1")
                    {
                        // The en-US culture keeps the timestamp Gregorian yyyy-MM-dd HH:mm:ss
                        // regardless of the server culture.
                        strsql = string.Format("update InspectionInput set confirm1_status='{0}',confirm1_notice='{1}',confirm1_date='{2}',confirm1_userid='{3}' Where inspidid='{4}'",
                                                 status, notice, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")), userid, id);
                        flag = sqlf.ExecSQLStatement(strsql);
                    }
                    else if (level == "2")
                    {
                        // Level 2 mirrors level 1 on the confirm2 columns.
                        strsql = string.Format("update InspectionInput set confirm2_status='{0}',confirm2_notice='{1}',confirm2_date='{2}',confirm2_userid='{3}' Where inspidid='{4}'",
                                                 status, notice, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")), userid, id);
                        flag = sqlf.ExecSQLStatement(strsql);
                    }

                    sqlf.closeconnection();

                }
                catch
                {


                }
            }

            return flag;
        }

        /// <summary>
        /// Returns one page of 10 inspection records awaiting the session user's confirmation, as
        /// DataSet XML. A '*' day list takes precedence over a '*' machine list. The month/year
        /// default applies only when there is neither list nor parahd condition.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year,string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            System.Data.DataSet ds = new System.Data.DataSet();

            int pagesize = 10;
            string level = string.Empty;
            
            string strday = string.Empty;

            using (FcSql.Function sqlf = new FcSql.Function())
            {
                SqlParameter[] filter;
                string ssterm = SqlValue.Filter(parahd, true, out filter);

                
                try
                {
                    userid = escapesql(userid);
                    dayvalue = escapesql(dayvalue);
                    itemvalue = escapesql(itemvalue);
                    year = escapesql(year);


                    // Each non-empty day becomes a whole-day inspectiondate range, OR-ed together;
                    // the month is zero-padded, while day and year are used as given.
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        foreach (string aa in dayvalue.Split('*'))
                        {

                            if (aa.Length > 0)
                            {
                                if (strday.Length == 0)
                                {
                                    strday = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", year + "-" + int.Parse(month).ToString("00") + "-" + aa);
                                }
                                else
                                {
                                    strday = strday + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", year + "-" + int.Parse(month).ToString("00") + "-" + aa);
                                }
                                
                            }
                        }

                        strday = string.Format(" and ({0}) ", strday);
                    }
                    else if (itemvalue.IndexOf("*") != -1)
                    {
                        // Machine ids are joined into a quoted IN list, e.g. "3*5*" gives
                        // ('3','5').
                        foreach (string aa in itemvalue.Split('*'))
                        {

                            if (aa.Length > 0)
                            {
                                if (strday.Length == 0)
                                {
                                    strday = "'"+aa+"'";
                                }
                                else
                                {
                                    strday = strday + ",'"+aa+"'";
                                }
                            }
                        }
                        strday = string.Format(" and b.machineid in ({0}) ", strday);
                    }

                    if (ssterm.Length == 0 && strday.Length == 0)
                    {    
                        strday = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", int.Parse(month), int.Parse(year));
                    }

                    string condstr = string.Empty;

                    string strsql1 = string.Empty;

                    // distinct collapses duplicate mst_Approve rows, but the first row still
                    // decides the level.
                    strsql1 = string.Format("  select distinct approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", userid);

                    System.Data.DataTable dt1 = sqlf.SQL_DataTable(strsql1);

                    if (dt1.Rows.Count > 0)
                    {
                        level = dt1.Rows[0]["approve_level"].ToString();
                    }

                    string sql = string.Empty;

                    if (level == "1")
                    {
                        // Level 1 shows records still 'W', not yet confirmed at level 1, with at
                        // least one check status still NULL.
                        condstr = string.Format(" and insp_status='W'  and  confirm1_status is NULL  and  (check1_status is NULL or check2_status is NULL) ");
                        
                        // Rows are numbered by inspectiondate, then machineid; page 2 with size 10
                        // keeps RowNum 11 to 20. confirm1 columns are aliased to confirm_* so the
                        // client reads the same names at both levels, and the '' columns are slots
                        // filled below.
                        sql = "select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,b.machineid)  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort,c.machinename from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='1' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                         sql = string.Format(sql, int.Parse(currentpage), pagesize, ssterm, strday,condstr);
                        ds = sqlf.SQL_DataSet(sql.ToString(), filter);
                    }
                    else if (level == "2")
                    {
                        // Level 2 shows 'W' records not yet confirmed at level 2 where some check
                        // status is already 'Y'.
                        condstr = string.Format(" and insp_status='W' and  confirm2_status is NULL  and  (check1_status='Y' or check2_status='Y') ");
                        
                        sql = "select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,b.machineid)  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort,c.machinename from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='1' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                         sql = string.Format(sql, int.Parse(currentpage), pagesize, ssterm, strday,condstr);
                        ds = sqlf.SQL_DataSet(sql.ToString(), filter);
                    }

                    // This date parse has no guard. A NULL or unparseable inspectiondate throws,
                    // the outer catch ends the loop, and later rows keep an empty recdate. With no
                    // level, Tables[0] throws the same way.
                    foreach (System.Data.DataRow datarow1 in ds.Tables[0].Rows)
                    {
                        datarow1["recdate"] = DateTime.Parse(datarow1["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US"));
                        // notice and confirm_notice are cut to their first 15 characters for the
                        // short columns; shorter text is copied whole.
                        if (datarow1["notice"].ToString().Length > 15)
                        {
                            datarow1["noticeshort"] = datarow1["notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            datarow1["noticeshort"] = datarow1["notice"].ToString();
                        }

                        if (datarow1["confirm_notice"].ToString().Length > 15)
                        {
                            datarow1["confirm_noticeshort"] = datarow1["confirm_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            datarow1["confirm_noticeshort"] = datarow1["confirm_notice"].ToString();
                        }

                    }
                    sqlf.closeconnection();
                }
                catch
                {

                }
            }

            // Serialized even after a swallowed error, so the client may get an empty or partly
            // formatted result.
            return ds.GetXml();
        }

        

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_result");
        }



    }
}
