/*
 * Serves a torque check-sheet page whose data work is done by static page methods called from
 * client script, each opening its own FcSql.Function connection and building SQL text. Most
 * queries limit rows to a production day that runs from 08:00 to 07:59 the next morning, found by
 * subtracting eight hours from the current time. savedetail writes one item result as a draft row
 * with insp_status '0', saveall turns an item's drafts into 'W', and those 'W' rows set the next
 * round number that savedetail hands out. gettotalinput, deleteinput and getresultdatainput read
 * or rework those rounds, while getinspectiondetail and get_piz_header feed paged item lists and
 * picture headers.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using System.Web.Services;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Mail;

namespace CheckSheet.checkinput
{
    public partial class Torque_check_sheet : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null comes back as null, which concatenation or string.Format then
        /// turns into an empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Lets a value into SQL only when the whole string is one decimal or exponent number, with
        /// an optional sign and surrounding spaces, and returns it trimmed, e.g. " 12.5 " gives
        /// 12.5. Anything else, including null or empty, becomes the literal NULL, so an equality
        /// filter against it matches no row.
        /// </summary>
        private static string SqlNumber(string value)
        {
            if (value != null && Regex.IsMatch(value, @"^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$"))
            {
                return value.Trim();
            }
            return "NULL";
        }

        /// <summary>
        /// Returns, as text, the highest round number recorded for the equipment and report type in
        /// the current production day. When there are none, MAX yields one row holding NULL, so the
        /// result is an empty string.
        /// </summary>
        [WebMethod]
        public static string gettotalinput(string equid, string report_type)
        {
            string result = string.Empty;
            DataTable dt_input = new DataTable();
            string _strsql = string.Empty;
            using (FcSql.Function _function = new FcSql.Function())
            {

                // {0} and {1} are the production day's start and end dates, so the window runs
                // from {0} 08:00 to {1} 07:59.
                String strsql = @"select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // Worked example: at 03:00 on day D, minus eight hours is 19:00 on day D-1, so the
                // window is D-1 08:00 to D 07:59; at 09:00 on day D it is D 08:00 to D+1 07:59.
                // The en-US culture keeps the dates in Gregorian yyyy-MM-dd form whatever the
                // server culture.
                strsql = string.Format(strsql, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                dt_input = _function.SQL_DataTable(strsql);
                if (dt_input.Rows.Count > 0)
                {
                    result = dt_input.Rows[0]["total"].ToString();
                }
                _function.closeconnection();
            }
            return result;
        }

        /// <summary>
        /// Returns pizlink|page|total for the picture group at the requested 1-based page of a
        /// model and report type, or an empty string when that page does not exist.
        /// </summary>
        [WebMethod]
        public static string get_piz_header(string equid, string report_type, string page,string modelno)
        {
            string result = string.Empty;
            string strpages = string.Empty;
            using (FcSql.Function _function = new FcSql.Function())
            {


                StringBuilder strsql_piz = new StringBuilder();
                // The page total is the count of distinct pizlink values across every item of the
                // model and report type.
                strsql_piz.Append(string.Format("select count(distinct pizlink) as numtotal " +
                 "from InspectionItem as a inner join Equipmentlist as b on a.equid=b.equid " +
                 " inner join LineGroupMaster as c on b.linegroupid = c.linegroupid " +
                 " Where c.model='{0}' and report_type={1}", SqlText(modelno), SqlNumber(report_type)));
                DataTable dt4 = _function.SQL_DataTable(strsql_piz.ToString());
                if (dt4.Rows.Count > 0)
                {
                    strpages = dt4.Rows[0]["numtotal"].ToString();
                }

                StringBuilder strsql_piz2 = new StringBuilder();
                // Groups items by pizlink, orders the groups by their highest inspectid and
                // numbers them from 1, so page 2 selects the group with the second-lowest such id.
                strsql_piz2.Append(string.Format(" select * from (select Row_Number() over (order by idpiz) as id,* from (" +
                       "select max(inspectid) as idpiz ,pizlink from InspectionItem as a inner join Equipmentlist as b on a.equid=b.equid " +
                       " inner join LineGroupMaster as c on b.linegroupid = c.linegroupid Where c.model='{0}' " +
                       " and report_type={1} group by pizlink) as temp) as tmp Where id={2} "
                       , SqlText(modelno), SqlNumber(report_type), SqlNumber(page)));
                DataTable dt3 = _function.SQL_DataTable(strsql_piz2.ToString());
                if (dt3.Rows.Count > 0)
                {
                    // The page value is echoed back exactly as received, not in its trimmed
                    // numeric form.
                    result = dt3.Rows[0]["pizlink"].ToString() + "|" + page+ "|" + strpages;
                }


                _function.closeconnection();
            }

            return result;
        }

        /// <summary>
        /// Removes one round of the current production day for the equipment and report type, then
        /// renumbers the remaining rounds so they run 1, 2, 3 with no gap.
        /// </summary>
        [WebMethod]
        public static string deleteinput(string equid, string report_type, string round_input)
        {
            string result = string.Empty;
            DataTable dt_input = new DataTable();
            string _strsql = string.Empty;
            using (FcSql.Function _function = new FcSql.Function())
            {

                // Deletes every InspectionInput row of that round whose item has the given report
                // type, within the production-day window.
                String strsql = @"delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";

                strsql = string.Format(strsql, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type), SqlNumber(round_input));


                // This result is overwritten by the renumbering's result, and only that second
                // result reaches the caller.
                result = _function.ExecSQLStatement(strsql);

                // Numbers the distinct surviving rounds in ascending order and writes each row's
                // new number. For example, rounds 1, 2 and 3 with round 2 deleted leave 1 and 3,
                // which become 1 and 2. This must run after the delete, because the gap only
                // exists then.
                string strsql2 = @"update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round
                ,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join 
                 InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'	) as temp) as b 
                 on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";
                strsql2 = string.Format(strsql2, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                result = _function.ExecSQLStatement(strsql2);

                _function.closeconnection();

            }
            return result;
        }


        /// <summary>
        /// Returns, as DataSet XML, the results of one round for the equipment and report type in
        /// the current production day, ordered by inspectid.
        /// </summary>
        [WebMethod]
        public static string getresultdatainput(string user, string input_round, string report_type, string equid)
        {
            DataSet ds = new DataSet();
            string _strsql = string.Empty;
            using (FcSql.Function _function = new FcSql.Function())
            {
                StringBuilder strsql = new StringBuilder();

                // For items with input_type '1' the resultstatus column carries the stored status;
                // for all other items it carries the numeric resultvalue instead.
                strsql.Append(string.Format("select distinct a.round_input,case when b.input_type = '1' then a.resultstatus else a.resultvalue end as resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz "+
                                    " from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' "+
                                    " and a.round_input={3} and b.report_type={4} and a.equid=@equid   order by b.inspectid "
                                    , user
                                    , System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                                    , System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                                    , SqlNumber(input_round)
                                    , SqlNumber(report_type)
                                    ));

                // Unlike the other queries here, equid is sent as the @equid parameter rather than
                // formatted into the SQL text.
                ds = _function.SQL_DataSet(strsql.ToString(), new SqlParameter("@equid", equid));

                _function.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Saves one item's result from a Base64 UTF-8 string of the form
        /// inspectid|value|user|docno|shift|lotno|piz. It either updates that item's existing draft
        /// for the production day or inserts a new draft row with a fresh id and round number, and
        /// returns whatever ExecSQLStatement returns.
        /// </summary>
        [WebMethod]
        public static string savedetail(string parahd)
        {
            string _result = string.Empty;
            string _refnoheader = string.Empty;
            string strsql = string.Empty;

            // Calls that lock the same object run one at a time, so two saves cannot both read the
            // same MAX id or round before either one inserts.
            lock (InspectionInputId.Lock)
            using (FcSql.Function _function = new FcSql.Function())
            {

                // Invalid Base64 throws here. Fewer than seven fields throws
                // IndexOutOfRangeException when the items are read, and the catch below rethrows
                // it.
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = Encoding.UTF8.GetString(data);
                string[] items = decodedString.Split('|');

                try
                {
                    string _equid = String.Empty;
                    string _lamp = String.Empty;
                    string _linename = String.Empty;
                    string _inspectid = items[0].ToString();
                    string _partnumber = String.Empty;
                    string _itemno = String.Empty;
                    string _itemname = String.Empty;
                    string _user = items[2].ToString();
                    string _toolname = String.Empty;
                    string _serialnum = String.Empty;
                    string _insp_input = items[1].ToString();
                    string _input_round = String.Empty;
                    string _docno = items[3].ToString();
                    string _status = String.Empty;
                    string _shiftid = String.Empty;
                    string shiftname = items[4].ToString();
                    string _lotno = items[5].ToString();
                    string _insp_piz = items[6].ToString();

                    string _model = String.Empty;
                    double _criteriamin = 0;
                    double _criteriamax = 0;
                    // Only the exact text D gives shift id 1; any other shift name, including an
                    // empty one, is stored as shift 2.
                    if(shiftname == "D")
                    {
                        _shiftid = "1";
                    }
                    else
                    {
                        _shiftid = "2";
                    }

                    StringBuilder _strsql = new StringBuilder();
                    _strsql.Append(string.Format(" select a.*,c.* from " +
                                                " 	InspectionItem as a inner join EquipmentList as b on a.equid=b.equid" +
                                                " inner join LineGroupMaster as c on b.linegroupid=c.linegroupid" +
                                                "   Where inspectid={0} "
                                                , SqlNumber(_inspectid)
                                                ));
                    // Loads the item's master data together with its line-group columns. If no
                    // item matches, the fields stay empty and both criteria stay 0.
                    DataTable dt = _function.SQL_DataTable(_strsql.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        _itemno = dt.Rows[0]["itemno"].ToString();
                        _itemname = dt.Rows[0]["itemname"].ToString();
                        _equid = dt.Rows[0]["equid"].ToString();
                        _partnumber = dt.Rows[0]["partnumber"].ToString();
                        _lamp = dt.Rows[0]["lamp"].ToString();
                        _linename = dt.Rows[0]["linename"].ToString();
                        // A found item replaces the docno sent by the client.
                        _docno = dt.Rows[0]["docno"].ToString();
                        _model = dt.Rows[0]["model"].ToString();
                        // A missing or non-numeric limit leaves that bound at 0.
                        try { _criteriamin = Double.Parse(dt.Rows[0]["criteriamin"].ToString()); } catch { }
                        try { _criteriamax = Double.Parse(dt.Rows[0]["criteriamax"].ToString()); } catch { }
                    }
                    try
                    {
                        // Rates the value OK when min <= value <= max, inclusive at both ends;
                        // with limits 10 and 12, input 12 is OK and 12.1 is NG. With no item row
                        // both limits are 0, so only 0 rates OK.
                        if (((_criteriamin <= Double.Parse(_insp_input))) && (Double.Parse(_insp_input) <= _criteriamax))
                        {
                            _status = "OK";
                        }
                        else
                        {
                            _status = "NG";
                        }

                    }
                    catch
                    {
                        // A value that is not a number, such as a typed OK or NG, becomes the
                        // status itself, and the stored numeric value becomes 0.
                        _status = _insp_input;
                        _insp_input = "0";
                    }
                    StringBuilder _strsql2 = new StringBuilder();
                    // The next round is the highest round among this equipment's submitted ('W')
                    // rows in the production day, plus one. Drafts do not count, so all drafts
                    // saved between two submissions get the same round number.
                    _strsql2.Append(string.Format("select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  "
                                                , System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                                                , System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                                                , SqlNumber(_equid)
                                                ));
                    DataTable dt2 = _function.SQL_DataTable(_strsql2.ToString());
                    if (dt2.Rows.Count > 0)
                    {
                        // MAX over no rows yields NULL, which reads as an empty string, so the
                        // first round of a day is 1. A last submitted round of 3 makes this round
                        // 4.
                        if (dt2.Rows[0]["round_input"].ToString().Length == 0)
                        {
                            _input_round = "1";
                        }
                        else
                        {
                            _input_round = (int.Parse(dt2.Rows[0]["round_input"].ToString()) + 1).ToString();
                        }
                    }
                    if (_input_round.Length == 0)
                    {
                        _input_round = "1";
                    }

                    ///get idrefno
                    if (_refnoheader.Length == 0)
                    {
                        string strsql3 = String.Empty;
                        string _id = String.Empty;
                        // The new row id is the largest inspidid in the whole table, read as int,
                        // plus one; an empty table gives 1.
                        strsql3 = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput "
                                                );
                        DataTable dt3 = _function.SQL_DataTable(strsql3.ToString());
                        if (dt3.Rows.Count == 0)
                        {
                            _id = "1";
                        }
                        else
                        {
                            foreach (DataRow _dr_id in dt3.Rows)
                            {
                                if (_dr_id[0].ToString() == "")
                                {
                                    _id = "1";
                                }
                                else
                                {
                                    _id = (int.Parse(_dr_id[0].ToString()) + 1).ToString();
                                }

                            }
                        }


                        _refnoheader = _id;
                    }


                    string _currentdate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    string _inspectiondate = string.Empty;
                    if (System.DateTime.Now.Hour < 8 && System.DateTime.Now.Hour >= 0) {
                        _inspectiondate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    } else {
                        _inspectiondate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }

                    // idrefno joins the new id, the inspectid and today's calendar date with '|'.
                    // saveall later finds and updates rows by this value.
                    string _idrefno = _refnoheader + "|" + _inspectid + "|" + System.DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));

                    // Looks for a draft (insp_status '0') of the same item and equipment in the
                    // production day.
                    string strsql_exist_deufalut_cursor = "select inspidid from 	InspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    strsql_exist_deufalut_cursor = string.Format(strsql_exist_deufalut_cursor, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                                        , System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US"))
                                        , SqlNumber(_equid)
                                        , SqlNumber(_inspectid)
                                        );
                    DataTable dt_exist_deufalut = _function.SQL_DataTable(strsql_exist_deufalut_cursor);
                    // Re-saving an item before submission overwrites its draft in place, keeping
                    // the row's inspidid and round_input. However, idrefno is rebuilt from the
                    // newly computed id.
                    if (dt_exist_deufalut.Rows.Count > 0)
                    {
                        strsql = " update InspectionInput SET equid='" + SqlText(_equid) +
                            "',inspectid='" + SqlText(_inspectid) + "',itemno='" + SqlText(_itemno) +
                           "',itemname='" + SqlText(_itemname) + "', partnumber= '" + SqlText(_partnumber) +
                            "',inspectiondate= '" + _inspectiondate +
                            "',inspectiontype= '3',resultstatus= '" + SqlText(_status) +
                            "',resultvalue=" + SqlNumber(_insp_input) + ",flagdel=0,Update_user= '" + SqlText(_user) +
                            "',Update_Datetime= '" + _currentdate +
                             "',insp_status='0',shift_id=" + _shiftid + ",shift_name='" + SqlText(shiftname) + "',idrefno='" + SqlText(_idrefno) + "',insp_piz='" + SqlText(_insp_piz) + "'" + ",toolname='" + _toolname + "',serialnumber='" + _serialnum + "',lotno='" + SqlText(_lotno) +
                            "' Where inspidid= '" + SqlText(dt_exist_deufalut.Rows[0][0].ToString()) + "' ";

                        strsql = string.Format(strsql);
                        _result = _function.ExecSQLStatement(strsql.ToString());
                    }
                    else
                    {
                        // A new draft row takes the id and round computed above, and sets
                        // create_user and create_datetime instead of the update columns.
                        strsql = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, " +
                        "inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz," +
                        "toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" + _refnoheader +
                        "','" + SqlText(_equid) + "','" + SqlText(_inspectid) + "', '" + SqlText(_itemno) + "','" + SqlText(_itemname) +
                        "','" + SqlText(_partnumber) + "','" + _inspectiondate + "','3','" + SqlText(_status) +
                        "',0,'" + SqlText(_user) + "','" + _currentdate + "','0'," + _shiftid + ",'" + SqlText(shiftname) + "','" + SqlText(_idrefno) +
                        "','" + SqlText(_insp_piz) + "','" + _toolname + "','" + _serialnum + "','" + SqlText(_lotno) + "'," + _input_round +
                        "," + SqlNumber(_insp_input) + ")";

                        strsql = string.Format(strsql);
                        _result = _function.ExecSQLStatement(strsql.ToString());
                    }

                    _function.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            return _result;

        }

        /// <summary>
        /// Returns, as DataSet XML, one page of ten inspection items for a model and report type.
        /// Each row also carries today's status flags and the round count of the production day.
        /// </summary>
        [WebMethod]
        public static string getinspectiondetail(string report_type, string modelno, string currentpage)
        {
            int pagesize = 10;
            DataSet dt_result2;
            string _mondaycheck = "N";
            string _holidaychk = "N";
            string _monthchk = "N";
            string _weekinput = "N";
            string strequid = string.Empty;
            string strsql = string.Empty;
            using (FcSql.Function db = new FcSql.Function())
            {
                // Only the first equid returned is used for the weekly and monthly checks. If none
                // is found, it is empty and those checks compare with NULL.
                string _strsql = string.Format("select distinct  a.equid " +
                             " from EquipmentList as a inner join MachineMaster as b on " +
                             "a.machineid=b.machineid inner join InspectionItem as c " +
                             "on a.equid=c.equid inner join " +
                             "LineGroupMaster as d on  a.linegroupid=d.linegroupid  " +
                             "Where c.report_type={0} and model='{1}'", SqlNumber(report_type), SqlText(modelno));

                DataTable dtequid = db.SQL_DataTable(_strsql);
                if (dtequid.Rows.Count > 0)
                {
                    strequid = dtequid.Rows[0]["equid"].ToString();
                }


                StringBuilder weeklychk = new StringBuilder();
                // Sets Y when any frequency-3 item of that equipment has an input dated on a day
                // that listdate_of_year places in the current week number, up to now.
                weeklychk.Append(string.Format(@" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid={1} and a.report_type={2} and a.freqid in (3)
                 and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (
                 select listday from listdate_of_year('{0}-01-01')  
                 Where weekno in ( 
                 select datepart(week, GETDATE())) 
                 and listday <= GETDATE()) "
                , DateTime.Now.ToString("yyyy", new CultureInfo("en-US")), SqlNumber(strequid), SqlNumber(report_type)
                ));
                DataTable dtweekly = db.SQL_DataTable(weeklychk.ToString());
                if (dtweekly.Rows.Count > 0)
                {
                    _weekinput = "Y";
                }



                // Sets Y when any frequency-4 item of that equipment has an input in the current
                // calendar month and year.
                var domchkstr = string.Format(@" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid={0} and a.report_type={1} and a.freqid in (4) 
                  and month(b.inspectiondate) = month(GETDATE()) 
                  and year(b.inspectiondate) = year(GETDATE())",
                SqlNumber(strequid), SqlNumber(report_type));
                DataTable domchk = db.SQL_DataTable(domchkstr.ToString());
                if (domchk.Rows.Count > 0)
                {
                    _monthchk = "Y";
                }



                StringBuilder _strsql2 = new StringBuilder();
                // Sets Y when today appears among the year's weekend days from listweekend_of_year
                // or among DayOff entries with flagdel 0. Dates are compared as yyyy-MM-dd text,
                // so the time of day is ignored.
                _strsql2.Append(@"select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday");
                DataTable dt2 = db.SQL_DataTable(string.Format(_strsql2.ToString(), DateTime.Now.ToString("yyyy", new CultureInfo("en-US"))));
                if (dt2.Rows.Count > 0)
                {
                    _holidaychk = "Y";
                }

                StringBuilder _strsql3 = new StringBuilder();
                // Sets Y when listdate_of_year names today as a Monday.
                _strsql3.Append(@"select * from 	listdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')");
                DataTable dt3 = db.SQL_DataTable(string.Format(_strsql3.ToString(), DateTime.Now.ToString("yyyy", new CultureInfo("en-US"))));
                if (dt3.Rows.Count > 0)
                {
                    _mondaycheck = "Y";
                }

                string totalpage = string.Empty;

                // The highest round number across the model's items in the production day is sent
                // as totalpage; an empty result becomes 0.
                string strsql4 = @"select max(round_input) as total from EquipmentList as a inner join MachineMaster as b
                on a.machineid=b.machineid
                inner join InspectionItem as c on a.equid=c.equid
                inner join LineGroupMaster as d on  a.linegroupid=d.linegroupid
                Where inspectiondate between '{0} 08:00' and '{1} 07:59' and c.report_type={2} and model='{3}'";
                strsql4 = string.Format(strsql4, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(report_type), SqlText(modelno));
                DataTable dt4 = db.SQL_DataTable(strsql4);
                if (dt4.Rows.Count > 0)
                {
                    totalpage = dt4.Rows[0]["total"].ToString();
                }
                if (totalpage.Length == 0)
                {
                    totalpage = "0";
                }

                // {7} is the 1-based page and {8} the page size, and seqno numbers the items by
                // inspectid, so page 3 keeps seqno 21 to 30. monthstatus holds today's day of the
                // month, not a Y/N flag.
                string _strsql5 = @"select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage
                 ,c.itemname as detail_std,criteriatext as criteria,c.*,b.machineid,b.machinename from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid
                inner join InspectionItem as c on a.equid=c.equid
                inner join LineGroupMaster as d on  a.linegroupid=d.linegroupid Where 
                 c.report_type={0}  and d.model='{1}'
            
                ) as temp 
                WHERE seqno BETWEEN ({7} - 1) * {8} + 1 AND {7} * {8} ";
                // The weekly flag fills inputweek and the monthly flag fills inputmonth. A
                // non-numeric page becomes NULL and returns no items.
                strsql = string.Format(_strsql5, SqlNumber(report_type), SqlText(modelno), _mondaycheck, _holidaychk, _weekinput, _monthchk, totalpage, SqlNumber(currentpage), pagesize);

                dt_result2 = db.SQL_DataSet(strsql);
                db.closeconnection();
            }
            return dt_result2.GetXml();
        }


        /// <summary>
        /// Looks up approver addresses for the part number through clsControlUI and mails them an
        /// approval notice. Any exception is caught and dropped, so the caller always gets an empty
        /// string.
        /// </summary>
        [WebMethod]
        public static string sendmail(string partnumber)
        {
            try
            {
                string mail = clsControlUI.getuserapprove("1", "3", partnumber);

                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", mail, "3");

            }
            catch
            {

            }

            return "";

        }

        /// <summary>
        /// Submits an item. It decodes a Base64 UTF-8 string of the form inspectid|notice|user|piz
        /// and, for each draft of that item in the production day, writes the notice and picture
        /// value and sets insp_status to 'W'.
        /// </summary>
        [WebMethod]
        public static string saveall(string parahd)
        {
            string result = string.Empty;
            string rec_id = string.Empty;
            using (FcSql.Function _function = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = Encoding.UTF8.GetString(data);

                string[] items = decodedString.Split('|');

                try
                {
                    string _inspectid = items[0].ToString();
                    string _notice = items[1].ToString();
                    string _user = items[2].ToString();
                    string _piz = items[3].ToString();
                    string _refnoheader = String.Empty;
                    StringBuilder _strsql = new StringBuilder();
                    // Collects the idrefno of every draft of the item within the production-day
                    // window.
                    _strsql.Append(string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' " +
                                                    "and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' "
                                                    , SqlNumber(_inspectid), _user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US"))));
                    DataTable dt = _function.SQL_DataTable(_strsql.ToString());


                    foreach (DataRow _dr in dt.Rows)
                    {
                        _refnoheader = _dr["idrefno"].ToString();

                        // Updating by idrefno and status '0' also reaches any other draft that
                        // shares the same idrefno. Once a row is 'W', savedetail counts it when
                        // choosing the next round. result keeps only the last update's return and
                        // stays empty when no draft exists.
                        var strsql = string.Format(" update InspectionInput SET notice= '" + SqlText(_notice)+"',insp_piz='"+ SqlText(_piz) + "',insp_status='W'" +
                           "  Where idrefno= '" + SqlText(_refnoheader) + "' and insp_status='0' ");

                        result = _function.ExecSQLStatement(strsql.ToString());
                    }


                    _function.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            return result;
        }


        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Returns to Condition_check with the same para value this page received. A request
            // without para throws here, because Request["para"] is null.
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }
    }
}
