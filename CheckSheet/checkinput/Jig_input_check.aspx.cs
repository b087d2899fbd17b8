/*
 * Handles the jig inspection screen (inspectiontype 3) through static page methods that client
 * script calls with a Base64 UTF-8 string of '|'-separated positional fields. Every lookup of an
 * existing inspection uses a production day that runs from 08:00 to 07:59:59 the next morning.
 * getdata reads the row for a part, serial and tool on that day. save inserts or updates that
 * single row, and saveall later updates its notice and photo field. getItem lists jigs a page at a
 * time, and sendmail notifies approvers. saveall only finds a row that save has already written
 * for the same day.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;


namespace CheckSheet.checkinput
{
    public partial class Jig_input_check : System.Web.UI.Page
    {
        /// <summary>
        /// Returns the day's jig inspection rows as DataSet XML. Client script can use it to
        /// restore earlier input for the same part, serial and tool.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string getdata(string parahd)
        {
            DataSet ds = new DataSet();
            string flag = string.Empty;
            string strweek = string.Empty;
            string employeename1 = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                // Decoding happens before the try block, so a malformed Base64 string throws to
                // the caller instead of returning empty XML.
                byte[] outbtye = System.Convert.FromBase64String(parahd);
                string str = System.Text.Encoding.UTF8.GetString(outbtye);

                string[] param = str.Split('|');
                try
                {
                    // The fields are partnumber|serial|toolname. Single quotes are doubled because
                    // the values are embedded in quoted SQL literals. If a field is missing, the
                    // empty catch leaves ds as a new, empty DataSet.
                    string partnumber = param[0].ToString().Replace("'", "''");
                    string serial = param[1].ToString().Replace("'", "''");
                    string toolname = param[2].ToString().Replace("'", "''");

                    string sqlstatement2 = @"select inspidid, insp_piz,notice,partnumber, toolname, serialnumber, resultvalue, resultstatus from InspectionInput Where partnumber='{0}' and serialnumber='{1}' and inspectiontype='3' and toolname='{2}'  and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";

                    // Shifting now back 8 hours picks the production day. At 06:30 the window runs
                    // from 08:00 yesterday to 07:59:59 today. At 09:00 it runs from 08:00 today to
                    // 07:59:59 tomorrow.
                    string sqlresult2 = string.Format(sqlstatement2, partnumber,serial,toolname, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                    ds = sql.SQL_DataSet(sqlresult2);

                    sql.closeconnection();
                }
                catch
                {
                }
            }
            // When the query was never reached, this is the XML of an empty DataSet.
            return ds.GetXml();

        }

        /// <summary>
        /// Writes one jig result. The fields are index 1 partnumber, 2 serial, 3 toolname, 4
        /// partnameno, 5 resultstatus, 6 notice, 7 username, 8 piz. Index 0 is not read here. It
        /// returns the text from ExecSQLStatement.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string save(string parahd)
        {
            string strsqlresult = string.Empty;
            string isinspid = string.Empty;
            string strinspidid = string.Empty;
            // The static lock serializes save calls within this application. Reading the max id
            // and inserting max+1 then cannot interleave between two requests.
            lock (InspectionInputId.Lock)
            using (FcSql.Function sql = new FcSql.Function())
            {
                byte[] outbtye = System.Convert.FromBase64String(parahd);
                string str = System.Text.Encoding.UTF8.GetString(outbtye);

                string[] param = str.Split('|');
                try
                {
                    string partnumber = param[1].ToString().Replace("'", "''");
                    string serial = param[2].ToString().Replace("'", "''");
                    string toolname = param[3].ToString().Replace("'", "''");

                    string sqlstatement2 = @"select inspidid from InspectionInput Where partnumber='{0}' and serialnumber='{1}' and toolname='{2}' and inspectiontype='3' and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";

                    string sqlresult2 = string.Format(sqlstatement2, partnumber, serial, toolname, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                    DataTable dtcnt2 = sql.SQL_DataTable(sqlresult2.ToString());
                    // An existing row for the same part, serial and tool on the current production
                    // day keeps its inspidid, so the insert below collides and the update path
                    // runs.
                    if (dtcnt2.Rows.Count > 0)
                    {
                        strinspidid = dtcnt2.Rows[0]["inspidid"].ToString();
                    }

                    if (strinspidid.Length == 0)
                    {

                        string getlastinspidid = string.Empty;

                        // A new id is the highest numeric inspidid plus one, for example 41
                        // becomes "42". On an empty table MAX yields a single NULL row whose text
                        // is empty, which gives "1".
                        string selsqlstatement = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        DataTable dtidid = sql.SQL_DataTable(selsqlstatement.ToString());

                        // An aggregate query normally returns one row, so this branch only guards
                        // against an empty result.
                        if (dtidid.Rows.Count == 0)
                        {
                            getlastinspidid = "1";
                        }
                        else
                        {
                            foreach (DataRow itemrow in dtidid.Rows)
                            {
                                if (itemrow[0].ToString() == "")
                                {
                                    getlastinspidid = "1";
                                }
                                else
                                {
                                    getlastinspidid = (int.Parse(itemrow[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        strinspidid = getlastinspidid;
                    }

                    string jigid = string.Empty;
                    // jigid stays empty when no JigMaster row matches. The empty value then flows
                    // into the shift lookup, the photo lookup and the stored row.
                    string sqljig = string.Format("select jigid from JigMaster Where toolname='{0}' and serial='{1}'", toolname,serial);
                    DataTable dtjig = sql.SQL_DataTable(sqljig);
                    if (dtjig.Rows.Count > 0) { jigid = dtjig.Rows[0]["jigid"].ToString(); }
                    string partnameno = param[4].ToString();
                    string resultstatus = param[5].ToString().Replace("'", "''");
                    string notice = param[6].ToString().Replace("'", "''");
                    string username = param[7].ToString().Replace("'", "''");
                    string piz = param[8].ToString().Replace("'", "''");
                    string createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    string shift_id = string.Empty;
                    string shift_name = string.Empty;
                    // The shift is the Work_shift of the jig's line group whose start and end
                    // times bracket the current clock time.
                    string seldtshift = string.Format("select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.jigid='{0}'\tand '{1}' between shift_timestart and shift_timeend", jigid, DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US")));
                    DataTable dtshift = sql.SQL_DataTable(seldtshift);
                    if (dtshift.Rows.Count > 0)
                    {
                        shift_id = dtshift.Rows[0]["shift_id"].ToString();
                        shift_name = dtshift.Rows[0]["shift_name"].ToString();
                    }
                    // If no shift matches, the row is recorded as shift 1 "Day".
                    if (shift_id.Length == 0) { shift_id = "1"; shift_name = "Day"; }

                    // An empty photo value is filled from the most recently created jig inspection
                    // for the same jig, part and serial, if one exists.
                    if (piz.Length == 0)
                    {
                        string sqlpiz = string.Format("select top 1 insp_piz from InspectionInput Where inspectiontype='3' and jigid='{0}' and partnumber='{1}' and serialnumber='{2}' order by create_datetime desc", jigid, partnumber, serial);
                        DataTable dtpiz = sql.SQL_DataTable(sqlpiz);
                        if (dtpiz.Rows.Count > 0)
                        {
                            piz = dtpiz.Rows[0][0].ToString();
                        }
                    }

                    string inspectiondate = string.Empty;
                    // Both branches store the current local timestamp unchanged. The 8-hour shift
                    // only affects the lookup windows, not the stored inspectiondate.
                    if (DateTime.Now.Hour > -1 && DateTime.Now.Hour < 8)
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    else
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }

                    // New rows start with flagdel 0 and insp_status 'W'. shift_id is written
                    // unquoted as a number.
                    string sqlstatement = @" insert into InspectionInput (inspidid, partnumber,serialnumber,jigid,toolname, inspectiondate, inspectiontype, resultstatus, notice, flagdel, create_user, create_datetime,insp_piz,shift_id,shift_name,insp_status) VALUES ('"
                        + strinspidid + "','" + partnumber + "','" + serial + "','" + jigid + "','" + toolname + "','" + inspectiondate + "','" +
                       "3','" + resultstatus + "','" + notice + "'," + "0,'" + username + "','" + createdatetime + "','" + piz + "',"+ shift_id + ",'" + shift_name + "','W')";

                    // This update rewrites the same columns for an existing inspidid. It sets
                    // Update_user and Update_Datetime and leaves the create fields and insp_status
                    // unchanged.
                    string sqlstatement2nd = @" update InspectionInput SET partnumber= '" + partnumber + "',serialnumber='"+serial+"', jigid= '" + jigid + "', toolname= '" + toolname + "',inspectiondate= '" + inspectiondate + "'," +
                                          "inspectiontype= '3',resultstatus= '" + resultstatus + "',notice= '" + notice + "'," +
                                          "flagdel=0,Update_user= '" + username + "',Update_Datetime= '" + createdatetime + "',insp_piz='" + piz + "',shift_id=" + shift_id + 
                                          ",shift_name='"+ shift_name + "' Where inspidid= '" + strinspidid + "' ";

                    string result = string.Format(sqlstatement);
                    string result2nd = string.Format(sqlstatement2nd);
                    strsqlresult = sql.ExecSQLStatement(result.ToString());
                    // A duplicate-key failure is detected by searching the returned message text
                    // for "duplicate" in any case. Only then does the update run, and its text
                    // replaces the insert result.
                    if (strsqlresult.ToLower().IndexOf("duplicate") != -1)
                    {
                        strsqlresult = sql.ExecSQLStatement(result2nd.ToString());
                    }


                    sql.closeconnection();

                }
                catch
                {

                }
            }
            // Empty when an exception was swallowed before any statement ran.
            return strsqlresult;
        }

        /// <summary>
        /// Looks up the approver list for category "1", type "3" and the part. It then sends the
        /// approval-waiting mail. Any failure is swallowed and the method always returns an empty
        /// string.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string sendmail(string partnumber)
        {

            try
            {
                string gettouserlist = clsControlUI.getuserapprove("1", "3",partnumber);
                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", gettouserlist, "3");

            }
            catch
            {
            }

            return "";
        }


        /// <summary>
        /// Updates the current production day's row with a final notice and photo value and sets
        /// insp_status to 'W'. The fields are partnumber|serial|toolname|notice|piz.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string saveall(string parahd)
        {
            string strsqlresult = string.Empty;
            string strinspidid = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                byte[] outbtye = System.Convert.FromBase64String(parahd);
                string str = System.Text.Encoding.UTF8.GetString(outbtye);

                string[] param = str.Split('|');
                try
                {
                    string partnumber = param[0].ToString().Replace("'", "''");
                    string serial = param[1].ToString().Replace("'", "''");
                    string toolname = param[2].ToString().Replace("'", "''");
                    string notice = param[3].ToString().Replace("'", "''");
                    string piz = param[4].ToString().Replace("'", "''");

                    string sqlstatement = @"select inspidid from InspectionInput Where partnumber='{0}' and serialnumber='{1}' and toolname='{2}' and inspectiontype='3' and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";

                    string sqlresult = string.Format(sqlstatement, partnumber, serial,toolname, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));

                    DataTable dtcnt = sql.SQL_DataTable(sqlresult.ToString());
                    if (dtcnt.Rows.Count > 0)
                    {
                        strinspidid = dtcnt.Rows[0]["inspidid"].ToString();
                    }


                    // When no row exists for the day, strinspidid is empty and the Where clause
                    // compares inspidid to an empty string.
                    string sqlstatement2nd = @" update InspectionInput SET notice= '" + notice + "',insp_piz='" + piz + "',insp_status='W' " +
                                         " Where inspidid= '" + strinspidid + "' ";


                    string result2nd = string.Format(sqlstatement2nd);
                    strsqlresult = sql.ExecSQLStatement(result2nd.ToString());


                    sql.closeconnection();

                }
                catch
                {

                }
            }
            return strsqlresult;
        }

        [System.Web.Services.WebMethod()]
        public static string getItem(string currentpage, string filterstring)
        {
            int showitem = 10;
            string re = string.Empty;
            DataSet ds;
            using (FcSql.Function sql = new FcSql.Function())
            {
              

                string sqlstatement = string.Empty;

                int page;
                // A non-numeric page leaves page at 0.
                int.TryParse(currentpage, out page);

                // Rows are numbered by jigid, and page n covers rows (n-1)*10+1 to n*10. Page 2
                // gives rows 11 to 20, and page 0 gives -9 to 0, which returns nothing.
                sqlstatement = string.Format("select * from (Select  ROW_NUMBER() OVER (order by a.jigid)  as RowNum,  a.jigid, toolname, serial, expire_date,'' as expiredate from JigMaster as a inner join EquipmentList as b on a.jigid=b.jigid Where 1=1 and a.FlagDel=0 {0}  ) as temp WHERE RowNum BETWEEN ({1} - 1) * {2} + 1 AND {1} * {2}     ", filterstring.Length > 0 ? "and b.partnumber=@partnumber" : "", page, showitem);

                ds = sql.SQL_DataSet(sqlstatement.ToString(), new SqlParameter("@partnumber", filterstring));
                foreach (DataRow rs in ds.Tables[0].Rows)
                {

                    // expire_date is copied into the placeholder expiredate column as yyyy/MM/dd.
                    // A value that DateTime.Parse cannot read throws here, because there is no
                    // catch.
                    rs["expiredate"] = DateTime.Parse(rs["expire_date"].ToString()).ToString("yyyy/MM/dd", new CultureInfo("en-US"));
                }

                sql.closeconnection();

            }
            return ds.GetXml();
        }


        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Returns to the item selection page and carries the incoming para value along.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemSelect?para=" + Request["para"].ToString());
        }
    }
}
