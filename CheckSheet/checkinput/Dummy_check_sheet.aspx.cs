/*
 * Serves a check-sheet entry page through static ASP.NET page methods that read and write
 * inspection results in the InspectionInput table, each opening its own Function helper in a using
 * block. Every query on inputs is limited to the current production day, which runs from 08:00 to
 * 07:59 the next morning and is found by shifting the clock back eight hours. getinspectiondetail
 * pages the items of one equipment and report type, savedetail stores each answer as a draft row
 * with status '0' in the next round, and saveall moves that shift's drafts to status 'W'.
 * gettotalinput, getresultdatainput and deleteinput count, show and remove whole rounds, and
 * sendmail notifies approvers.
 */
using FcSql;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Globalization;

namespace CheckSheet.checkinput
{
    public partial class Dummy_check_sheet : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        // Numeric value for an unquoted SQL position; anything else becomes NULL
        private static string SqlNumber(string value)
        {
            decimal number;
            // decimal.TryParse with the invariant culture accepts forms such as "12", "-3" or
            // "1,000.5" and writes them back as 12, -3 and 1000.5; null, empty or any other text
            // fails and gives NULL, so a comparison such as equid=NULL then matches no rows.
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        // Text value for a quoted SQL position
        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the text inside its quoted literal, so O'Neil is
            // written as O''Neil, and null becomes an empty string; no surrounding quotes are
            // added, so the caller must place the result between quotes.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the highest round number entered in the current production day for the equipment
        /// and report type. MAX without GROUP BY always yields one row, so when nothing matches the
        /// NULL total comes back as an empty string rather than "0".
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string gettotalinput(string equid, string report_type)
        {
            // Create return success result flag
            string result = string.Empty;
            DataTable dt = new DataTable();
            // Create objFunction instance
            string rtn = string.Empty;


            using (Function objFunction = new Function())
            {
                //Query

                string strSQL = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // The window starts on the date eight hours ago: at 03:00 that date is yesterday,
                // giving yesterday 08:00 to today 07:59, while at 09:00 it is today, giving today
                // 08:00 to tomorrow 07:59.
                string strSQL_Statement = string.Format(strSQL,
                                                             DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //0
                                                            , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1
                                                            , SqlNumber(equid) //2
                                                            , SqlNumber(report_type) //3
                                                            );

                dt = objFunction.SQL_DataTable(strSQL_Statement);
                if (dt.Rows.Count > 0)
                {
                    // DBNull.ToString() gives an empty string, which is what reaches the caller
                    // when no round exists yet.
                    result = dt.Rows[0]["total"].ToString();

                }
                objFunction.closeconnection();
                
           

            }

            // Return result ColumnName
            return result;
        }

        /// <summary>
        /// Removes one round of the production day's inputs and then closes the gap it leaves so
        /// round numbers stay 1 to n; the returned text is whatever ExecSQLStatement gives for the
        /// renumbering statement, not for the delete.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string deleteinput(string equid, string report_type,string round_input)
        {
            // Create return success result flag
            string result = string.Empty;
            DataTable dt = new DataTable();
            // Create objFunction instance
            string rtn = string.Empty;


            using (Function objFunction = new Function())
            {
                //Query

                string strSQL = "delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // The join to InspectionItem is needed because report_type lives on the item, so
                // only inputs of this report type's items in the chosen round are deleted.
                string strSQL_Statement = string.Format(strSQL,
                                                                DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //0
                                                               , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1
                                                               , SqlNumber(equid) //2
                                                               , SqlNumber(report_type) //3
                                                               , SqlNumber(round_input) //4
                                                               );
                
                // The delete must run before the renumbering, because the renumbering reads the
                // rounds that are left.
                rtn = objFunction.ExecSQLStatement(strSQL_Statement);

                //renumber rounds
                strSQL = "update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'\t) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";
                // ROW_NUMBER over the distinct remaining round numbers maps them to 1, 2, 3 in
                // order: with rounds 1, 2 and 3 and round 2 deleted, old round 3 becomes 2. Rows
                // are matched on old round and equipment and limited to items of this report type,
                // so other report types keep their numbers.
                strSQL_Statement = string.Format(strSQL,
                                                                DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //0
                                                               , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1
                                                               , SqlNumber(equid) //2
                                                               , SqlNumber(report_type) //3
                                                               );

                rtn = objFunction.ExecSQLStatement(strSQL_Statement);

                objFunction.closeconnection();

            }

            // Return result ColumnName
            return rtn;
        }


        // Method declaration.
        [System.Web.Services.WebMethod()]
        public static string getresultdatainput(string user, string input_round, string report_type, string equid)
        {
            // Loads the answers of one round for the equipment and report type, ordered by
            // inspectid, and returns them as DataSet XML; howcheck is converted to varchar(1024),
            // which cuts longer text at 1024 characters.
            DataSet ds = new DataSet();
            // Create return success result flag
            string result = string.Empty;

            // Create objFunction instance
            using (Function objFunction = new Function())
            {
                string strSQL = "select distinct a.round_input,a.resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input={3} and b.report_type={4} and a.equid=@equid   order by b.inspectid "; // 0
                string strSQL_Statement = string.Format(strSQL,
                                                            user //0
                                                         , DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1
                                                         , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //2
                                                         , SqlNumber(input_round) //3
                                                         , SqlNumber(report_type) //4
                                                         );

                // equid travels as the @equid parameter and is compared as given, while the date
                // window, round and report type are formatted into the statement text.
                ds = objFunction.SQL_DataSet(strSQL_Statement, new SqlParameter("@equid", equid));
                objFunction.closeconnection();
            }


            // Return result ColumnName
            return ds.GetXml();
        }


        /// <summary>
        /// Saves one item's answer for the current production day. parahd is Base64 of UTF-8 text
        /// split on '|' into inspectid, resultstatus, user, docno, shift name, lotno and insp_piz
        /// at positions 0 to 6; the row is updated when the item already has a draft (insp_status
        /// '0') for this equipment in the window, otherwise a new row is inserted in the next
        /// round.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string savedetail(string parahd)
        {
            // Create return success result flag
            string result = string.Empty;
            string newid = string.Empty;
            string roundno = string.Empty;

            // The lock makes savedetail calls that take the same lock object run one at a time, so
            // two saves in this process cannot both read the same MAX(inspidid) before either
            // inserts.
            lock (InspectionInputId.Lock)
            using (Function objFunction = new Function())
            {
                // A malformed Base64 string throws FormatException here, before the try block is
                // entered.
                byte[] base64EncodedBytes = System.Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);

                // Fewer than seven fields makes one of the indexes below throw
                // IndexOutOfRangeException before any statement runs, and the catch rethrows it,
                // so nothing is written.
                string[] result_para = decodedString.Split('|');
                try
                {

                    string inspectid = SqlText(result_para[0].ToString());
                    string equid = string.Empty;
                    string partnumber = string.Empty;
                    string lamp = string.Empty;
                    string itemno = string.Empty;
                    string itemname = string.Empty;
                    string linename = string.Empty;
                    string resultstatus = SqlText(result_para[1].ToString());
                    string resultnumber = string.Empty;
                    string insp_piz = SqlText(result_para[6].ToString());
                    string lotno = SqlText(result_para[5].ToString());
                    string serialnumber = string.Empty;
                    string create_user = SqlText(result_para[2].ToString());
                    string toolname = string.Empty;
                    string docno = result_para[3].ToString();
                    string shift = string.Empty;
                    string model = string.Empty;
                    string shift_name = SqlText(result_para[4].ToString());
                    string input_round = string.Empty;

                    // Only "D" maps to shift 1; any other shift name, including an empty one, is
                    // stored as shift 2.
                    if (shift_name == "D")
                    {
                        shift = "1";
                    }
                    else
                    {
                        shift = "2";
                    }

                    //get inspectid & itemno
                    string strSQLselectitem = string.Format(" select a.*,c.* from \t InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid   Where inspectid={0} ", SqlNumber(inspectid));

                    // Item, equipment and line-group columns come from the first matching row; if
                    // inspectid matches no item, equid and the other copied values stay empty and
                    // docno keeps the value sent by the client.
                    DataTable dt_select2 = objFunction.SQL_DataTable(strSQLselectitem.ToString());

                    if (dt_select2.Rows.Count > 0)
                    {
                        itemno = SqlText(dt_select2.Rows[0]["itemno"].ToString());
                        itemname = SqlText(dt_select2.Rows[0]["itemname"].ToString());
                        equid = SqlText(dt_select2.Rows[0]["equid"].ToString());
                        partnumber = SqlText(dt_select2.Rows[0]["partnumber"].ToString());
                        lamp = dt_select2.Rows[0]["lamp"].ToString();
                        linename = dt_select2.Rows[0]["linename"].ToString();
                        docno = dt_select2.Rows[0]["docno"].ToString();
                        model = dt_select2.Rows[0]["model"].ToString();
                    }

                   

                    //round
                    string strSQLround = "select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  ";
                    // The next round is one past the highest round already submitted (insp_status
                    // 'W') for the equipment in the window: with rounds 1 and 2 submitted, a new
                    // draft goes to round 3. Drafts still in status '0' are not counted, so every
                    // draft saved before the next submit gets the same round number.
                    string strSQL_Statementround = string.Format(strSQLround
                                                             , DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //0
                                                             , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1 
                                                             , equid //2
                                                             , create_user //3 
                                                             );
                    DataTable dt_selectround = objFunction.SQL_DataTable(strSQL_Statementround.ToString());
                    if (dt_selectround.Rows.Count > 0)
                    {
                        // MAX over no rows gives NULL, seen here as an empty string, so the first
                        // round of the production day is 1.
                        if (dt_selectround.Rows[0]["round_input"].ToString().Length == 0)
                        {
                            input_round = "1";
                        }
                        else
                        {
                            input_round = ((Int32.Parse(dt_selectround.Rows[0]["round_input"].ToString())) + 1).ToString();
                        }
                    }
                    // Also covers an empty result table, so input_round is never empty when it is
                    // written unquoted into the insert.
                    if (input_round.Length == 0)
                    {
                        input_round = "1";
                    }

                    // newid is always empty at this point, so a new inspidid is always computed as
                    // MAX(inspidid)+1, or 1 when the column has no values; it is used on insert
                    // and inside idrefno.
                    if (newid.Length == 0)
                    {

                        // Temp for code substitute
                        string strTmpColumnName = string.Empty;
                        // Generate only new code
                        string strSQLSelect = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput ");
                        DataTable dt_select = objFunction.SQL_DataTable(strSQLSelect.ToString());
                        if (dt_select.Rows.Count == 0)
                        {
                            strTmpColumnName = "1";

                        }
                        else
                        {
                            foreach (DataRow dr in dt_select.Rows)
                            {
                                if (dr[0].ToString() == "")
                                {
                                    strTmpColumnName = "1";
                                }
                                else
                                {
                                    strTmpColumnName = (Int32.Parse(dr[0].ToString()) + 1).ToString();
                                }

                            }
                        }

                        // Assign to return parameter
                        newid = strTmpColumnName;


                    }

                    string datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    string inspectiondate = string.Empty;


                    // Both hour ranges store the current local time, so a save between 00:00 and
                    // 07:59 keeps today's calendar date yet still falls inside the window that
                    // began at 08:00 the previous day.
                    int nowHour = DateTime.Now.Hour;
                    if (nowHour >= 0 && nowHour < 8)
                    {

                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    else
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }

                    // idrefno joins the new id, the item id and today's calendar date with '|';
                    // saveall later updates drafts by this value.
                    string idrefno = newid + '|'+ inspectid+'|' + DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));



                    // Looks for an existing draft of this item and equipment in the window; if
                    // several exist, only the first row returned is updated.
                    string strSQLfind = "select inspidid from \tInspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    string strSQL_Statementfind = string.Format(strSQLfind
                                                             , DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //0
                                                            , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1
                                                             , equid //2
                                                             , SqlNumber(inspectid) //3 
                                                             );
                    DataTable dt_find = objFunction.SQL_DataTable(strSQL_Statementfind);



