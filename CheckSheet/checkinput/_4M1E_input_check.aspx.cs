/*
 * Serves page methods that read and write check-sheet rows in the InspectionInput table for
 * inspection type 4, plus two buttons that redirect to other pages. Most methods take one Base64
 * string that decodes to UTF-8 text of pipe-separated fields; single quotes are doubled before
 * splitting, and each field is then spliced into SQL text run through the Function helper. getdata
 * and getdata_sub return the stored top-level and dotted sub-item rows for one idrefno as DataSet
 * XML, and getsubdata returns the item list for a model. savedetail and save find or allocate an
 * inspidid for the current production day (08:00 to 07:59 the next morning), insert the row, and
 * fall back to an update when the insert reports a duplicate; saverequest updates that row, flags
 * it and its sub-items, then sends an approval mail. The three writers hold
 * InspectionInputId.Lock, so within the process the max-plus-one id lookup and the write run one
 * request at a time.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using FcSql;
using System.Globalization;


namespace CheckSheet.checkinput
{
    public partial class _4M1E_input_check : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }        
        /// <summary>
        /// Lists the report-type-11 inspection items whose item_main_no equals id for the given
        /// model, ordered by inspectid read as a number, and returns them as DataSet XML. Null
        /// arguments become empty strings and quotes are doubled before the values go into the
        /// literals.
        /// </summary>
        [WebMethod]
        public static string getsubdata(string id, string model)
        {
            DataSet ds = new DataSet();
            string result = string.Empty;
            using (Function fn = new Function())
            {
                string sqlh = string.Format(
                    "select a.itemno,a.itemname from InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.partnumber=c.partnumber Where item_main_no='{0}' and  report_type='11' and model='{1}' order by convert(float,a.inspectid) ",
                    (id ?? string.Empty).Replace("'", "''"), (model ?? string.Empty).Replace("'", "''"));
                // There is no try here, unlike getdata, so an exception from SQL_DataSet
                // propagates to the caller; the using block still disposes the Function instance.
                ds = fn.SQL_DataSet(sqlh);               

                fn.closeconnection();
            }

            return ds.GetXml();
        }
        /// <summary>
        /// Returns the stored top-level rows of inspection type 4 for one part number and idrefno
        /// as DataSet XML. The decoded payload is partnumber|itemno|idrefno.
        /// </summary>
        [WebMethod]
        public static string getdata(string parahd)
        {
            DataSet ds = new DataSet();
            string result = string.Empty;
            string seqno = string.Empty;
            string KindOfInspitems = string.Empty;
            using (Function fn = new Function())
            {
                // Base64 decoding sits outside the try, so a malformed payload throws to the
                // caller instead of yielding empty XML.
                byte[] decbuff = Convert.FromBase64String(parahd);
                string Sqlx = System.Text.Encoding.UTF8.GetString(decbuff);
                // Doubling single quotes across the whole text before splitting leaves every field
                // ready to sit inside a SQL string literal; the pipe is the only separator, so a
                // field that contains a pipe shifts every later field by one.
                string[] arrSqlx = Sqlx.Replace("'", "''").Split('|');

                try
                {
                    string partnumber = arrSqlx[0].ToString();
                    string itemno = arrSqlx[1].ToString();
                    // idrefno may arrive with URL-encoded spaces; %20 is turned back into a space
                    // so the text compares equal to the stored value.
                    string idrefno = arrSqlx[2].ToString().Replace("%20", " ");
                    // charindex('.',itemno)=0 keeps only top-level items such as 3, leaving dotted
                    // sub-items such as 3.1 to getdata_sub.
                    string sqlh = "select resultstatus, inspidid,itemno,itemname,lotno,orderqty,wasteqty, insp_piz,notice, detailchangepoint, result1, action1, result2, action2 from InspectionInput Where partnumber='{0}' and inspectiontype='4' and idrefno='{1}' and charindex('.',itemno)=0 ";
                    string sql = string.Format(sqlh, partnumber, idrefno, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US"))
                        , DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")));
                    ds = fn.SQL_DataSet(sql);

                    fn.closeconnection();

                }
                catch { }

            }

            // If the payload has fewer than three fields or the query fails, the empty catch
            // leaves ds as the new empty DataSet, so the caller receives the XML of an empty
            // DataSet rather than an error.
            return ds.GetXml();
        }
        /// <summary>
        /// Takes the same payload and filter as getdata, but returns only dotted sub-items
        /// (charindex &gt; 0), ordered by inspectid converted to float so that 2 sorts before 10;
        /// here resultstatus is the last column rather than the first.
        /// </summary>
        [WebMethod]
        public static string getdata_sub(string parahd)
        {
            DataSet ds = new DataSet();
            string result = string.Empty;
            string seqno = string.Empty;
            string KindOfInspitems = string.Empty;
            using (Function fn = new Function())
            {
                byte[] decbuff = Convert.FromBase64String(parahd);
                string Sqlx = System.Text.Encoding.UTF8.GetString(decbuff);
                string[] arrSqlx = Sqlx.Replace("'", "''").Split('|');

                try
                {
                    string partnumber = arrSqlx[0].ToString();
                    string itemno = arrSqlx[1].ToString();
                    string idrefno = arrSqlx[2].ToString().Replace("%20", " ");
                    string sqlh = "select inspidid,itemno,itemname,lotno,orderqty,wasteqty, insp_piz,notice, detailchangepoint, result1, action1, result2, action2,resultstatus from InspectionInput Where partnumber='{0}' and inspectiontype='4' and idrefno='{1}' and charindex('.',itemno)>0 order by convert(float,inspectid)  ";
                    string sql = string.Format(sqlh, partnumber, idrefno, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US"))
                        , DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")));
                    ds = fn.SQL_DataSet(sql);

                    fn.closeconnection();

                }
                catch { }

            }

            return ds.GetXml();
        }
        /// <summary>
        /// Writes the result status of one check item for the current production day. Payload
        /// fields by index: 1 partnumber, 2 login user, 3 notice, 4 model, 5 itemno, 6 itemname, 7
        /// resultstatus, 8 update user, 9 machineid; field 0 is not read. With fewer than ten
        /// fields the indexer throws, and the catch rethrows. Returns the text from
        /// ExecSQLStatement.
        /// </summary>
        [WebMethod]
        public static string savedetail(string parahd)
        {
            string result = string.Empty;
            string inspidid = string.Empty;
            string equid = string.Empty;
            // The lock spans everything from the id lookup to the insert, so two concurrent saves
            // in this process cannot both read the same max inspidid and claim the same new id;
            // the using block disposes the Function instance even when the catch rethrows.
            lock (InspectionInputId.Lock)
            using (Function f_sql = new Function())
            {
                byte[] decbuff = Convert.FromBase64String(parahd);
                string Sqlx = System.Text.Encoding.UTF8.GetString(decbuff);
                string[] arrSqlx = Sqlx.Replace("'", "''").Split('|');

                try
                {
                    string partnumber = arrSqlx[1].ToString();
                    string itemno = arrSqlx[5].ToString();
                    string model = arrSqlx[4].ToString();
                    string update_user = arrSqlx[8].ToString();
                    string resultstatus = arrSqlx[7].ToString();
                    string itemname = arrSqlx[6].ToString();
                    string login_user = arrSqlx[2].ToString();
                    string notice = arrSqlx[3].ToString();
                    string machineid = arrSqlx[9].ToString();
                    string lampno = string.Empty;
                    string linename = string.Empty;

                    
                    // Lamp, line name and a first equid come from the first row that joins
                    // report-type-11 items to their equipment and line group for this model; with
                    // no row, all three stay empty and idrefno gets empty segments.
                    string sql = string.Format("select distinct c.lamp,c.linename,a.equid from InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.partnumber=c.partnumber where c.model = '{0}' and a.report_type=11 ", model);
                    DataTable dt = f_sql.SQL_DataTable(sql);
                    if (dt.Rows.Count > 0)
                    {
                        lampno = dt.Rows[0]["lamp"].ToString();
                        linename = dt.Rows[0]["linename"].ToString();
                        equid = dt.Rows[0]["equid"].ToString();
                    }
                    // Looks for an existing row for this part and item in the current production
                    // day. AddHours(-8) moves the day start to 08:00: at 03:00 on day D the window
                    // is D-1 08:00:00 to D 07:59:59, and at 10:00 on D it is D 08:00:00 to D+1
                    // 07:59:59.
                    string sqlx = "select inspidid from InspectionInput Where partnumber='{0}' and   itemno='{1}'  and inspectiontype='4' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ";
                    string sqls = string.Format(sqlx, partnumber, itemno, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")));
                    DataTable dts = f_sql.SQL_DataTable(sqls.ToString());
                    if (dts.Rows.Count > 0)
                    {
                        inspidid = dts.Rows[0]["inspidid"].ToString();
                    }

                    // idrefno groups every row of one model's sheet for a production day; for
                    // example, lamp L1, line A and model M2 give 4-L1-A-M2- followed by the
                    // shifted date. getdata and getdata_sub read rows back by this key.
                    string idrefno = "4-" + lampno + "-" + linename + "-" + model + "-" + DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US"));
                    // With no row for this item today, a new inspidid is taken as the max inspidid
                    // read as real, plus one. The ungrouped aggregate returns one row; a NULL max
                    // on an empty table prints as an empty string and yields 1, and a max of 41
                    // yields 42.
                    if (inspidid.Length == 0)
                    {
                        string id = string.Empty;
                        string sql1 = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        DataTable dtt = f_sql.SQL_DataTable(sql1.ToString());
                        if (dtt.Rows.Count == 0)
                        {
                            id = "1";

                        }
                        else
                        {
                            foreach (DataRow rs in dtt.Rows)
                            {
                                if (rs[0].ToString() == "")
                                {
                                    id = "1";
                                }
                                else
                                {
                                    // int.Parse needs the max to print as a whole number; any
                                    // other text throws FormatException, which reaches the caller
                                    // through the rethrowing catch.
                                    id = (int.Parse(rs[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        inspidid = id;

                    }
                    // insp_datetime is the real clock time used for the create and update stamps,
                    // while idrefno and the lookup window use the clock shifted back eight hours.
                    string insp_datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US")); ;
                    string shift_id = string.Empty;
                    string shift_name = string.Empty;
                    // The shift is the Work_shift row of the line group matching lamp, model and
                    // line whose start-to-end range contains the current time of day.
                    string sqlt = "select  shift_id,shift_name from Work_shift as a inner join LineGroupMaster as b on a.linegroupid=b.linegroupid  Where b.lamp='{0}' and b.model='{1}' and b.linename='{2}' 	and '{3}' between shift_timestart and shift_timeend";
                    string sqltime = string.Format(sqlt, lampno, model, linename, DateTime.Now.ToString("HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US")));
                    DataTable dtTime = f_sql.SQL_DataTable(sqltime);
                    if (dtTime.Rows.Count > 0)
                    {
                        shift_id = dtTime.Rows[0]["shift_id"].ToString();
                        shift_name = dtTime.Rows[0]["shift_name"].ToString();
                    }
                    else
                    {
                        // With no matching shift row, the entry is booked to shift 2, Night; a
                        // matched row whose shift_id is empty is booked to shift 1, Day by the
                        // next check.
                        shift_id = "2";
                        shift_name = "Night";
                    }

                    if (shift_id.Length == 0)
                    {
                        shift_id = "1";
                        shift_name = "Day";
                    }
                    string inspectid = string.Empty;
                    // inspectid comes from the first type-4 item with this itemno; it stays empty
                    // if none matches and is stored as an empty string.
                    string sqlid = string.Format("select inspectid,equid from InspectionItem  Where itemno='{0}' and inspection_type='4' ", itemno);
                    DataTable dtid = f_sql.SQL_DataTable(sqlid);
                    if (dtid.Rows.Count > 0)
                    {
                        inspectid = dtid.Rows[0]["inspectid"].ToString();

                    }
                    // The equipment for this part and machine, when found, replaces the equid
                    // taken from the model lookup above; otherwise the model's equid, or empty, is
                    // kept.
                    string sqlequi = string.Format("select equid from EquipmentList  Where partnumber='{0}' and machineid='{1}'", partnumber, machineid);
                    DataTable dtequid = f_sql.SQL_DataTable(sqlequi);
                    if (dtequid.Rows.Count > 0)
                    {
                        equid = dtequid.Rows[0]["equid"].ToString();

                    }

                    string inspdatetime = string.Empty;
                    int hh = DateTime.Now.Hour;
                    if (hh >= 0 && hh < 8)
                    {
                        inspdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));

                    }
                    else
                    {
                        inspdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                    }


                    // Column values are spliced in already quote-doubled, and insp_status W and
                    // flagdel 0 are fixed. shift_id is the only value written without quotes, so
                    // it must be numeric text; the fallbacks 1 and 2 are.
                    string sql2 = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno) " +
                       " VALUES ('" + inspidid + "','" + equid + "','" + inspectid + "', '" + itemno + "','" + itemname + "','" + partnumber + "', '" + inspdatetime + "','4','" + resultstatus + "',0,'" + update_user + "','" + insp_datetime + "','W'," + shift_id + ",'" + shift_name + "','" + idrefno + "')";
                    string sql3 = " update InspectionInput SET equid='" + equid + "',inspectid='" + inspectid + "',itemno='" + itemno + "',itemname='" + itemname + "', partnumber= '" + partnumber + "',inspectiondate= '" + inspdatetime + "',inspectiontype= '4',resultstatus= '" + resultstatus + "',flagdel=0," +
                        "Update_user= '" + update_user + "',Update_Datetime= '" + insp_datetime + "',insp_status='W',shift_id=" + shift_id + ",shift_name='" + shift_name + "',idrefno='" + idrefno + "' Where inspidid= '" + inspidid + "' ";

                    string strSql = string.Format(sql2);
                    string strSql3 = string.Format(sql3);
                    result = f_sql.ExecSQLStatement(strSql.ToString());

                    // The insert runs first. When the text returned by ExecSQLStatement contains
                    // duplicate in any letter case, the row with this inspidid already exists, so
                    // the update rewrites it and the update's text becomes the return value.
                    if (result.ToLower().IndexOf("duplicate") != -1)
                    {
                        result = f_sql.ExecSQLStatement(strSql3.ToString());
                    }
                    f_sql.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            return result;

        }
        /// <summary>
        /// Saves a full check row (results, actions, notice, lot and quantities) for the current
        /// production day. Payload indices: 1 partnumber, 2 itemno, 3 itemname, 4 detail change
        /// point, 5 login user, 6 result1, 7 action1, 8 result2, 9 action2, 10 notice, 11 update
        /// user, 12 insp_piz, 13 lotno, 14 orderqty, 15 wasteqty, 16 machineid. At least 17 fields
        /// are needed. The steps follow savedetail except where noted below.
        /// </summary>
        [WebMethod]
        public static string save(string parahd)
        {
            string result = string.Empty;
            string inspidid = string.Empty;
            lock (InspectionInputId.Lock)
            using (Function f_sql = new Function())
            {
                byte[] decbuff = Convert.FromBase64String(parahd);
                string Sqlx = System.Text.Encoding.UTF8.GetString(decbuff);
                string[] arrSqlx = Sqlx.Replace("'", "''").Split('|');

                try
                {
                    string partnumber = arrSqlx[1].ToString();
                    string itemno = arrSqlx[2].ToString();
                    string itemname = arrSqlx[3].ToString();
                    string detailchange = arrSqlx[4].ToString();
                    string result1 = arrSqlx[6].ToString();
                    string action1 = arrSqlx[7].ToString();
                    string result2 = arrSqlx[8].ToString();
                    string action2 = arrSqlx[9].ToString();
                    string notice = arrSqlx[10].ToString();
                    string update_user = arrSqlx[11].ToString();
                    string lotno = arrSqlx[13].ToString();
                    string orderqty = arrSqlx[14].ToString();
                    string wasteqty = arrSqlx[15].ToString();
                    string machineid = arrSqlx[16].ToString();
                    string insp_piz = arrSqlx[12].ToString();
                    string login_user = arrSqlx[5].ToString();
                    // Unlike savedetail, the match for an existing row also requires the same
                    // itemname, inside the same 08:00-to-07:59 production-day window.
                    string sqlx = "select inspidid from InspectionInput Where partnumber='{0}' and itemno='{1}' and inspectiontype='4' and itemname='{2}' and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";
                    string sqls = string.Format(sqlx, partnumber, itemno, itemname, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")));
                    DataTable dts = f_sql.SQL_DataTable(sqls.ToString());
                    if (dts.Rows.Count > 0)
                    {
                        inspidid = dts.Rows[0]["inspidid"].ToString();
                    }
                    string lampno = string.Empty;
                    string linename = string.Empty;
                    string model = string.Empty;

                    string sqlz = string.Empty;
                    // Lamp, line and model come from the line group of this part number, not from
                    // a payload field; the first row is used when several match.
                    sqlz = string.Format("select lamp,linename,model from LineGroupMaster where partnumber='{0}'", partnumber);
                    DataTable dtt = f_sql.SQL_DataTable(sqlz);
                    if (dtt.Rows.Count > 0)
                    {
                        lampno = dtt.Rows[0]["lamp"].ToString();
                        linename = dtt.Rows[0]["linename"].ToString();
                        model = dtt.Rows[0]["model"].ToString();
                    }
                    // Built like savedetail's key, from the values of the part's line group and
                    // the date shifted back eight hours.
                    string idrefno = "4-" + lampno + "-" + linename + "-" + model + "-" + DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US"));
                    // Id allocation matches savedetail: the max plus one, or 1 when the table has
                    // no inspidid yet.
                    if (inspidid.Length == 0)
                    {
                        string id = string.Empty;
                        string sql1 = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        DataTable dtz = f_sql.SQL_DataTable(sql1.ToString());
                        if (dtz.Rows.Count == 0)
                        {
                            id = "1";

                        }
                        else
                        {
                            foreach (DataRow rs in dtz.Rows)
                            {
                                if (rs[0].ToString() == "")
                                {
                                    id = "1";
                                }
                                else
                                {
                                    id = (int.Parse(rs[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        inspidid = id;

                    }
                    string inspectid = string.Empty;
                    string equid = string.Empty;
                    string sqlid = string.Format("select inspectid,equid from InspectionItem  Where itemno='{0}' and itemname='{1}'", itemno, itemname);
                    DataTable dtid = f_sql.SQL_DataTable(sqlid);
                    if (dtid.Rows.Count > 0)
                    {
                        inspectid = dtid.Rows[0]["inspectid"].ToString();

                    }
                    string sqlequi = string.Format("select equid from EquipmentList  Where partnumber='{0}' and machineid='{1}'", partnumber, machineid);
                    DataTable dtequid = f_sql.SQL_DataTable(sqlequi);
                    if (dtequid.Rows.Count > 0)
                    {
                        equid = dtequid.Rows[0]["equid"].ToString();

                    }
                    string insp_datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));

                    // equid falls back to 0 when no equipment matched; that value then feeds the
                    // shift query, the insp_piz lookup and the stored row.
                    if (equid.Length == 0)
                    {
                        equid = "0";
                    }
                    string shift_id = string.Empty;
                    string shift_name = string.Empty;
                    // The equipment id is passed as the @equid parameter, and the current time
                    // replaces {1}; string.Format leaves @equid untouched because it is not a
                    // placeholder. Unlike savedetail, no match here leads straight to shift 1,
                    // Day.
                    string sqlt = "select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.equid=@equid and '{1}' between shift_timestart and shift_timeend";
                    string sqltime = string.Format(sqlt, equid, DateTime.Now.ToString("HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US")));
                    DataTable dtTime = f_sql.SQL_DataTable(sqltime, new SqlParameter("@equid", equid));
                    if (dtTime.Rows.Count > 0)
                    {
                        shift_id = dtTime.Rows[0]["shift_id"].ToString();
                        shift_name = dtTime.Rows[0]["shift_name"].ToString();
                    }
                    if (shift_id.Length == 0)
                    {
                        shift_id = "1";
                        shift_name = "Day";
                    }
                    // A blank insp_piz is filled from the newest type-4 row with the same
                    // equipment and item, so a value entered once carries forward; it stays blank
                    // if no such row exists.
                    if (insp_piz.Length == 0)
                    {
                        string sqlpiz = string.Format("select top 1 insp_piz from InspectionInput Where inspectiontype='4' and equid='{0}' and inspectid='{1}' order by create_datetime desc", equid, inspectid);
                        DataTable dtpiz = f_sql.SQL_DataTable(sqlpiz);
                        if (dtpiz.Rows.Count > 0)
                        {
                            insp_piz = dtpiz.Rows[0][0].ToString();

                        }
                    }

                    string inspdatetime = string.Empty;
                    int hh = DateTime.Now.Hour;
                    if (hh >= 0 && hh < 8)
                    {
                        inspdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));

                    }
                    else
                    {
                        inspdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                    }


                    // resultstatus is written from result1 in both the insert and the update, so
                    // the status column mirrors the first result.
                    string sql2 = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype, result1,action1,result2,action2, notice, flagdel, create_user, create_datetime,insp_piz,detailchangepoint,insp_status,shift_id,shift_name,lotno,orderqty,wasteqty,idrefno,resultstatus) " +
                       " VALUES ('" + inspidid + "','" + equid + "','" + inspectid + "', '" + itemno + "','" + itemname + "','" + partnumber + "', '" + inspdatetime + "','4','" + result1 + "','" + action1 + "','" + result2 + "','" + action2 + "','" + notice + "',0,'" + update_user + "'," +
                       "'" + insp_datetime + "','" + insp_piz + "','" + detailchange + "','W'," + shift_id + ",'" + shift_name + "','" + lotno + "','" + orderqty + "','" + wasteqty + "','" + idrefno + "','" + result1 + "')";
                    string sql3 = " update InspectionInput SET equid='" + equid + "', inspectid='" + inspectid + "',itemno='" + itemno + "',itemname='" + itemname + "', partnumber= '" + partnumber + "',inspectiondate= '" + inspdatetime + "',inspectiontype= '4',result1= '" + result1 + "',action1='" + action1 + "',result2='" + result2 + "',action2='" + action2 + "',notice= '" + notice + "',flagdel=0," +
                        "Update_user= '" + update_user + "',Update_Datetime= '" + insp_datetime + "',insp_piz='" + insp_piz + "',detailchangepoint='" + detailchange + "',insp_status='W',shift_id=" + shift_id + ",shift_name='" + shift_name + "',lotno='" + lotno + "',orderqty='" + orderqty + "',wasteqty='" + wasteqty + "',idrefno='" + idrefno + "',resultstatus='" + result1 + "' Where inspidid= '" + inspidid + "' ";

                    string strSql = string.Format(sql2);
                    string strSql3 = string.Format(sql3);
                    result = f_sql.ExecSQLStatement(strSql.ToString());

                    // The same insert-then-update-on-duplicate step as savedetail; the returned
                    // text is that of the last statement run.
                    if (result.ToLower().IndexOf("duplicate") != -1)
                    {
                        result = f_sql.ExecSQLStatement(strSql3.ToString());
                    }
                    f_sql.closeconnection();

                }
                catch
                {
                    throw;
                }

            }

            return result;

        }
        /// <summary>
        /// Submits a sheet for approval. It uses the same payload layout and lookups as save but
        /// only updates the row with this inspidid, with no insert, setting resultvalue=1, and then
        /// flags related sub-items. If no row existed, a fresh inspidid is allocated and the update
        /// matches nothing. equid is used for the shift and insp_piz queries but is not written.
        /// </summary>
        [WebMethod]
        public static string saverequest(string parahd)
        {
            string result = string.Empty;
            string inspidid = string.Empty;
            lock (InspectionInputId.Lock)
            using (Function f_sql = new Function())
            {
                byte[] decbuff = Convert.FromBase64String(parahd);
                string Sqlx = System.Text.Encoding.UTF8.GetString(decbuff);
                string[] arrSqlx = Sqlx.Replace("'", "''").Split('|');

                try
                {
                    string partnumber = arrSqlx[1].ToString();
                    string itemno = arrSqlx[2].ToString();
                    string itemname = arrSqlx[3].ToString();
                    string detailchange = arrSqlx[4].ToString();
                    string result1 = arrSqlx[6].ToString();
                    string action1 = arrSqlx[7].ToString();
                    string result2 = arrSqlx[8].ToString();
                    string action2 = arrSqlx[9].ToString();
                    string notice = arrSqlx[10].ToString();
                    string update_user = arrSqlx[11].ToString();
                    string lotno = arrSqlx[13].ToString();
                    string orderqty = arrSqlx[14].ToString();
                    string wasteqty = arrSqlx[15].ToString();
                    string machineid = arrSqlx[16].ToString();
                    string insp_piz = arrSqlx[12].ToString();
                    string login_user = arrSqlx[5].ToString();
                    string sqlx = "select inspidid from InspectionInput Where partnumber='{0}' and itemno='{1}' and inspectiontype='4' and itemname='{2}' and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";
                    string sqls = string.Format(sqlx, partnumber, itemno, itemname, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US")));
                    DataTable dts = f_sql.SQL_DataTable(sqls.ToString());
                    if (dts.Rows.Count > 0)
                    {
                        inspidid = dts.Rows[0]["inspidid"].ToString();
                    }
                    string lampno = string.Empty;
                    string linename = string.Empty;
                    string model = string.Empty;

                    string sqlz = string.Empty;
                    sqlz = string.Format("select lamp,linename,model from LineGroupMaster where partnumber='{0}'", partnumber);
                    DataTable dtt = f_sql.SQL_DataTable(sqlz);
                    if (dtt.Rows.Count > 0)
                    {
                        lampno = dtt.Rows[0]["lamp"].ToString();
                        linename = dtt.Rows[0]["linename"].ToString();
                        model = dtt.Rows[0]["model"].ToString();
                    }
                    string idrefno = "4-" + lampno + "-" + linename + "-" + model + "-" + DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture("en-US"));
                    if (inspidid.Length == 0)
                    {
                        string id = string.Empty;
                        string sql1 = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        DataTable dtz = f_sql.SQL_DataTable(sql1.ToString());
                        if (dtz.Rows.Count == 0)
                        {
                            id = "1";

                        }
                        else
                        {
                            foreach (DataRow rs in dtz.Rows)
                            {
                                if (rs[0].ToString() == "")
                                {
                                    id = "1";
                                }
                                else
                                {
                                    id = (int.Parse(rs[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        inspidid = id;

                    }
                    string inspectid = string.Empty;
                    string equid = string.Empty;
                    string sqlid = string.Format("select inspectid,equid from InspectionItem  Where itemno='{0}' and itemname='{1}'", itemno, itemname);
                    DataTable dtid = f_sql.SQL_DataTable(sqlid);
                    if (dtid.Rows.Count > 0)
                    {
                        inspectid = dtid.Rows[0]["inspectid"].ToString();

                    }
                    string sqlequi = string.Format("select equid from EquipmentList  Where partnumber='{0}' and machineid='{1}'", partnumber, machineid);
                    DataTable dtequid = f_sql.SQL_DataTable(sqlequi);
                    if (dtequid.Rows.Count > 0)
                    {
                        equid = dtequid.Rows[0]["equid"].ToString();

                    }
                    string insp_datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));

                    if (equid.Length == 0)
                    {
                        equid = "0";
                    }
                    string shift_id = string.Empty;
                    string shift_name = string.Empty;
                    string sqlt = "select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.equid=@equid and '{1}' between shift_timestart and shift_timeend";
                    string sqltime = string.Format(sqlt, equid, DateTime.Now.ToString("HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US")));
                    DataTable dtTime = f_sql.SQL_DataTable(sqltime, new SqlParameter("@equid", equid));
                    if (dtTime.Rows.Count > 0)
                    {
                        shift_id = dtTime.Rows[0]["shift_id"].ToString();
                        shift_name = dtTime.Rows[0]["shift_name"].ToString();
                    }
                    if (shift_id.Length == 0)
                    {
                        shift_id = "1";
                        shift_name = "Day";
                    }
                    if (insp_piz.Length == 0)
                    {
                        string sqlpiz = string.Format("select top 1 insp_piz from InspectionInput Where inspectiontype='4' and equid='{0}' and inspectid='{1}' order by create_datetime desc", equid, inspectid);
                        DataTable dtpiz = f_sql.SQL_DataTable(sqlpiz);
                        if (dtpiz.Rows.Count > 0)
                        {
                            insp_piz = dtpiz.Rows[0][0].ToString();

                        }
                    }

                    string inspdatetime = string.Empty;
                    int hh = DateTime.Now.Hour;
                    if (hh >= 0 && hh < 8)
                    {
                        inspdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));

                    }
                    else
                    {
                        inspdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture("en-US"));
                    }

                    string sql3 = " update InspectionInput SET inspectid='" + inspectid + "',itemno='" + itemno + "',itemname='" + itemname + "', partnumber= '" + partnumber + "',inspectiondate= '" + inspdatetime + "',inspectiontype= '4',result1= '" + result1 + "',action1='" + action1 + "',result2='" + result2 + "',action2='" + action2 + "',notice= '" + notice + "',flagdel=0," +
                        "Update_user= '" + update_user + "',Update_Datetime= '" + insp_datetime + "',insp_piz='" + insp_piz + "',detailchangepoint='" + detailchange + "',insp_status='W',shift_id=" + shift_id + ",shift_name='" + shift_name + "',lotno='" + lotno + "',orderqty='" + orderqty + "',wasteqty='" + wasteqty + "',idrefno='" + idrefno + "',resultvalue=1 Where inspidid= '" + inspidid + "' ";
                    
                    string strSql3 = string.Format(sql3);
                    result = f_sql.ExecSQLStatement(strSql3.ToString());

                        // Sets resultvalue=1 on every row whose itemno starts with this itemno
                        // (for example, 3 matches 3 and 3.1) and whose idrefno belongs to any row
                        // of this inspectid. result now holds the text from this second update,
                        // not the first.
                        strSql3 = string.Format("update InspectionInput SET resultvalue=1 Where itemno like '{1}%' and idrefno in (select idrefno from InspectionInput Where inspectid='{0}') ", inspectid,itemno);
                        result = f_sql.ExecSQLStatement(strSql3.ToString());
                    // An empty result is taken as success and triggers the approval mail to the
                    // users that clsControlUI.getuserapprove returns for this part; any exception
                    // from that lookup or from the mail is swallowed, so the save result is still
                    // returned.
                    if (result.Length == 0)
                    {

                        try
                        {

                            string userapprove = clsControlUI.getuserapprove("1", "4", partnumber);
                            clsControlUI.sendemail("1", "Check sheet document waiting for approval.", userapprove, "4");
                        }
                        catch
                        { }

                    }
                    f_sql.closeconnection();

                }
                catch
                {
                    throw;
                }

            }

            return result;

        }


        /// <summary>
        /// Both buttons move the user to another page and pass the incoming para query value along
        /// unchanged.
        /// </summary>
        protected void btnrequestapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemSelect?para=" + Request["para"].ToString());
        }

        /// <summary>
        /// Back goes to 4M1E_check_item, resolved relative to this page's folder, while
        /// request-approve goes one folder up to CheckItemSelect.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("4M1E_check_item?para=" + Request["para"].ToString());

        }

    }
}
