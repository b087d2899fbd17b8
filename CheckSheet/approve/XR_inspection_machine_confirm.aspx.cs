/*
 * First-stage confirmation of single inspection rows with inspectiontype '2'. getinspection reads
 * the session user's approver level and returns one page of ten rows still awaiting that level's
 * confirmation, narrowed by chosen days, machines, a parahd filter or the whole month. saveconfirm
 * stores the status, notice, time and user for one row in the confirm1_ or confirm2_ columns
 * picked by that same level. A row whose confirm1_status or confirm2_status becomes 'Y' here is
 * what the approval page's level 1 or level 2 query requires.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Globalization;

namespace CheckSheet.approve
{
    public partial class XR_inspection_machine_confirm : System.Web.UI.Page
    {
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            return value == null ? null : new string(value.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// The session user id replaces the argument; the empty catch turns any failure into an
        /// empty result.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                try
                {
                    string strSQL;
                    // Takes approve_level from the first mst_Approve row; a user with no row makes
                    // Rows[0] throw, so nothing is written and "" is returned.
                    string level = sql.SQL_DataTable(string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlText(userid))).Rows[0]["approve_level"].ToString();
                    // The level is spliced into the column names, e.g. level "2" updates
                    // confirm2_status, confirm2_notice, confirm2_date and confirm2_userid; a
                    // single inspidid is updated, with no '*' list.
                    strSQL= string.Format("update InspectionInput set confirm{5}_status='{1}',confirm{5}_notice='{2}',confirm{5}_date='{3}',confirm{5}_userid='{4}' Where inspidid='{0}'", 
                        SqlText(id), SqlText(status), SqlText(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), level);
                    result = sql.ExecSQLStatement(strSQL);
                    sql.closeconnection();
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// The day, machine and whole-month filters are built the same way as on the approval page,
        /// but rows are not made distinct and are numbered by inspectiondate and then machine id.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            int lPageShow = 10;
            string findlevel = string.Empty;
            string findday = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                SqlParameter[] filter;
                string ssterm = SqlValue.Filter(parahd, true, out filter);

                try
                {

                    // Each non-empty day in a '*'-separated list becomes a whole-day range for the
                    // given year and month, and the ranges are joined with "or".
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        string[] arrid = dayvalue.Split('*');
                        foreach (string strid in arrid)
                        {
                            if (strid.Length > 0)
                            {
                                if (findday.Length == 0)
                                {
                                    findday = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year) + "-" + int.Parse(month).ToString("00") + "-" + SqlText(strid));
                                }
                                else
                                {
                                    findday = findday + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year) + "-" + int.Parse(month).ToString("00") + "-" + SqlText(strid));
                                }
                            }
                        }
                        findday = string.Format(" and ({0}) ", findday);
                    }
                    else if (itemvalue.IndexOf("*") != -1)
                    {
                        string[] arrid = itemvalue.Split('*');
                        foreach (string strid in arrid)
                        {
                            if (strid.Length > 0)
                            {
                                if (findday.Length == 0)
                                {
                                    findday = "'" + SqlText(strid) + "'";
                                }
                                else
                                {
                                    findday = findday + ",'" + SqlText(strid) + "'";
                                }
                            }
                        }
                        findday = string.Format(" and b.machineid in ({0}) ", findday);
                    }
                    // The whole month is used only when no other condition was produced.
                    if (ssterm.Length == 0 && findday.Length == 0)
                    {
                        findday = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", SqlNumber(month), SqlNumber(year));
                    }

                    string approve_level = string.Empty;
                    string strSQL = string.Format(" select approve_userid,approve_level from mst_Approve " +
                                                   " Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlText(userid));
                    DataTable dt = sql.SQL_DataTable(strSQL);
                    // With no mst_Approve row, approve_level stays empty, no query runs, and the
                    // Tables[0] access below throws into the empty catch, returning an empty
                    // DataSet.
                    if (dt.Rows.Count > 0)
                    {
                        approve_level = dt.Rows[0]["approve_level"].ToString();
                    }

                    string strfinal = string.Empty;
                    if (approve_level == "1")
                    {
                        // Level 1 lists 'W' rows it has not confirmed where at least one check
                        // status is still NULL.
                        findlevel = string.Format(" and insp_status='W'  and  confirm1_status is NULL and  (check1_status is NULL or check2_status is NULL) ");
                        // The level's confirm columns are aliased to confirm_status and
                        // confirm_notice, so the caller reads the same names at either level.
                        strfinal = string.Format("select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,b.machineid)  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort,c.machinename from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='2' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), lPageShow, ssterm, findday, findlevel);

                        ds = sql.SQL_DataSet(strfinal.ToString(), filter);
                    }
                    else if (approve_level == "2")
                    {
                        // Level 2 lists 'W' rows it has not confirmed where at least one check
                        // status is 'Y'; confirm1_status is not tested.
                        findlevel = string.Format(" and insp_status='W' and  confirm2_status is NULL and  (check1_status='Y' or check2_status='Y') ");
                        strfinal = string.Format("select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,b.machineid)  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort,c.machinename from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='2' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), lPageShow, ssterm, findday, findlevel);
                        ds = sql.SQL_DataSet(strfinal.ToString(), filter);
                    }

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // This parse has no inner try, so a row whose date does not parse ends the
                        // loop through the outer catch, and the rows after it keep their blank
                        // placeholders.
                        dr["recdate"] = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        // Notices longer than 15 characters are cut to the first 15 for display;
                        // shorter ones are copied as they are.
                        if (dr["notice"].ToString().Length > 15)
                        {
                            dr["noticeshort"] = dr["notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["noticeshort"] = dr["notice"].ToString();
                        }
                        if (dr["confirm_notice"].ToString().Length > 15)
                        {
                            dr["confirm_noticeshort"] = dr["confirm_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["confirm_noticeshort"] = dr["confirm_notice"].ToString();
                        }
                    }

                    sql.closeconnection();
                }
                catch
                {
                }
            }

            // Returns the DataSet as XML, empty when the user has no level or the level is neither
            // "1" nor "2".
            return ds.GetXml();
        }
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_result");
        }
    }
}
