/*
 * Saves one inspection reading and returns item details to the page script. save decodes a base64,
 * '|'-separated payload and reuses the inspidid of a matching type '1' row in the current
 * 08:00-to-07:59:59 window, or allocates max plus one. It looks up item number, part number, shift
 * and a fallback piz value, inserts the row, and updates it instead when the insert error mentions
 * a duplicate. All of this runs under InspectionInputId.Lock, so allocation and insert do not
 * interleave with other holders of that lock. getinspectiondetail returns the item's
 * InspectionItem columns as DataSet XML.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Configuration;
using System.Globalization;
using System.Data.SqlClient;
using System.Text;
using System.Web.Services;
namespace CheckSheet
{
    public partial class Machine_input_check_number : System.Web.UI.Page
    {
        /// <summary>
        /// Reads payload fields 1 to 3 as equid, inspectid and itemname, and fields 5 to 8 as
        /// result, notice, user and piz; fields 0 and 4 are not read. Fewer than nine fields throw
        /// IndexOutOfRangeException, which is rethrown. Returns empty text on success or the
        /// database error message.
        /// </summary>
        [WebMethod]
        public static string save(string parahd)
        {
            string pResult = string.Empty;
            string inspidid = string.Empty;
            string sqlStr = string.Empty;
            lock (InspectionInputId.Lock)
            using (FcSql.Function fc = new FcSql.Function())
            {

                // Invalid base64 throws FormatException out of the method.
                byte[] data = System.Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                string[] para = decodedString.Split('|');
                try
                {
                    // Single quotes are doubled so each value stays inside the quoted literal it
                    // is pasted into.
                    string equid = para[1].ToString().Replace("'", "''");
                    string inspectid = para[2].ToString().Replace("'", "''");
                    string itemname = para[3].ToString().Replace("'", "''");
                    string inspidid_sql = "select inspidid from InspectionInput Where equid='{0}' and inspectid='{1}' and itemname='{2}' and inspectiontype='1'  and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";
                    // AddHours(-8) picks the window's start day. At 03:00 the date is yesterday,
                    // so rows from yesterday 08:00:00 to today 07:59:59 match; at 09:00 the window
                    // runs from today 08:00:00 to tomorrow 07:59:59.
                    sqlStr = string.Format(inspidid_sql, equid, inspectid, itemname, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                    DataTable dt = fc.SQL_DataTable(sqlStr.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        inspidid = dt.Rows[0]["inspidid"].ToString().Replace("'", "''");
                    }
                    if (inspidid.Length == 0)
                    {
                        string pID = string.Empty;
                        sqlStr = string.Empty;
                        // An aggregate without GROUP BY returns one row even on an empty table,
                        // and its NULL reads back as "", so the first record gets id 1; a max of
                        // 41 gives 42. Zero rows arise when SQL_DataTable swallowed an error.
                        string sqlval1 = " select max(convert(real,inspidid)) as id from InspectionInput ";
                        DataTable dtMaxId = fc.SQL_DataTable(sqlval1.ToString());
                        if (dtMaxId.Rows.Count == 0)
                        {
                            pID = "1";
                        }
                        else
                        {
                            foreach (DataRow dr in dtMaxId.Rows)
                            {
                                if (dr[0].ToString() == "")
                                    pID = "1";
                                else
                                    pID = (int.Parse(dr[0].ToString()) + 1).ToString();
                            }
                        }
                        inspidid = pID;
                    }

                    string itemnoStr = string.Empty;
                    string partnumbStr = string.Empty;
                    // itemname is pasted in escaped, while equid goes as the @equid parameter, so
                    // the raw para[1] is passed there.
                    string sqlstr1 = string.Format("select itemno,partnumber from InspectionItem as a inner join  EquipmentList  as b on a.equid=b.equid Where a.itemname='{0}' and a.equid=@equid", itemname);

                    DataTable dt1 = fc.SQL_DataTable(sqlstr1, new SqlParameter("@equid", para[1]));
                    if (dt1.Rows.Count > 0)
                    {
                        itemnoStr = dt1.Rows[0]["itemno"].ToString().Replace("'", "''");
                        partnumbStr = dt1.Rows[0]["partnumber"].ToString().Replace("'", "''");
                    }
                    string resultStr = para[5].ToString().Replace("'", "''");
                    string noticeStr = para[6].ToString().Replace("'", "''");
                    string updateuser1Str = para[7].ToString().Replace("'", "''");
                    string pizstr = para[8].ToString().Replace("'", "''");
                    string shiftid = string.Empty;
                    string shiftname = string.Empty;
                    // Looks for a shift of the equipment's line group whose start and end bracket
                    // the current HH:mm:ss; with no match the shift falls back to id 1 and name
                    // Day.
                    string sqlstr4 = "select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.equid='{0}'	and '{1}' between shift_timestart and shift_timeend";
                    string sqlstr41 = string.Format(sqlstr4, equid, DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US")));

                    DataTable dt4 = fc.SQL_DataTable(sqlstr41);
                    if (dt4.Rows.Count > 0)
                    {
                        shiftid = dt4.Rows[0]["shift_id"].ToString();
                        shiftname = dt4.Rows[0]["shift_name"].ToString().Replace("'", "''");
                    }
                    if (shiftid.Length == 0)
                    {
                        shiftid = "1";
                        shiftname = "Day";
                    }
                    string updatetimeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    // An empty piz reuses the one from the newest type '1' row of the same
                    // equipment and inspection, if there is one.
                    if (pizstr.Length == 0)
                    {
                        string pizsql = string.Format(@"select top 1 insp_piz from InspectionInput Where inspectiontype='1' and equid='{0}' and inspectid='{1}' order by create_datetime desc", equid, inspectid);
                        DataTable dt5 = fc.SQL_DataTable(pizsql);
                        if (dt5.Rows.Count > 0)
                        {
                            pizstr = dt5.Rows[0][0].ToString().Replace("'", "''");
                        }
                    }

                    string inspectiondate = string.Empty;
                    if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8)
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    else
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    string saveSql = string.Empty;
                    string updateSql = string.Empty;

                    // double.Parse only chooses the target column: "12.5" goes unquoted into
                    // resultvalue, while "OK" throws and the catch puts it quoted into
                    // resultStatus. Both the insert and the update are built here, so the update
                    // is ready if the insert collides.
                    try
                    {
                        double.Parse(resultStr);
                        saveSql = string.Format(@" insert into InspectionInput (inspidid, equid,inspectid, itemno,itemname, inspectiondate, inspectiontype, resultvalue, notice, flagdel, create_user, create_datetime,insp_piz,partnumber,shift_id,shift_name,insp_status) VALUES ('" + inspidid + "','" + equid + "','" + inspectid + "','" + itemnoStr + "','" + itemname + "','" + inspectiondate + "','1'," + resultStr + ",'" + noticeStr + "',0,'" + updateuser1Str + "','" + updatetimeStr + "','" + pizstr + "','" + partnumbStr + "'," + shiftid + ",'" + shiftname + "','W')");
                        updateSql = string.Format(@" update InspectionInput SET equid= '" + equid + "',inspectid='" + inspectid + "', itemno= '" + itemnoStr + "', itemname= '" + itemname + "',inspectiondate= '" + inspectiondate + "',inspectiontype= '1',resultvalue= " + resultStr + ",notice= '" + noticeStr + "',flagdel=0,Update_user= '" + updateuser1Str + "',Update_Datetime= '" + updatetimeStr + "',insp_piz='" + pizstr + "',partnumber='" + partnumbStr + "',shift_id=" + shiftid + ",shift_name='" + shiftname + "' Where inspidid= '" + inspidid + "' ");
                    }
                    catch
                    {
                        saveSql = string.Format(@" insert into InspectionInput (inspidid, equid,inspectid, itemno,itemname, inspectiondate, inspectiontype, resultstatus, notice, flagdel, create_user, create_datetime,insp_piz,partnumber,shift_id,shift_name,insp_status) VALUES ('" + inspidid + "','" + equid + "','" + inspectid + "','" + itemnoStr + "','" + itemname + "','" + inspectiondate + "','1','" + resultStr + "','" + noticeStr + "',0,'" + updateuser1Str + "','" + updatetimeStr + "','" + pizstr + "','" + partnumbStr + "'," + shiftid + ",'" + shiftname + "','W')");
                        updateSql = string.Format(@" update InspectionInput SET equid= '" + equid + "',inspectid='" + inspectid + "', itemno= '" + itemnoStr + "', itemname= '" + itemname + "',inspectiondate= '" + inspectiondate + "',inspectiontype= '1',resultStatus= '" + resultStr + "',notice= '" + noticeStr + "',flagdel=0,Update_user= '" + updateuser1Str + "',Update_Datetime= '" + updatetimeStr + "',insp_piz='" + pizstr + "',partnumber='" + partnumbStr + "',shift_id=" + shiftid + ",shift_name='" + shiftname + "' Where inspidid= '" + inspidid + "' ");
                    }

                    // The insert runs first. Only when its lowercased error text contains
                    // "duplicate" does the update keyed on inspidid run, and its result replaces
                    // pResult; other errors are returned unchanged.
                    pResult = fc.ExecSQLStatement(saveSql.ToString());
                    if (pResult.ToLower().IndexOf("duplicate") != -1)
                    {
                        pResult = fc.ExecSQLStatement(updateSql.ToString());
                    }
                    // Needed because Function's Dispose does nothing; this closes the last
                    // connection and disposes the last command.
                    fc.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            return pResult;
        }

        /// <summary>
        /// Returns every InspectionItem column for the equipment and inspection id, but only when
        /// the equipment row has a matching MachineMaster row through the inner join.
        /// </summary>
        [WebMethod]
        public static string getinspectiondetail(string equid, string inspectionid)
        {
            System.Data.DataSet ds;
            using (FcSql.Function fc = new FcSql.Function())
            {
                string sql = string.Empty;
                sql = string.Format(@"select c.*
                     from EquipmentList as a
                     inner join MachineMaster as b
                     on a.machineid=b.machineid
                     inner join InspectionItem as  c
                     on a.equid=c.equid
                     Where a.equid='{0}' and c.inspectid='{1}'", equid.Replace("'", "''"), inspectionid.Replace("'", "''"));
                ds = fc.SQL_DataSet(sql.ToString());
                fc.closeconnection();
            }
            return ds.GetXml();
        }
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnrequestapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_check_item");
        }
    }
}
