/*
 * Serves a per-record confirmation screen for inspection type 4 and the lookup data it needs.
 * getinspection pages through records waiting on the logged-in approver, narrowed by an encoded
 * header filter, a '*'-separated day or inspectid list, or else the chosen month; saveconfirm
 * writes that approver's confirm status and notice to one record. Both read the user code from
 * session and take approve_level from mst_Approve, and that level selects the confirm1_ or
 * confirm2_ columns. GetAllDay, GetDayOff and GetMachineMaster supply calendar days, rows from a
 * weekend list and live machines. Except saveconfirm, each web method answers with DataSet XML.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Web.Services;

namespace CheckSheet.approve
{
    public partial class _4m1e_inspection_machine_sub_confirm : System.Web.UI.Page
    {
        //Load
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Postback handler for btnback; redirects to the extensionless relative URL
        /// 4m1e_inspection_result without a query string.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_inspection_result");
        }

        //Confirm
        [WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid)
        {
            // The userid argument is discarded in favour of the session value, so the record is
            // stamped with the logged-in user code.
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {
                    // approve_level comes from the first mst_Approve row for this user and
                    // inspection type 4; with no such row Rows[0] throws, the empty catch runs and
                    // an empty string is returned with no update made.
                    string level = fc.SQL_DataTable(string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='4' ", SqlText(userid))).Rows[0]["approve_level"].ToString();
                    // Level "1" fills confirm1_status, confirm1_notice, confirm1_date and
                    // confirm1_userid, level "2" the confirm2_ set; the timestamp is formatted
                    // with an en-US culture and a fixed pattern so it does not depend on server
                    // settings.
                    string sSql = string.Format("update InspectionInput set confirm{5}_status='{0}',confirm{5}_notice='{1}',confirm{5}_date='{2}',confirm{5}_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id), level);
                    // result keeps ExecSQLStatement's return value, or stays empty if a step above
                    // threw.
                    result = fc.ExecSQLStatement(sSql);
                    fc.closeconnection();
                }
                catch
                {

                }
            }
            return result;
        }

        //Search Data Checksheet
        [WebMethod(EnableSession = true)]
        public static string getinspection(string parahd
                                            , string currentpage
                                            , string dayvalue
                                            , string itemvalue
                                            , string month
                                            , string year
                                            , string userid)
        {
            // The userid argument is replaced by the session value before any query uses it.
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            int pagesize = 10;
            string whereday = string.Empty;
            string whereinspectid = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                //Get Para
                System.Data.SqlClient.SqlParameter[] filter;
                // Filter is called with false as its second argument and returns the fragment
                // inserted as {2} plus the parameters bound with the query; it runs outside the
                // try, so its exceptions leave the method.
                string decodedString = SqlValue.Filter(parahd, false, out filter);
                try
                {
                    #region Where Check Day
                    // A day list wins over an inspectid list. Example: dayvalue "*5*12*" yields
                    // pieces "", "5", "12", ""; only "5" and "12" become clauses, each spanning
                    // that day from 00:00 to 23:59:59 of the zero-padded month.
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        foreach (string x in dayvalue.Split('*'))
                        {
                            if (x.Length > 0)
                            {
                                string daycondition = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year + "-" + int.Parse(month).ToString("00") + "-" + x));
                                // Later days are appended with " or"; daycondition starts with a
                                // space, so the joined text reads "... or inspectiondate between
                                // ...".
                                whereday = whereday.Length == 0 ? daycondition : whereday + " or" + daycondition;
                            }
                        }
                        // The parentheses keep the or-chain one condition after the fixed
                        // and-clauses.
                        whereday = string.Format(" and ({0}) ", whereday);
                    }
                    else if (itemvalue.IndexOf("*") != -1)
                    {
                        foreach (string x in itemvalue.Split('*'))
                        {
                            if (x.Length > 0)
                            {
                                whereinspectid = whereinspectid.Length == 0 ? "'" + SqlText(x) + "'" : whereinspectid + ",'" + SqlText(x) + "'";
                            }
                        }
                        // Example: itemvalue "*7*9*" becomes '7','9'; this page filters on
                        // inspectid rather than a machine id, and the text reuses the whereday
                        // slot {3}.
                        whereday = string.Format(" and inspectid in ({0}) ", whereinspectid);
                    }

                    // The selected month and year apply only when no header filter and no list
                    // filter exist; SqlNumber turns a non-numeric value into 0.
                    if (decodedString.Length == 0 && whereday.Length == 0)
                    {
                        whereday = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", SqlNumber(month), SqlNumber(year));
                    }
                    #endregion

                    string userlevel = string.Empty;
                    string strconfirm = string.Empty;

                    //Get level User
                    string userapprove = string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='4' ", SqlText(userid));
                    DataTable dtapprove = fc.SQL_DataTable(userapprove);
                    // With no approval row userlevel stays empty, no query runs, ds.Tables[0]
                    // below throws and the caller receives an empty DataSet's XML.
                    if (dtapprove.Rows.Count > 0)
                    {
                        userlevel = dtapprove.Rows[0]["approve_level"].ToString();
                    }

                    string strsql = string.Empty;
                    //Condition
                    if (userlevel == "1")
                    {
                        // Level 1 lists waiting records with at least one NULL check status; this
                        // condition does not test confirm1_status.
                        strconfirm = " and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ";
                        // Rows are numbered by date, then inspectid converted to int so "10" sorts
                        // after "9"; the outer WHERE keeps one page, e.g. page 2 with ten rows
                        // gives RowNum 11 to 20.
                        strsql = @"select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='4' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        strsql = string.Format(strsql, SqlNumber(currentpage), pagesize, decodedString, whereday, strconfirm);
                        ds = fc.SQL_DataSet(strsql, filter);
                    }
                    else if (userlevel == "2")
                    {
                        // Level 2 lists waiting records with at least one check status 'Y'; only
                        // this condition and the confirm2_ columns differ from level 1.
                        strconfirm = " and insp_status='W' and  (check1_status='Y' or check2_status='Y') ";
                        strsql = @"select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='4' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        strsql = string.Format(strsql, SqlNumber(currentpage), pagesize, decodedString, whereday, strconfirm);
                        ds = fc.SQL_DataSet(strsql, filter);
                    }

                    #region convert Date+Notice
                    // recdate becomes dd/MM/yy, and each short notice column keeps at most 15
                    // characters, so a 20-character notice loses its last 5 and a NULL notice
                    // becomes empty.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        row["recdate"] = DateTime.Parse(row["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        string notice = row["notice"].ToString();
                        row["noticeshort"] = notice.Length > 15 ? notice.Substring(0, 15) : notice;
                        string confirmnotice = row["confirm_notice"].ToString();
                        row["confirm_noticeshort"] = confirmnotice.Length > 15 ? confirmnotice.Substring(0, 15) : confirmnotice;
                    }
                    #endregion

                    fc.closeconnection();
                }
                catch
                {

                }
            }
            // After a failure inside the try this is still valid XML, that of an empty DataSet.
            return ds.GetXml();
        }

        //Calendar
        [WebMethod]
        public static string GetAllDay(string year, string month)
        {
            // Passes the year followed by "0101" to dbo.listdate_of_year and keeps the requested
            // month; listnumday is the day of the month. There is no try/catch, so database errors
            // reach the web method's caller.
            DataSet ds;

            using (FcSql.Function fc = new FcSql.Function())
            {
                string strsql = string.Format(" select Day(listday) as listnumday, listday from dbo.listdate_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                ds = fc.SQL_DataSet(strsql);
                fc.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Same shape as GetAllDay, but reads from dbo.listweekend_of_year.
        /// </summary>
        [WebMethod]
        public static string GetDayOff(string year, string month)
        {
            DataSet ds;

            using (FcSql.Function fc = new FcSql.Function())
            {
                string strsql = string.Format(" select Day(listday) as listnumday, listday from dbo.listweekend_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                ds = fc.SQL_DataSet(strsql);
                fc.closeconnection();
            }
            return ds.GetXml();
        }

        //GetMachineMaster
        [WebMethod]
        public static string GetMachineMaster()
        {
            // Lists MachineMaster rows with flagdel 0, ordered by machineid converted to int so
            // numeric ids sort by value.
            DataSet ds;
            using (FcSql.Function fc = new FcSql.Function())
            {

                string strsql = string.Empty;
                strsql = string.Format("select machineid,machinename from  MachineMaster Where flagdel=0 order by convert(int,machineid)");
                ds = fc.SQL_DataSet(strsql.ToString());
                fc.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside '...' in SQL, e.g. O'Neil becomes
        /// O''Neil; null is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the integer text of value, e.g. "07" gives "7"; anything int.TryParse rejects,
        /// including null, gives "0".
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "0";
        }
    }
}
