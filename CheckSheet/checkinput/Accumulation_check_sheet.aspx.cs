/*
 * Server side of the accumulation check sheet: static WebMethods let the page page through an
 * equipment's inspection items, save one answer at a time as draft rows, submit them for approval,
 * delete a round and mail approvers. Every date filter uses an inspection day from 08:00 to 07:59
 * the next morning, computed from the server clock minus eight hours. savedetail keeps answers as
 * drafts (insp_status '0') until saveall marks them W. The highest W round of the day then sets
 * the round of the next drafts, and deleteinput renumbers rounds so they stay consecutive. Request
 * values are placed into the SQL text through SqlText and SqlNumber.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace CheckSheet.checkinput
{
    public partial class Accumulation_check_sheet : System.Web.UI.Page
    {
        #region Declare Project Object
        /// <summary>
        /// Controls declared for the page markup. The WebMethods below are static, so they cannot
        /// reach these fields and work only from their arguments and the database.
        /// </summary>
        protected Label lbl_lotno;
        protected Label txt_lotno;
        protected Label lblPageName;
        protected Button btnnew;
        protected Button btnremove;
        protected Label lbl_line;
        protected Label txt_line;
        protected Label lbl_doctype;
        protected Label txt_doctype;
        protected Label lbl_modelno;
        protected Label txt_modelno;
        protected Label lbl_type;
        protected Label txt_type;
        protected Label lbl_machine;
        protected Label txt_machine;
        protected Label lbl_date;
        protected Label txt_date;
        protected Label lbl_shift;
        protected Label txt_shift;
        protected Button piznext;
        protected Button pizback;
        protected Label lblpizpage;
        protected Button btn_back;
        protected Button btn_next;
        protected Label lbl_navi;
        protected Label txt_seqno_0;
        protected Label txt_id_0;
        protected Label txt_standard_0;
        protected Button btnfil_takephoto_0;
        protected Label txt_criteria_0;
        protected Button btnok_0;
        protected Button btnng_0;
        protected TextBox txt_result_0;
        protected Button btnsavereault_0;
        protected Label lbl_docversion;
        protected Label txt_docversion;
        protected Label lbl_notice;
        protected TextBox txt_notice;
        protected Button btnrequestapprove;
        protected Button btnback;
        #endregion
        #region Local procedure
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. Null is returned as null. It is used for the text columns of the
        /// built statements.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// Returns the value unchanged only if it parses as an invariant-culture floating number;
        /// otherwise it returns the literal NULL. So "abc" or null turns a filter such as equid={2}
        /// into equid=NULL, which matches no row. Accepted text goes into the SQL exactly as given,
        /// so "1e3" or " 12 " (NumberStyles.Float allows surrounding spaces) are written as typed.
        /// </summary>
        private static string SqlNumber(string value)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return "NULL";
        }
        /// <summary>
        /// Returns, as text, the highest round saved for the equipment and report type in the
        /// current inspection day. When there are no rows, MAX gives NULL, which reaches the caller
        /// as an empty string. getinspectiondetail runs the same query for its totalpage value.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string gettotalinput(string equid, string report_type)
        {
            string msg = string.Empty;
            DataTable dt = new DataTable();
            string chk = string.Empty;
            using (FcSql.Function CF = new FcSql.Function())
            {
                // The inspection day runs from 08:00 of the shift's day to 07:59 of the next, so a
                // call at 03:00 looks at the window that began at 08:00 the day before.
                string strSQL = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                string strSQLComm = string.Format(strSQL, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                dt = CF.SQL_DataTable(strSQLComm);
                if (dt.Rows.Count > 0)
                {
                    msg = dt.Rows[0]["total"].ToString();
                }
                CF.closeconnection();
            }
            return msg;
        }
        /// <summary>
        /// Returns pizlink|page|totalpage for one page of the picture viewer. Items are grouped by
        /// pizlink, the groups are ordered by their highest inspectid, and the page-th group is
        /// picked. With three links, page 2 gives the second group's link followed by |2|3. A page
        /// past the end, or one that is not a number, finds no row and returns an empty string.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string get_piz_header(string equid, string report_type,string page)
        {
            string msg = string.Empty;
            string totalpage = string.Empty;
            using (FcSql.Function CF = new FcSql.Function())
            {
                //total page
                string total_page = string.Format("select count(distinct pizlink) as numtotal from  InspectionItem Where equid={0} and report_type={1}", SqlNumber(equid), SqlNumber(report_type));
                // totalpage is the number of distinct pizlink values for the equipment and report
                // type, and it is sent back as the last field.
                DataTable dtot = CF.SQL_DataTable(total_page.ToString());
                if (dtot.Rows.Count > 0)
                {
                    totalpage = dtot.Rows[0]["numtotal"].ToString();
                }
                string strSQL = string.Format(" select * from (select Row_Number() over (order by idpiz) as id,* from (select max(inspectid) as idpiz ,pizlink from InspectionItem Where equid={0} and report_type={1} group by pizlink) as temp) as tmp Where id={2} ", SqlNumber(equid), SqlNumber(report_type), SqlNumber(page));
                DataTable dt = CF.SQL_DataTable(strSQL.ToString());
                if (dt.Rows.Count > 0)
                {
                    msg = dt.Rows[0]["pizlink"].ToString() + '|' + page + '|' + totalpage;
                }
                CF.closeconnection();
            }
            return msg;
        }
        /// <summary>
        /// Deletes one round of the equipment's answers in the current inspection day, then
        /// renumbers the rounds that remain. msg is overwritten, so the caller gets the renumbering
        /// statement's result and not the delete's.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string deleteinput(string equid, string report_type, string round_input)
        {
            string msg = string.Empty;
            DataTable dt = new DataTable();
            string chk = string.Empty;
            using (FcSql.Function CF = new FcSql.Function())
            {
                // InspectionItem is joined only to filter on report_type, so rows of the same
                // equipment and round under another report type are kept.
                string strSQLDel = "delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                string strSQLComm = string.Format(strSQLDel, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type), SqlNumber(round_input));
                msg = CF.ExecSQLStatement(strSQLComm);

                //Update round
                string strupdate = "update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'	) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";
                // The renumbering ranks the distinct rounds left in the day with ROW_NUMBER and
                // writes each row's rank as its round. For example, after round 2 of rounds 1, 2
                // and 3 is deleted, round 3 becomes 2, so gettotalinput and the paging see no gap.
                // It must run after the delete; otherwise the deleted round would still take a
                // rank.
                string strSQLComm1 = string.Format(strupdate, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")),DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                msg = CF.ExecSQLStatement(strSQLComm1);
                CF.closeconnection();
            }
            return msg;
        }
        /// <summary>
        /// Returns the items and results of one round of the equipment as DataSet XML. The user
        /// argument fills slot {0}, which the query never uses, so rows are not filtered by user.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getresultdatainput(string user, string input_round, string report_type, string equid)
        {
            DataSet dst = new DataSet();
            string chk = string.Empty;
            using (FcSql.Function CF = new FcSql.Function())
            {
                // For input_type '1' items, the resultstatus column carries the text status; for
                // other items it carries the numeric resultvalue, so the page reads one column
                // either way. The convert returns howcheck cut to 1024 characters.
                string strSQL = "select distinct a.round_input,case when b.input_type = '1' then a.resultstatus else a.resultvalue end as resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz   from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input={3} and b.report_type={4} and a.equid=@equid   order by b.inspectid ";
                string strSQLComm = string.Format(strSQL, user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(input_round), SqlNumber(report_type));
                // equid is passed as the @equid parameter, while the other values are placed into
                // the text. A round or report type that is not a number becomes NULL, and the
                // DataSet comes back empty.
                dst = CF.SQL_DataSet(strSQLComm, new SqlParameter("@equid", equid));
                CF.closeconnection();
            }
            return dst.GetXml();
        }
        /// <summary>
        /// Saves one item answer. parahd is Base64 UTF-8 text split on '|' as
        /// inspectid|answer|userid|remark|shift|lotno|piz. Any failure, including a missing field,
        /// is thrown to the caller.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string savedetail(string parahd)
        {
            string msg = string.Empty;
            string newid = string.Empty;
            string strSQL = string.Empty;
            #region Save inspection
            // Saves that lock the same InspectionInputId.Lock object run one at a time in this
            // process, so two of them do not read the same MAX(inspidid) or round between lookup
            // and write.
            lock (InspectionInputId.Lock)
            using (FcSql.Function CF = new FcSql.Function())
            {
                // FromBase64String throws a FormatException for text that is not valid Base64.
                // This happens before the try block.
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                string[] strarrm = decodedString.Split('|');
                try
                {
                    // An id that is not a number becomes NULL, so the item lookup finds no row and
                    // the item fields and both limits keep their empty or 0 starting values.
                    string inspectid = SqlNumber(strarrm[0].ToString());
                    string lamp = string.Empty;
                    string linename = string.Empty;
                    string equid = string.Empty;
                    string itemno = string.Empty;
                    string itemname = string.Empty;
                    string partnumber = string.Empty;
                    string answer = strarrm[1].ToString();
                    string insp_piz = string.Empty;
                    string insp_piz_para = SqlText(strarrm[6].ToString());
                    string toolname = string.Empty;
                    string serialnumber = string.Empty;
                    string userid = SqlText(strarrm[2].ToString());
                    string docno = string.Empty;
                    string input_remark = strarrm[3].ToString();
                    string validresult = string.Empty;
                    string shift_id = string.Empty;
                    string model = string.Empty;
                    Double criteriamin=0, criteriamax=0;

                    string shift_name = SqlText(strarrm[4].ToString());
                    string lotno = SqlText(strarrm[5].ToString());
                    string roundinput = string.Empty;
                    // Shift D maps to shift_id 1; any other value, including an empty one, maps to
                    // 2.
                    if (shift_name == "D") { shift_id = "1"; } else { shift_id = "2"; }

                    // Reads the item's identity fields and its numeric limits from the first row
                    // of the item joined to its equipment and line group.
                    string strSQLCdition = string.Format(" select a.*,c.* from 	 InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid   Where inspectid={0} ", inspectid);
                    DataTable dt = CF.SQL_DataTable(strSQLCdition.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        itemno = SqlText(dt.Rows[0]["itemno"].ToString());
                        itemname = SqlText(dt.Rows[0]["itemname"].ToString());
                        equid = SqlText(dt.Rows[0]["equid"].ToString());
                        partnumber = SqlText(dt.Rows[0]["partnumber"].ToString());
                        lamp = dt.Rows[0]["lamp"].ToString();
                        linename = dt.Rows[0]["linename"].ToString();
                        docno = dt.Rows[0]["docno"].ToString();
                        model = dt.Rows[0]["model"].ToString();
                        // A missing or non-numeric limit leaves that bound at 0, so an item
                        // without limits has the range 0 to 0.
                        try { criteriamin = Double.Parse(dt.Rows[0]["criteriamin"].ToString()); } catch { }
                        try { criteriamax = Double.Parse(dt.Rows[0]["criteriamax"].ToString()); } catch { }
                        
                    }

                    //validate result by criteria
                    try
                    {
                        // The range check includes both ends. With min 10 and max 20, an answer of
                        // 10 or 20 gives OK and 20.5 gives NG. Double.Parse uses the server's
                        // current culture here, unlike SqlNumber.
                        if (criteriamin <= Double.Parse(answer) && Double.Parse(answer) <= criteriamax)
                        {
                            validresult = "OK";
                        }
                        else
                        {
                            validresult = "NG";
                        }

                    }catch{
                        // Any answer that Double.Parse rejects arrives here. The text itself is
                        // stored as resultstatus, and resultvalue is written as 0.
                        validresult = SqlText(answer);
                        answer = "0";
                    }
                    


                    
                    // The next round is one above the highest submitted round (insp_status W) of
                    // this equipment in the current inspection day, across all report types. For
                    // example, if rounds 1 and 2 are submitted, new drafts go into round 3. Drafts
                    // do not raise this number, so repeated saves before saveall stay in one
                    // round.
                    string strdt = " select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  ";
                    string strSQLComm = string.Format(strdt, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), equid, userid);
                    DataTable dtchk = CF.SQL_DataTable(strSQLComm.ToString());
                    if (dtchk.Rows.Count > 0)
                    {
                        if (dtchk.Rows[0]["round_input"].ToString().Length == 0) { roundinput = "1"; } else { roundinput = (int.Parse(dtchk.Rows[0]["round_input"].ToString()) + 1).ToString(); }
                    }
                    // With no submitted rows, MAX gives NULL, which reads as empty text, so the
                    // round starts at 1. This check makes sure roundinput is never empty when it
                    // is placed into the insert.
                    if (roundinput.Length == 0) { roundinput = "1"; }

                    // newid is always empty at this point, so this block always runs. The new
                    // key is the highest existing inspidid plus 1, or 1 when the table is empty.
                    if (newid.Length == 0)
                    {
                        string chk = string.Empty;
                        string inspID = string.Empty;
                        string strSQL0 = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput ");
                        DataTable dt0 = CF.SQL_DataTable(strSQL0.ToString());
                        if (dt0.Rows.Count == 0)
                        {
                            inspID = "1";
                        }
                        else
                        {

                            foreach (DataRow oRow in dt0.Rows)
                            {
                                if (oRow[0].ToString() == "") { inspID = "1"; } else { inspID = (int.Parse(oRow[0].ToString()) + 1).ToString(); }
                            }
                        }
                        newid = inspID;

                    }


                    // The update and create time is the web server's local clock.
                    string updatedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    string inspectiondate = string.Empty;
                    // Times before 08:00 are stored as they are; they fall in the inspection day
                    // that began at 08:00 the day before, as the rest of the shift.
                    int h = DateTime.Now.Hour;
                    if (h >= 0 && h < 8)
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    else
                    {
                        inspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }



                    // idrefno joins the new id, the item id and today's calendar date (not the
                    // shifted inspection day). With newid 57 and item 12 it starts 57|12|. saveall
                    // groups drafts by this value.
                    string idrefno = newid + '|' + inspectid + '|' + DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));
                    // Looks for a draft of the same item and equipment in the current inspection
                    // day. If one is found, the answer overwrites it; otherwise a new row is
                    // inserted.
                    string strSQLinspectdetail0 = "select inspidid from 	InspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    string strSQLinspectdetail = string.Format(strSQLinspectdetail0, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), equid, inspectid);
                    DataTable dtinsp = CF.SQL_DataTable(strSQLinspectdetail);
                    if (dtinsp.Rows.Count > 0)
                    {



                        // Only the first matching draft is updated. It keeps its inspidid, create
                        // fields and round_input, while the answer, status, user, time, shift,
                        // lot, piz and idrefno are replaced.
                        string strSQLInsp = " update InspectionInput SET equid='" + equid + "',inspectid='" + inspectid + "',itemno='" + itemno + "',itemname='" + itemname + "', partnumber= '" + partnumber + "',inspectiondate= '" + inspectiondate + "',inspectiontype= '3',resultstatus= '"+validresult+"',resultvalue="+answer+",flagdel=0,Update_user= '" + userid + "',Update_Datetime= '" + updatedate + "',insp_status='0',shift_id=" + shift_id + ",shift_name='" + shift_name + "',idrefno='" + idrefno + "',insp_piz='" + insp_piz_para + "',toolname='" + toolname + "',serialnumber='" + serialnumber + "',lotno='" + lotno + "' Where inspidid= '" + dtinsp.Rows[0][0].ToString() + "' ";
                        string strSQLInspComm = string.Format(strSQLInsp, "");
                        msg = CF.ExecSQLStatement(strSQLInspComm.ToString());
                    }
                    else
                    {
                        // The new row gets newid as its key and the round computed above.
                        // resultvalue is the numeric answer, or 0, written without quotes.
                        string strSQLInsp = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" + newid + "','" + equid + "','" + inspectid + "', '" + itemno + "','" + itemname + "','" + partnumber + "','" + inspectiondate + "','3','" + validresult + "',0,'" + userid + "','" + updatedate + "','0'," + shift_id + ",'" + shift_name + "','" + idrefno + "','" + insp_piz_para + "','" + toolname + "','" + serialnumber + "','" + lotno + "'," + roundinput + "," + answer + ")";
                        string strSQLInspComm = string.Format(strSQLInsp, "");
                        msg = CF.ExecSQLStatement(strSQLInspComm.ToString());
                    }
                    CF.closeconnection();
                }
                catch { throw; }
            }
            #endregion

            return msg;
        }
        /// <summary>
        /// Returns one page of the equipment's items as DataSet XML. Each row carries flags for the
        /// page: whether today is a Monday, and whether it is a weekend or day off. Other flags say
        /// whether weekly (freqid 3) and monthly (freqid 4) items already have a result, and the
        /// day's highest round is included too.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getinspectiondetail(string equid,string report_type, string currentpage)
        {
            // Ten items per page, so page 2 covers seqno 11 to 20.
            int pageSize = 10;
            DataSet dst;
            string mondaystatus = "N"; string weekstatus = "N"; string monthstatus = "N";  string holidaystatus="N";
            using (FcSql.Function CF = new FcSql.Function())
            {
                // freqid 3 items: Y when a result exists on a day of the current week up to today.
                // This is stored in weekstatus.
                string strweek = " select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid={1} and a.report_type={2} and a.freqid in (3)  and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (  select listday from listdate_of_year('{0}-01-01')  Where weekno in (   select datepart(week, GETDATE()))  and listday <= GETDATE()) ";
                string strSQLweek = string.Format(strweek, DateTime.Now.ToString("yyyy", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                DataTable dtweek = CF.SQL_DataTable(strSQLweek.ToString());
                if (dtweek.Rows.Count > 0)
                {
                    weekstatus = "Y"; 
                }

                //String Month
                string strMonth = " select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid={0} and a.report_type={1} and a.freqid in (4)   and month(b.inspectiondate) = month(GETDATE())   and year(b.inspectiondate) = year(GETDATE())";
                // Y when any freqid 4 item of this equipment and report type has a result dated in
                // the current calendar month, by the database server's clock.
                string strSQLMonth = string.Format(strMonth, SqlNumber(equid), SqlNumber(report_type));
                DataTable dtMonth = CF.SQL_DataTable(strSQLMonth.ToString());
                if (dtMonth.Rows.Count > 0)
                {
                    monthstatus = "Y";
                }
                // Y when today, by the database server's date, is in this year's weekend list or
                // is a DayOff date with flagdel 0.
                string strholiday = "select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";
                string strSQLswhliday = string.Format(strholiday, DateTime.Now.ToString("yyyy", new CultureInfo("en-US")));
                DataTable dtw = CF.SQL_DataTable(strSQLswhliday.ToString());
                if (dtw.Rows.Count > 0)
                {
                    holidaystatus = "Y";
                }

                // Y when today is listed as a Monday in this year's date list.
                string strmonday = "select * from 	listdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";
                string strSQLsmonday = string.Format(strmonday, DateTime.Now.ToString("yyyy", new CultureInfo("en-US")));
                DataTable dt = CF.SQL_DataTable(strSQLsmonday.ToString());
                if (dt.Rows.Count > 0)
                {
                    mondaystatus = "Y";
                }

                string total_page = string.Empty;

                //total paging
                string strTotalRoute = string.Format("select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'", DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                DataTable dtinittotal = CF.SQL_DataTable(strTotalRoute.ToString());
                if (dtinittotal.Rows.Count > 0)
                {
                    total_page = dtinittotal.Rows[0]["total"].ToString();
                }
                // With no rounds yet, "0" is used instead of empty text, since the value goes into
                // every row's totalpage column.
                if (total_page.Length == 0) { total_page = "0"; }

                string strSQLDataset = string.Empty;

             
                //{0} = Equipment , {1} = Report type , {2} = Monday week , {3} = Holiday , {4} = Week , {5} = Month , {6} = Total page , {7},{8} = Paging(Currentpage,pageSize)
                string strwhere = "select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage,c.itemname+'<br/>'+cast(howcheck as varchar(5000)) as detail_std,case when criteriamin=0 and criteriamax=0 then criteriatext else convert(varchar(10),criteriamin)+'-'+convert(varchar(10),criteriamax)+' '+unit end as criteria,c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where  a.equid={0} and report_type={1} ) as temp WHERE seqno BETWEEN ({7} - 1) * {8} + 1 AND {7} * {8} ";
                // The row column named monthstatus holds today's day of the month, while the month
                // flag is sent as inputmonth and the week flag as inputweek. criteria shows
                // criteriatext when both limits are 0; otherwise it shows min-max and the unit,
                // for example 10-20 and the unit for limits 10 and 20. A non-numeric currentpage
                // becomes NULL, and no row is returned.
                strSQLDataset = string.Format(strwhere, SqlNumber(equid), SqlNumber(report_type), mondaystatus, holidaystatus, weekstatus, monthstatus, total_page, SqlNumber(currentpage), pageSize);
                dst = CF.SQL_DataSet(strSQLDataset.ToString());
                CF.closeconnection();
            }
            return dst.GetXml();
        }
        /// <summary>
        /// Gets the approvers for the part number and sends them the waiting-for-approval mail.
        /// Exceptions from either call are caught and dropped, and the method returns an empty
        /// string in every case.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string sendmail(string partnumber)
        {
            try
            {
                string getsendto = clsControlUI.getuserapprove("1", "3",partnumber);

                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", getsendto, "3");
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Submits a notice for one item. parahd is Base64 inspectid|notice|userid|piz. It marks
        /// every draft row sharing that item's idrefno as W (waiting for approval).
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string saveall(string parahd)
        {
            string msg = string.Empty;
            string idrefno = string.Empty;


            #region Save inspection
            using (FcSql.Function CF = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                string[] strarrm = decodedString.Split('|');
                try
                {
                    string inspectid = SqlNumber(strarrm[0].ToString());
                    // Field 1 holds the notice text, which is stored in the notice column of each
                    // row being submitted.
                    string answer = SqlText(strarrm[1].ToString());
                    string userid = strarrm[2].ToString();
                    string insp_piz_para = SqlText(strarrm[3].ToString());

                    // Only drafts of the current inspection day (08:00 to 07:59) are matched.
                    // userid fills slot {1}, which the query does not use.
                    string strSQLsel = string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", inspectid, userid, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                    DataTable dtCG = CF.SQL_DataTable(strSQLsel.ToString());
                    // For each draft of the item, all drafts sharing its idrefno get the notice
                    // and piz and move to W. After that, savedetail counts them as a finished
                    // round and opens the next one. With no drafts the loop never runs and the
                    // method returns an empty string; otherwise it returns the last update's
                    // result.
                    foreach (DataRow oRow in dtCG.Rows)
                    {
                        idrefno = oRow["idrefno"].ToString();
                        string strSQLinspect = string.Format(" update InspectionInput SET notice= '" + answer + "',insp_piz='" + insp_piz_para + "',insp_status='W'  Where idrefno= '" + SqlText(idrefno) + "' and insp_status='0' ", "");
                        msg = CF.ExecSQLStatement(strSQLinspect.ToString());
                    }
                    CF.closeconnection();
                }
                catch { throw; }
            }
            #endregion

            return msg;
        }
        #endregion
        #region Session Manager
        /// <summary>
        /// Nothing runs on load; data reaches the page only through the static WebMethods.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
        #region Command Button
        /// <summary>
        /// Goes back to the condition page and passes the incoming para value on. para must be in
        /// the request, because ToString is called on it.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            //Redirect back to condition check
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }
        #endregion

    }
}