                    // Updating keeps the row's inspidid and round_input but overwrites its answer,
                    // update user, timestamps and idrefno, so a re-answered item stays in its
                    // round.
                    if (dt_find.Rows.Count > 0)
                    {
                        //update

                        string strSQLupdate = " update InspectionInput SET equid='" + equid + "',inspectid='" + inspectid + "',itemno='" + itemno + "',itemname='" + itemname + "', partnumber= '" + partnumber
                                                   + "',inspectiondate= '" +inspectiondate + "',inspectiontype= '3',resultstatus= '" + resultstatus + "',flagdel=0,Update_user= '" + create_user + "',Update_Datetime= '" + datetime + "',insp_status='0'"
                                                   + ",shift_id=" + shift +
                                                   ",shift_name='" + shift_name + "',idrefno='"+ idrefno + "',insp_piz='" + insp_piz + "'"
                                                   + ",toolname='" + toolname + "',serialnumber='" + serialnumber + "',lotno='" + lotno
                                                   + "' Where inspidid= '" + SqlText(dt_find.Rows[0][0].ToString()) + "' ";

                        string strSQL_Statement = string.Format(strSQLupdate);
                        result = objFunction.ExecSQLStatement(strSQL_Statement.ToString());


                    }
                    else
                    {
                        //insert
                        string strSQLinsert = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status"
                                                        + ",shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input)"
                                                        + " VALUES ('" + newid + "','" + equid + "','" + inspectid + "', '" + itemno + "','" + itemname + "','" + partnumber + "','"
                                                        + inspectiondate + "','3','" + resultstatus + "',0,'" + create_user + "','" + datetime + "','0'," + shift + ",'" + shift_name + "','"
                                                        + idrefno + "','" + insp_piz + "','" + toolname + "','" + serialnumber + "','" + lotno + "'," + input_round + ")";
                        // The insert records create_user and create_datetime, sets status '0' so
                        // saveall can find the row, and writes shift_id and input_round unquoted
                        // as numbers.
                        string strSQL_Statement = string.Format(strSQLinsert);
                        result = objFunction.ExecSQLStatement(strSQL_Statement.ToString());



                    }

