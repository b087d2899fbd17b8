/*
 * Backs a per-item detail view of 4M1E inspection results. getinspection decodes a packed
 * parameter into line group, part number, month, year, machine name and item number. It then uses
 * the session user's mst_Approve level to pick the status columns and filters, and returns the
 * day-by-day results as XML. GetInspectionMaster pages through the inspection items for one line
 * group, part number and machine name. The two methods share no state and can be called in any
 * order.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;

namespace CheckSheet.approve
{
    public partial class _4m1e_inspection_sub_result : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns one item's inspection results for a month, one row per inspection, with the day
        /// of month and the status columns for the user's level.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd)
        {
            DataSet ds = new DataSet();

            using (FcSql.Function objfun = new FcSql.Function())
            {
                // parahd is Base64 of UTF-8 text laid out as
                // linegroup|partnumber|month|year|machine|itemno. Invalid Base64 throws here,
                // outside the try. A string with fewer than six parts fails inside the try and
                // yields an empty DataSet's XML.
                byte[] base64EncodedBytes = Convert.FromBase64String(parahd);
                string para = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
                string[] arrpara = para.Split('|');
                try
                {

                    string linegroupid = arrpara[0].ToString();
                    string partnumber = arrpara[1].ToString();
                    string monthvalue = arrpara[2].ToString();
                    string yearvalue = arrpara[3].ToString();
                    string machinevalue = arrpara[4].ToString();
                    string itemno = arrpara[5].ToString();
                    string user_value = (string)HttpContext.Current.Session["userid"];

                    // The encoded "&amp;" is turned back into "&" so the machine name matches
                    // MachineMaster.machinename.
                    machinevalue = machinevalue.Replace("&amp;", "&");

                    string emplevel = string.Empty;
                    string findlevel = string.Empty;
                    // The first matching row gives the level. Any level other than "1" or "2"
                    // leaves sql empty, and the failing query is swallowed by the catch.
                    string sqllevel = string.Format(" select approve_userid,approve_level from mst_Approve "
                                            + " Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='4' ", SqlValue.Text(user_value));
                    DataTable dttemp = objfun.SQL_DataTable(sqllevel);
                    if (dttemp.Rows.Count > 0)
                    {
                        emplevel = dttemp.Rows[0]["approve_level"].ToString();
                    }

                    string sql = string.Empty;
                    if (emplevel == "1")
                    {
                        findlevel = string.Format(" and insp_status='W' and  resultstatus is not null and resultvalue=1 and  (check1_status is NULL or check2_status is NULL) ");
                        // {7} is the level itself, so level 1 reads confirm1_status and
                        // check1_status. check1_status is returned both as chk_status and as
                        // app_status. Only rows with a result and resultvalue 1 are included.
                        sql = "select confirm{7}_status as cm_status,check{7}_status as chk_status,check{7}_status as app_status,day(inspectiondate) as daytocheck,"
                            + "case when resultstatus is NOT NULL  then convert(varchar(10),resultstatus) when resultstatus='OK' then 'OK'  else 'NG' end  as resultstatus from "
                            + "InspectionInput Where equid in"
                            + " (select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where linegroupid='{0}' and partnumber='{1}' and b.machinename='{2}') "
                            + "and inspectiontype='4'  and month(inspectiondate) = {3} and year(inspectiondate)={4} and itemno='{5}' {6} ";
                        sql = string.Format(sql, SqlValue.Text(linegroupid), SqlValue.Text(partnumber), SqlValue.Text(machinevalue), SqlValue.Number(monthvalue), SqlValue.Number(yearvalue), SqlValue.Text(itemno), findlevel, emplevel.ToString());
                    }
                    else if (emplevel == "2")
                    {
                        findlevel = string.Format(" and  resultstatus is not null and resultvalue=1  ");
                        // At level 2, app_status is 'Y' only when either approval is 'Y' and
                        // insp_status is not 'W'. Otherwise it is ''.
                        sql = "select confirm{7}_status as cm_status,check{7}_status as chk_status,"
                            + "case when (approve1_status='Y' or approve2_status='Y') and insp_status<>'W' then 'Y' else '' end as app_status,day(inspectiondate) as daytocheck,"
                            + "case when resultstatus is NOT NULL  then convert(varchar(10),resultstatus) when resultstatus='OK' then 'OK'  else 'NG' end  as resultstatus from "
                            + "InspectionInput Where equid in (select equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid Where linegroupid='{0}' and partnumber='{1}' and b.machinename='{2}') and inspectiontype='4' "
                            + " and month(inspectiondate) = {3} and year(inspectiondate)={4} and itemno='{5}' {6} ";
                        sql = string.Format(sql, SqlValue.Text(linegroupid), SqlValue.Text(partnumber), SqlValue.Text(machinevalue), SqlValue.Number(monthvalue), SqlValue.Number(yearvalue), SqlValue.Text(itemno), findlevel, emplevel.ToString());
                    }

                    ds = objfun.SQL_DataSet(sql);

                    objfun.closeconnection();
                }
                catch { }
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Returns page currentpage of the 4M1E inspection items, ten per page, for the equipment
        /// matching the line group, part number and machine name.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetInspectionMaster(string currentpage, string linegroup, string partnumber, string machinename)
        {
            DataSet ds;

            int pagesize = 10;
            using (FcSql.Function objfun = new FcSql.Function())
            {
                string sql = string.Empty;
                machinename = machinename.Replace("&amp;", "&");
                // Rows are numbered by inspectid converted to float, so "10" sorts after "9". The
                // page window is the same: page 2 gives rows 11 to 20.
                sql = string.Format("select * from (Select  ROW_NUMBER() OVER (order by convert(float,inspectid))  as RowNum,"
                    + "itemno,itemno as inspectid,itemname from  InspectionItem as a cross join EquipmentList as b inner join MachineMaster as c on b.machineid=c.machineid and a.equid=b.equid "
                    + "Where a.inspection_type=4 and  a.flagdel=0 and b.partnumber='{2}' and b.linegroupid='{3}' and c.machinename='{4}' ) as temp"
                    + " WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlValue.Number(currentpage), pagesize, SqlValue.Text(partnumber), SqlValue.Text(linegroup), SqlValue.Text(machinename));
                ds = objfun.SQL_DataSet(sql.ToString());
                objfun.closeconnection();
            }
            return ds.GetXml();
        }


    }
}
