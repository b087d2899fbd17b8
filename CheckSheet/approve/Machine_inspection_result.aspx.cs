/*
 * Backs the monthly result page for type-'1' machine inspections. getinspection decodes a Base64
 * parameter into line group, part number, month, year and machine. It reads the session user's
 * approval level from mst_Approve and returns per-day status rows whose columns depend on that
 * level. The other page methods feed the page's pickers and flags: the days of a month, a line
 * group lookup, a paged machine list, and whether something was confirmed today or approved this
 * month. Page_Load fills the month and year lists once, and the buttons only redirect.
 */
namespace CheckSheet.approve
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;

    public partial class Machine_inspection_result : System.Web.UI.Page
    {
        /// <summary>
        /// Returns, as DataSet XML, one row per inspection day for the chosen machine, carrying the
        /// confirm, check and approve statuses and a result status at the session user's level.
        /// parahd must be Base64 of UTF-8 text in the form
        /// "linegroupid|partnumber|month|year|machineid".
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd)
        {

            DataSet oDataset = new DataSet();
            string strresult = string.Empty;
            string strselectid = string.Empty;
            string strselectid1 = string.Empty;
            string strselectid2 = string.Empty;

            using (FcSql.Function oFunc = new FcSql.Function())
            {
                // Decoding runs before the try, so an invalid Base64 string throws out of the
                // method. Decoded text with fewer than five fields fails inside the try and
                // returns XML with no rows.
                byte[] bytes = Convert.FromBase64String(parahd);
                string str = System.Text.Encoding.UTF8.GetString(bytes);

                string[] arrstr = str.Split('|');
                try
                {
                    string linegroupid = arrstr[0].ToString();
                    string partnumber = arrstr[1].ToString();
                    string inspectmonth = arrstr[2].ToString();
                    string inspectyear = arrstr[3].ToString();
                    string machineid = arrstr[4].ToString();
                    string userid = (string)HttpContext.Current.Session["userid"];


                    //////////////////for approve
                    string strapprovelv = string.Empty;
                    string strsql = string.Empty;

                    // Only approver rows with flagdel=0 count, and the first returned row sets the
                    // level.
                    string checklv = string.Format(@" select approve_userid,approve_level from mst_Approve  Where flagdel=0 and approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='1' ", SqlText(userid));
                    DataTable dtcheck = oFunc.SQL_DataTable(checklv);
                    if (dtcheck.Rows.Count > 0)
                    {
                        strapprovelv = dtcheck.Rows[0]["approve_level"].ToString();
                    }
                    string strsql2 = string.Empty;
                    if (strapprovelv == "1")
                    {
                        strselectid2 = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");

                        // {6} is the level itself, so level "1" reads confirm1_status and
                        // check1_status, and both chk_status and app_status come from
                        // check1_status. The result case returns resultstatus when resultvalue is
                        // present or when resultstatus differs from 'NG'. When both are NULL, NULL
                        // <> 'NG' is not true, so the row reads 'NG'.
                        strsql2 = @"select confirm{6}_status as cm_status,check{6}_status as chk_status,check{6}_status as app_status, day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL or resultstatus <> 'NG' then resultstatus else 'NG' end as resultstatus from InspectionInput Where equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}') and inspectiontype='1'  and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";
                        strsql2 = string.Format(strsql2, SqlText(linegroupid), SqlText(partnumber), SqlText(machineid), SqlNumber(inspectmonth), SqlNumber(inspectyear), strselectid2, strapprovelv.ToString());
                    }
                    else if (strapprovelv == "2")
                    {
                        // Level 2 drops the 'W' requirement and keeps rows where either check
                        // status is 'Y'.
                        strselectid2 = string.Format(" and  (check1_status='Y' or check2_status='Y') ");

                        // At level 2, app_status is 'Y' only when an approve status is 'Y' and
                        // insp_status is no longer 'W'; otherwise it is empty.
                        strsql2 = @"select confirm{6}_status as cm_status,check{6}_status as chk_status,case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status, day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL or resultstatus <> 'NG' then resultstatus else 'NG' end as resultstatus from InspectionInput Where equid in (select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}') and inspectiontype='1'  and month(inspectiondate) = {3} and year(inspectiondate)={4} {5}  order by resultstatus desc";
                        strsql2 = string.Format(strsql2, SqlText(linegroupid), SqlText(partnumber), SqlText(machineid), SqlNumber(inspectmonth), SqlNumber(inspectyear), strselectid2, strapprovelv.ToString());
                    }

                    oDataset = oFunc.SQL_DataSet(strsql2);

                    oFunc.closeconnection();
                }
                catch
                {

                }
            }
            return oDataset.GetXml();
        }//end getinspection

        /// <summary>
        /// Returns "Y" when at least one type-'1' row for the line group and part number was
        /// confirmed with 'Y' today at the session user's level. Otherwise, including on failure,
        /// it returns an empty string. Distinct levels are read and only the first is used.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string checkconfirm(string linegroup,string partnumber,string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet oDataset = new DataSet();

            string strresult = string.Empty;
            string strselectid = string.Empty;

            using (FcSql.Function oFunc = new FcSql.Function())
            {
                try
                {

                    //////////////////for approve
                    string strapprovelv = string.Empty;
                    string strsql = string.Empty;

                    string checklv = string.Format(@"select distinct approve_level from mst_Approve Where inspectiontype='1'  and  approve_userid in (select userid from Users Where UserCode='{0}')  and flagdel=0", SqlText(userid));
                    DataTable dtcheck = oFunc.SQL_DataTable(checklv);
                    if (dtcheck.Rows.Count > 0)
                    {
                        strapprovelv = dtcheck.Rows[0][0].ToString();
                    }
                    string strsql2 = string.Empty;
                    if (strapprovelv == "1")
                    {
                        // Today is written as yyyy-MM-dd, and the range runs from its midnight to
                        // 23:59:59, which covers the whole current day.
                        strsql2 = string.Format("select inspidid from InspectionInput Where  equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='1'  and confirm1_date between '{0}' and '{0} 23:59:59' and confirm1_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(linegroup), SqlText(partnumber));

                        oDataset = oFunc.SQL_DataSet(strsql2);
                        if (oDataset.Tables[0].Rows.Count > 0)
                        {
                            strresult = "Y";
                        }
                    }
                    else if (strapprovelv == "2")
                    {
                        strsql2 = string.Format("select inspidid from InspectionInput Where  equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and inspectiontype='1'  and confirm2_date between '{0}' and '{0} 23:59:59' and confirm2_status='Y' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(linegroup), SqlText(partnumber));

                        oDataset = oFunc.SQL_DataSet(strsql2);
                        if (oDataset.Tables[0].Rows.Count > 0)
                        {
                            strresult = "Y";
                        }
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
        /// Returns "Y" when any type-'1' row for the line group and part number has an approve
        /// status of 'Y' and an approve date in the current year and month; otherwise it returns an
        /// empty string. This method has no session access, so the userid argument is used as
        /// given.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string checkconfirmapprove(string linegroup, string partnumber,string userid)
        {
            DataSet oDataset = new DataSet();

            string strresult = string.Empty;
            string strselectid = string.Empty;

            using (FcSql.Function oFunc = new FcSql.Function())
            {
                try
                {
                    //////////////////for approve
                    string strapprovelv = string.Empty;
                    string strsql = string.Empty;

                    string checklv = string.Format(@"select approve_level from mst_Approve Where inspectiontype='1' and  approve_userid in (select userid from Users Where usercode='{0}') and flagdel=0", SqlText(userid));
                    DataTable dtcheck = oFunc.SQL_DataTable(checklv);
                    if (dtcheck.Rows.Count > 0)
                    {
                        strapprovelv = dtcheck.Rows[0][0].ToString();
                    }
                    string strsql2 = string.Empty;


                    // The year and the month are each tested against either approve date. A row
                    // therefore passes when one date carries the current year and either date
                    // carries the current month.
                    strsql2 = string.Format("select inspidid from InspectionInput Where equid in (select equid from EquipmentList where linegroupid='{1}' and partnumber='{2}') and  inspectiontype='1'  and (year(approve1_date)={0} or year(approve2_date)={0}) and (month(approve1_date)={3} or month(approve2_date)={3}) and (approve1_status='Y' or approve2_status='Y') ", DateTime.Now.Year.ToString(), SqlText(linegroup), SqlText(partnumber), DateTime.Now.Month.ToString());

                    oDataset = oFunc.SQL_DataSet(strsql2);
                    if (oDataset.Tables[0].Rows.Count > 0)
                    {
                        strresult = "Y";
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
        /// Returns the day number and the date of each listdate_of_year row that falls in the
        /// requested month and year. The function receives the year followed by "0101". Exceptions
        /// here are not caught, so failures reach the caller.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet oDataset;
            using (FcSql.Function oFunc = new FcSql.Function())
            {
                string strsql = string.Empty;
                strsql = string.Format(" select Day(listday) as listnumday, listday from dbo.listdate_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                oDataset = oFunc.SQL_DataSet(strsql.ToString());

                oFunc.closeconnection();
            }
            return oDataset.GetXml();
        }

        /// <summary>
        /// Works the same way as GetAllDay but reads its rows from listweekend_of_year.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetDayOff(string year, string month)
        {
            DataSet oDataset;
            using (FcSql.Function oFunc = new FcSql.Function())
            {
                string strsql = string.Empty;
                strsql = string.Format(" select Day(listday) as listnumday, listday from dbo.listweekend_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                oDataset = oFunc.SQL_DataSet(strsql.ToString());

                oFunc.closeconnection();
            }
            return oDataset.GetXml();
        }

        /// <summary>
        /// Returns every linegroupid in LineGroupMaster that matches lamp, model and line name.
        /// With no match, the XML holds no rows.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string Get_linggroupid(string lamp, string model, string linename)
        {
            DataSet oDataset;
            string strsql = string.Empty;
            using (FcSql.Function oFunc = new FcSql.Function())
            {
                
                strsql = string.Format("select linegroupid from LineGroupMaster Where lamp='{0}' and model='{1}' and linename='{2}' ", SqlText(lamp), SqlText(model), SqlText(linename));
                oDataset = oFunc.SQL_DataSet(strsql.ToString());

                oFunc.closeconnection();
            }
            return oDataset.GetXml();
        }

        [System.Web.Services.WebMethod]
        public static string GetMachineMaster(string currentpage, string linegroup, string partnumber)
        {
            DataSet oDataset;
            int PAGE_SIZE = 10;

            string strsql = string.Empty;
            using (FcSql.Function oFunc = new FcSql.Function())
            {
                strsql = string.Format(@"select * from (Select  ROW_NUMBER() OVER (order by a.machinename)  as RowNum, a.machineid,machinename from  MachineMaster as a   inner join EquipmentList as b on a.machineid=b.machineid  Where a.flagdel=0 and b.linegroupid='{2}' and b.partnumber=@partnumber  and a.flagdel=0  ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), PAGE_SIZE, SqlText(linegroup));
                oDataset = oFunc.SQL_DataSet(strsql.ToString(), new SqlParameter("@partnumber", partnumber));

                oFunc.closeconnection();
            }
            return oDataset.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The lists are filled only on the first request; on postback, view state keeps the
            // items and the user's choice.
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
                // Index 1 is the current year, the second item added.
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

                // The month items are unpadded "1" to "12", which matches the text of
                // DateTime.Month.
                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
            }
        }

        /// <summary>
        /// This handler and the four that follow only redirect to related pages.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemResultSelect");
        }
        protected void btnconfirm_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_machine_confirm");
        }
        protected void btnapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_approval");
        }
        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_csv_download");
        }
        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_checklist_create");
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' literal; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// A non-numeric value becomes the SQL word NULL, so the comparison it feeds matches no
        /// rows.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

    }
}
