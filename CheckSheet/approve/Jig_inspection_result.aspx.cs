/*
 * Serves a monthly jig inspection result screen. Static page methods answer client script with
 * DataSet XML, and the button handlers redirect to the related confirm, approval, CSV and
 * checklist pages. The inspection and confirm checks first look up the session user's approve
 * level for inspection type 3 in mst_Approve. That level, 1 or 2, picks both the row filter and
 * which numbered confirm, check and approve columns are read. The calendar and machine methods
 * supply the month's day grid, its weekend days and a 10-row page of machines for one line group
 * and part number. Request values written into query text pass through SqlText or SqlNumber.
 */
using FcSql;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class Jig_inspection_result : System.Web.UI.Page
    {

        /// <summary>
        /// Returns the current user's inspection rows for one line group, part number, month and
        /// year as DataSet XML. parahd is Base64 of UTF-8 text split on '|' into partnumber,
        /// linegroup, month and year, in that order; for example, text P1|L1|3|... gives partnumber
        /// P1, linegroup L1 and month 3. Text that is not Base64 throws before the try block. Fewer
        /// than four parts throws inside it, and the empty DataSet's XML is returned.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string getinspection(string parahd)
        {
            DataSet ds = new DataSet();
            string sSql = string.Empty;
            string strLNO = string.Empty;
            string levstatus = string.Empty;
            using (Function sqlFun = new Function())
            {

                byte[] paraencode = Convert.FromBase64String(parahd);
                string paradecode = System.Text.Encoding.UTF8.GetString(paraencode);


                string[] para = paradecode.Split('|');

                try
                {
                    string partnumber = para[0].ToString();
                    string linegroup = para[1].ToString();
                    string month = para[2].ToString();
                    string year = para[3].ToString();
                    string type = "ALL";
                    // The user code comes from session, which needs EnableSession on this method.
                    // The first mst_Approve row for that code sets the level; with no row, level
                    // stays empty.
                    string userid = (string)HttpContext.Current.Session["userid"];
                    string level = string.Empty;
                    string sqle = string.Empty;
                    //check level
                    string sql_check = string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='3' ", SqlText(userid));
                    DataTable dt_app = sqlFun.SQL_DataTable(sql_check);
                    if (dt_app.Rows.Count > 0)
                    {
                        level = dt_app.Rows[0]["approve_level"].ToString();
                    }

                    string qinsp = string.Empty;
                    // Level 1 sees rows still waiting (insp_status W) that lack a check in either
                    // slot. Index {6} becomes the level, so the columns read are confirm1_status
                    // and check1_status, and check1_status is also returned as app_status.
                    if (level == "1")
                    {
                        sqle = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");

                        qinsp = "select confirm{6}_status as cm_status,check{6}_status as chk_status,check{6}_status as app_status," +
                                "day(inspectiondate) as daytocheck,resultstatus from InspectionInput Where " +
                                "equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}') and inspectiontype='3' " +
                                " and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";

                        // Month and year go through SqlNumber, so non-numeric input becomes NULL;
                        // month(inspectiondate) = NULL then matches no row.
                        qinsp = string.Format(qinsp, SqlText(linegroup), SqlText(partnumber), type, SqlNumber(month), SqlNumber(year), sqle, level.ToString());
                    }
                    else if (level == "2")
                    {
                        // Level 2 sees only rows already checked in either slot. Its app_status is
                        // Y when either approve slot is Y and the row is no longer waiting, and
                        // empty otherwise.
                        sqle = string.Format("  and  (check1_status='Y' or check2_status='Y') ");

                        qinsp = "select confirm{6}_status as cm_status,check{6}_status as chk_status," +
                                "case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status," +
                                "day(inspectiondate) as daytocheck,resultstatus from InspectionInput Where " +
                                "equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}') and inspectiontype='3' " +
                                " and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";

                        qinsp = string.Format(qinsp, SqlText(linegroup), SqlText(partnumber), type, SqlNumber(month), SqlNumber(year), sqle, level.ToString());
                    }



                    // Only levels 1 and 2 build a query text; the rows come back ordered by
                    // resultstatus, descending.
                    ds = sqlFun.SQL_DataSet(qinsp);
                    sqlFun.closeconnection();
                }
                catch
                {

                }
            }


            // After a caught error, ds is still the empty DataSet, so the caller gets XML with no
            // rows instead of an exception.
            return ds.GetXml();
        }

        /// <summary>
        /// Returns Y when any type 3 row for the line group and part number was confirmed today in
        /// the slot that matches the user's level, and an empty string otherwise. The userid
        /// argument is replaced by the session value, so the value the caller passes has no effect.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string checkconfirm(string linegroup, string partnumber, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            string s1 = string.Empty;
            string strLNO = string.Empty;

            using (Function sqlFun = new Function())
            {
                try
                {
                    string level = string.Empty;
                    //check level
                    string sql_check = string.Format("select approve_level from mst_Approve Where inspectiontype='3' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlText(userid));
                    DataTable dt_app = sqlFun.SQL_DataTable(sql_check);
                    if (dt_app.Rows.Count > 0)
                    {
                        level = dt_app.Rows[0][0].ToString();
                    }


                    String strSQL = string.Empty;
                    if (level == "1")
                    {
                        // Today is formatted yyyy-MM-dd in en-US culture, and the window runs from
                        // that date through 23:59:59 of the same day; confirm1_status must also be
                        // Y.
                        strSQL = string.Format("select inspidid from InspectionInput Where " +
                                               " equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='3'  " +
                                               "and confirm1_date between '{0}' and '{0} 23:59:59' and confirm1_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(linegroup), SqlText(partnumber));
                        ds = sqlFun.SQL_DataSet(strSQL);
                        // One matching row is enough; the count itself is not returned.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            s1 = "Y";
                        }
                    }
                    else if (level == "2")
                    {
                        strSQL = string.Format("select inspidid from InspectionInput Where " +
                                               " equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='3'  " +
                                               "and confirm2_date between '{0}' and '{0} 23:59:59' and confirm2_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(linegroup), SqlText(partnumber));
                        ds = sqlFun.SQL_DataSet(strSQL);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            s1 = "Y";
                        }
                    }

                    sqlFun.closeconnection();
                }
                catch
                {

                }
            }
            // Errors, levels other than 1 or 2, and no matching rows all give the empty string.
            return s1;
        }

        /// <summary>
        /// Returns Y when any type 3 row for the line group and part number carries an approval in
        /// the current year and month, and an empty string otherwise. It uses the userid argument
        /// rather than the session value.
        /// </summary>
        [WebMethod]
        public static string checkconfirmapprove(string linegroup, string partnumber, string userid)
        {
            DataSet ds = new DataSet();
            string s1 = string.Empty;
            string strLNO = string.Empty;

            using (Function sqlFun = new Function())
            {
                try
                {

                    string level = string.Empty;
                    //check level
                    string sql_check = string.Format("select approve_level from mst_Approve Where inspectiontype='3' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlText(userid));
                    DataTable dt_app = sqlFun.SQL_DataTable(sql_check);
                    if (dt_app.Rows.Count > 0)
                    {
                        level = dt_app.Rows[0][0].ToString();
                    }


                    String strSQL = string.Empty;


                    // Year and month are tested separately across the two approve dates. A row
                    // passes when either date falls in the current year and either date, not
                    // necessarily the same one, falls in the current month.
                    strSQL = string.Format("select inspidid from InspectionInput Where equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and  " +
                                           "inspectiontype='3'  and (year(approve1_date)={0} or year(approve2_date)={0}) and (month(approve1_date)={3} or month(approve2_date)={3}) and (approve1_status='Y' or approve2_status='Y') ", DateTime.Now.Year.ToString(), SqlText(linegroup), SqlText(partnumber), DateTime.Now.Month.ToString());
                    ds = sqlFun.SQL_DataSet(strSQL);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        s1 = "Y";
                    }

                    sqlFun.closeconnection();
                }
                catch
                {

                }
            }
            return s1;
        }

        /// <summary>
        /// Lists each day of the requested month, as day number and date, from
        /// dbo.listdate_of_year, which is given the year text followed by 0101. There is no try
        /// block, so database errors reach the caller.
        /// </summary>
        [WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet ds;

            using (Function sqlFun = new Function())
            {
                string sSql = string.Empty;
                sSql = string.Format(" select Day(listday) as listnumday, listday from dbo.listdate_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}",
                                     SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));

                ds = sqlFun.SQL_DataSet(sSql.ToString());
                sqlFun.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Same shape as GetAllDay, but reads dbo.listweekend_of_year, so only the month's weekend
        /// days are returned.
        /// </summary>
        [WebMethod]
        public static string GetDayOff(string year, string month)
        {
            DataSet ds;

            using (Function sqlFun = new Function())
            {
                string sSql = string.Empty;
                sSql = string.Format(" select Day(listday) as listnumday, listday from dbo.listweekend_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}",
                                     SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));

                ds = sqlFun.SQL_DataSet(sSql.ToString());
                sqlFun.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Returns one 10-row page of active machines used by the line group and part number,
        /// numbered in machine-name order. Page n covers RowNum (n-1)*10+1 to n*10, so page 3 gives
        /// rows 21 to 30. A non-numeric page becomes NULL and returns no rows.
        /// </summary>
        [WebMethod]
        public static string GetMachineMaster(string currentpage, string linegroup, string partnumber)
        {
            DataSet ds;

            int pagesize = 10;
            string sSql = string.Empty;
            using (Function sqlFun = new Function())
            {
                sSql = string.Format("select * from (Select  ROW_NUMBER() OVER (order by a.machinename)  as RowNum, a.machineid,machinename from " +
                                     " MachineMaster as a " +
                                     " inner join EquipmentList as b on a.machineid=b.machineid " +
                                     " Where a.flagdel=0 and b.linegroupid='{2}' and b.partnumber=@partnumber " +
                                     " and a.flagdel=0 " +
                                     " ) as temp " +
                                     "WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), pagesize, SqlText(linegroup));

                // The part number is sent as the @partnumber parameter, while the line group is
                // written into the text after SqlText.
                ds = sqlFun.SQL_DataSet(sSql.ToString(), new SqlParameter("@partnumber", partnumber));

                sqlFun.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Lists only the previous and current year, with the current year selected at index 1, and
        /// months 1 to 12 with the current month selected. This runs only on first load, so a
        /// postback keeps the user's choice.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
                txt_checkyear.SelectedIndex = 1;
                txt_checkmonth.Items.Add("1");
                txt_checkmonth.Items.Add("2");
                txt_checkmonth.Items.Add("3");
                txt_checkmonth.Items.Add("4");
                txt_checkmonth.Items.Add("5");
                txt_checkmonth.Items.Add("6");
                txt_checkmonth.Items.Add("7");
                txt_checkmonth.Items.Add("8");
                txt_checkmonth.Items.Add("9");
                txt_checkmonth.Items.Add("10");
                txt_checkmonth.Items.Add("11");
                txt_checkmonth.Items.Add("12");

                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
            }

        }
        /// <summary>
        /// Each button handler only redirects to a related page by relative path and passes no
        /// query values.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemResultSelect");
        }

        protected void btnconfirm_Click(object sender, EventArgs e)
        {
            Response.Redirect("Jig_inspection_machine_confirm");
        }

        protected void btnapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("jig_inspection_approval");
        }

        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            Response.Redirect("Jig_inspection_csv_download");
        }

        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {
            Response.Redirect("jig_checklist_create");
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; for example,
        /// a'b becomes a''b. Null is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses the text as an int and returns its plain form; for example, 07 gives 7. Empty,
        /// null, non-numeric or out-of-range input gives the literal NULL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