                    // closeconnection is reached only when every step succeeds; on an exception
                    // the using block still disposes objFunction.
                    objFunction.closeconnection();

                }
                catch // Catch the exception. (Must Catch the Exception.)
                {
                    throw;
                }
            }
            // result holds whatever ExecSQLStatement returned for the update or the insert.
            return result;
        }

        /// <summary>
        /// Returns one page of the items of an equipment and report type as DataSet XML, each row
        /// also carrying flags for today: Monday, holiday, day of month, whether weekly and monthly
        /// items already have input, and the highest round of the production day.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string getinspectiondetail(string equid,string report_type, string currentpage)
        {
            // Create objFunction instance
            int perpage = 5; // จำนวนรายการต่อหน้า
            DataSet ds;

            string holiday = "N";
            string monday = "N";
            string weeklystatus = "N";
            string monthlystatus = "N";

            using (Function objFunction = new Function())
            {
                //Weekly check
                string strSQL = " select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid={1} and a.report_type={2} and a.freqid in (3)  and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (  select listday from listdate_of_year('{0}-01-01')  Where weekno in (   select datepart(week, GETDATE()))  and listday <= GETDATE() ) ";
                // weeklystatus is Y when an item with freqid 3 has an input on a day that
                // listdate_of_year for this year places in the current week number, up to today;
                // the test on b.inspectiondate leaves out items that have no input row.
                string strSQL_Statement = string.Format(strSQL
                                                      , DateTime.Now.ToString("yyyy", new CultureInfo("en-US")) //0
                                                      , SqlNumber(equid) //1
                                                      , SqlNumber(report_type) //2
                                                      );
                DataTable objWeeklystatus = objFunction.SQL_DataTable(strSQL_Statement.ToString());
                if (objWeeklystatus.Rows.Count > 0)
                {
                    weeklystatus = "Y";

                }

                //Monthly check
                strSQL_Statement = string.Format(" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid={0} and a.report_type={1} and a.freqid in (4)   and month(b.inspectiondate) = month(GETDATE())   and year(b.inspectiondate) = year(GETDATE())"
                                                      , SqlNumber(equid) //0
                                                      , SqlNumber(report_type) //1
                                                      );
                // monthlystatus is Y when an item with freqid 4 has an input in the current
                // calendar month and year; this check uses the calendar month, not the 08:00
                // production day.
                DataTable objMonthlystatus = objFunction.SQL_DataTable(strSQL_Statement.ToString());
                if (objMonthlystatus.Rows.Count > 0)
                {
                    monthlystatus = "Y";

                }


                strSQL = "select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";
                // holiday is Y when today is among the weekend days from listweekend_of_year or an
                // active DayOff entry (flagdel=0); dates are compared as yyyy-mm-dd text built
                // from style 102, so the time of day is ignored.
                strSQL_Statement = string.Format(strSQL
                                                    , DateTime.Now.ToString("yyyy", new CultureInfo("en-US")) //0
                                                      );
                DataTable objholiday = objFunction.SQL_DataTable(strSQL_Statement.ToString());
                if (objholiday.Rows.Count > 0)
                {
                    holiday = "Y";

                }


                strSQL = "select * from \tlistdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";
                // monday is Y when listdate_of_year lists today with listdayname Monday.
                strSQL_Statement = string.Format(strSQL
                                                    , DateTime.Now.ToString("yyyy", new CultureInfo("en-US")) //0
                                                      );
                DataTable objMonday = objFunction.SQL_DataTable(strSQL_Statement.ToString());
                if (objMonday.Rows.Count > 0)
                {
                    monday = "Y";

                }



                string totalpage = string.Empty;

                //count total page
                string strSQLtotalpage = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // Same production-day maximum round as gettotalinput; a missing value becomes "0"
                // below so every row carries a number.
                string strSQL_Statementtotalpage = string.Format(strSQLtotalpage
                                                         , DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //0
                                                         , DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //1
                                                         , SqlNumber(equid) //2
                                                         , SqlNumber(report_type) //3
                                                         );

                DataTable dttotalpagedetail = objFunction.SQL_DataTable(strSQL_Statementtotalpage.ToString());
                
                if (dttotalpagedetail.Rows.Count > 0)
                {
                    totalpage = dttotalpagedetail.Rows[0]["total"].ToString();

                }

                if (totalpage.Length==0)
                {
                    totalpage = "0";
                }


                // Return result ColumnName and data
                strSQL = "select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage, c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where  a.equid={0} and report_type={1} ) as temp WHERE seqno BETWEEN ({7} - 1) * {8} + 1 AND {7} * {8} ";

                // Paging uses seqno from ROW_NUMBER over inspectid with perpage 5: page 2 keeps
                // seqno 6 to 10 because (2-1)*5+1 = 6 and 2*5 = 10. A non-numeric currentpage
                // becomes NULL and returns no rows. The flags and totalpage are repeated as
                // constant columns in every row, and monthstatus is today's day of month as text.
                strSQL_Statement = string.Format(strSQL
                                                        , SqlNumber(equid) //0
                                                        , SqlNumber(report_type) //1
                                                        , monday //2
                                                        , holiday //3
                                                        , weeklystatus //4
                                                        , monthlystatus //5
                                                        , totalpage //6
                                                        , SqlNumber(currentpage) //7
                                                        , perpage //8  
                                                        );
                ds = objFunction.SQL_DataSet(strSQL_Statement.ToString());

                objFunction.closeconnection();

            }

            return ds.GetXml();
        }

        [System.Web.Services.WebMethod()]
        public static string sendmail(string partnumber)
        {
            try
            {
                // Looks up the approvers for the part number and mails them an approval request;
                // any exception from either call is swallowed, so the caller always gets an empty
                // string and cannot tell whether mail was sent.
                string users = clsControlUI.getuserapprove("1", "3", partnumber);
                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", users, "3");
            }
            catch { }
            return "";
            
        }

        /// <summary>
        /// Submits the current shift's drafts for one item: parahd decodes like savedetail's but
        /// holds inspectid, notice, user id and insp_piz at positions 0 to 3, and every draft row
        /// (insp_status '0') of that item in the window gets the notice, insp_piz and status 'W'.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string saveall(string parahd)
        {
            // Create return success result flag
            string result = string.Empty;
            string idrefno = string.Empty;

            using (Function objFunction = new Function())
            {
                byte[] base64EncodedBytes = System.Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);

                string[] result_para = decodedString.Split('|');
                try
                {

                    string inspectid = result_para[0].ToString();
                    string notice = SqlText(result_para[1].ToString());
                    string userid = result_para[2].ToString();
                    string insp_piz = SqlText(result_para[3].ToString());
                 

               
                    //update result all of the current shift
                    string strSQLselect = string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' "
                                                        ,
                                                        SqlNumber(inspectid), //0
                                                        userid, //1
                                                        DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), //2
                                                        DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")) //3
                                                        );


                    DataTable dt_select = objFunction.SQL_DataTable(strSQLselect.ToString());

                    // Each matching idrefno is updated separately; because savedetail counts
                    // rounds from 'W' rows, the next save after this starts a new round. When no
                    // draft exists nothing is updated and an empty string is returned; otherwise
                    // result holds the last update's return value.
                    foreach (DataRow dr in dt_select.Rows)
                    {

                        idrefno = SqlText(dr[0].ToString());


                        string strSQLupdate = string.Format(" update InspectionInput SET notice= '" + notice + "',insp_piz='" + insp_piz + "',insp_status='W'"
                                                       + "  Where idrefno= '" + idrefno + "' and insp_status='0' ");
                        result = objFunction.ExecSQLStatement(strSQLupdate.ToString());





                    }

                    objFunction.closeconnection();

                }
                catch // Catch the exception. (Must Catch the Exception.)
                {
                    throw;
                }
            }
            return result;
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Sends the user back to Condition_check with the same para query value; if para is
            // absent, Request["para"] is null and calling ToString on it throws
            // NullReferenceException.
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }





      
    }
}
