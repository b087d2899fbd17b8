/*
 * Serves a paged machine check sheet through page methods called from client script. These methods
 * read items, results and round counts for one equipment id and report type, save single results,
 * submit them and delete a round. Each query on recorded results is bounded to a production day
 * from 08:00 to 07:59 the next morning, found by shifting the clock back eight hours. savedetail
 * writes results as drafts with insp_status '0', and saveall turns drafts into 'W'. savedetail
 * numbers new rounds from the highest 'W' round, so saves and submits must alternate for rounds to
 * advance.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Web.Services;
using System.Data;
using FcSql;
using System.Globalization;
using System.Text;

namespace CheckSheet.checkinput
{
    public partial class Machine_check_sheet : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so O'Neil becomes O''Neil. A
        /// null value becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Renders a value as an invariant-culture number or the bare word NULL: "1,000" becomes
        /// 1000, "12.5" stays 12.5, and null, empty or "abc" become NULL. A filter such as
        /// equid=NULL is not true under standard SQL null handling, so a non-numeric id makes the
        /// statement match no rows rather than raise a syntax error.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// Returns the highest round_input recorded in the current production day for one equipment
        /// and report type. When there are none, MAX yields one NULL row whose DBNull value prints
        /// as an empty string, so the caller gets "".
        /// </summary>
        [WebMethod]
        public static string gettotalinput(string equid,string report_type)
        {
            string totalactual = string.Empty;
            DataTable dt = new DataTable();
            string sql = string.Empty;
            using (FcSql.Function fn = new FcSql.Function())
            {
                sql = @"select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";

                // Slots 0 and 1 take the window bounds from the clock shifted back eight hours. At
                // 03:00 the shifted day is the previous calendar day, so the range runs from that
                // day's 08:00 to today 07:59. At 09:00 it runs from today 08:00 to tomorrow 07:59.
                string sql2 = string.Format(sql, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                dt = fn.SQL_DataTable(sql2.ToString());
                if (dt.Rows.Count > 0)
                {
                    totalactual = dt.Rows[0]["total"].ToString();
                }
                fn.closeconnection();
            }

            return totalactual;
        }

        /// <summary>
        /// Describes one page of the sheet as "pizlink|page|totalpage". Each page is one distinct
        /// pizlink, and the total counts them. A page number outside 1 to the total returns an
        /// empty string.
        /// </summary>
        [WebMethod]
        public static string get_piz_header(string equid, string report_type, string page)
        {
            string results = string.Empty;
            string totalpage = string.Empty;
            using (FcSql.Function fn = new FcSql.Function())
            {

                string sqltotal = string.Format("select count(distinct pizlink) as numtotal from  InspectionItem Where equid={0} and report_type={1}", SqlNumber(equid), SqlNumber(report_type));
                DataTable dttotal = fn.SQL_DataTable(sqltotal.ToString());
                if (dttotal.Rows.Count > 0)
                {
                    totalpage = dttotal.Rows[0]["numtotal"].ToString();
                    
                }

                // Pages are ordered by the largest inspectid in each pizlink group. With groups
                // whose maximum ids are 40, 12 and 25, page 1 is the group with 12, page 2 the one
                // with 25 and page 3 the one with 40.
                string sql = string.Format(" select * from (select Row_Number() over (order by idpiz) as id,* from (select max(inspectid) as idpiz ,pizlink from InspectionItem Where equid={0} and report_type={1} group by pizlink) as temp) as tmp Where id={2} ", SqlNumber(equid), SqlNumber(report_type), SqlNumber(page));
                DataTable dt = fn.SQL_DataTable(sql.ToString());
                if (dt.Rows.Count > 0)
                {
                  // The page field echoes the raw argument, not the SqlNumber form used in the
                  // query.
                  results = dt.Rows[0]["pizlink"].ToString() + '|' +page+'|'+totalpage;
                }

                fn.closeconnection();
            }

            return results;

        }


        /// <summary>
        /// Deletes one round of today's results for an equipment and report type, then renumbers
        /// the remaining rounds so they stay consecutive from 1. The returned value is the outcome
        /// of the renumbering statement, which overwrites the delete's result.
        /// </summary>
        [WebMethod]
        public static string deleteinput(string equid, string report_type, string round_input)
        {
            string results = string.Empty;
            DataTable dt = new DataTable();
            string sql = string.Empty;
            using (FcSql.Function fn = new FcSql.Function())
            {
                sql = @"delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";

                string sql2 = string.Format(sql, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type), SqlNumber(round_input));
                results = fn.ExecSQLStatement(sql2);


                //reset round input
                string sqlre = @"update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'	) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";

                // The renumbering ranks the distinct surviving round numbers and writes each rank
                // back, so deleting round 2 from rounds 1, 2 and 3 turns round 3 into 2. It must
                // run after the delete, or it would still count the removed round and leave a gap.
                string sql3 = string.Format(sqlre, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                results = fn.ExecSQLStatement(sql3);

                fn.closeconnection();
            }

            return results;
        }

        /// <summary>
        /// Returns one round of today's saved results for a report type and equipment as XML,
        /// ordered by inspectid. For items with input_type '1', the resultstatus column holds the
        /// stored status text; for others it holds the numeric resultvalue. equid goes in as a SQL
        /// parameter, while the other values are formatted into the text.
        /// </summary>
        [WebMethod]
        public static string getresultdatainput(string user,string input_round,string report_type,string equid)
        {
            DataSet ds = new DataSet();

            string results = string.Empty;
            using (FcSql.Function fn = new FcSql.Function())
            {
                string sqlcom = @"select distinct a.round_input,case when b.input_type = '1' then a.resultstatus else a.resultvalue end as resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz   from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input={3} and b.report_type={4} and a.equid=@equid   order by b.inspectid ";

                string sql = string.Format(sqlcom, user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(input_round), SqlNumber(report_type));
                ds = fn.SQL_DataSet(sql.ToString(), new System.Data.SqlClient.SqlParameter("@equid", equid));
                fn.closeconnection();
            }

            return ds.GetXml();

        }


        /// <summary>
        /// Saves one result from Base64 UTF-8 text split on '|' in the order inspectid, result,
        /// user, remark, shift name, lot number and piz. Bad Base64 throws FormatException, and
        /// fewer than seven fields throws IndexOutOfRangeException, both before any write. The
        /// whole sequence of reads, id computation and write runs while holding
        /// InspectionInputId.Lock, so concurrent calls to this method in one process take turns.
        /// </summary>
        [WebMethod]
        public static string savedetail(string parahd)
        {
            string results = string.Empty;
            string idrefnos = string.Empty;
            string model="";
            lock (InspectionInputId.Lock)
            using (FcSql.Function fn = new FcSql.Function())
            {

                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = Encoding.UTF8.GetString(data);
                string[] para = decodedString.Split('|');
                try
                {
                    string inspectid = para[0].ToString();
                    string lamp = string.Empty;
                    string linename = string.Empty;
                    string equid = string.Empty;
                    string itemno = string.Empty;
                    string itemname = string.Empty;
                    string partnunmber = string.Empty;
                    string input_result = para[1].ToString();
                    string input_result_str = string.Empty;
                    string insp_piz = para[6].ToString();
                    string docno = string.Empty;
                    string create_datetime = string.Empty;
                    string input_user = para[2].ToString();
                    string input_datetime = string.Empty;
                    string remark = para[3].ToString();
                    string resultsucescode = string.Empty;
                    string shiftid = string.Empty;
                    string shiftname = para[4].ToString();
                    double criteriaMin = 0, criteriaMax = 0;
                    string lotno = para[5].ToString();
                    string int_round = string.Empty;





                    // Any shift name other than "D", including an empty one, is stored as shift 2.
                    if (shiftname == "D")
                    {
                        shiftid = "1";
                    }
                    else
                    {
                        shiftid = "2";
                    }

                  
                    // Loads the item's descriptive fields and limits through the equipment and
                    // line group joins. When no row matches, the fields stay empty and both limits
                    // stay 0.
                    string sql = string.Format(@" select a.*,c.* from 	 InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid   Where inspectid={0} ", SqlNumber(inspectid));

                    DataTable dt = fn.SQL_DataTable(sql.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        
                        itemno = dt.Rows[0]["itemno"].ToString(); 
                        itemname = dt.Rows[0]["itemname"].ToString();
                        equid = dt.Rows[0]["equid"].ToString();
                        partnunmber = dt.Rows[0]["partnumber"].ToString();
                        lamp = dt.Rows[0]["lamp"].ToString();
                        linename = dt.Rows[0]["linename"].ToString();
                        docno = dt.Rows[0]["docno"].ToString();
                        model = dt.Rows[0]["model"].ToString();
                        // A missing or non-numeric limit leaves its bound at 0, so with both
                        // limits unset only a result of 0 counts as OK.
                        try
                        {
                            criteriaMin = double.Parse(dt.Rows[0]["criteriamin"].ToString());

                        }
                        catch
                        {

                        }

                        try
                        {
                            criteriaMax = double.Parse(dt.Rows[0]["criteriamax"].ToString());

                        }
                        catch
                        {

                        }

                    }
                    // A numeric result is OK when it lies within the inclusive range: with limits
                    // 10 and 20, "15" is OK and "25" is NG. A result that does not parse, such as
                    // "OK", is stored as the status text itself, and its numeric value becomes 0.
                    try
                    {
                        if (criteriaMin <= double.Parse(input_result) && double.Parse(input_result) <= criteriaMax)
                        {
                            input_result_str = "OK";
                        }
                        else
                        {
                            input_result_str = "NG";
                        }
                    }
                    catch
                    {
                        input_result_str = input_result;
                        input_result="0";
                    }



                  
                    // A new row's round is one past the highest round already submitted ('W') for
                    // this equipment today. After rounds 1 and 2 were submitted, new drafts belong
                    // to round 3. With none submitted, MAX gives NULL and the round is 1.
                    string sqlm = string.Format(@"select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  ", System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")),equid);
                    DataTable dtmax = fn.SQL_DataTable(sqlm.ToString());
                    if (dtmax.Rows.Count > 0)
                    {
                        if (dtmax.Rows[0]["round_input"].ToString().Length == 0)
                        {
                            int_round = "1";
                        }
                        else
                        {
                            int_round = (int.Parse(dtmax.Rows[0]["round_input"].ToString()) + 1).ToString();
                        }
                    }

                    // Covers an empty result table so that the round written unquoted into the
                    // insert is never blank.
                    if (int_round.Length == 0)
                    {
                        int_round = "1";
                    }


                    if (idrefnos.Length == 0)
                    {
                        string refids = string.Empty;
                        string inspidid = string.Empty;

                        // The new inspidid is one more than the largest in the whole table,
                        // whatever the equipment or day. An empty table gives one NULL row, which
                        // maps to 1.
                        string sqlrefid = string.Format(@" select max(convert(int,inspidid)) as id from InspectionInput ");
                        DataTable dtid = fn.SQL_DataTable(sqlrefid.ToString());
                        if (dtid.Rows.Count == 0)
                        {
                            inspidid = "1";
                        }
                        else
                        {
                            foreach (DataRow rtest in dtid.Rows)
                            {
                                if (rtest[0].ToString() == "")
                                {
                                    inspidid = "1";
                                }
                                else
                                {
                                    inspidid = (int.Parse(rtest[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        idrefnos = inspidid;
                    }
                 
                    input_datetime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));

                    string input_datetime2 = string.Empty;
                    int hour = System.DateTime.Now.Hour;

                    if (hour >= 0 && hour < 8)
                    {
                        input_datetime2 = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    }
                    else
                    {
                        input_datetime2 = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    }

                    // idrefno joins the new inspidid, the item id and the unshifted calendar date
                    // with '|'. saveall uses it to find the drafts to submit.
                    string idrefno = idrefnos + '|' + inspectid + '|' + System.DateTime.Now.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US"));


                    // An item that already has a draft ('0') for this equipment today is
                    // overwritten in place. It keeps its inspidid and round_input but takes a
                    // fresh idrefno. Otherwise a new row is inserted with the computed inspidid
                    // and round. Saving the same item again before submitting therefore does not
                    // add a second draft.
                    string sqlcheeck = string.Format(@"select inspidid from 	InspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'", System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")),equid, SqlNumber(inspectid));
                    DataTable dtcheeckdp = fn.SQL_DataTable(sqlcheeck);
                    if (dtcheeckdp.Rows.Count > 0)
                    {

                        // resultvalue and shift_id go in unquoted. input_result is either text
                        // that parsed as a double or the 0 set above, and shiftid is 1 or 2.
                        string sqlup = " update InspectionInput SET equid='" + SqlText(equid) + "',inspectid='" + SqlText(inspectid) + "',itemno='" + SqlText(itemno) + "',itemname='" + SqlText(itemname) + "', " +
                                      " partnumber= '" + SqlText(partnunmber) + "',inspectiondate= '" + input_datetime2 + "',inspectiontype= '3',resultstatus= '" + SqlText(input_result_str) + "'" +
                                      ",resultvalue=" + input_result + ",flagdel=0,Update_user= '" + SqlText(input_user) + "',Update_Datetime= '" + input_datetime + "'" +
                                      ",insp_status='0',shift_id=" + shiftid + ",shift_name='" + SqlText(shiftname) + "',idrefno='" + SqlText(idrefno) + "'" +
                                      ",insp_piz='" + SqlText(insp_piz) + "',toolname='',serialnumber=''" +
                                       ",lotno='" + SqlText(lotno) + "'  Where inspidid= '" + SqlText(dtcheeckdp.Rows[0][0].ToString()) + "' ";

                        string sqltsup = string.Format(sqlup);
                        results = fn.ExecSQLStatement(sqltsup.ToString());

                    }
                    else
                    {

                        // The insert path fills create_user and create_datetime, while the update
                        // path fills Update_user and Update_Datetime instead.
                        string sqlins = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" + SqlText(idrefnos) + "','" + SqlText(equid) + "','" + SqlText(inspectid) + "', '" + SqlText(itemno) + "','" + SqlText(itemname) + "','" + SqlText(partnunmber) + "','" + input_datetime2 + "','3','" + SqlText(input_result_str) + "',0,'" + SqlText(input_user) + "','" + input_datetime + "','0'," + shiftid + ",'" + SqlText(shiftname) + "','" + SqlText(idrefno) + "','" + SqlText(insp_piz) + "','','','" + SqlText(lotno) + "'," + int_round + "," + input_result + ")";
                        string sqlinss = string.Format(sqlins);
                        results = fn.ExecSQLStatement(sqlinss.ToString());


                    }
                    fn.closeconnection();
                }
                catch
                {
                    throw;
                }


            }
            return results;
        }

        /// <summary>
        /// Returns one page of ten items for an equipment and report type as XML. Every row carries
        /// the same flags: mondaystatus, holidaystatus, inputweek, inputmonth and totalpage, where
        /// totalpage is today's highest round or 0. The monthstatus column holds the current day of
        /// the month.
        /// </summary>
        [WebMethod]
        public static string getinspectiondetail(string equid, string report_type, string currentpage)
        {
            int itemperpage = 10;
            DataSet ds;
            string isMondayinput = "N";
            string isHoliday = "N";
            string monthstatus = "N";
            string weekstatus = "N";
            using (FcSql.Function fn = new FcSql.Function())
            {

                // weekstatus becomes Y when any weekly item (freqid 3) has a result dated on a day
                // that listdate_of_year puts in the current week number, up to today. Dates are
                // compared as yyyy-mm-dd text: style 102 gives yyyy.mm.dd, and the dots are
                // replaced.
                string sqlweek = @" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid={1} and a.report_type={2} and a.freqid in (3)  and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (  select listday from listdate_of_year('{0}-01-01')  Where weekno in (   select datepart(week, GETDATE()))  and listday <= GETDATE()) ";
                string sqlweek2 = string.Format(sqlweek, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                DataTable dtweek = fn.SQL_DataTable(sqlweek2.ToString());
                if (dtweek.Rows.Count > 0)
                {
                    weekstatus = "Y";
                }

                // monthstatus becomes Y when any monthly item (freqid 4) has a result in the
                // current calendar month and year.
                string sqlmonth = String.Format(@" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid={0} and a.report_type={1} and a.freqid in (4)   and month(b.inspectiondate) = month(GETDATE())   and year(b.inspectiondate) = year(GETDATE())", SqlNumber(equid), SqlNumber(report_type));
                DataTable dtmonth = fn.SQL_DataTable(sqlmonth.ToString());
                if (dtmonth.Rows.Count > 0)
                {
                    monthstatus = "Y";
                }


                // isHoliday becomes Y when today appears among listweekend_of_year days for the
                // current year or among DayOff rows with flagdel 0.
                string sqlhday = @"select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";

                string sqlhday2 = string.Format(sqlhday, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")));
                DataTable dt = fn.SQL_DataTable(sqlhday2.ToString());
                if (dt.Rows.Count > 0)
                {
                    isHoliday = "Y";
                }


                // isMondayinput becomes Y when listdate_of_year names today as Monday.
                string sqlmonday = @"select * from 	listdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";

                string sqlmonday2 = string.Format(sqlmonday, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")));
                DataTable dt2 = fn.SQL_DataTable(sqlmonday2.ToString());
                if (dt2.Rows.Count > 0)
                {
                    isMondayinput = "Y";
                }
                string sqlcom = @"select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";

                string sql2 = string.Format(sqlcom, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                DataTable dt3 = fn.SQL_DataTable(sql2.ToString());
                string totalpage = string.Empty;
                if (dt3.Rows.Count > 0)
                {
                  totalpage = dt3.Rows[0]["total"].ToString();                  
                }

                // Replaces an empty maximum with 0, so the totalpage value embedded in each row is
                // always a number.
                if (totalpage.Length == 0)
                {
                    totalpage = "0";
                }


                string piz_link = string.Empty;


                // Rows are numbered by inspectid and cut to the requested page: page 2 at ten per
                // page keeps seqno 11 to 20. A non-numeric page becomes NULL in both bounds and
                // returns no rows.
                string sqlinspection = @"select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage,c.itemname as detail_std,cast(howcheck as varchar(5000)) as criteria,c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where  a.equid={0} and report_type={1} ) as temp WHERE seqno BETWEEN ({7} - 1) * {8} + 1 AND {7} * {8} ";

                string sqlinspection2 = string.Format(sqlinspection, SqlNumber(equid), SqlNumber(report_type), isMondayinput, isHoliday, weekstatus, monthstatus, totalpage, SqlNumber(currentpage), itemperpage);
                ds = fn.SQL_DataSet(sqlinspection2.ToString());

                fn.closeconnection();

            }

            return ds.GetXml();
        }



        /// <summary>
        /// Fetches the approver list for the part number and sends the approval mail. Any exception
        /// from either call is swallowed, and an empty string is returned in every case.
        /// </summary>
        [WebMethod]
        public static string sendmail(string partnumber)
        {

            try
            {
                string listuser = clsControlUI.getuserapprove("1", "3", partnumber);
                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", listuser, "3");

            }
            catch
            {

            }
            return "";
        }


        /// <summary>
        /// Submits drafts from Base64 UTF-8 text split on '|' as inspectid, notice, user id and
        /// piz. It finds today's draft rows ('0') for that item on any equipment. For each one,
        /// every draft sharing its idrefno moves to 'W' with the notice and piz. Submitted rounds
        /// then count toward the next round savedetail assigns. The return value is the last
        /// update's result, or empty when no draft exists.
        /// </summary>
        [WebMethod]
        public static string saveall(string parahd)
        {
            string results = string.Empty;
            string idrefnos = string.Empty;
            
            using (FcSql.Function fn = new FcSql.Function())
            {

                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = Encoding.UTF8.GetString(data);
                string[] para = decodedString.Split('|');
                try
                {
                    string inspectid = para[0].ToString();
                    string notice = para[1].ToString();
                    string userid = para[2].ToString();
                    string insp_piz = para[3].ToString();


                    string sqlcheeck = string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", SqlNumber(inspectid), userid, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")));
                    DataTable dtcheeckdp = fn.SQL_DataTable(sqlcheeck.ToString());
                    foreach (DataRow dr in dtcheeckdp.Rows)
                    {
                        idrefnos = dr["idrefno"].ToString();
                        // The insp_status='0' condition means a second pass over an idrefno that
                        // is already submitted changes nothing.
                        string sqlup = string.Format(" update InspectionInput SET notice= '" + SqlText(notice) + "',insp_piz='" + SqlText(insp_piz) + "',insp_status='W'  Where idrefno= '" + SqlText(idrefnos) + "' and insp_status='0' ");
                        results = fn.ExecSQLStatement(sqlup.ToString());

                    }

                    fn.closeconnection();
                }
                catch
                {
                    throw;
                }


            }
            return results;
        }

        #region[Triger]


        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Returns to the condition check page with the incoming para value. The request must
            // carry para, since ToString on a missing value throws.
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }
        #endregion
    }
}
