/*
 * Backs the monthly result screen for inspection type 4. Page_Load seeds the month and year lists,
 * the button handlers redirect to related pages, and web methods feed the page's script.
 * getinspection decodes a Base64 'linegroup|partnumber|month|year|machineid' string and returns
 * per-day results for one machine, with status columns chosen by the session user's approve_level.
 * checkconfirm and checkconfirmapprove return "Y" when matching records were confirmed today or
 * approved this month, else an empty string. GetAllDay, GetDayOff and GetMachineMaster supply
 * calendar days and a paged machine list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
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
    public partial class _4m1e_inspection_result : System.Web.UI.Page
    {
        //Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so a postback keeps the user's choices; the year
            // list holds last year and this year with index 1, this year, selected.
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
                txt_checkyear.SelectedIndex = 1;
                // Months are added as 1 to 12 without padding so that SelectedValue can match
                // DateTime.Now.Month.ToString().
                for (int monthnumber = 1; monthnumber <= 12; monthnumber++)
                {
                    txt_checkmonth.Items.Add(monthnumber.ToString());
                }
                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
            }
        }

        /// <summary>
        /// Returns to CheckItemResultSelect one folder up.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemResultSelect");
        }

        /// <summary>
        /// This and the following button handlers only redirect to a page in the same folder by
        /// extensionless relative URL; no query string is added.
        /// </summary>
        protected void btnconfirm_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_inspection_machine_confirm");
        }

        protected void btnapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_inspection_approval");
        }

        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_inspection_csv_download");
        }

        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_checklist_create");
        }

        //Search Data Checksheet
        [WebMethod(EnableSession = true)]
        public static string getinspection(string parahd)
        {
            DataSet ds = new DataSet();
            using (FcSql.Function fc = new FcSql.Function())
            {
                //Get Para
                byte[] bytes = Convert.FromBase64String(parahd);
                // The Base64 decode above and this UTF-8 conversion run outside the try, so an
                // invalid Base64 string throws FormatException out of the method.
                string decodedString = Encoding.UTF8.GetString(bytes);
                // Fields are expected in the order line group, part number, month, year, machine
                // id; fewer than five pieces make an arrItem index throw inside the try, returning
                // empty DataSet XML.
                string[] arrItem = decodedString.Split('|');
                try
                {
                    string linegroupValue = arrItem[0].ToString();
                    string partnumberValue = arrItem[1].ToString();
                    string month = arrItem[2].ToString();
                    string year = arrItem[3].ToString();
                    string machineid = arrItem[4].ToString();
                    // The user code comes only from the session; this method takes no userid
                    // argument.
                    string userid = (string)HttpContext.Current.Session["userid"];

                    string userlevel = string.Empty;
                    string strconfirm = string.Empty;

                    //Get level User
                    string userapprove = string.Format(" select distinct approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='4' ", SqlText(userid));
                    System.Data.DataTable dtapprove = fc.SQL_DataTable(userapprove);
                    if (dtapprove.Rows.Count > 0)
                    {
                        // The first row's approve_level decides the columns; with no row userlevel
                        // stays empty and strsql is still empty when it reaches SQL_DataSet.
                        userlevel = dtapprove.Rows[0]["approve_level"].ToString();
                    }

                    string strsql = string.Empty;
                    //Condition
                    if (userlevel == "1")
                    {
                        // Level 1 keeps waiting records that have a result, resultvalue 1 and at
                        // least one NULL check status.
                        strconfirm = string.Format(" and insp_status='W' and resultstatus is NOT NULL and  resultvalue=1 and  (check1_status is NULL or check2_status is NULL) ", "");
                        // {6} is the level, so level 1 reads confirm1_status and check1_status,
                        // with app_status repeating check1_status; equid is limited to equipment
                        // of the given line group, part number and machine, and resultstatus
                        // reports 'OK' only for exactly 'OK' and 'NG' for anything else.
                        strsql = @"select confirm{6}_status as cm_status,check{6}_status as chk_status,check{6}_status as app_status,day(inspectiondate) as daytocheck,case when resultstatus = 'OK' then 'OK' else 'NG' end as resultstatus from InspectionInput Where equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}') and inspectiontype='4'  and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";
                        strsql = string.Format(strsql, SqlText(linegroupValue), SqlText(partnumberValue), SqlText(machineid), SqlNumber(month), SqlNumber(year), strconfirm, userlevel.ToString());
                    }
                    else if (userlevel == "2")
                    {
                        // Level 2 drops the insp_status test and needs at least one check status
                        // 'Y'.
                        strconfirm = string.Format(" and  resultstatus is NOT NULL and  resultvalue=1 and(check1_status='Y' or check2_status='Y') ", "");
                        // app_status is 'Y' only when either approval status is 'Y' and
                        // insp_status is no longer 'W', otherwise an empty string.
                        strsql = @"select confirm{6}_status as cm_status,check{6}_status as chk_status,case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status,day(inspectiondate) as daytocheck,case when resultstatus = 'OK' then 'OK' else 'NG' end as resultstatus from InspectionInput Where equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}') and inspectiontype='4'  and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";
                        strsql = string.Format(strsql, SqlText(linegroupValue), SqlText(partnumberValue), SqlText(machineid), SqlNumber(month), SqlNumber(year), strconfirm, userlevel.ToString());
                    }
                    // Runs whichever query was built; ds stays an empty DataSet if this or any
                    // earlier step throws.
                    ds = fc.SQL_DataSet(strsql);
                    fc.closeconnection();
                }
                catch
                {

                }
            }
            return ds.GetXml();
        }
        //Check Dataecords have Confirm For Lockbutton
        [WebMethod(EnableSession = true)]
        public static string checkconfirm(string linegroup, string partnumber, string userid)
        {
            // The userid argument is replaced by the session value.
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            string confres = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {
                    #region Check
                    string userlevel = string.Empty;
                    //Get level User
                    string userapprove = string.Format("select approve_level from mst_Approve Where inspectiontype='4' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlText(userid));
                    System.Data.DataTable dtapprove = fc.SQL_DataTable(userapprove);
                    if (dtapprove.Rows.Count > 0)
                    {
                        userlevel = dtapprove.Rows[0][0].ToString();
                    }
                    string strsql = string.Empty;
                    //Condition
                    if (userlevel == "1")
                    {
                        // Level 1 answers "Y" when any record for the line group and part number,
                        // across all machines, has confirm1_status 'Y' with confirm1_date inside
                        // today by the server clock, 00:00 to 23:59:59.
                        strsql = string.Format("select inspidid from InspectionInput Where  equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='4'  and confirm1_date between '{0}' and '{0} 23:59:59' and confirm1_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(linegroup), SqlText(partnumber));
                        ds = fc.SQL_DataSet(strsql);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            confres = "Y";
                        }
                    }
                    else if (userlevel == "2")
                    {
                        // Same test on the confirm2_ columns for level 2.
                        strsql = string.Format("select inspidid from InspectionInput Where  equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='4'  and confirm2_date between '{0}' and '{0} 23:59:59' and confirm2_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(linegroup), SqlText(partnumber));
                        ds = fc.SQL_DataSet(strsql);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            confres = "Y";
                        }
                    }
                    #endregion

                    fc.closeconnection();
                }
                catch
                {

                }
            }
            // "Y" or an empty string; it is also empty for an unknown level or after an exception.
            return confres;
        }
        //Check Dataecords have Confirm and Approve For Lockbutton
        [WebMethod]
        public static string checkconfirmapprove(string linegroup,string partnumber,string userid)
        {
            // The level lookup here uses the userid argument as given, since this method is not
            // session-enabled.
            DataSet ds = new DataSet();
            string approveres = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {
                    #region Check

                    string userlevel = string.Empty;
                    //Get level User
                    string userapprove = string.Format("select approve_level from mst_Approve Where inspectiontype='4' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlText(userid));
                    System.Data.DataTable dtapprove = fc.SQL_DataTable(userapprove);
                    if (dtapprove.Rows.Count > 0)
                    {
                        userlevel = dtapprove.Rows[0][0].ToString();
                    }
                    string strsql = string.Empty;
                    //Condition
                    strsql = string.Format("select inspidid from InspectionInput Where equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and  inspectiontype='4'  and (year(approve1_date)={0} or year(approve2_date)={0}) and (month(approve1_date)={3} or month(approve2_date)={3}) and (approve1_status='Y' or approve2_status='Y') ", DateTime.Now.Year.ToString(), SqlText(linegroup), SqlText(partnumber), DateTime.Now.Month.ToString());
                    // The query matches records for the line group and part number with
                    // approve1_status or approve2_status 'Y' whose approval year and month, on
                    // either level, equal the server's current year and month; any hit gives "Y".
                    ds = fc.SQL_DataSet(strsql);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        approveres = "Y";
                    }
                    #endregion

                    fc.closeconnection();
                }
                catch
                {

                }
            }
            return approveres;
        }
        //Calendar
        [WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet ds;

            using (FcSql.Function fc = new FcSql.Function())
            {
                string strsql = string.Empty;

                // Passes the year followed by "0101" to dbo.listdate_of_year and keeps only the
                // requested month; month and year go through SqlNumber.
                strsql = string.Format(" select Day(listday) as listnumday, listday from dbo.listdate_of_year('{0}')	Where month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                ds = fc.SQL_DataSet(strsql.ToString());
                fc.closeconnection();

            }
            return ds.GetXml();
        }
        [WebMethod]
        public static string GetDayOff(string year, string month)
        {
            DataSet ds;

            using (FcSql.Function fc = new FcSql.Function())
            {
                string strsql = string.Empty;

                // Same shape as GetAllDay, reading dbo.listweekend_of_year instead.
                strsql = string.Format(" select Day(listday) as listnumday, listday from dbo.listweekend_of_year('{0}')	Where month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                ds = fc.SQL_DataSet(strsql.ToString());
                fc.closeconnection();

            }
            return ds.GetXml();
        }

        //Select Machine
        [WebMethod]
        public static string GetMachineMaster(string currentpage,string linegroup,string partnumber)
        {
            DataSet ds;
            int pagesize = 10;
            using (FcSql.Function fc = new FcSql.Function())
            {

                string strsql = string.Empty;
                // Machines of the line group and part number are numbered by name and paged ten at
                // a time, so page 1 gives RowNum 1 to 10; linegroup is quoted through SqlText
                // while partnumber is bound below as @partnumber.
                strsql = string.Format("select * from (Select  ROW_NUMBER() OVER (order by a.machinename)  as RowNum, a.machineid,machinename from  MachineMaster as a   inner join EquipmentList as b on a.machineid=b.machineid  Where a.flagdel=0 and b.linegroupid='{2}' and b.partnumber=@partnumber  and a.flagdel=0  ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), pagesize, SqlText(linegroup));
                // The parameter carries partnumber as given; there is no try/catch, so database
                // errors reach the caller.
                ds = fc.SQL_DataSet(strsql.ToString(), new SqlParameter("@partnumber", partnumber));
                fc.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside '...' in SQL, e.g. O'Neil becomes
        /// O''Neil; null passes through.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Gives the integer text of value, e.g. "07" becomes "7"; text that does not parse, or
        /// null, becomes "0".
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "0";
        }
    }
}
