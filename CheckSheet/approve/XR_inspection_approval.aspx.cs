/*
 * Second-stage approval of inspection records with inspectiontype '2', by machine rather than by
 * single row. getinspection reads the session user's approver level from mst_Approve and, for
 * level 1 or 2, returns one page of ten distinct machine rows that passed the matching confirm
 * stage. Those rows can be narrowed by chosen days, machines, a parahd filter or the whole month,
 * and come with formatted dates, "id/name" user labels and shortened notices. saveconfirm writes
 * one approval status, notice, time and user onto every waiting, confirmed inspection row of each
 * machine in a '*'-separated list. Both of these methods take the user id from the session, not
 * from their argument; GetRoot and GetMachineMaster return lookup lists as XML.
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
    public partial class XR_inspection_approval : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles single quotes so a value can be placed between quotes in the SQL strings; null
        /// passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Strips everything but digits, e.g. "3x" becomes "3"; input with no digits becomes "".
        /// </summary>
        private static string SqlNumber(string value)
        {
            return value == null ? null : new string(value.Where(char.IsDigit).ToArray());
        }


        /// <summary>
        /// Returns the concatenated results of every update, or "" when nothing ran.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid)
        {
            // The session value overwrites the userid argument, so what the client sends is
            // ignored.
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                try
                {
                    string strSQL;
                        // Only an id containing '*' is processed; a single id with no '*' writes
                        // nothing and returns "".
                        if (id.IndexOf("*") == -1)
                        {
                        }
                        else
                        {
                            // A trailing '*', as in "M1*M2*", yields a final empty element, which
                            // runs an update with machineid ''.
                            string[] arrid = id.Split('*');
                            foreach (string s in arrid)
                            {
                                // The filters approve_status 'W' and confirm_status 'Y' limit the
                                // change to rows still waiting, so rows already decided keep their
                                // values; the machine id reaches InspectionInput through its
                                // equids in EquipmentList.
                                strSQL = string.Format("update InspectionInput set approve_status='{0}',approve_notice='{1}',approve_date='{2}',approve_userid='{3}' Where inspectiontype='2' and confirm_status='Y' and approve_status = 'W' and  equid in (select equid from EquipmentList Where  machineid='{4}') ",
                                    SqlText(status), SqlText(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(s));
                                result += sql.ExecSQLStatement(strSQL);
                            }
                        }
                    sql.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            return result;
        }


        /// <summary>
        /// The SQL condition and parameters that SqlValue.Filter returns for parahd are spliced
        /// into the query and passed with it to SQL_DataSet.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            // Page p covers row numbers (p-1)*10+1 to p*10, e.g. page 3 gives rows 21 to 30.
            int lPageShow = 10;
            string findlevel = string.Empty;
            string findday = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                SqlParameter[] filter;
                string ssterm = SqlValue.Filter(parahd, true, out filter);

                try
                {

                    // Each non-empty day in a '*'-separated list becomes a whole-day range; month
                    // "7" and day "05" give year-07-05 to year-07-05 23:59:59. The ranges are
                    // joined with "or" and wrapped in parentheses, and the day text is used as
                    // given, so "5" yields year-07-5.
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        string[] arrid = dayvalue.Split('*');
                        foreach (string strid in arrid)
                        {
                            if (strid.Length > 0)
                            {
                                if (findday.Length == 0)
                                {
                                    // int.Parse throws on a non-numeric month; the outer catch
                                    // swallows it and the method returns the XML of whatever ds
                                    // holds.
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
                    // The whole-month condition applies only when neither the parahd filter nor a
                    // day or machine list produced one.
                    if (ssterm.Length == 0 && findday.Length == 0)
                    {
                        findday = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", SqlNumber(month), SqlNumber(year));
                    }

                    string approve_level = string.Empty;
                    string approve_username = string.Empty;
                    string approve_seq = string.Empty;
                    // Only the first matching mst_Approve row counts; with none, approve_level
                    // stays empty and neither query runs.
                    string strSQL = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve " +
                                                   " Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlText(userid));
                    DataTable dt = sql.SQL_DataTable(strSQL);
                    if (dt.Rows.Count > 0)
                    {
                        approve_level = dt.Rows[0]["approve_level"].ToString();
                        approve_username = dt.Rows[0]["approve_username"].ToString();
                        approve_seq = dt.Rows[0]["approve_seq"].ToString();
                    }

                    string strfinal = string.Empty;
                    if (approve_level == "1")
                    {
                        // Level 1 sees machines with insp_status 'W' and confirm1_status 'Y' where
                        // at least one of the two check statuses is still NULL.
                        findlevel = string.Format(" and insp_status='W'  and  (check1_status is NULL or check2_status is NULL) ");

                        // DISTINCT collapses inspection rows to one per machine and set of check
                        // and approve values, and RowNum is numbered over that result by
                        // machineid. The '' columns are placeholders filled in the loop below, {6}
                        // echoes the user's approve_seq, and level is fixed to '1'.
                        strfinal = string.Format("select * from (select ROW_NUMBER() OVER (order by machineid)  as RowNum,* from  (Select  distinct '{6}' as approve_seq, '1' as level," +
                            " '' as recdate1,'' as recdate2,'' as recdate3,'' as recdate4,'' as noticeshort1,'' as noticeshort2,'' as noticeshort3,'' as noticeshort4," +
                            "check1_status, check1_notice,'' as check1_noticeshort,check1_date,check1_userid,approve1_status,approve1_notice,'' as approve1_noticeshort,approve1_date,approve1_userid,c.machinename," +
                            "b.machineid,check2_status, check2_notice,'' as check2_noticeshort,check2_date,check2_userid,approve2_status,approve2_notice,'' as approve2_noticeshort,approve2_date,approve2_userid" +
                            " from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and" +
                            "  inspectiontype='2' and confirm1_status='Y'  {3} {2} {4}  ) as subtemp) as temp" +
                            "  WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), lPageShow, ssterm, findday, findlevel, approve_username,approve_seq);

                        ds = sql.SQL_DataSet(strfinal.ToString(), filter);
                    }
                    else if (approve_level == "2")
                    {
                        // Level 2 sees machines with insp_status 'W' or 'S', confirm2_status 'Y',
                        // no approval yet at either step, and at least one check status 'Y'.
                        findlevel = string.Format(" and insp_status in ('W','S')  and (approve1_status is NULL and approve2_status is NULL) and (check1_status='Y' or check2_status='Y') ");
                        strfinal = string.Format("select * from (select ROW_NUMBER() OVER (order by machineid)  as RowNum,* from  (Select  distinct '{6}' as approve_seq,'2' as level,"+
                                                 "'' as recdate1,'' as recdate2,'' as recdate3,'' as recdate4,'' as noticeshort1,'' as noticeshort2,'' as noticeshort3,'' as noticeshort4,"+
                                                 "check1_status, check1_notice,'' as check1_noticeshort,check1_date,check1_userid,approve1_status,approve1_notice,'' as approve1_noticeshort,approve1_date,approve1_userid,c.machinename," +
                                                 "b.machineid,check2_status, check2_notice,'' as check2_noticeshort,check2_date,check2_userid,approve2_status,approve2_notice,'' as approve2_noticeshort,approve2_date,approve2_userid" +
                                                 " from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and" +
                                                 "  inspectiontype='2' and confirm2_status='Y'  {3} {2} {4}  ) as subtemp) as temp" +
                                                 "  WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), lPageShow, ssterm, findday, findlevel, approve_username, approve_seq);
                        ds = sql.SQL_DataSet(strfinal.ToString(), filter);
                    }

                    // When no query ran, ds is the empty DataSet from above and has no tables, so
                    // Tables[0] throws; the empty catch then leads to the XML of that empty
                    // DataSet.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        try
                        {
                            // Each date is shown as dd/MM/yy; a NULL date gives "", DateTime.Parse
                            // rejects it, and the empty catch leaves the placeholder blank.
                            dr["recdate1"] = DateTime.Parse(dr["check1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        }
                        catch
                        {
                        }
                        try
                        {
                           
                            dr["recdate2"] = DateTime.Parse(dr["approve1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        }
                        catch
                        {
                        }
                        try
                        {
                            dr["recdate3"] = DateTime.Parse(dr["check2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        }
                        catch
                        {

                        }
                        try
                        {
                            dr["recdate4"] = DateTime.Parse(dr["approve2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        }
                        catch
                        {
                        }

                        // A non-empty id becomes "id/" followed by the name from
                        // clsControlUI.getEmpName; an empty or NULL id stays "".
                        dr["check1_userid"] = dr["check1_userid"].ToString().Length == 0 ? "" : dr["check1_userid"].ToString() + "/" + clsControlUI.getEmpName(dr["check1_userid"].ToString());
                        dr["check2_userid"] = dr["check2_userid"].ToString().Length == 0 ? "" : dr["check2_userid"].ToString() + "/" + clsControlUI.getEmpName(dr["check2_userid"].ToString());
                        dr["approve1_userid"] = dr["approve1_userid"].ToString().Length == 0 ? "" : dr["approve1_userid"].ToString() + "/" + clsControlUI.getEmpName(dr["approve1_userid"].ToString());
                        dr["approve2_userid"] = dr["approve2_userid"].ToString().Length == 0 ? "" : dr["approve2_userid"].ToString() + "/" + clsControlUI.getEmpName(dr["approve2_userid"].ToString());

                        // Notices longer than 15 characters are cut to their first 15, e.g. a
                        // 20-character notice keeps 15; shorter ones, and NULL read as "", are
                        // copied whole.
                        if (dr["approve1_notice"].ToString().Length > 15)
                        {
                            dr["approve1_noticeshort"] = dr["approve1_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["approve1_noticeshort"] = dr["approve1_notice"].ToString();
                        }
                        if (dr["check1_notice"].ToString().Length > 15)
                        {
                            dr["check1_noticeshort"] = dr["check1_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["check1_noticeshort"] = dr["check1_notice"].ToString();
                        }
                        if (dr["approve2_notice"].ToString().Length > 15)
                        {
                            dr["approve2_noticeshort"] = dr["approve2_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["approve2_noticeshort"] = dr["approve2_notice"].ToString();
                        }
                        if (dr["check2_notice"].ToString().Length > 15)
                        {
                            dr["check2_noticeshort"] = dr["check2_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            dr["check2_noticeshort"] = dr["check2_notice"].ToString();
                        }
                    }

                    sql.closeconnection();
                }
                catch
                {
                }
            }

            // Returns the DataSet as XML; after any caught failure this is the rows processed so
            // far, or an empty DataSet.
            return ds.GetXml();
        }

        /// <summary>
        /// Returns every RootApproval row with flagdel 0, with approveid built by joining the
        /// status and sequence number.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetRoot(string equid)
        {
            DataSet ds;
            using (FcSql.Function sql = new FcSql.Function())
            {
                string strSQL = string.Empty;
                strSQL = string.Format(" select emp_approve_status,emp_approve_seqno,emp_approve_status+''+emp_approve_seqno as approveid from RootApproval where flagdel=0", equid);
                ds = sql.SQL_DataSet(strSQL.ToString());
                sql.closeconnection();
            }

            return ds.GetXml();
        }

        [System.Web.Services.WebMethod]
        public static string GetMachineMaster()
        {
            DataSet ds;
            using (FcSql.Function sql = new FcSql.Function())
            {
                string strSQL = string.Empty;
                // Sorting on machineid converted to int puts "10" after "9", and needs every
                // active machineid to convert to an int.
                strSQL = string.Format("select machineid,machinename from  MachineMaster Where flagdel=0 order by convert(int,machineid)");
                ds = sql.SQL_DataSet(strSQL.ToString());
                sql.closeconnection();
            }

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
