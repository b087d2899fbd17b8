/*
 * Serves the confirm step for one machine's inspection sheet through two page methods that script
 * on the page calls. getinspection builds a paged query of InspectionInput rows for the session
 * user and picks its columns and status filter by that user's approval level. It then fills
 * display-only date and short-notice columns and returns the set as XML. saveconfirm writes the
 * user's confirm status, notice, time and id into the confirm columns for that user's level. Both
 * methods read the level from mst_Approve in the same way and pass caller values through SqlText
 * or SqlNumber before putting them into SQL.
 */
namespace CheckSheet.approve
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Data;
    using System.Globalization;

    public partial class Machine_inspection_machine_sub_confirm : System.Web.UI.Page
    {
        /// <summary>
        /// Records a confirm decision on one InspectionInput row, keyed by inspidid, for the user
        /// taken from the session. Level 1 fills the confirm1_* columns and level 2 fills the
        /// confirm2_* columns. For any other level, or when the lookup or the update fails, nothing
        /// is written and the method returns an empty string. Otherwise it returns whatever
        /// ExecSQLStatement reports.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id,string status, string notice, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            string strresult = string.Empty;

            using (FcSql.Function oFunc = new FcSql.Function())
            {
                try
                {
                    string strapprovelv = string.Empty;
                    string strsql = string.Empty;

                    // Only the first returned mst_Approve row counts, so a user listed at several
                    // levels for type '1' is handled at the level of whichever row comes first.
                    string checklv = string.Format(@" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", SqlText(userid));
                    DataTable dtcheck = oFunc.SQL_DataTable(checklv);
                    if (dtcheck.Rows.Count > 0)
                    {
                        strapprovelv = dtcheck.Rows[0]["approve_level"].ToString();
                    }
                    string strsql2 = string.Empty;
                    if (strapprovelv == "1")
                    {
                        // The en-US culture keeps the stamp as Gregorian yyyy-MM-dd HH:mm:ss text
                        // whatever the server's culture is.
                        strsql2 = string.Format("update InspectionInput set confirm1_status='{0}',confirm1_notice='{1}',confirm1_date='{2}',confirm1_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                        strresult = oFunc.ExecSQLStatement(strsql2);
                    }
                    else if (strapprovelv == "2")
                    {
                        strsql2 = string.Format("update InspectionInput set confirm2_status='{0}',confirm2_notice='{1}',confirm2_date='{2}',confirm2_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                        strresult = oFunc.ExecSQLStatement(strsql2);
                    }

                    oFunc.closeconnection();
                }
                catch
                {

                }
            }

            return strresult;

        }

        /// <summary>
        /// Returns one page of up to 10 type-'1' InspectionInput rows as DataSet XML. Rows are
        /// selected by the clause from SqlValue.Filter, an optional day or item list, and a status
        /// filter for the user's level. When the user has neither level, no query runs and the XML
        /// holds no rows.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];

            DataSet oDataset = new DataSet();
            int PAGE_SIZE = 10;

            string strresult = string.Empty;
            string strselectid = string.Empty;
            string strselectid1 = string.Empty;
            string strselectid2 = string.Empty;

            using (FcSql.Function oFunc = new FcSql.Function())
            {
                System.Data.SqlClient.SqlParameter[] filter;
                // The returned clause goes into the SQL text and filter holds its parameters, so
                // both are handed to SQL_DataSet together.
                string ssterm = SqlValue.Filter(parahd, false, out filter);

                try
                {


                    //for selectid
                    if (dayvalue.IndexOf("*") != -1)
                    {
                        string[] arrrow = dayvalue.Split('*');
                        foreach (string withid in arrrow)
                        {
                            if (withid.Length > 0)
                            {
                                if (strselectid.Length == 0)
                                {
                                    // Example: month "3", year Y and piece "5" give Y-03-5,
                                    // covering that day up to 23:59:59. The month is zero-padded
                                    // but the day piece is not. A non-numeric month makes
                                    // int.Parse throw, which ends in XML with no rows.
                                    strselectid = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year + "-" + int.Parse(month).ToString("00") + "-" + withid));
                                }
                                else
                                {
                                    strselectid = strselectid + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", SqlText(year + "-" + int.Parse(month).ToString("00") + "-" + withid));
                                }
                            }
                        }
                        // Empty pieces from a trailing '*' are skipped, so "5*12*" becomes two
                        // OR-ed day ranges inside one bracketed AND term.
                        strselectid = string.Format(" and ({0}) ", strselectid);
                    }
                    else if (itemvalue.IndexOf("*") != -1)
                    {
                        string[] arrrow = itemvalue.Split('*');
                        foreach (string withid in arrrow)
                        {
                            if (withid.Length > 0)
                            {
                                if (strselectid.Length == 0)
                                {
                                    strselectid = "'" + SqlText(withid) + "'";
                                }
                                else
                                {
                                    strselectid = strselectid + ",'" + SqlText(withid) + "'";
                                }
                            }
                        }
                        // Example: "7*9*" becomes " and inspectid in ('7','9') ".
                        strselectid = string.Format(" and inspectid in ({0}) ", strselectid); ;
                    }

                    // The query falls back to the whole requested month and year only when no
                    // filter clause and no day or item list was given.
                    if (ssterm.Length == 0 && strselectid.Length == 0)
                    {
                        strselectid = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", SqlNumber(month), SqlNumber(year));
                    }

                    string strapprovelv = string.Empty;
                    string strsql = string.Empty;
                    
                    string checklv = string.Format(@" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", SqlText(userid));
                    DataTable dtcheck = oFunc.SQL_DataTable(checklv);
                    if (dtcheck.Rows.Count > 0)
                    {
                        strapprovelv = dtcheck.Rows[0]["approve_level"].ToString();
                    }
                    string strsql2 = string.Empty;
                    if (strapprovelv == "1")
                    {
                        // Level 1 sees rows still in status 'W' that lack at least one of the two
                        // check statuses.
                        strselectid2 = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");

                        // The confirm1 columns are aliased to confirm_status and confirm_notice,
                        // so the client reads the same names at either level. The three '' columns
                        // are filled in the loop below. {0} is the page number and {1} the page
                        // size, so page 3 covers RowNum 21 to 30, and a non-numeric page becomes
                        // NULL and matches nothing.
                        strsql2 = @"select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='1' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        strsql2 = string.Format(strsql2, SqlNumber(currentpage), PAGE_SIZE, ssterm, strselectid, strselectid2);

                        oDataset = oFunc.SQL_DataSet(strsql2.ToString(), filter);
                    }
                    else if (strapprovelv == "2")
                    {
                        // Level 2 sees rows still in status 'W' where at least one check status is
                        // 'Y'.
                        strselectid2 = string.Format(" and insp_status='W' and  (check1_status='Y' or check2_status='Y') ");

                        strsql2 = @"select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='1' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        strsql2 = string.Format(strsql2, SqlNumber(currentpage), PAGE_SIZE, ssterm, strselectid, strselectid2);

                        oDataset = oFunc.SQL_DataSet(strsql2.ToString(), filter);
                    }


                    foreach (DataRow DR in oDataset.Tables[0].Rows)
                    {
                        // recdate shows inspectiondate as dd/MM/yy.
                        DR["recdate"] = DateTime.Parse(DR["inspectiondate"].ToString()).ToString("dd/MM/yy",new CultureInfo("en-US"));

                        // A notice longer than 15 characters is cut to its first 15 for the short
                        // column, so a 20-character notice keeps characters 1 to 15. A shorter
                        // notice is copied whole.
                        if (DR["notice"].ToString().Length > 15)
                        {
                            DR["noticeshort"] = DR["notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            DR["noticeshort"] = DR["notice"].ToString();
                        }

                        if (DR["confirm_notice"].ToString().Length > 15)
                        {
                            DR["confirm_noticeshort"] = DR["confirm_notice"].ToString().Substring(0, 15);
                        }
                        else
                        {
                            DR["confirm_noticeshort"] = DR["confirm_notice"].ToString();
                        }

                    }


                    oFunc.closeconnection();
                }
                catch
                {

                }
            }
            return oDataset.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_sub_result");
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal. Null stays null,
        /// which string.Format writes as nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Example: "07" gives "7" and "abc" gives "NULL", so any comparison built from a
        /// non-numeric value matches no rows.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

    }
}
