/*
 * Serves a jig check-sheet page whose client script calls static web methods to page through
 * inspection items, record one result per item, submit a round and remove a round. Most round
 * queries cover a production day from 08:00 to 07:59 the next morning, found by shifting the clock
 * back eight hours. savedetail writes draft rows with insp_status '0' under the next round number.
 * saveall turns those drafts into 'W', and that is what makes savedetail's next call start a new
 * round. deleteinput removes a round and renumbers the rest, and many input values pass through
 * SqlNumber or SqlText before being formatted into statement text.
 */
using FcSql;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;

namespace CheckSheet
{
    namespace checkinput
    {
        public partial class Jig_check_sheet : System.Web.UI.Page
        {
            #region "Method"
            /// <summary>
            /// Returns the highest round number recorded today for the equipment and report type,
            /// as text. An empty string comes back when no input exists, because MAX over no rows
            /// yields one row holding null. The window starts at 08:00 on the date eight hours ago,
            /// so at 03:00 it still covers the previous calendar day's 08:00 to this morning's
            /// 07:59.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String gettotalinput(string equid, string report_type)
            {
                var result = string.Empty;
                DataTable dt = new DataTable();
                using (FcSql.Function fc = new Function())
                {
                    var sql = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    // The date placeholders come first: {0} is the date eight hours ago and {1}
                    // the day after. Both use the en-US culture so the digits and separators stay
                    // fixed.
                    var sqlStatement = string.Format(sql, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type)); dt = fc.SQL_DataTable(sqlStatement);

                    if (dt.Rows.Count > 0)
                    {
                        result = dt.Rows[0]["total"].ToString();
                    }
                    fc.closeconnection();
                }
                return result;
            }
            /// <summary>
            /// Builds the header for one piz page. The pizlink groups of the item set are ranked by
            /// each group's highest inspectid, and the group ranked at position page is returned as
            /// pizlink, page and the distinct pizlink count joined by '|'. With three links and
            /// page 2 this gives the second-ranked link followed by '|2|3'. An out-of-range or
            /// non-numeric page matches no row and yields an empty string, even though the count
            /// query still ran.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String get_piz_header(string equid, string report_type,string page)
            {
                string result = string.Empty, total = string.Empty;
                using (FcSql.Function fc = new Function())
                {
                    string strSql = string.Format("select count(distinct pizlink) as numtotal from  InspectionItem Where equid={0} and report_type={1}", SqlNumber(equid), SqlNumber(report_type));
                    DataTable dt = fc.SQL_DataTable(strSql.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        total = dt.Rows[0]["numtotal"].ToString();

                    }

                    string strSql2 = string.Format(" select * from (select Row_Number() over (order by idpiz) as id,* from (select max(inspectid) as idpiz ,pizlink from InspectionItem Where equid={0} and report_type={1} group by pizlink) as temp) as tmp Where id={2} ", SqlNumber(equid), SqlNumber(report_type), SqlNumber(page));
                    DataTable dt2 = fc.SQL_DataTable(strSql2.ToString());
                    if (dt2.Rows.Count > 0)
                    {
                        // page is echoed exactly as the caller sent it, not as parsed.
                        result = dt2.Rows[0]["pizlink"].ToString() + "|" + page+'|'+total;
                    }
                    fc.closeconnection();
                }
                return result;
            }
            /// <summary>
            /// Deletes every input row of one round in today's window for the equipment and report
            /// type, then renumbers the remaining rounds so they stay consecutive from 1. With
            /// rounds 1, 2 and 3 and round 2 deleted, ROW_NUMBER over the distinct remaining rounds
            /// maps 1 to 1 and 3 to 2. The returned value comes from the renumbering statement,
            /// which overwrites the delete's result.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String deleteinput(string equid, string report_type,string round_input)
            {
                var result = string.Empty;
                DataTable dt = new DataTable();
                using (FcSql.Function fc = new Function())
                {
                    // The join to InspectionItem restricts the delete to rows whose item belongs
                    // to the given report_type.
                    var sql = "delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    var sqlStatement = string.Format(sql, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type), SqlNumber(round_input));
                    result = fc.ExecSQLStatement(sqlStatement);


                    // This must run after the delete, since the distinct round list is read from
                    // the rows that are left. The final inspectid filter keeps rows of other
                    // report types on the same equipment from being renumbered.
                    var sql2 = "update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'	) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";
                    var sqlStatement2 = string.Format(sql2, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                    result = fc.ExecSQLStatement(sqlStatement2);
                    fc.closeconnection();
                }
                return result;
            }
            
            /// <summary>
            /// Returns today's saved results for one round as DataSet XML, one row per item ordered
            /// by inspectid. The resultstatus column carries the pass/fail text for items of
            /// input_type '1' and the numeric resultvalue for all others, so the client reads one
            /// field either way. This window uses second precision, 08:00:00 to 07:59:59, and equid
            /// is sent as a SQL parameter instead of being formatted into the text.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String getresultdatainput(string user, string input_round, string report_type, string equid)
            {
                var result = string.Empty;
                DataSet ds = new DataSet();
                using (FcSql.Function fc = new Function())
                {
                    var sql = "select distinct a.round_input,case when b.input_type = '1' then a.resultstatus else a.resultvalue end as resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz   from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input={3} and b.report_type={4} and a.equid=@equid   order by b.inspectid ";
                    var sqlStatement = string.Format(sql, user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(input_round), SqlNumber(report_type)); ds = fc.SQL_DataSet(sqlStatement, new System.Data.SqlClient.SqlParameter("@equid", equid));
                    fc.closeconnection();
                }
                return ds.GetXml(); ;
            }
            /// <summary>
            /// Records one item result. parahd is Base64 of UTF-8 text split on '|' into inspectid,
            /// raw result, user, model, shift, lot number and piz, and a missing field throws and
            /// is rethrown. The item's criteria decide OK or NG, and the next round number and a
            /// new row id are derived. Then either today's draft row for this item is updated or a
            /// new draft row is inserted.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String savedetail(string parahd)
            {
                var result = string.Empty;
                string i_idrefno = string.Empty;
                string t_id = string.Empty;
                // The lock on InspectionInputId.Lock is held through the whole
                // read-maximum-then-write sequence. Callers taking the same lock therefore do not
                // interleave between reading the highest inspidid and round and writing the row.
                lock (InspectionInputId.Lock)
                using (FcSql.Function fc = new Function())
                {
                    byte[] data = Convert.FromBase64String(parahd);
                    string decodedString = Encoding.UTF8.GetString(data);
                    string[] parameter = decodedString.Split('|');

                    try
                    {
                        string t_inspectid = SqlNumber(parameter[0].ToString());
                        string t_lamp = string.Empty, t_linename = string.Empty, t_itemno = string.Empty, t_itemname = string.Empty, t_partnumber = string.Empty;

                        string t_rs = parameter[1].ToString();
                        string t_toolname = string.Empty;
                        string t_insp_piz = SqlText(parameter[6].ToString());

                        string t_serialnumber = string.Empty;

                        string t_create_user = SqlText(parameter[2].ToString());
                        string t_result = string.Empty;
                        string t_model = parameter[3].ToString();
                        string t_docno = string.Empty;
                        string t_shift_id = string.Empty;
                        string t_shift = SqlText(parameter[4].ToString());
                        string t_lotno = SqlText(parameter[5].ToString());
                        string t_round = string.Empty;
                        double t_min = 0;
                        double t_max = 0;

                        // Any shift other than exactly 'D', including an empty one, maps to
                        // shift_id 2.
                        if (t_shift == "D")
                        {
                            t_shift_id = "1";
                        }
                        else
                        {
                            t_shift_id = "2";
                        }
                        // Item details come from the item joined to its equipment and line group.
                        // With no matching row these fields stay empty and both limits stay 0.
                        string strSql = string.Format(" select a.*,c.* from " +
                            "	 InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid   Where inspectid={0} " , t_inspectid);
                        DataTable dt = fc.SQL_DataTable(strSql.ToString());
                        if (dt.Rows.Count > 0)
                        {
                            t_itemno = SqlText(dt.Rows[0]["itemno"].ToString());
                            t_itemname = SqlText(dt.Rows[0]["itemname"].ToString());
                            t_id = dt.Rows[0]["equid"].ToString();
                            t_partnumber = SqlText(dt.Rows[0]["partnumber"].ToString());
                            t_lamp = dt.Rows[0]["lamp"].ToString();
                            t_linename = dt.Rows[0]["linename"].ToString();
                            t_docno = dt.Rows[0]["docno"].ToString();
                            t_model = dt.Rows[0]["model"].ToString();
                            // A blank or non-numeric limit leaves that bound at 0 instead of
                            // failing the save.
                            try
                            {
                                t_min = double.Parse(dt.Rows[0]["criteriamin"].ToString());
                            }catch { }
                            try
                            {
                                t_max = double.Parse(dt.Rows[0]["criteriamax"].ToString());
                            }
                            catch { }
                        }
                        // Numeric readings are judged inclusively against the limits: with min 1.0
                        // and max 2.0, '2.0' is OK and '2.5' is NG, and when both limits are 0
                        // only a reading of 0 passes. A non-numeric reading such as 'OK' fails to
                        // parse, so it is stored itself as resultstatus and resultvalue is written
                        // as 0.
                        try
                        {
                            if (t_min <= double.Parse(t_rs) && double.Parse(t_rs) <= t_max)
                            {
                                t_result = "OK";
                            }
                            else
                            {
                                t_result = "NG";
                            }
                        }
                        catch
                        {
                            t_result = SqlText(t_rs);
                            t_rs = "0";
                        }
                        // The next round follows the highest round already submitted (insp_status
                        // 'W') for this equipment today, so repeated saves before saveall stay in
                        // the same round. With round 2 submitted, the new round is 3.
                        var sql3 = "select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  ";
                        var sqlStatement3 = string.Format(sql3, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), t_id, t_create_user);
                        DataTable dt3 = new DataTable();
                        dt3 = fc.SQL_DataTable(sqlStatement3.ToString());
                        if (dt3.Rows.Count > 0)
                        {
                            // MAX over no matching rows yields null, which reads as an empty
                            // string, so the first round of the day is 1.
                            if (dt3.Rows[0]["round_input"].ToString().Length == 0)
                            {
                                t_round = "1";
                            }
                            else
                            {
                                t_round = (int.Parse(dt3.Rows[0]["round_input"].ToString()) + 1).ToString();
                            }
                        }
                        if (t_round.Length == 0)
                            t_round = "1";
                        //insert
                        if (i_idrefno.Length == 0)
                        {
                            string t_newid = string.Empty;
                            // The new inspidid is one more than the highest in the whole table,
                            // compared as integers. An empty table returns a single null row,
                            // which is handled as 1.
                            string strSql1 = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput ");
                            DataTable dtid = fc.SQL_DataTable(strSql1.ToString());
                            if (dtid.Rows.Count == 0)
                            {
                                t_newid = "1";
                            }
                            else
                            {
                                foreach (DataRow drid in dtid.Rows)
                                {
                                    if (drid[0].ToString() == "")
                                    {
                                        t_newid = "1";
                                    }
                                    else
                                    {
                                        t_newid = (int.Parse(drid[0].ToString()) + 1).ToString();
                                    }
                                }
                            }
                            i_idrefno = t_newid;
                        }

                        string t_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                        String date = String.Empty;

                        if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8)
                        {
                            date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                        }
                        else
                        {
                            date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                        }
                        // idrefno joins the new id, the item id and today's calendar date, so id
                        // 57 and item 12 give '57|12|' followed by the date. saveall later updates
                        // rows by this value.
                        string t_refno = i_idrefno + '|' + t_inspectid + '|' + DateTime.Now.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US"));

                        // An existing draft (insp_status '0') for the same item and equipment
                        // today is overwritten instead of adding a second row. The update keeps
                        // that row's inspidid and round_input but stores the newly computed
                        // idrefno.
                        var sql = "select inspidid from 	InspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                        var sqlStatement = string.Format(sql, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), t_id, t_inspectid);
                        DataTable dt2 = fc.SQL_DataTable(sqlStatement);
                        if (dt2.Rows.Count > 0)
                        {
                            // resultvalue and shift_id are written unquoted, which is why a
                            // non-numeric reading was replaced by '0' above.
                            var sqlStatement2 = " update InspectionInput SET equid='" + t_id + "',inspectid='" + t_inspectid + "',itemno='" + t_itemno + "',itemname='" + t_itemname + "', partnumber= '" + t_partnumber + "',inspectiondate= '" + date + "',inspectiontype= '3',resultstatus= '" + t_result + "',resultvalue=" + t_rs + ",flagdel=0,Update_user= '" + t_create_user + "',Update_Datetime= '" + t_date + "',insp_status='0',shift_id=" + t_shift_id + ",shift_name='" + t_shift + "',idrefno='" + t_refno + "',insp_piz='" + t_insp_piz + "',toolname='" + t_toolname + "',serialnumber='" + t_serialnumber + "',lotno='" + t_lotno + "' Where inspidid= '" + dt2.Rows[0][0].ToString() + "' ";
                            string sqlStatement1 = string.Format(sqlStatement2);
                            result = fc.ExecSQLStatement(sqlStatement1.ToString());
                        }
                        else
                        {
                            // A new draft row carries the new inspidid, the derived round and
                            // inspectiontype '3'. toolname and serialnumber are written as empty
                            // strings.
                            var sqlStatement2 = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" + i_idrefno + "','" + t_id + "','" + t_inspectid + "', '" + t_itemno + "','" + t_itemname + "','" + t_partnumber + "','" + date + "','3','" + t_result + "',0,'" + t_create_user + "','" + t_date + "','0'," + t_shift_id + ",'" + t_shift + "','" + t_refno + "','" + t_insp_piz + "','" + t_toolname + "','" + t_serialnumber + "','" + t_lotno + "'," + t_round + "," + t_rs + ")";
                            string sqlStatement1 = string.Format(sqlStatement2);
                            result = fc.ExecSQLStatement(sqlStatement1.ToString());
                        }
                        fc.closeconnection();

                    }
                    catch
                    {
                        throw;
                    }
                }

