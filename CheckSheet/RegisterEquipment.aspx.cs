/*
 * Lists registered equipment and jigs for the page's script and soft-deletes jigs, through three
 * static page methods. The two list methods build a filter from the line and part number
 * arguments, escape it by doubling single quotes, and return a ten-row page as DataSet XML; deljig
 * sets a jig's deleted flag. Query failures are caught and yield empty XML or an empty string, but
 * parahd is decoded before the try, so bad base64 there throws to the caller.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Web.Configuration;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Script.Serialization;

namespace CheckSheet
{
    public partial class RegisterEquipment : System.Web.UI.Page
    {
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        [System.Web.Services.WebMethod]
        public static string getdata_equipment(string parahd, string currentpage, string linegroup, string partnumber, string userid)
        {
            DataSet ds = new DataSet();
            // Page size: currentpage 3 keeps RowNum 21 through 30.
            int pagination = 10;
            string filtercmd = string.Empty;

            using (FcSql.Function fs = new FcSql.Function())
            {
                // Outside the try: a null or non-base64 parahd throws instead of returning empty
                // XML.
                byte[] data = Convert.FromBase64String(parahd);
                string userinfo = Encoding.UTF8.GetString(data);

                try
                {
                    // A null linegroup or partnumber throws here and the catch returns empty XML;
                    // the linegroup argument is matched against b.linename.
                    if (linegroup.Length > 0)
                    {
                        filtercmd += string.Format(" and b.linename='{0}'", SqlText(linegroup));
                    }
                    if (partnumber.Length > 0)
                    {
                        filtercmd += string.Format(" and a.partnumber='{0}'", SqlText(partnumber));
                    }


                    // Filters sit inside the derived table, so rows are numbered after filtering
                    // and pages have no gaps; Where 1=1 lets each filter start with and. A
                    // non-numeric currentpage makes int.Parse throw, giving empty XML.
                    var Statement = String.Format(@"select * from (Select  ROW_NUMBER() OVER (order by b.linegroupid,c.machineid)  as RowNum, b.linegroupid,b.linename,c.machineid,c.machinename,a.partnumber,b.model,b.lamp from EquipmentList as a inner join LineGroupMaster as b on a.linegroupid=b.linegroupid inner join MachineMaster as c on a.machineid=c.machineid Where 1=1 and a.flagdel=0  {2}) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", int.Parse(currentpage), pagination, filtercmd.ToString());
                    ds = fs.SQL_DataSet(Statement.ToString());
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Same paging and filters as getdata_equipment, but joins jigs to line groups on lamp,
        /// line name, model and part number; DISTINCT collapses the duplicate rows that several
        /// EquipmentList rows for one line group produce.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getdata_equipment_jig(string parahd, string currentpage, string linegroup, string partnumber, string userid)
        {
            DataSet ds = new DataSet();
            int pagination = 10;
            string filtercmd = string.Empty;

            using (FcSql.Function fs = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(parahd);
                string userinfo = Encoding.UTF8.GetString(data);

                try
                {
                    if (linegroup.Length > 0)
                    {
                        filtercmd += string.Format(" and b.linename='{0}'", SqlText(linegroup));
                    }
                    if (partnumber.Length > 0)
                    {
                        filtercmd += string.Format(" and a.partnumber='{0}'", SqlText(partnumber));
                    }


                    var Statement = String.Format(@"select * from (Select  ROW_NUMBER() OVER (order by linegroupid,jigid)  as RowNum,* from (select distinct '' as expdate, b.linegroupid,b.linename,c.toolname,c.serial,a.partnumber,c.expire_date,b.model,b.lamp,c.jigid from EquipmentList as a inner join LineGroupMaster as b on a.linegroupid=b.linegroupid inner join JigMaster as c on b.lamp=c.lamp and b.linename=c.linename and b.model=c.model and b.partnumber=c.partnumber Where c.flagdel=0 {2})as tmp) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", int.Parse(currentpage), pagination, filtercmd.ToString());
                    ds = fs.SQL_DataSet(Statement.ToString());

                    // Fills the blank expdate column with expire_date as dd/MM/yyyy;
                    // DateTime.Parse reads the text with the server's current culture, and a value
                    // it cannot parse, null included, just leaves expdate blank.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        try
                        {
                            dr["expdate"] = DateTime.Parse(dr["expire_date"].ToString()).ToString("dd/MM/yyyy", new System.Globalization.CultureInfo("en-US"));
                        }
                        catch
                        {

                        }
                    }
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Soft delete matched on toolname and serial only, so every JigMaster row with that pair
        /// is flagged whatever its line group or part number; the jig list then hides it because it
        /// keeps only flagdel=0.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string deljig(string linegroupid, string partnumber, string toolname, string serial)
        {
            string returnval = string.Empty;
            using (FcSql.Function fs = new FcSql.Function())
            {
                try
                {
                    var Statement = String.Format(@"update JigMaster set flagdel=1 Where toolname='{0}' and serial='{1}'", SqlText(toolname), SqlText(serial));
                    returnval = fs.ExecSQLStatement(Statement.ToString());
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return returnval;
        }


        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }

        protected void btnaddjig_Click(object sender, EventArgs e)
        {
            Response.Redirect("Jig_inspection_item_edit");
        }

        protected void btnaddline_Click(object sender, EventArgs e)
        {
            Response.Redirect("RegisterLine");
        }

        protected void btninspection_Click(object sender, EventArgs e)
        {
            Response.Redirect("RegisterMachine");
        }
    }
}
