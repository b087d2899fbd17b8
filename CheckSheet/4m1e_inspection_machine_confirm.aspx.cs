/*
 * Serves a confirmation screen for inspection type 4 records joined to their machines. The browser
 * calls getinspection to page through records still waiting for the logged-in approver, then calls
 * saveconfirm to write that approver's status and notice to one record. Both web methods read the
 * user code from session and take its approve_level from mst_Approve. That level ("1" or "2")
 * picks which confirm columns are read or written, so the two methods stay in step. Filters arrive
 * as an encoded header filter plus '*'-separated day or machine lists, and records come back as
 * DataSet XML, while SqlText escapes quoted text values and SqlNumber normalizes numeric ones
 * before they are spliced into SQL.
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

namespace CheckSheet
{
    public partial class _4m1e_inspection_machine_confirm : System.Web.UI.Page
    {
        //Load
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Postback handler for btnback; it only redirects to the extensionless relative URL
        /// 4m1e_inspection_result, with no query string.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_inspection_result");
        }

        //Confirm
        [WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid)
        {
            // The userid argument is overwritten with the session's userid, so the update is
            // always stamped with the logged-in user code.
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {
                    // Takes approve_level from the first matching mst_Approve row for inspection
                    // type 4; if the user has no row, Rows[0] throws, the empty catch runs and the
                    // method returns an empty string without updating anything.
                    string level = fc.SQL_DataTable(string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='4' ", SqlText(userid))).Rows[0]["approve_level"].ToString();
                    // The level is spliced into the column names, so level "2" writes
                    // confirm2_status, confirm2_notice, confirm2_date and confirm2_userid; the
                    // timestamp uses an en-US culture with a fixed yyyy-MM-dd HH:mm:ss pattern so
                    // it does not follow the server's culture, and only the row whose inspidid
                    // equals id is targeted.
                    string sSql = string.Format("update InspectionInput set confirm{5}_status='{0}',confirm{5}_notice='{1}',confirm{5}_date='{2}',confirm{5}_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id), level);
                    // result holds whatever ExecSQLStatement returns; it stays empty when any
                    // earlier step throws.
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
                                            ,string userid)
        {
            // As in saveconfirm, the userid argument is replaced by the session value.
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            // Ten rows per page, used by the ROW_NUMBER window in both level queries.
            int pagesize = 10;
            string whereday = string.Empty;
            string whereinspectid = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                //Get Para
                System.Data.SqlClient.SqlParameter[] filter;
                // Filter yields the SQL fragment inserted as {2} in the query and the SqlParameter
                // array bound with it; the call sits outside the try, so an exception here leaves
                // the method instead of returning empty XML.
                string decodedString = approve.SqlValue.Filter(parahd, true, out filter);
                try
                {
                    #region Where Check Day
                    // A day list takes precedence: when dayvalue contains '*', itemvalue is not
                    // examined. Example: dayvalue "*5*12*" splits into "", "5", "12", ""; the
                    // empty pieces are skipped and days 5 and 12 become two between-clauses joined
                    // by or.
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        string[] arrx = dayvalue.Split('*');
                        foreach (string x in arrx)
                        {
                            if (x.Length > 0)
                            {
                                if (whereday.Length == 0)
                                {
                                    // The month is zero-padded ("3" becomes "03") but the day
                                    // piece is used as sent; each clause spans that day from 00:00
                                    // to 23:59:59, and a month that is not an integer makes
                                    // int.Parse throw, ending in empty XML.
                                    whereday = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year + "-" + int.Parse(month).ToString("00") + "-" + x));
                                }
                                else
                                {
                                    whereday = whereday + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year + "-" + int.Parse(month).ToString("00") + "-" + x));
                                }
                            }
                        }
                        // Parentheses keep the or-chain a single condition when it is appended
                        // after the fixed and-clauses.
                        whereday = string.Format(" and ({0}) ", whereday);
                    }
                    else if (itemvalue.IndexOf("*") != -1)
                    {
                        string[] arrx = itemvalue.Split('*');
                        foreach (string x in arrx)
                        {
                            if (x.Length > 0)
                            {
                                if (whereinspectid.Length == 0)
                                {
                                    whereinspectid = "'" + SqlText(x) + "'";
                                }
                                else
                                {
                                    whereinspectid = whereinspectid + ",'" + SqlText(x) + "'";
                                }
                            }
                        }
                        // Example: itemvalue "*A*B*" builds 'A','B' and the text " and b.machineid
                        // in ('A','B')"; it is stored in whereday so one placeholder, {3}, carries
                        // either kind of filter.
                        whereday = string.Format(" and b.machineid in ({0}) ", whereinspectid);
                    }

                    // Falls back to the selected month and year only when neither the header
                    // filter nor a day or machine list produced a condition; a non-numeric month
                    // or year becomes 0 through SqlNumber.
                    if (decodedString.Length == 0 && whereday.Length == 0)
                    {
                        whereday = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", SqlNumber(month), SqlNumber(year));
                    }
                    #endregion

                    string userlevel = string.Empty;
                    string strconfirm = string.Empty;

                    //Get level User
                    string userapprove = string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='4' ", SqlText(userid));
                    System.Data.DataTable dtapprove = fc.SQL_DataTable(userapprove);
                    // With no mst_Approve row userlevel stays empty, neither query runs, ds has no
                    // tables, ds.Tables[0] below throws and the catch leaves the XML of an empty
                    // DataSet.
                    if (dtapprove.Rows.Count > 0)
                    {
                        userlevel = dtapprove.Rows[0]["approve_level"].ToString();
                    }

                    string strsql = string.Empty;
                    //Condition
                    if (userlevel == "1")
                    {
                        // Level 1 sees waiting (insp_status 'W') records without a confirm1_status
                        // while at least one of check1_status and check2_status is still NULL.
                        strconfirm = string.Format(" and insp_status='W'  and  confirm1_status is NULL  and  (check1_status is NULL or check2_status is NULL) ", "");
                        // Rows are numbered by inspection date, then machine id, and items whose
                        // itemno contains a '.' are left out; the outer WHERE keeps one page, so
                        // page 3 with pagesize 10 gives RowNum 21 to 30, and a non-numeric page
                        // becomes 0, giving RowNum -9 to 0 and no rows.
                        strsql = @"select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,b.machineid)  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort,c.machinename from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where charindex('.',itemno)=0 and a.flagdel=0 and  inspectiontype='4' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        strsql = string.Format(strsql, SqlNumber(currentpage), pagesize, decodedString, whereday, strconfirm);
                        ds = fc.SQL_DataSet(strsql.ToString(), filter);
                    }
                    else if (userlevel == "2")
                    {
                        // Level 2 sees waiting records without a confirm2_status where at least
                        // one check status is 'Y'; apart from this and the confirm2_ columns the
                        // query matches the level-1 one.
                        strconfirm = string.Format(" and insp_status='W' and  confirm2_status is NULL  and  (check1_status='Y' or check2_status='Y') ", "");
                        strsql = @"select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,b.machineid)  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort,c.machinename from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where charindex('.',itemno)=0 and a.flagdel=0 and  inspectiontype='4' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        strsql = string.Format(strsql, SqlNumber(currentpage), pagesize, decodedString, whereday, strconfirm);
                        ds = fc.SQL_DataSet(strsql.ToString(), filter);
                    }

                    #region convert Date+Notice
                    // Fills the columns the query returned as '': recdate as dd/MM/yy from
                    // inspectiondate, and noticeshort and confirm_noticeshort as the first 15
                    // characters, so a 20-character notice keeps characters 0 to 14 and a NULL
                    // notice becomes an empty string through ToString.
                    foreach (System.Data.DataRow row in ds.Tables[0].Rows)
                    {
                        row["recdate"] = DateTime.Parse(row["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        if (row["notice"].ToString().Length > 15)
                        {
                            row["noticeshort"] = row["notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            row["noticeshort"] = row["notice"].ToString();
                        }
                        if (row["confirm_notice"].ToString().Length > 15)
                        {
                            row["confirm_noticeshort"] = row["confirm_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            row["confirm_noticeshort"] = row["confirm_notice"].ToString();
                        }
                    }
                    #endregion

                    fc.closeconnection();
                }
                catch
                {

                }

            }
            // Serializes whatever ds holds; after any failure inside the try this is the XML of an
            // empty DataSet.
            return ds.GetXml();
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' literal, e.g. O'Neil becomes
        /// O''Neil; null comes back unchanged and string.Format renders it as nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Normalizes a value for unquoted use in SQL: "07" becomes "7", while "", null or "abc"
        /// become "0".
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "0";
        }
    }
}
