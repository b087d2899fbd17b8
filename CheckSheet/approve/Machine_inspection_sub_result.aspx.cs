/*
 * Serves the per-item drill-down of the monthly machine inspection result. getinspection decodes a
 * Base64 parameter naming line group, part number, month, year, machine name and inspection item,
 * and reads the session user's approval level. It then returns the day-by-day statuses and result
 * values for that one item. GetInspectionMaster pages through a machine's inspection items so the
 * page can list them. Machine names arrive with "&amp;", which is turned back into "&" before any
 * comparison.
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

    public partial class Machine_inspection_sub_result : System.Web.UI.Page
    {
        /// <summary>
        /// parahd is Base64 of UTF-8 text in the form
        /// "linegroupid|partnumber|month|year|machinename|inspectid". Invalid Base64 throws before
        /// the try, while missing fields end in XML with no rows.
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
                byte[] bytes = Convert.FromBase64String(parahd);
                string str = System.Text.Encoding.UTF8.GetString(bytes);

                string[] arrstr = str.Split('|');
                try
                {
                    string linegroupid = arrstr[0].ToString();
                    string partnumber = arrstr[1].ToString();
                    string inspectmonth = arrstr[2].ToString();
                    string inspectyear = arrstr[3].ToString();
                    string machinename = arrstr[4].ToString();
                    string inspectid = arrstr[5].ToString();
                    string userid = (string)HttpContext.Current.Session["userid"];
                    machinename = machinename.Replace("&amp;","&");


                    //////////////////for approve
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
                        strselectid2 = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");

                        // {7} is the level, which selects the confirm1/check1 or confirm2/check2
                        // columns. resultstatus shows resultvalue converted to varchar(10) when it
                        // is present; otherwise it shows 'OK' when resultstatus is 'OK', and 'NG'
                        // in every other case. The machine is matched by name through
                        // MachineMaster.
                        strsql2 = @"select confirm{7}_status as cm_status,check{7}_status as chk_status,check{7}_status as app_status,day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL  then convert(varchar(10),resultvalue) when resultstatus='OK' then 'OK'  else 'NG' end  as resultstatus from InspectionInput Where equid in (select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where linegroupid='{0}' and partnumber='{1}' and b.machinename='{2}') and inspectiontype='1'  and month(inspectiondate) = {3} and year(inspectiondate)={4} and inspectid='{5}' {6} ";
                        strsql2 = string.Format(strsql2, SqlText(linegroupid), SqlText(partnumber), SqlText(machinename), SqlNumber(inspectmonth), SqlNumber(inspectyear), SqlText(inspectid), strselectid2, strapprovelv.ToString());
                    }
                    else if (strapprovelv == "2")
                    {
                        // Level 2 keeps rows where either check status is 'Y', with no 'W'
                        // requirement. Its app_status is 'Y' only when an approve status is 'Y'
                        // and insp_status is no longer 'W'.
                        strselectid2 = string.Format(" and (check1_status='Y' or check2_status='Y') ");

                        strsql2 = @"select confirm{7}_status as cm_status,check{7}_status as chk_status,case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status,day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL  then convert(varchar(10),resultvalue) when resultstatus='OK' then 'OK'  else 'NG' end  as resultstatus from InspectionInput Where equid in (select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where linegroupid='{0}' and partnumber='{1}' and b.machinename='{2}') and inspectiontype='1'  and month(inspectiondate) = {3} and year(inspectiondate)={4} and inspectid='{5}' {6} ";
                        strsql2 = string.Format(strsql2, SqlText(linegroupid), SqlText(partnumber), SqlText(machinename), SqlNumber(inspectmonth), SqlNumber(inspectyear), SqlText(inspectid), strselectid2, strapprovelv.ToString());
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
        /// Returns up to 10 inspection items per page for the machine, line group and part number;
        /// page 1 covers rows 1 to 10. Rows are ordered by inspectid read as an integer, so every
        /// matching inspectid must convert to int for the query to run.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetInspectionMaster(string currentpage, string linegroup, string partnumber, string machinename)
        {
            DataSet oDataset;
            int PAGE_SIZE = 10;

            string strsql = string.Empty;
            using (FcSql.Function oFunc = new FcSql.Function())
            {
                machinename = machinename.Replace("&amp;", "&");
                strsql = string.Format(@"select * from (Select  ROW_NUMBER() OVER (order by convert(int,inspectid))  as RowNum, inspectid,itemname from  InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and b.partnumber='{2}' and b.linegroupid='{3}' and c.machinename='{4}' ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlNumber(currentpage), PAGE_SIZE, SqlText(partnumber), SqlText(linegroup), SqlText(machinename));
                oDataset = oFunc.SQL_DataSet(strsql.ToString());

                oFunc.closeconnection();
            }
            return oDataset.GetXml();
        }


        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Opens the confirm page for the current machine's items.
        /// </summary>
        protected void btnconfirm_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_machine_sub_confirm");
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' literal; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Example: "07" gives "7" and "x" gives "NULL", so the month or year test it feeds matches
        /// no rows.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

    }
}
