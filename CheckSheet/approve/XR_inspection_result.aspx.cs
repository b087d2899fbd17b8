/*
 * Backs a monthly type-2 inspection result screen through static page methods called from the
 * client. getinspection decodes a Base64 pipe-delimited parameter and, depending on the session
 * user's approve_level, returns each day's check, confirm and approval state with an OK/NG result
 * for one line group, part number and machine. checkconfirm and checkconfirmapprove answer "Y" or
 * an empty string for today's confirmation and this month's approval, while GetAllDay, GetDayOff
 * and GetMachineMaster supply calendar days, weekend days and a ten-row machine page. Page_Load
 * fills the month and year pickers on first load; the buttons only redirect.
 */
using FcSql;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

namespace CheckSheet.approve
{
    public partial class XR_inspection_result : System.Web.UI.Page
    {
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd)
        {
            DataSet ds = new DataSet();

            using (Function fn = new Function())
            {
                // Decoding sits outside the try, so a malformed Base64 string raises to the caller
                // instead of yielding empty XML. The decoded text is expected as
                // linegroup|partnumber|month|year|machine.
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = Encoding.UTF8.GetString(data);
                string[] arrpara = decodedString.Split('|');

                try
                {
                    // Fewer than five segments makes an index throw, which the catch turns into an
                    // empty DataSet.
                    string linegroup = arrpara[0].ToString();
                    string partnumber = arrpara[1].ToString();
                    string month = arrpara[2].ToString();
                    string year = arrpara[3].ToString();
                    string machine = arrpara[4].ToString();
                    // The user comes only from session; the level lookup takes the first matching
                    // mst_Approve row.
                    string userid = (string)HttpContext.Current.Session["userid"];
                    string userlevel = string.Empty;
                    string con_approve = string.Empty;
                    string querycheckuser = string.Format(@" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlValue.Text(userid));
                    DataTable dtuserlevel = fn.SQL_DataTable(querycheckuser);
                    if (dtuserlevel.Rows.Count > 0)
                    {
                        userlevel = dtuserlevel.Rows[0]["approve_level"].ToString();
                    }

                    string querycheck = string.Empty;
                    if (userlevel == "1")
                    {
                        con_approve = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");
                        // Format slot {6} is the level, reused in column names: level 1 reads
                        // confirm1_status and check1_status and reports the check status as
                        // app_status too. resultstatus is 'OK' when a result value exists or the
                        // status is OK, otherwise 'NG'; sorting it descending lists OK rows before
                        // NG rows.
                        querycheck = @"select confirm{6}_status as cm_status,check{6}_status as chk_status,check{6}_status as app_status,day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL or resultstatus = 'OK' then 'OK' else 'NG' end as resultstatus from InspectionInput Where equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}') and inspectiontype='2'  and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";
                        querycheck = string.Format(querycheck, SqlValue.Text(linegroup), SqlValue.Text(partnumber), SqlValue.Text(machine), SqlValue.Number(month), SqlValue.Number(year), con_approve, userlevel.ToString());
                    }
                    else if (userlevel == "2")
                    {
                        con_approve = string.Format(" and (check1_status='Y' or check2_status='Y') ");
                        // Level 2 drops the waiting-status filter and shows app_status 'Y' only
                        // when either approval is 'Y' and the record is no longer 'W'.
                        querycheck = @"select confirm{6}_status as cm_status,check{6}_status as chk_status,case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status,day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL or resultstatus = 'OK' then 'OK' else 'NG' end as resultstatus from InspectionInput Where equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}') and inspectiontype='2'  and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";
                        querycheck = string.Format(querycheck, SqlValue.Text(linegroup), SqlValue.Text(partnumber), SqlValue.Text(machine), SqlValue.Number(month), SqlValue.Number(year), con_approve, userlevel.ToString());
                    }
                    // No parameters are passed here because every value is already formatted into
                    // the query text.
                    ds = fn.SQL_DataSet(querycheck);

                    fn.closeconnection();
                }
                catch { }
            }
            return ds.GetXml();
        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string checkconfirm(string linegroup, string partnumber, string userid)
        {
            // The userid argument is replaced by the session value.
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();

            string queryString = string.Empty;
            string result = string.Empty;
            using (Function fn = new Function())
            {
                try
                {
                    string userlevel = string.Empty;
                    // Unlike the other level lookups here, this one keeps only rows with flagdel=0
                    // and reads the first column of the first row.
                    string queryuser = string.Format("select approve_level from mst_Approve Where inspectiontype='2' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlValue.Text(userid));
                    DataTable dtresult = fn.SQL_DataTable(queryuser);
                    if (dtresult.Rows.Count > 0)
                    {
                        userlevel = dtresult.Rows[0][0].ToString();
                    }
                    string query = string.Empty;
                    if (userlevel == "1")
                    {
                        // Uses today's date on the server clock, from midnight to 23:59:59: any
                        // type-2 record for this line group and part number confirmed 'Y' at level
                        // 1 today makes the result "Y".
                        query = string.Format(@"select inspidid from InspectionInput Where  equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='2'  and confirm1_date between '{0}' and '{0} 23:59:59' and confirm1_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlValue.Text(linegroup), SqlValue.Text(partnumber));
                        ds = fn.SQL_DataSet(query);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            result = "Y";
                        }
                    }
                    else if (userlevel == "2")
                    {
                        // The level-2 variant reads confirm2_date and confirm2_status; any other
                        // level leaves the result empty.
                        query = string.Format(@"select inspidid from InspectionInput Where  equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='2'  and confirm2_date between '{0}' and '{0} 23:59:59' and confirm2_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlValue.Text(linegroup), SqlValue.Text(partnumber));
                        ds = fn.SQL_DataSet(query);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            result = "Y";
                        }
                    }

                    fn.closeconnection();
                }
                catch { }
            }
            // Returns "Y" or an empty string; errors also produce the empty string.
            return result;

        }

        /// <summary>
        /// Without EnableSession this method uses the userid argument for its level lookup rather
        /// than the session.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string checkconfirmapprove(string linegroup, string partnumber, string userid)
        {
            DataSet ds = new DataSet();

            string queryString = string.Empty;
            string result = string.Empty;
            using (Function fn = new Function())
            {
                try
                {
                    string userlevel = string.Empty;
                    string queryuser = string.Format("select approve_level from mst_Approve Where inspectiontype='2' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlValue.Text(userid));
                    DataTable dtresult = fn.SQL_DataTable(queryuser);
                    if (dtresult.Rows.Count > 0)
                    {
                        userlevel = dtresult.Rows[0][0].ToString();
                    }
                    string query = string.Empty;
                    // Year and month come from the server clock: a record counts when either
                    // approval date falls in the current year, either approval date falls in the
                    // current month, and either approval status is 'Y'.
                    query = string.Format(@"select inspidid from InspectionInput Where equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and  inspectiontype='2'  and (year(approve1_date)={0} or year(approve2_date)={0}) and (month(approve1_date)={3} or month(approve2_date)={3}) and (approve1_status='Y' or approve2_status='Y') ", DateTime.Now.Year.ToString(), SqlValue.Text(linegroup), SqlValue.Text(partnumber), DateTime.Now.Month.ToString());
                    ds = fn.SQL_DataSet(query);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        result = "Y";
                    }

                    fn.closeconnection();
                }
                catch { }
            }
            return result;

        }

        [System.Web.Services.WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet ds;
            using (Function fn = new Function())
            {
                string queryString = string.Empty;
                // The table function receives the year followed by "0101", the first day of that
                // year in yyyyMMdd form, and the outer filter keeps the days of the requested
                // month; there is no try, so failures reach the caller.
                queryString = string.Format(" select Day(listday) as listnumday, listday from dbo.listdate_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}", SqlValue.Text(year) + "0101", SqlValue.Number(month), SqlValue.Number(year));
                ds = fn.SQL_DataSet(queryString.ToString());
                fn.closeconnection();
            }
            return ds.GetXml();

        }

        [System.Web.Services.WebMethod]
        public static string GetDayOff(string year, string month)
        {
            DataSet ds;
            using (Function fn = new Function())
            {
                string queryString = string.Empty;
                // Same shape as GetAllDay but over listweekend_of_year, returning only the weekend
                // days of the requested month.
                queryString = string.Format(" select Day(listday) as listnumday, listday from dbo.listweekend_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}", SqlValue.Text(year) + "0101", SqlValue.Number(month), SqlValue.Number(year));
                ds = fn.SQL_DataSet(queryString.ToString());
                fn.closeconnection();
            }
            return ds.GetXml();

        }

        [System.Web.Services.WebMethod]
        public static string GetMachineMaster(string currentpage, string linegroup, string partnumber)
        {

            DataSet ds;
            // Ten machines per page; currentpage 2 keeps RowNum 11 through 20, ordered by machine
            // name.
            int countrow = 10;

            using (Function fn = new Function())
            {
                string queryString = string.Empty;
                queryString = string.Format(@"select * from (Select  ROW_NUMBER() OVER (order by a.machinename)  as RowNum, a.machineid,machinename from  MachineMaster as a   inner join EquipmentList as b on a.machineid=b.machineid  Where a.flagdel=0 and b.linegroupid='{2}' and b.partnumber=@partnumber  and a.flagdel=0  ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlValue.Number(currentpage), countrow, SqlValue.Text(linegroup));
                // partnumber is bound as the @partnumber parameter, while the line group and page
                // number are formatted into the text.
                ds = fn.SQL_DataSet(queryString.ToString(), new SqlParameter("@partnumber", partnumber));
                fn.closeconnection();
            }
            return ds.GetXml();

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filling only on first load keeps the user's selections across postbacks.
            if (!IsPostBack)
            {
                // Offers last year and this year, selecting this year at index 1.
                txt_checkyear.Items.Add((DateTime.Now.AddYears(-1)).Year.ToString());
                txt_checkyear.Items.Add((DateTime.Now).Year.ToString());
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
                // Selects the current month by its unpadded number, matching the item values "1"
                // to "12".
                txt_checkmonth.SelectedValue = ((DateTime.Now).Month).ToString();
            }
        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            // The remaining handlers only redirect; the back target is one folder up.
            Response.Redirect("../CheckItemResultSelect");
        }
        protected void btnconfirm_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_machine_confirm");
        }
        protected void btnapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_approval");
        }
        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_csv_download");
        }
        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_checklist_create");
        }
    }
}
