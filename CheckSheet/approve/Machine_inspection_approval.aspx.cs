/*
 * Serves the page methods of the machine inspection approval screen. These list inspection results
 * grouped by machine and record check or approve decisions on them. The caller's approval level is
 * read from mst_Approve using the session user id. That level picks which check/approve column set
 * getinspection shows and saveconfirm writes. At each level, the check step only touches rows
 * whose confirm status for that level is 'Y', and the approve step only rows whose check status is
 * 'Y', so confirm, check and approve must happen in that order. GetRoot and GetMachineMaster
 * return lookup lists as DataSet XML.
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
    public partial class Machine_inspection_approval : System.Web.UI.Page
    {      
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; null is returned as null.
        /// </summary>
        private static string escapesql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Records a decision for every machine listed in id, using the column set of the caller's
        /// level: checktype "0" writes the check columns and "1" writes the approve columns.
        /// Returns the concatenated ExecSQLStatement results, or an empty string when no update
        /// ran.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string saveconfirm(string id,string status,string notice,string checktype,string userid)
        {
            // The userid argument is discarded in favour of the session value; a missing session
            // entry gives null, which string.Format renders as an empty usercode in the lookup
            // below.
            userid = (string)HttpContext.Current.Session["userid"];
            string flag = string.Empty;
            using (FcSql.Function sqlf = new FcSql.Function())
            {
                try
                {
                    status = escapesql(status);
                    notice = escapesql(notice);
                    userid = escapesql(userid);

                    string level=string.Empty,username = string.Empty;
                    string sql = string.Empty;

                    // Only the first mst_Approve row for this user under inspection type '1' is
                    // used; with no row, level stays empty, neither branch below runs and flag
                    // comes back empty.
                    sql = string.Format(" select approve_userid,approve_level,approve_username from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", userid);

                    System.Data.DataTable dt = sqlf.SQL_DataTable(sql);

                    if (dt.Rows.Count > 0)
                    {
                        level = dt.Rows[0]["approve_level"].ToString();
                        username = dt.Rows[0]["approve_username"].ToString();
                    }

                    string strsql = string.Empty, machineid = string.Empty;

                    // Level 1 writes the check1/approve1 columns and level 2 the check2/approve2
                    // ones; any other level value writes nothing.
                    if (level == "1")
                    {
                        // id is processed only when it contains '*', so even one machine must be
                        // sent as "3*"; "3*5*" splits into "3", "5" and a trailing empty piece,
                        // and each piece runs its own update.
                        if (id.IndexOf("*") != -1)
                        {
                            foreach (string a in id.Split('*'))
                            {
                                machineid = escapesql(a);
                                strsql = string.Empty;
                                // The check1 write is limited to rows with confirm1_status 'Y',
                                // and it updates every type '1' InspectionInput row on any
                                // equipment of the machine at once. The en-US culture keeps the
                                // timestamp Gregorian yyyy-MM-dd HH:mm:ss whatever the server
                                // culture is.
                                if (checktype == "0")
                                {
                                    
                                    strsql = string.Format("update InspectionInput set check1_status='{0}',check1_notice='{1}',check1_date='{2}',check1_userid='{3}' Where inspectiontype='1' and confirm1_status='Y'  and  equid in (select equid from EquipmentList Where  machineid='{4}') ",
                                                 status, notice, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")) ,userid,machineid);
                                    // Each statement's result is appended, so with two machines
                                    // flag holds both results back to back.
                                    flag += sqlf.ExecSQLStatement(strsql);
                                }
                                else if (checktype == "1")
                                {
                                    // The approve1 write only reaches rows whose check1_status is
                                    // 'Y', so a machine not yet checked at level 1 is left
                                    // unchanged by this statement.
                                    strsql = string.Format("update InspectionInput set approve1_status='{0}',approve1_notice='{1}',approve1_date='{2}',approve1_userid='{3}' Where inspectiontype='1' and check1_status='Y'  and  equid in (select equid from EquipmentList Where  machineid='{4}') ",
                                                 status, notice, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")) ,userid,machineid);
                                    flag += sqlf.ExecSQLStatement(strsql);
                                }
                            }
                        }
                    }
                    else if (level == "2")
                    {
                        if (id.IndexOf("*") != -1)
                        {
                            foreach (string a in id.Split('*'))
                            {
                                machineid = escapesql(a);
                                strsql = string.Empty;
                                if (checktype == "0")
                                {
                                    // Same as level 1 on the check2 columns, gated on
                                    // confirm2_status 'Y'.
                                    strsql = string.Format("update InspectionInput set check2_status='{0}',check2_notice='{1}',check2_date='{2}',check2_userid='{3}' Where inspectiontype='1' and confirm2_status='Y'  and  equid in (select equid from EquipmentList Where  machineid='{4}') ",
                                                 status, notice, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")) ,userid,machineid);
                                    flag += sqlf.ExecSQLStatement(strsql);
                                }
                                else if (checktype == "1")
                                {
                                    // The approve2 write is gated on check2_status 'Y'.
                                    strsql = string.Format("update InspectionInput set approve2_status='{0}',approve2_notice='{1}',approve2_date='{2}',approve2_userid='{3}' Where inspectiontype='1' and check2_status='Y'  and  equid in (select equid from EquipmentList Where  machineid='{4}') ",
                                                 status, notice, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")),userid ,machineid);
                                    flag += sqlf.ExecSQLStatement(strsql);
                                }
                            }
                        }
                    }

                    // Reached only on the success path; on an exception the rethrow skips it and
                    // control leaves through the using block, which disposes sqlf.
                    sqlf.closeconnection();

                }
                catch
                {
                    // The exception propagates to the page-method caller, unlike getinspection,
                    // which swallows its errors.
                    throw;

                }
            }

            return flag;
        }

        /// <summary>
        /// Returns one page of machine-level inspection summaries (10 rows per page) as DataSet XML
        /// for the session user's level. dayvalue and itemvalue are '*'-separated lists of days of
        /// the month or machine ids. Any exception is swallowed and whatever ds holds at that
        /// moment is serialized.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year,string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            System.Data.DataSet ds = new System.Data.DataSet();

            int pagesize = 10;
            string level=string.Empty,username=string.Empty,seq = string.Empty;
            
            string strday = string.Empty;

            using (FcSql.Function sqlf = new FcSql.Function())
            {
                SqlParameter[] filter;
                // SqlValue.Filter turns parahd into a condition string, placed at {2} in the
                // query, and the SqlParameters sent with it. An empty ssterm also decides whether
                // the default month filter applies below.
                string ssterm = SqlValue.Filter(parahd, true, out filter);

                
                try
                {
                    userid = escapesql(userid);
                    dayvalue = escapesql(dayvalue);
                    itemvalue = escapesql(itemvalue);
                    year = escapesql(year);


                    // A day list wins over a machine list: when dayvalue holds a '*', itemvalue is
                    // ignored. Each non-empty day becomes a whole-day inspectiondate range, OR-ed
                    // with the others. The month is padded to two digits, so month "4" with day
                    // "7" spans year-04-7 to year-04-7 23:59:59.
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
                        // Non-empty machine ids are quoted and comma-joined into an IN list, so
                        // "3*5*" gives machineid in ('3','5').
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

                    // With neither a parahd condition nor a list filter, results default to the
                    // given month and year. int.Parse throws on non-numeric input, and the empty
                    // catch below absorbs that.
                    if (ssterm.Length == 0 && strday.Length == 0)
                    {
                        strday = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", int.Parse(month), int.Parse(year));
                    }

                    

                    string condstr = string.Empty;

                    string strsql1 = string.Empty;

                    seq = string.Empty;

                    // Besides level, approve_seq is read here and echoed into every result row as
                    // the constant column approve_seq.
                    strsql1 = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", userid);

                    System.Data.DataTable dt1 = sqlf.SQL_DataTable(strsql1);

                    if (dt1.Rows.Count > 0)
                    {
                        level = dt1.Rows[0]["approve_level"].ToString();
                        username = dt1.Rows[0]["approve_username"].ToString();
                        seq = dt1.Rows[0]["approve_seq"].ToString();
                    }

                    string sql = string.Empty;

                    // Level 1 lists machines with level-1 confirmed inspections that are still
                    // status 'W' and are missing at least one check status.
                    if (level == "1")
                    {
                        condstr = string.Format(" and insp_status='W'  and  (check1_status is NULL or check2_status is NULL) ");

                        // Placeholders: {0} page, {1} page size, {2} parahd condition, {3} day or
                        // machine filter, {4} level condition, {6} approve_seq. The '' columns
                        // exist only so the DataTable has slots for the loop below to fill. Page 3
                        // with size 10 keeps RowNum 21 to 30, numbered by machineid over the
                        // distinct rows.
                        sql = "select * from (select ROW_NUMBER() OVER (order by machineid)  as RowNum,* from  (Select  distinct '{6}' as approve_seq, '1' as level, '' as recdate1,'' as recdate2,'' as recdate3,'' as recdate4,'' as noticeshort1,'' as noticeshort2,'' as noticeshort3,'' as noticeshort4,check1_status, check1_notice,'' as check1_noticeshort,check1_date,check1_userid,approve1_status,approve1_notice,'' as approve1_noticeshort,approve1_date,approve1_userid,c.machinename,b.machineid,check2_status, check2_notice,'' as check2_noticeshort,check2_date,check2_userid,approve2_status,approve2_notice,'' as approve2_noticeshort,approve2_date,approve2_userid from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='1' and confirm1_status='Y'  {3} {2} {4}  ) as subtemp) as temp  WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                         sql = string.Format(sql, int.Parse(currentpage), pagesize, ssterm, strday, condstr, username,seq);
                         ds = sqlf.SQL_DataSet(sql.ToString(), filter);
                    }
                    else if (level == "2")
                    {
                        // Level 2 needs confirm2_status 'Y' (in the query itself) and at least one
                        // check status 'Y'; unlike level 1, it does not filter on insp_status.
                        condstr = string.Format(" and  (check1_status='Y' or check2_status='Y') ");

                        sql = "select * from (select ROW_NUMBER() OVER (order by machineid)  as RowNum,* from  (Select  distinct '{6}' as approve_seq,'2' as level,'' as recdate1,'' as recdate2,'' as recdate3,'' as recdate4,'' as noticeshort1,'' as noticeshort2,'' as noticeshort3,'' as noticeshort4,check1_status, check1_notice,'' as check1_noticeshort,check1_date,check1_userid,approve1_status,approve1_notice,'' as approve1_noticeshort,approve1_date,approve1_userid,c.machinename,b.machineid,check2_status, check2_notice,'' as check2_noticeshort,check2_date,check2_userid,approve2_status,approve2_notice,'' as approve2_noticeshort,approve2_date,approve2_userid from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='1' and confirm2_status='Y'  {3} {2} {4}  ) as subtemp) as temp  WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                         sql = string.Format(sql, int.Parse(currentpage), pagesize, ssterm, strday,condstr, username,seq);
                        ds = sqlf.SQL_DataSet(sql.ToString(), filter);
                    }

                    // If level is neither 1 nor 2, no query ran and ds has no tables. Tables[0]
                    // then throws, and the catch leaves the empty DataSet to be serialized.
                    foreach (System.Data.DataRow datarow1 in ds.Tables[0].Rows)
                    {
                        // Each date is shown as dd/MM/yy. A NULL date converts to an empty string,
                        // DateTime.Parse throws and the column keeps its ''.
                        try { datarow1["recdate1"] = DateTime.Parse(datarow1["check1_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")); }
                        catch { }

                        try { datarow1["recdate2"] = DateTime.Parse(datarow1["approve1_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")); }
                        catch { }

                        try { datarow1["recdate3"] = DateTime.Parse(datarow1["check2_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")); }
                        catch { }

                        try { datarow1["recdate4"] = DateTime.Parse(datarow1["approve2_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")); }
                        catch { }


                        // Non-empty user ids are rewritten as "id/name" using
                        // clsControlUI.getEmpName; empty ids stay empty.
                        datarow1["check1_userid"] = datarow1["check1_userid"].ToString().Length == 0 ? "" : datarow1["check1_userid"].ToString() + "/" + clsControlUI.getEmpName(datarow1["check1_userid"].ToString()); 
                        datarow1["check2_userid"] = datarow1["check2_userid"].ToString().Length == 0 ? "" : datarow1["check2_userid"].ToString() + "/" + clsControlUI.getEmpName(datarow1["check2_userid"].ToString()); 
                        datarow1["approve1_userid"] = datarow1["approve1_userid"].ToString().Length == 0 ? "" : datarow1["approve1_userid"].ToString() + "/" + clsControlUI.getEmpName(datarow1["approve1_userid"].ToString());
                        datarow1["approve2_userid"] = datarow1["approve2_userid"].ToString().Length == 0 ? "" : datarow1["approve2_userid"].ToString() + "/" + clsControlUI.getEmpName(datarow1["approve2_userid"].ToString());


                        // Each short notice keeps the first 15 characters: a 20-character notice
                        // is cut to 15, and anything up to 15 is copied whole.
                        if (datarow1["approve1_notice"].ToString().Length > 15)
                        {
                            datarow1["approve1_noticeshort"] = datarow1["approve1_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            datarow1["approve1_noticeshort"] = datarow1["approve1_notice"].ToString();
                        }

                        if (datarow1["check1_notice"].ToString().Length > 15)
                        {
                            datarow1["check1_noticeshort"] = datarow1["check1_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            datarow1["check1_noticeshort"] = datarow1["check1_notice"].ToString();
                        }

                        if (datarow1["approve2_notice"].ToString().Length > 15)
                        {
                            datarow1["approve2_noticeshort"] = datarow1["approve2_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            datarow1["approve2_noticeshort"] = datarow1["approve2_notice"].ToString();
                        }

                        if (datarow1["check2_notice"].ToString().Length > 15)
                        {
                            datarow1["check2_noticeshort"] = datarow1["check2_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            datarow1["check2_noticeshort"] = datarow1["check2_notice"].ToString();
                        }
                    }
                    sqlf.closeconnection();
                }
                catch
                {

                }
            }

            // When a query ran, the single table holds at most pagesize rows.
            return ds.GetXml();
        }

        /// <summary>
        /// Returns every RootApproval row with flagdel 0, plus approveid built as
        /// emp_approve_status + '' + emp_approve_seqno. No try block, so errors reach the caller.
        /// </summary>
        [WebMethod]
        public static string GetRoot(string equid)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            using (FcSql.Function sqlf = new FcSql.Function())
            {
                string strsql = string.Format(" select emp_approve_status,emp_approve_seqno,emp_approve_status+''+emp_approve_seqno as approveid from RootApproval where flagdel=0",
                                                     equid);

                ds = sqlf.SQL_DataSet(strsql.ToString());

                sqlf.closeconnection();
            }

            return ds.GetXml();
        }

        /// <summary>
        /// Lists non-deleted machines sorted numerically: convert(int, machineid) puts "10" after
        /// "9", where a text sort would put it after "1". A non-numeric machineid makes the query
        /// fail.
        /// </summary>
        [WebMethod]
        public static string GetMachineMaster()
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            using (FcSql.Function sqlf = new FcSql.Function())
            {
                string strsql = string.Empty;

                strsql = string.Format("select machineid,machinename from  MachineMaster Where flagdel=0 order by convert(int,machineid)");

                ds = sqlf.SQL_DataSet(strsql.ToString());

                sqlf.closeconnection();
            }

            return ds.GetXml();
        }


            protected void Page_Load(object sender, EventArgs e)
        {
        }

        

        /// <summary>
        /// Goes back to Machine_inspection_result, resolved relative to this page's folder.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_result");
        }
    }
}
