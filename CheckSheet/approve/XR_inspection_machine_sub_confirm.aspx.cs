/*
 * Serves page methods for reviewing and confirming type-2 inspection records at the caller's
 * approval level. Both methods discard the userid argument, read the user code from session, and
 * look up that user's approve_level in mst_Approve; the level picks whether the confirm1 or
 * confirm2 columns are read or written. getinspection returns one ten-row page of InspectionInput
 * rows as DataSet XML with display fields filled in, and saveconfirm stamps status, notice, time
 * and user onto one record. Errors inside either method are swallowed, leaving an empty or partial
 * result.
 */
using FcSql;
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class XR_inspection_machine_sub_confirm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid)
        {
            // The argument is overwritten by the session value, so whatever the client passes is
            // discarded.
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;

            using (Function fn = new Function())
            {
                try
                {
                    // Rows[0] throws when the user has no approval row; the catch below then
                    // returns an empty string.
                    string level = fn.SQL_DataTable(string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlValue.Text(userid))).Rows[0]["approve_level"].ToString();
                    // level fills the column-name slot {5}, so a level of "2" writes
                    // confirm2_status, confirm2_notice, confirm2_date and confirm2_userid; the
                    // timestamp uses a fixed yyyy-MM-dd HH:mm:ss pattern with en-US culture.
                    string con_check = string.Format("update InspectionInput set confirm{5}_status='{0}',confirm{5}_notice='{1}',confirm{5}_date='{2}',confirm{5}_userid='{3}' Where inspidid='{4}'", SqlValue.Text(status), SqlValue.Text(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlValue.Text(userid), SqlValue.Text(id), level);
                    result = fn.ExecSQLStatement(con_check);
                    fn.closeconnection();
                }
                catch { }
            }
            return result;
        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();

            // Page size; with currentpage 3 the paging clause keeps RowNum 21 through 30.
            int countrow = 10;
            string con_day = string.Empty;

            using (Function fn = new Function())
            {
                System.Data.SqlClient.SqlParameter[] filter;
                // ssterm is spliced into the WHERE clause as {2} and filter carries the parameters
                // sent with the query; ssterm's length also decides whether the month/year
                // fallback applies.
                string ssterm = SqlValue.Filter(parahd, false, out filter);
                try
                {
                    // A day list takes precedence over an item list, and either list is used only
                    // when it contains '*'; a single value such as "5" with no asterisk adds no
                    // condition at all.
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        string[] arrdayvalue = dayvalue.Split('*');
                        foreach (string val in arrdayvalue)
                        {
                            if (val.Length > 0)
                            {
                                if (con_day.Length == 0)
                                {
                                    // The month is parsed and zero-padded while the day is not:
                                    // month "3" and day "5" give year + "-03-5", and the range
                                    // runs from that value to 23:59:59 on it. A non-numeric month
                                    // throws and the catch returns an empty DataSet.
                                    con_day = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlValue.Text(year + "-" + (int.Parse(month)).ToString("00") + "-" + val));
                                }
                                else
                                {
                                    con_day = con_day + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", SqlValue.Text(year + "-" + (int.Parse(month)).ToString("00") + "-" + val));
                                }
                            }
                        }
                        // Day ranges are OR'ed inside one parenthesised AND, so "5*12*" matches
                        // either day; the empty segment after a trailing '*' is skipped.
                        con_day = string.Format(" and ({0}) ", con_day);
                    }
                    else if (itemvalue.IndexOf("*") != -1)
                    {
                        string[] arritemvalue = itemvalue.Split('*');
                        foreach (string val in arritemvalue)
                        {
                            if (val.Length > 0)
                            {
                                if (con_day.Length == 0)
                                {
                                    con_day = "'" + SqlValue.Text(val) + "'";
                                }
                                else
                                {
                                    con_day = con_day + "," + "'" + SqlValue.Text(val) + "'";
                                }
                            }
                        }
                        // For example "3*7*" becomes " and inspectid in ('3','7') ".
                        con_day = string.Format(" and inspectid in ({0}) ", con_day);
                    }

                    // Only with no search term and no day or item filter does the query fall back
                    // to the whole selected month and year.
                    if (ssterm.Length == 0 && con_day.Length == 0)
                    {
                        con_day = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", SqlValue.Number(month), SqlValue.Number(year));
                    }

                    string userlevel = string.Empty;
                    string con_approve = string.Empty;
                    string querycheckuser = string.Format(@" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlValue.Text(userid));
                    DataTable dtuserlevel = fn.SQL_DataTable(querycheckuser);
                    if (dtuserlevel.Rows.Count > 0)
                    {
                        userlevel = dtuserlevel.Rows[0]["approve_level"].ToString();
                    }
                    string querycheck = string.Empty;
                    // A user with neither level 1 nor level 2 leaves ds without tables, so
                    // ds.Tables[0] below throws and the catch returns the empty DataSet's XML.
                    if (userlevel == "1")
                    {
                        con_approve = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");
                        // Level 1 sees waiting ('W') records where either check status is still
                        // NULL; confirm1 columns are aliased to confirm_status and confirm_notice
                        // so the client reads the same names at both levels. Rows are numbered by
                        // date, then by inspectid as an integer, before paging.
                        querycheck = @" select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='2' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        querycheck = string.Format(querycheck, SqlValue.Number(currentpage), countrow, ssterm, con_day, con_approve);
                        ds = fn.SQL_DataSet(querycheck.ToString(), filter);
                    }
                    else if (userlevel == "2")
                    {
                        // Level 2 sees waiting records where at least one check status is 'Y',
                        // reading its confirm2 columns under the shared aliases.
                        con_approve = string.Format(" and insp_status='W' and  (check1_status='Y' or check2_status='Y') ");
                        querycheck = @" select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='2' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        querycheck = string.Format(querycheck, SqlValue.Number(currentpage), countrow, ssterm, con_day, con_approve);
                        ds = fn.SQL_DataSet(querycheck.ToString(), filter);
                    }

                    // Fills the blank placeholder columns selected by the query: recdate as
                    // dd/MM/yy, and notices cut to their first 15 characters, so a 20-character
                    // notice shows only 15.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        row["recdate"] = (DateTime.Parse(row["inspectiondate"].ToString())).ToString("dd/MM/yy", new CultureInfo("en-US"));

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

                    fn.closeconnection();
                }
                catch { }
            }
            // The client receives the page as DataSet XML; after a failure it is the XML of
            // whatever ds held at that point.
            return ds.GetXml();
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Returns to the sub-result page in the same folder.
            Response.Redirect("XR_inspection_sub_result");
        }
    }
}
