/*
 * Supplies the per-item drill-down for one machine's monthly type-2 inspections. getinspection
 * decodes a Base64 pipe-delimited parameter and, by the session user's approve_level, returns each
 * day's status and result for a single inspection item, while GetInspectionMaster pages the
 * inspection items defined for the machine. Machines are identified by name through a join to
 * MachineMaster, and both methods turn "&amp;" back into "&" before matching.
 */
using FcSql;
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class XR_inspection_sub_result : System.Web.UI.Page
    {


        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd)
        {
            DataSet ds = new DataSet();

            using (Function fn = new Function())
            {
                // Decoded text is expected as
                // linegroup|partnumber|month|year|inspectid|machinename; decoding happens outside
                // the try, so malformed Base64 is not caught here.
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = Encoding.UTF8.GetString(data);
                string[] arrpara = decodedString.Split('|');

                try
                {
                    string linegroup = arrpara[0].ToString();
                    string partnumber = arrpara[1].ToString();
                    string month = arrpara[2].ToString();
                    string year = arrpara[3].ToString();
                    string inspectid = arrpara[4].ToString();
                    string machinename = arrpara[5].ToString();
                    string userid = (string)HttpContext.Current.Session["userid"];
                    // Restores ampersands that arrive HTML-encoded, so a name sent as "A&amp;B"
                    // matches "A&B" in MachineMaster.
                    machinename = machinename.Replace("&amp;", "&");
                    string userlevel = string.Empty;
                    string con_approve = string.Empty;
                    string querycheckuser = string.Format(@" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='2' ", SqlValue.Text(userid));
                    DataTable dtuserlevel = fn.SQL_DataTable(querycheckuser);
                    // With no approval row, userlevel stays empty, neither branch below runs and
                    // the query text stays empty.
                    if (dtuserlevel.Rows.Count > 0)
                    {
                        userlevel = dtuserlevel.Rows[0]["approve_level"].ToString();
                    }

                    string querycheck = string.Empty;
                    if (userlevel == "1")
                    {
                        con_approve = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");
                        // Slot {7} is the level used in column names. When a result value exists
                        // it is returned as text of up to 10 characters in place of OK/NG;
                        // otherwise resultstatus is 'OK' or 'NG' from the stored status. Level 1
                        // limits rows to waiting records with a NULL check status.
                        querycheck = @"select confirm{7}_status as cm_status,check{7}_status as chk_status,check{7}_status as app_status,day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL  then convert(varchar(10),resultvalue) when resultstatus='OK' then 'OK'  else 'NG' end  as resultstatus from InspectionInput Where equid in (select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where linegroupid='{0}' and partnumber='{1}' and b.machinename='{2}') and inspectiontype='2'  and month(inspectiondate) = {3} and year(inspectiondate)={4} and inspectid='{5}' {6} ";
                        querycheck = string.Format(querycheck, SqlValue.Text(linegroup), SqlValue.Text(partnumber), SqlValue.Text(machinename), SqlValue.Number(month), SqlValue.Number(year), SqlValue.Text(inspectid), con_approve, userlevel.ToString());
                    }
                    else if (userlevel == "2")
                    {
                        con_approve = string.Format(" and  (check1_status='Y' or check2_status='Y') ");
                        // Level 2 shows rows where either check is 'Y' and reports approval only
                        // for approved records that have left 'W'.
                        querycheck = @"select confirm{7}_status as cm_status,check{7}_status as chk_status,case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status,day(inspectiondate) as daytocheck,case when resultvalue is NOT NULL  then convert(varchar(10),resultvalue) when resultstatus='OK' then 'OK'  else 'NG' end  as resultstatus from InspectionInput Where equid in (select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where linegroupid='{0}' and partnumber='{1}' and b.machinename='{2}') and inspectiontype='2'  and month(inspectiondate) = {3} and year(inspectiondate)={4} and inspectid='{5}' {6} ";
                        querycheck = string.Format(querycheck, SqlValue.Text(linegroup), SqlValue.Text(partnumber), SqlValue.Text(machinename), SqlValue.Number(month), SqlValue.Number(year), SqlValue.Text(inspectid), con_approve, userlevel.ToString());
                    }
                    // Any exception before this assignment leaves ds as an empty DataSet, which is
                    // what the client then receives.
                    ds = fn.SQL_DataSet(querycheck);

                    fn.closeconnection();
                }
                catch { }
            }
            return ds.GetXml();
        }

        [System.Web.Services.WebMethod]
        public static string GetInspectionMaster(string currentpage, string linegroup, string partnumber, string machinename)
        {
            DataSet ds;
            int countrow = 10;
            using (Function fn = new Function())
            {
                string queryString = string.Empty;
                machinename = machinename.Replace("&amp;", "&");
                // Ten items per page, numbered by inspectid as an integer, so item "10" follows
                // "9" rather than "1"; convert(int, ...) requires numeric inspectid values, and
                // this method has no try.
                queryString = string.Format("select * from (Select  ROW_NUMBER() OVER (order by convert(int,inspectid))  as RowNum, inspectid,itemname from  InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and b.partnumber='{2}' and b.linegroupid='{3}' and c.machinename='{4}' ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlValue.Number(currentpage), countrow, SqlValue.Text(partnumber), SqlValue.Text(linegroup), SqlValue.Text(machinename));
                ds = fn.SQL_DataSet(queryString.ToString());
                fn.closeconnection();
            }
            return ds.GetXml();

        }



        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnconfirm_Click(object sender, EventArgs e)
        {
            // Opens the confirmation page; back returns to the monthly result page.
            Response.Redirect("XR_inspection_machine_sub_confirm");
        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_result");

        }


    }
}