                return result;
            }
            /// <summary>
            /// Returns one page of ten inspection items for the equipment and report type as
            /// DataSet XML. Each row also carries day flags for the client: whether a weekly item
            /// (freqid 3) already has input this week and whether a monthly item (freqid 4) has
            /// input this month. Further flags say whether today is a weekend or day off and
            /// whether it is Monday, plus today's day of month and today's highest round.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String getinspectiondetail(string equid, string report_type, string currentpage)
            {
                int itemperpage = 10;

                DataSet ds;
                string mondaystatus = "N";
                string holidaystatus = "N";
                string inputweek = "N", inputmonth = "N";
                using (FcSql.Function fc = new Function())
                {
                    // A row comes back only when an input date for a freqid 3 item falls on a day
                    // that listdate_of_year lists for this year in the current week number, up to
                    // today.
                    string string_input_week = " select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid={1} and a.report_type={2} and a.freqid in (3)  and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (  select listday from listdate_of_year('{0}-01-01')  Where weekno in (   select datepart(week, GETDATE()))  and listday <= GETDATE() )";

                    var sqlStatement_input_week = string.Format(string_input_week, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                    DataTable dt_input_week = fc.SQL_DataTable(sqlStatement_input_week.ToString());
                    if (dt_input_week.Rows.Count > 0)
                    {
                        inputweek = "Y";
                    }

                    var sql_input_month = string.Format(" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid={0} and a.report_type={1} and a.freqid in (4)   and month(b.inspectiondate) = month(GETDATE())   and year(b.inspectiondate) = year(GETDATE())", SqlNumber(equid), SqlNumber(report_type));
                    DataTable dt_input_month = fc.SQL_DataTable(sql_input_month.ToString());
                    if (dt_input_month.Rows.Count > 0)
                    {
                        inputmonth = "Y";
                    }

                    // Today counts as a holiday if it appears among this year's weekend days or in
                    // the DayOff rows not flagged deleted. Dates are compared as yyyy-mm-dd text.
                    string strSqlhd = "select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";

                    var sqlhd = string.Format(strSqlhd, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")));
                    DataTable dthd = fc.SQL_DataTable(sqlhd.ToString());
                    if (dthd.Rows.Count > 0)
                    {
                        holidaystatus = "Y";
                    }

                    string strSql = "select * from 	listdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";

                    var sqlStatement = string.Format(strSql, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")));
                    DataTable dt_strSql = fc.SQL_DataTable(sqlStatement.ToString());
                    if (dt_strSql.Rows.Count > 0)
                    {
                        mondaystatus = "Y";
                    }

                    var total = string.Empty;
                    string totalsql = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    var totalsqlStatement = string.Format(totalsql, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                    DataTable total_dtSql = fc.SQL_DataTable(totalsqlStatement.ToString());
                    if (total_dtSql.Rows.Count > 0)
                    {
                        total = total_dtSql.Rows[0]["total"].ToString();
                    }
                    // With no rounds today MAX returns null, which is normalised to '0' for the
                    // totalpage column.
                    if (total.Length == 0)
                    {
                        total = "0";
                    }

                    string strSql2 = string.Empty;
                    // seqno numbers all items by inspectid, and the outer filter keeps one page:
                    // page 2 at 10 per page keeps seqno 11 to 20. criteria shows criteriatext when
                    // both limits are 0, otherwise 'min-max unit'. A non-numeric page becomes NULL
                    // and returns no rows.
                    string strSql1 = "select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage,c.itemname+'<br/>'+cast(howcheck as varchar(5000)) as detail_std,case when criteriamin=0 and criteriamax=0 then criteriatext else convert(varchar(10),criteriamin)+'-'+convert(varchar(10),criteriamax)+' '+unit end as criteria,c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where  a.equid={0} and report_type={1} ) as temp WHERE seqno BETWEEN ({7} - 1) * {8} + 1 AND {7} * {8} ";

                    var sqlStatement1 = string.Format(strSql1, SqlNumber(equid), SqlNumber(report_type), mondaystatus, holidaystatus, inputweek, inputmonth, total, SqlNumber(currentpage), itemperpage);
                    ds = fc.SQL_DataSet(sqlStatement1.ToString());
                    fc.closeconnection();
                }
                return ds.GetXml();
            }
            /// <summary>
            /// Looks up approvers for the part number and sends them the waiting-for-approval
            /// notice through clsControlUI. Any exception from either call is swallowed, and the
            /// caller always gets an empty string.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String sendmail(string partnumber)
            {
                try
                {
                    String emailuser = clsControlUI.getuserapprove("1", "3", partnumber);
                    clsControlUI.sendemail("1", "Check sheet document waiting for approval.", emailuser, "3");
                }
                catch { }
                return "";
            }
            /// <summary>
            /// Submits the current drafts: parahd is Base64 UTF-8 text split on '|' into inspectid,
            /// notice, user and piz. Each of today's draft rows for that item supplies an idrefno,
            /// and every draft row sharing it gets the notice, the piz and status 'W'. The returned
            /// value comes from the last update, or is empty when there were no drafts. Once rows
            /// are 'W', savedetail's next call starts a new round.
            /// </summary>
            [System.Web.Services.WebMethod]
            public static String saveall(string parahd)
            {
                var result = string.Empty;
                string t_idrefno = string.Empty;
                using (FcSql.Function fc = new Function())
                {
                    byte[] data = Convert.FromBase64String(parahd);
                    string decodedString = Encoding.UTF8.GetString(data);
                    string[] parameter = decodedString.Split('|');
                    try
                    {
                        string t_inspectid = SqlNumber(parameter[0].ToString());
                        string t_notice = SqlText(parameter[1].ToString());
                        string t_create_user = parameter[2].ToString();
                        string t_insp_piz = SqlText(parameter[3].ToString());
                        // Draft rows are found by item and the 08:00:00 to 07:59:59 window,
                        // without an equipment filter.
                        var idsql = string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", t_inspectid, t_create_user,DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")));
                        DataTable iddt = fc.SQL_DataTable(idsql.ToString());
                        foreach (DataRow iddr in iddt.Rows)
                        {
                            t_idrefno = SqlText(iddr["idrefno"].ToString());
                            // The status condition limits the update to rows still in draft, so
                            // rows already submitted under the same idrefno are left alone.
                            string strSql1 = string.Format(" update InspectionInput SET notice= '" + t_notice + "',insp_piz='" + t_insp_piz + "',insp_status='W'  Where idrefno= '" + t_idrefno + "' and insp_status='0' ");
                            result = fc.ExecSQLStatement(strSql1.ToString());
                        }
                        fc.closeconnection();
                    }
                    catch
                    {
                        throw;
                    }
                }
                return result;
            }
            #endregion
            protected void Page_Load(object sender, EventArgs e)
            {
            }

            protected void btnback_Click(object sender, EventArgs e)
            {
                // Returns to Condition_check, passing the incoming para query value on unchanged.
                Response.Redirect("Condition_check?para=" + Request["para"].ToString());
            }

            /// <summary>
            /// Doubles each single quote so the value can sit inside a quoted SQL literal, so it's
            /// becomes it''s. null is returned as null.
            /// </summary>
            private static string SqlText(string value)
            {
                return value == null ? null : value.Replace("'", "''");
            }

            /// <summary>
            /// Passes a value through unchanged if it parses as an invariant-culture float, which
            /// allows a sign, a decimal point, an exponent and surrounding spaces, so '12' and '
            /// 1e3 ' come back as written. Anything else, including null or empty, becomes the
            /// literal NULL, which makes comparisons such as equid=NULL match nothing.
            /// </summary>
            private static string SqlNumber(string value)
            {
                double number;
                if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                {
                    return value;
                }
                return "NULL";
            }
        }
    }
}
