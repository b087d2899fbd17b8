/*
 * Exposes three static page web methods that read and write inspection records for inspection type
 * '1'. getdata and save both take one Base64 string that decodes to UTF-8 text split on '|'.
 * getdata returns that day's existing results as DataSet XML. save resolves or allocates a row id
 * under a shared lock, fills in item, shift and picture data, then inserts and falls back to an
 * update. getinspectiondetail returns the item definitions. Text values are escaped with SqlText
 * before being formatted into SQL literals.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.checkinput
{
    public partial class Machine_input_check_status : System.Web.UI.Page
    {  
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, and turns
        /// null into an empty string; for example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Field 0 of the decoded payload is the equipment id and field 1 is the inspect id. A
        /// malformed Base64 string throws, because decoding sits outside the try. Any failure
        /// inside the try is swallowed, and the XML of the still-empty DataSet is returned.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getdata(string parahd)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            string result = string.Empty;
          
            string pkid = string.Empty;
            string errMessage = string.Empty;

            using (FcSql.Function fn1 = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                string[] sa = decodedString.Split('|');
                try
                {
                    
                    string equid = SqlText(sa[0].ToString()); String inspectid = SqlText(sa[1].ToString()); 

                    // A production day runs from 08:00 to 07:59:59 the next morning, found by
                    // shifting the current time back 8 hours. At 03:00 the shifted time falls on
                    // the previous calendar day D, so the window is D 08:00:00 to D+1 07:59:59. At
                    // 09:00 the window starts at today 08:00.
                    string sql = string.Format("select inspidid,resultstatus,resultvalue, insp_piz,notice from InspectionInput Where equid='{0}' and inspectid='{1}' and inspectiontype='1'  and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", equid, inspectid, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US"))); 

                    ds = fn1.SQL_DataSet(sql);
                    // If the query throws, this close is skipped, but the using block still
                    // disposes fn1.
                    fn1.closeconnection();
                }
                catch
                {
                   
                }
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Payload fields: 1 equipment id, 2 inspect id, 3 item name, 5 result status, 6 notice, 7
        /// user, 8 picture. A payload with fewer than nine fields throws IndexOutOfRangeException,
        /// which the catch rethrows.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string save(string parahd)
        {
            string result = string.Empty;
            string pkid = string.Empty;
            string sql = string.Empty;
            // The lock is held from the id lookup through the insert, so concurrent save calls in
            // this process cannot read the same max id and allocate it twice.
            lock (InspectionInputId.Lock)
            using (FcSql.Function fn1 = new FcSql.Function())
            {
              
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                string[] sa = decodedString.Split('|');
                try
                {


                    string equid = SqlText(sa[1].ToString());
                    string inspectid = SqlText(sa[2].ToString());
                    string itemname = SqlText(sa[3].ToString());

                    // This looks for a row for the same equipment, check and item in the current
                    // production day. If one is found, its inspidid is reused, and the insert
                    // below relies on its result text containing "duplicate" to switch to the
                    // update.
                    sql = "select inspidid from InspectionInput Where equid='{0}' and inspectid='{1}' and itemname='{2}' and inspectiontype='1'  and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";
                    sql = string.Format(sql, equid, inspectid, itemname, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")));
                    System.Data.DataTable dtinsp = fn1.SQL_DataTable(sql.ToString());
                    if (dtinsp.Rows.Count > 0)
                    {
                        result = dtinsp.Rows[0]["inspidid"].ToString();
                    }
                    if (result.Length == 0)
                    {
                        string newid = string.Empty;
                        string getnewid = string.Empty;
                        // The new id is the numeric maximum of inspidid plus one; a maximum of 41
                        // gives "42". On an empty table the aggregate returns NULL, which prints
                        // as "", so the id becomes "1".
                        getnewid = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        System.Data.DataTable dt1_id = fn1.SQL_DataTable(getnewid.ToString());
                        if (dt1_id.Rows.Count == 0)
                        {
                            getnewid = "1";
                        }
                        else
                        {
                            foreach (System.Data.DataRow dr in dt1_id.Rows)
                            {
                                if (dr[0].ToString() == "")
                                {
                                    getnewid = "1";
                                }
                                else
                                {
                                    getnewid = (int.Parse(dr[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        result = getnewid;
                    }
                    result = SqlText(result);
                    string itemno = string.Empty;
                    string partnumber = string.Empty;
                    // The item name is inlined after escaping, while the equipment id is passed as
                    // a parameter using the raw field. When nothing matches, itemno and partnumber
                    // stay empty strings.
                    string sqlitem = string.Format("select itemno,partnumber from InspectionItem as a inner join  EquipmentList  as b on a.equid=b.equid Where a.itemname='{0}' and a.equid=@equid", itemname);
                    System.Data.DataTable dtitem = fn1.SQL_DataTable(sqlitem, new System.Data.SqlClient.SqlParameter("@equid", sa[1]));
                    if (dtitem.Rows.Count > 0) {

                        itemno = SqlText(dtitem.Rows[0]["itemno"].ToString());
                        partnumber = SqlText(dtitem.Rows[0]["partnumber"].ToString());
                    }

                    string v = sa[4].ToString();
                    string inspitemstatus = SqlText(sa[5].ToString());
                    string noticetxt = SqlText(sa[6].ToString());
                    string user = SqlText(sa[7].ToString());


                     
                    // The current time formatted here is written to create_datetime on insert or
                    // to Update_Datetime on update.
                    string inspcdttm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    string insppic = SqlText(sa[8].ToString());

                  
                    string shift_id = string.Empty; string shift_nm = string.Empty;
                    // This picks the shift of the equipment's line group whose start-to-end range
                    // contains the current time of day as HH:mm:ss. When no row matches, the code
                    // below falls back to shift 1, "Day".
                    string sql1 = "select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.equid='{0}'	and '{1}' between shift_timestart and shift_timeend";
                    string sqlshift = string.Format(sql1,equid, DateTime.Now.ToString("HH:mm:ss", new System.Globalization.CultureInfo("en-US")));

                    System.Data.DataTable dtshift = fn1.SQL_DataTable(sqlshift);

                    if (dtshift.Rows.Count > 0)
                    {

                        shift_id = dtshift.Rows[0]["shift_id"].ToString();
                        shift_nm = SqlText(dtshift.Rows[0]["shift_name"].ToString());
                    }
                    if (shift_id.Length == 0) {

                        shift_id = "1";
                        shift_nm = "Day";
                    }

                    // When no picture is sent, the most recent picture stored for the same
                    // equipment and check, from any date, is copied so the row keeps a photo.
                    if (insppic.Length == 0 ) {

                        string sql3 = string.Format("select top 1 insp_piz from InspectionInput Where inspectiontype='1' and equid='{0}' and inspectid='{1}' order by create_datetime desc", equid, inspectid);
                        System.Data.DataTable dtpiz = fn1.SQL_DataTable(sql3);

                        if (dtpiz.Rows.Count > 0)
                        {
                                 insppic = SqlText(dtpiz.Rows[0][0].ToString());
                             
                        }


                    }


                    string insptcdt = string.Empty;

                    if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8) {

                        insptcdt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")); 

                    } else {

                        insptcdt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));

                    }
                
                    
                    // A new row gets insp_status 'W'. shift_id is written unquoted, so it must be
                    // numeric; the fallback "1" is.
                    sql = @" insert into InspectionInput (inspidid, equid,inspectid, itemno,itemname, inspectiondate, inspectiontype, resultstatus, notice, flagdel, create_user, create_datetime,insp_piz,partnumber,shift_id,shift_name,insp_status) VALUES ('"+ result + "','" + equid + "','" + inspectid + "','" + itemno + "','" + itemname + "','"+ insptcdt + "','1','" + inspitemstatus + "','" + noticetxt + "',0,'" + user + "','" + inspcdttm + "','"+ insppic + "','"+ partnumber + "',"+ shift_id + ",'"+ shift_nm+ "','W')";

                    // The update mirrors the insert but writes Update_user and Update_Datetime
                    // instead of the create fields, and leaves insp_status unchanged.
                    string udsql = @" update InspectionInput SET equid= '" + equid + "',inspectid='" + inspectid + "', itemno= '" + itemno + "', itemname= '" + itemname + "',inspectiondate= '" + insptcdt + "',inspectiontype= '1',resultstatus= '" + inspitemstatus + "',notice= '" + noticetxt + "',flagdel=0,Update_user= '" + user + "',Update_Datetime= '" + inspcdttm + "',insp_piz='" + insppic + "',partnumber='"+ partnumber + "',shift_id=" + shift_id + ",shift_name='" + shift_nm + "'  Where inspidid= '" + result + "' ";
                    result = fn1.ExecSQLStatement(sql.ToString());
                    // From here, result holds the text returned by the statement, not the row id.
                    // The match on "duplicate" is case-insensitive.
                    if (result.ToLower().IndexOf("duplicate") != -1)
                    {
                        result = fn1.ExecSQLStatement(udsql.ToString());
                    }

                    fn1.closeconnection();

                  
                }
                catch
                {
                    // The rethrow keeps the original stack trace; leaving the block releases the
                    // lock and disposes fn1.
                    throw;
                }

            }

            return result;
        }

        /// <summary>
        /// Unlike the other two methods, this one takes plain, not Base64, arguments. It returns
        /// every InspectionItem column for the equipment and check, but only when the equipment
        /// joins to a MachineMaster row.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getinspectiondetail(string equid, string inspectionid)
        {
            System.Data.DataSet ds;

            using (FcSql.Function fn1 = new FcSql.Function())
            {
                string sql = string.Empty;
                sql = string.Format("select c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where a.equid='{0}' and c.inspectid='{1}'",SqlText(equid),SqlText(inspectionid));
                ds = fn1.SQL_DataSet(sql.ToString());
                fn1.closeconnection();
            }
           
            // There is no catch here, so a query failure propagates to the caller instead of
            // returning XML.
            return ds.GetXml ();
        }


    }
}
