/*
 * Serves the inspection-item lists of one piece of equipment through static page methods. The
 * browser sends parahd, a base64 UTF-8 string of pipe-separated fields read in order as line group
 * id, line name, part number, machine id, machine name and, for getdata only, an item-name filter.
 * The list methods pick items whose equid belongs to EquipmentList rows matching line group, part
 * number and machine, and return one ten-row page of non-deleted items as DataSet XML; getdata
 * shows type 1 and getdata_xr_chart type 2. Both delete methods soft-delete by inspectid, and each
 * page method catches its own errors, returning empty output.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Web.UI.WebControls.WebParts;


namespace CheckSheet.setting
{
    public partial class RegisterEquipment_inspection_item : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles single quotes so values fit inside quoted SQL literals; null becomes empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Flags the item deleted instead of removing it; both list queries require flagdel=0, so
        /// it disappears from them. Returns ExecSQLStatement's result, or empty if it threw.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string DeleteRow(string inspectionid)
        {
            string returnstr = string.Empty;
            using (FcSql.Function fs = new FcSql.Function())
            {
                try
                {
                    var Statement = string.Format(@"update InspectionItem set flagdel=1 Where inspectid='{0}' ", SqlText(inspectionid));
                    returnstr = fs.ExecSQLStatement(Statement.ToString());
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return returnstr;
        }

        /// <summary>
        /// Runs the same statement as DeleteRow; inspection_type is not checked, so either method
        /// flags an item of either list.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string DeleteRowXR(string inspectionid)
        {
            string returnstr = string.Empty;
            using (FcSql.Function fs = new FcSql.Function())
            {
                try
                {
                    var Statement = string.Format(@"update InspectionItem set flagdel=1 Where inspectid='{0}' ", SqlText(inspectionid));
                    returnstr = fs.ExecSQLStatement(Statement.ToString());
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return returnstr;
        }

        [System.Web.Services.WebMethod]
        public static string getdata(string parahd, string currentpage)
        {
            DataSet ds = new DataSet();
            // Ten rows per page: currentpage 2 keeps RowNum 11 to 20.
            int pagination = 10;

            using (FcSql.Function fs = new FcSql.Function())
            {
                try
                {
                    byte[] data = Convert.FromBase64String(parahd);
                    string userinfo = Encoding.UTF8.GetString(data);
                    // Fewer than six fields makes displayinfo[5] throw, which the catch turns into
                    // empty XML; a pipe inside any value shifts all later fields.
                    string[] displayinfo = userinfo.Split('|');
                    string linegroupid = displayinfo[0];
                    string linename = displayinfo[1];
                    string partnumber = displayinfo[2];
                    string machineid = displayinfo[3];
                    string machinename = displayinfo[4];
                    machinename = machinename.Replace("&amp;", "&");
                    string itemnamefilter = displayinfo[5];
                
                    // Items are numbered newest create_datetime first, inspectid breaking ties; a
                    // blank criteriatext is replaced by criteriamin and criteriamax joined with a
                    // hyphen. The name filter adds a LIKE on @itemname rather than quoted text.
                    var Statement = String.Format(@"select * from (Select  ROW_NUMBER() OVER (order by create_datetime desc,inspectid)  as RowNum, inspectid, equid, itemno, itemname, whoid, whochecklist, freqid, frequency, howcheck,case when criteriatext is NULL or criteriatext = '' then convert(varchar(10),criteriamin)+'-'+convert(varchar(10),criteriamax) else  criteriatext end as criteriatext, unit from InspectionItem  Where equid in (select equid from EquipmentList Where linegroupid='{2}' and partnumber='{3}' and machineid='{4}' {5}) and flagdel=0 and inspection_type='1') as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", int.Parse(currentpage), pagination, SqlText(linegroupid), SqlText(partnumber), SqlText(machineid), itemnamefilter.Length > 0 ? " and itemname like @itemname" : "");
                    // Wrapping in % makes a contains-match, so filter belt matches any item name
                    // containing belt.
                    ds = fs.SQL_DataSet(Statement.ToString(), new SqlParameter("@itemname", "%" + itemnamefilter + "%"));
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return ds.GetXml();
        }

        [System.Web.Services.WebMethod]
        public static string getdata_xr_chart(string parahd, string currentpage)
        {
            DataSet ds = new DataSet();
            int pagination = 10;

            using (FcSql.Function fs = new FcSql.Function())
            {
                try
                {
                    byte[] data = Convert.FromBase64String(parahd);
                    string userinfo = Encoding.UTF8.GetString(data);
                    // Only five fields are needed here; no name filter is read.
                    string[] displayinfo = userinfo.Split('|');
                    string linegroupid = displayinfo[0];
                    string linename = displayinfo[1];
                    string partnumber = displayinfo[2];
                    string machineid = displayinfo[3];
                    string machinename = displayinfo[4];
                    machinename = machinename.Replace("&amp;", "&");

                    // Same query as getdata without the name filter and with inspection_type '2',
                    // so the two lists never share a row.
                    var Statement = String.Format(@"select * from (Select  ROW_NUMBER() OVER (order by create_datetime desc,inspectid)  as RowNum, inspectid, equid, itemno, itemname, whoid, whochecklist, freqid, frequency, howcheck,case when criteriatext is NULL or criteriatext = '' then convert(varchar(10),criteriamin)+'-'+convert(varchar(10),criteriamax) else  criteriatext end as criteriatext, unit from InspectionItem  Where equid in (select equid from EquipmentList Where linegroupid='{2}' and partnumber='{3}' and machineid='{4}') and flagdel=0 and inspection_type='2') as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", int.Parse(currentpage), pagination, SqlText(linegroupid), SqlText(partnumber), SqlText(machineid));
                 
                    ds = fs.SQL_DataSet(Statement.ToString());
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            return ds.GetXml();
        }

       
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            // Back returns to RegisterEquipment, not Menusetting.
            Response.Redirect("RegisterEquipment");
        }

        protected void btnaddmachine_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_item_edit");
        }

        protected void btnaddxr_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_item_edit");
        }
    }
}
