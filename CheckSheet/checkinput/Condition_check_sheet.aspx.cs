/*
 * Code-behind for a check sheet input page whose static web methods read and write inspection
 * answers in InspectionInput joined to InspectionItem. Each method opens an FcSql.Function, builds
 * SQL by formatting text with values passed through SqlNumber or SqlText, and closes the
 * connection before returning. Most queries are limited to a production day from 08:00 to 07:59
 * next morning, found by shifting the current time back eight hours. savedetail stores one answer
 * per item with insp_status '0', saveall turns those rows to 'W', and round_input numbers
 * successive passes over the sheet, which deleteinput removes and renumbers.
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
using System.Data.SqlClient;
using System.Globalization;
namespace CheckSheet.checkinput
{
    public partial class Condition_check_sheet : System.Web.UI.Page
    {
        /// <summary>
        /// The page does no server work on load; its data comes from the static web methods below.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // The incoming para value is passed back unchanged; if the request has no para,
            // ToString is called on null and throws.
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil; null stays null, which string concatenation then writes as
        /// nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the caller's own text, not a reformatted number, when it parses as an
        /// invariant-culture float, otherwise the SQL word NULL; so "12" stays 12 while "abc"
        /// becomes NULL, and a comparison such as equid=NULL then matches no rows.
        /// </summary>
        private static string SqlNumber(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? value : "NULL";
        }

        /// <summary>
        /// Returns the highest round_input recorded for this equipment and report type in the
        /// current production day, as text.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string gettotalinput(string equid, string report_type)
        {
            string outValue = string.Empty;
            DataTable resultTable = new DataTable();

            using (FcSql.Function fc = new FcSql.Function())
            {
                string SQLChk = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                string QueryString;
                // The window is built from now minus eight hours: at 03:00 on the 10th that is
                // 19:00 on the 9th, giving '9th 08:00' to '10th 07:59'; at 09:00 on the 10th it
                // gives '10th 08:00' to '11th 07:59'.
                QueryString = string.Format(SQLChk, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                resultTable = fc.SQL_DataTable(QueryString);
                // MAX over no matching rows still yields one row holding NULL, so the result is an
                // empty string rather than zero.
                if (resultTable.Rows.Count > 0) { outValue = resultTable.Rows[0]["total"].ToString(); }
                fc.closeconnection();
            }

            return outValue;
        }
        /// <summary>
        /// Deletes every answer of one round in the current production day, then renumbers the
        /// remaining rounds so they stay consecutive.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string deleteinput(string equid, string report_type, string round_input)
        {
            string outValue = string.Empty;
            DataTable resultTable = new DataTable();

            using (FcSql.Function fc = new FcSql.Function())
            {
                string SQLSave = "delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                string QueryString;
                QueryString = string.Format(SQLSave, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type), SqlNumber(round_input));
                // This result is overwritten by the renumbering statement below, so only the
                // second statement's result is returned.
                outValue = fc.ExecSQLStatement(QueryString);

                // The inner query lists the distinct remaining rounds and numbers them in order;
                // with rounds 1, 2 and 3 and round 2 deleted, rounds 1 and 3 get numbers 1 and 2,
                // so round 3 becomes 2. The inspectid filter keeps rows of other report types on
                // the same equipment untouched.
                string SQLSavedOrder = "update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'	) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";
                       
                QueryString = string.Format(SQLSavedOrder, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                outValue = fc.ExecSQLStatement(QueryString);

                fc.closeconnection();
            }

            return outValue;
        }
        /// <summary>
        /// Returns, as DataSet XML, every item of one report type with the answer recorded for it
        /// in the given round of the current production day.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getresultdatainput(string user,string input_round,string report_type,string equid)
        {
            
            DataSet resultSet = new DataSet();

            using (FcSql.Function fc = new FcSql.Function())
            {
                // For input_type '1' the stored status text is shown; for other types the numeric
                // resultvalue is returned under the same column name. howcheck is converted to
                // varchar so it can be used with DISTINCT.
                string SQLChk = "select distinct a.round_input,case when b.input_type = '1' then a.resultstatus else a.resultvalue end as resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz   from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input={3} and b.report_type={4} and a.equid=@equid  order by b.inspectid ";
                string QueryString;
                QueryString = string.Format(SQLChk, user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(input_round), SqlNumber(report_type));
                // Unlike the other values, equid is bound as the @equid parameter instead of being
                // formatted into the text.
                resultSet = fc.SQL_DataSet(QueryString, new SqlParameter("@equid", equid));
                fc.closeconnection();
            }

            return resultSet.GetXml();
        }

        /// <summary>
        /// Saves one item's answer: parahd is Base64 of UTF-8 text split on '|', with fields
        /// inspectid, answer, user, remark, shift name, lot number and insp_piz in positions 0 to
        /// 6; fewer than seven fields throws IndexOutOfRangeException.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string savedetail(string parahd)
        {

            string outValue = string.Empty;
            string paramCloseWork = string.Empty;
            string newid = string.Empty;
            
            // Holding the lock for the whole save means two saves in this process cannot both read
            // the same highest inspidid before either inserts its row.
            lock (InspectionInputId.Lock)
            using (FcSql.Function fc = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(parahd);
                String decodedString = System.Text.Encoding.UTF8.GetString(data);

                string[] datasplit = decodedString.Split('|');
                try
                {

                    string inspectid = datasplit[0].ToString();
                    string lamp = string.Empty;
                    string linename = string.Empty;
                    string equid = string.Empty;
                    string itemno = string.Empty;
                    string itemname = string.Empty;
                    string partnumber = string.Empty;
                    string answer = datasplit[1].ToString();
                    string insp_piz = datasplit[6].ToString();
                    string toolname = string.Empty;
                    string serialnumber = string.Empty;
                    string Create_User = datasplit[2].ToString();
                    string docno = string.Empty;
                    string model = string.Empty;
                    string remark = datasplit[3].ToString();
                    string resultstatus = string.Empty;
                    string shiftname = datasplit[4].ToString();
                    string lotno = datasplit[5].ToString();
                    string _round_input = string.Empty;
                    double min = 0.0;
                    double max = 0.0;

                    string  shift_id;
                    // Any shift name other than "D", including an empty one, is stored as shift 2.
                    if (shiftname == "D")
                    {
                        shift_id = "1";
                    }
                    else
                    {
                        shift_id = "2";
                    }

                    // Item details, including equid, are read from the item's own row rather than
                    // taken from the client; if no row matches, they stay empty and both limits
                    // stay 0.
                    string vSQLListing11 = string.Format(" select a.*,c.* from " +
                            "	 InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid " +
                            "  Where inspectid={0} ", SqlNumber(inspectid));
                    DataTable dt4 = fc.SQL_DataTable(vSQLListing11.ToString());
                    if (dt4.Rows.Count > 0) {

                        itemno = dt4.Rows[0]["itemno"].ToString();
                        itemname = dt4.Rows[0]["itemname"].ToString();
                        equid = dt4.Rows[0]["equid"].ToString();
                        partnumber = dt4.Rows[0]["partnumber"].ToString();
                        lamp = dt4.Rows[0]["lamp"].ToString();
                        linename = dt4.Rows[0]["linename"].ToString();
                        docno = dt4.Rows[0]["docno"].ToString();
                        model = dt4.Rows[0]["model"].ToString();
                        // An empty or non-numeric criterion leaves that limit at 0.
                        try
                        {
                            min = double.Parse(dt4.Rows[0]["criteriamin"].ToString());
                        }
                        catch
                        {

                        }
                        try
                        {
                            max = double.Parse(dt4.Rows[0]["criteriamax"].ToString());
                        }
                        catch
                        {

                        }

                    }

                    try
                    {
                        // A numeric answer inside the inclusive range is OK, otherwise NG; with
                        // limits 10 and 20, an answer of 15 gives OK and 25 gives NG. A
                        // non-numeric answer such as OK jumps to the catch, where the text itself
                        // becomes the status and the stored value is 0.
                        if (min <= double.Parse(answer) && double.Parse(answer) <= max)
                        {
                            resultstatus = "OK";
                        }
                        else
                        {
                            resultstatus = "NG";
                        }
                    }
                    catch {
                        resultstatus = answer;
                        answer = "0";
                    }

                    //-- หาค่า INPUT ROUND
                    string SQLChk = "select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  ";
                    string QueryString;
                    // The new round is one more than the highest round already submitted ('W') for
                    // this equipment in the production day, so answers saved before saveall all
                    // share the same round; a highest round of 2 gives 3.
                    QueryString = string.Format(SQLChk, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), equid, Create_User);
                    DataTable dtround = fc.SQL_DataTable(QueryString.ToString());
                    if (dtround.Rows.Count > 0)
                    {
                        // A NULL maximum, meaning no submitted round yet today, starts at round 1.
                        if (dtround.Rows[0]["round_input"].ToString().Length == 0)
                        {
                            _round_input = "1";
                        }
                        else {
                            _round_input = (int.Parse(dtround.Rows[0]["round_input"].ToString()) + 1).ToString();
                        }
                    }

                    // Also starts at round 1 if the query returned no rows at all.
                    if (_round_input.Length == 0) {
                        _round_input = "1";
                    }

                    if (newid.Length == 0)
                    {
                        string key = string.Empty;
                        string id = string.Empty;
                        // The new inspidid is the highest over the whole table, converted to int,
                        // plus one; a maximum of 41 gives 42, and an empty table yields NULL and
                        // so id 1.
                        string SQL20 = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput ");
                        DataTable ResTable20 = fc.SQL_DataTable(SQL20.ToString());
                        if (ResTable20.Rows.Count == 0)
                        {
                            id = "1";
                        }
                        else
                        {
                            foreach (DataRow item in ResTable20.Rows)
                            {
                                if (item[0].ToString() == "")
                                {
                                    id = "1";
                                }
                                else
                                {
                                    id = (int.Parse(item[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        newid = id;
                    }

                    string updatedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    string inspectiondate = string.Empty;
                    var timePart = DateTime.Now.Hour;
                    // Both branches format the current local time the same way, so a row saved at
                    // 03:00 carries that calendar date and still falls inside the previous day's
                    // 08:00 to 07:59 window.
                    if (timePart >= 00 && timePart < 08)
                    {
                        inspectiondate = string.Format("{0} {1}"
                            , DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                            , DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US")));
                    }
                    else
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }

                    // idrefno joins the new id, the item id and today's calendar date with '|';
                    // saveall later uses it to find the rows to submit.
                    string idrefno = newid + '|' + inspectid + '|' + DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));
                    // Looks for an unsubmitted ('0') row for this item and equipment in the
                    // production day, so answering an item again before submitting replaces the
                    // earlier answer instead of adding a second row.
                    string SQLChk2 = "select inspidid from 	InspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    QueryString = string.Format(SQLChk2, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), equid, SqlNumber(inspectid));
                    DataTable dt2 = fc.SQL_DataTable(QueryString);
                    if (dt2.Rows.Count > 0)
                    {
                        // The update keeps the row's inspidid and round_input but rewrites idrefno
                        // with the id computed above; answer is written unquoted, which is why
                        // text answers were replaced by 0.
                        SQLChk2 =  " update InspectionInput SET equid='" + SqlText(equid) + "',inspectid='" + SqlText(inspectid) + "',itemno='" + SqlText(itemno) + "',itemname='" + SqlText(itemname) + "', partnumber= '" + SqlText(partnumber) + "',inspectiondate= '" + inspectiondate + "',inspectiontype= '3'," +
                            "resultstatus= '" + SqlText(resultstatus) + "',resultvalue=" + answer + ",flagdel=0,Update_user= '" + SqlText(Create_User) + "',Update_Datetime= '" + updatedate + "',insp_status='0',shift_id=" + shift_id + ",shift_name='" + SqlText(shiftname) + "',idrefno='" +
                            SqlText(idrefno) + "',insp_piz='" + SqlText(insp_piz) + "',toolname='" + toolname + "',serialnumber='" + serialnumber + "',lotno='" + SqlText(lotno) + "' Where inspidid= '" + dt2.Rows[0][0].ToString() + "' ";

                        QueryString = string.Format(SQLChk2);
                        outValue = fc.ExecSQLStatement(QueryString.ToString());
                    }
                    else
                    {
                        // A new row starts unsubmitted with status '0', type 3, flagdel 0 and the
                        // round found above.
                        SQLChk2 = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" +
                            newid + "','" + SqlText(equid) + "','" + SqlText(inspectid) + "', '" + SqlText(itemno) + "','" + SqlText(itemname) + "','" + SqlText(partnumber) + "','" + inspectiondate + "','3','" + SqlText(resultstatus) + "',0,'" + SqlText(Create_User) + "','" + updatedate + "','0'," + shift_id + ",'" + SqlText(shiftname) + "','" + SqlText(idrefno) + "','" + SqlText(insp_piz) + "','" + toolname + "','" + serialnumber + "','" + SqlText(lotno) + "'," + _round_input+","+ answer + ")";
                        QueryString = string.Format(SQLChk2);
                        outValue = fc.ExecSQLStatement(QueryString.ToString());
                    }
                     fc.closeconnection();

                }
                catch
                {
                    // Rethrowing lets the caller see the failure; the using block still disposes
                    // the connection object.
                    throw;
                }



            }

            // Returns the result of whichever update or insert ran.
            return outValue;

        }

       

        /// <summary>
        /// Returns one page of the equipment's items as DataSet XML, each row carrying flags for
        /// weekly and monthly input, holiday, Monday and the day's highest round.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getinspectiondetail(string equid,string report_type,string currentpage)
        {
            
            // Five items per page; the SQL pages by seqno.
            int pageSize = 5;
            DataSet resultSet ;
            string holidaystatus = "N";
            string ismonday = "N";
            string weekstatus = "N";
            string monthstatus = "N";
            using (FcSql.Function fc = new FcSql.Function())
            {
                //day
                string SQLChk = " select * from " +
                    "  InspectionItem " +
                    " as a left outer join " +
                    " InspectionInput " +
                    "  as b on a.inspectid=b.inspectid" +
                    "  where a.equid={1} and a.report_type={2} and a.freqid in (3) " +
                    " and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in " +
                    "	( " +
                    " select listday from listdate_of_year('{0}-01-01')" +
                    " Where weekno in " +
                    "  (" +
                    "   select datepart(week, GETDATE()))" +
                    "  and listday <= GETDATE()) ";

                // weekstatus becomes Y when any weekly item (freqid 3) has an input dated in the
                // current week of this year up to today; the WHERE test on b.inspectiondate means
                // only items with a matching input count.
                string QueryString = string.Format(SQLChk, DateTime.Now.ToString("yyyy", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                DataTable dt2 = fc.SQL_DataTable(QueryString.ToString());
                if (dt2.Rows.Count > 0) { weekstatus = "Y"; }

                SQLChk = " select * from " +
                    "  InspectionItem " +
                    " as a left outer join " +
                    " InspectionInput " +
                    "  as b on a.inspectid=b.inspectid " +
                    "   where a.equid={0} and a.report_type={1} and a.freqid in (4) " +
                    "   and month(b.inspectiondate) = month(GETDATE()) " +
                    "   and year(b.inspectiondate) = year(GETDATE())";

                // monthstatus becomes Y when any monthly item (freqid 4) has an input in the
                // current calendar month.
                QueryString = string.Format(SQLChk, SqlNumber(equid), SqlNumber(report_type));
                DataTable dt3 = fc.SQL_DataTable(QueryString.ToString());

                if (dt3.Rows.Count > 0) { monthstatus = "Y"; }

                SQLChk = "select * from ("
                      + "  select listday from listweekend_of_year('{0}-01-01') " 
                    +" union " 
                    + " select dayoff from DayOff Where flagdel=0 " 
                    +" ) as temp " 
                    + "  where listday>='{0}-01-01' "  
                    +"  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";
                    // holidaystatus becomes Y when today is a weekend day from listweekend_of_year
                    // or a DayOff date not flagged as deleted.
                    QueryString = string.Format(SQLChk, DateTime.Now.ToString("yyyy", new CultureInfo("en-US")));
                 DataTable dt6 = fc.SQL_DataTable(QueryString.ToString());
                if (dt6.Rows.Count > 0) { holidaystatus = "Y"; }


                SQLChk = "select * from 	listdate_of_year('{0}-01-01') where listdayname='Monday' " +
                   " and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";
                // ismonday becomes Y when today's date is listed with the day name Monday.
                QueryString = string.Format(SQLChk, DateTime.Now.ToString("yyyy", new CultureInfo("en-US")));
                DataTable dt7 = fc.SQL_DataTable(QueryString.ToString());
                if (dt7.Rows.Count > 0) { ismonday = "Y"; }

                string totalpage = string.Empty;

                totalpage = string.Empty;
                string SQLChk3 = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                string QueryString3;
                // Same production-day round count as gettotalinput; an empty result is sent as
                // "0".
                QueryString3 = string.Format(SQLChk3, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                DataTable resultTable3 = fc.SQL_DataTable(QueryString3);
                if (resultTable3.Rows.Count > 0) { totalpage = resultTable3.Rows[0]["total"].ToString(); }
                if (totalpage.Length == 0) { totalpage = "0"; }

                string vSQLListing = string.Empty;
                
                // The flags are repeated as constant columns on every row; the monthly flag goes
                // out as inputmonth, while the column named monthstatus holds today's day of the
                // month. Page 2 with five items per page selects seqno 6 to 10; a non-numeric page
                // becomes NULL and returns no rows. criteria shows criteriatext when both limits
                // are 0, otherwise min-max.
                vSQLListing += string.Format("select * from" +
                "(select " + 
                "Row_Number() over (order by inspectid) as seqno," + 
                "'{2}' as mondaystatus," + 
                "'{3}' as holidaystatus," +
                "convert(varchar(2),Day(GETDATE())) as monthstatus," +
                "'{4}' as inputweek," +
                "'{5}' as inputmonth, " + 
                "'{6}' as totalpage,c.itemname+'<br/>'+cast(howcheck as varchar) as detail_std,case when criteriamin=0 and criteriamax=0 then criteriatext else convert(varchar(10),criteriamin)+'-'+convert(varchar(10),criteriamax) end as criteria,c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where " +
                " a.equid={0} and report_type={1} " +
                " ) " +
                " as temp WHERE seqno BETWEEN ({7} - 1) *{8} + 1 AND {7} * {8} "
                , SqlNumber(equid), SqlNumber(report_type), ismonday, holidaystatus, weekstatus, monthstatus, totalpage, SqlNumber(currentpage), pageSize);

                resultSet = fc.SQL_DataSet(vSQLListing.ToString());
                
                fc.closeconnection();
            }
            return resultSet.GetXml();

            
            
        }


        /// <summary>
        /// Gets the approvers for the part number and emails them a fixed approval request; any
        /// exception is swallowed, and the result is always an empty string.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string sendmail(string partnumber)
        {
            //-- ดึงข้อมูลส่งอีเมล์
            try
            {
                string resulttag;

                resulttag = clsControlUI.getuserapprove("1", "3", partnumber);
                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", resulttag, "3");
            }
            catch
            {

            }

            return "";


        }


        /// <summary>
        /// Submits the sheet for one item: parahd is Base64 of UTF-8 text split on '|', holding
        /// inspectid, notice, user and insp_piz in positions 0 to 3.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string saveall(string parahd)
        {

            string outValue = string.Empty;
            string idrefno = string.Empty;

           
            using (FcSql.Function fc = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(parahd);
                String decodedString = System.Text.Encoding.UTF8.GetString(data);

                string[] datasplit = decodedString.Split('|');
                try
                {

                    string inspectid = datasplit[0].ToString();
                    string notice = datasplit[1].ToString();
                    string userid = datasplit[2].ToString();
                    string insp_piz =datasplit[3].ToString();
                    // Finds this item's unsubmitted rows in the current production day.
                    string SQLListdata = string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", SqlNumber(inspectid), userid, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US"))); DataTable dt2 = fc.SQL_DataTable(SQLListdata.ToString());
                    foreach (DataRow item in dt2.Rows)
                    {
                        idrefno = item["idrefno"].ToString();
                        // Moving a row to 'W' adds it to the rounds that savedetail counts, so the
                        // next answer saved after this starts a new round.
                        string SQLChk2 = string.Format(" update InspectionInput SET notice= '" + SqlText(notice) + "',insp_piz='" + SqlText(insp_piz) + "',insp_status='W'  Where idrefno= '" + SqlText(idrefno) + "' and insp_status='0' ");
                        // Only the last statement's result is kept; with no matching rows the
                        // method returns an empty string.
                        outValue = fc.ExecSQLStatement(SQLChk2.ToString());
                    }

                    fc.closeconnection();
                }
                catch
               {
                   throw;
               }
          }

            return outValue;
            
        }

     
    }
}
