/*
 * Serves a control-chart check sheet through static page methods called from the browser, all
 * reading or writing InspectionInput rows joined to InspectionItem. getinspectiondetail lists one
 * page of items plus calendar flags. savedetail records each item result as a row with insp_status
 * '0', and saveall promotes those rows to 'W', which is what savedetail counts rounds from.
 * gettotalinput, getresultdatainput and deleteinput read or remove rounds inside one production
 * day, running from 08:00 to 07:59 the next morning. Each method opens its own FcSql.Function and
 * closes it before returning, sharing no state with the others.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Data;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;
using FcSql;

namespace CheckSheet.checkinput
{
    public class Controlchart_check_sheet : System.Web.UI.Page
    {
        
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
        protected Button btn_back;
        protected Button btn_next;
        protected Label lbl_navi;        
        protected Label txt_seqno_0;
        protected Label txt_id_0;
        protected Label txt_standard_0;
        protected Label txt_criteria_0;
        protected Label lbl_nvalue_0;
        protected TextBox txt_nvalue_0;
        protected TextBox txt_nname_0;
        protected Button btnfil_nvalue_0;
        protected Button btnsavechart_0;
        protected Button btnviewchart_0;
        protected Label lbl_docversion;
        protected Label txt_docversion;
        protected Label lbl_notice;
        protected TextBox txt_notice;
        protected Button btnrequestapprove;
        protected Button btnback;

        /// <summary>
        /// Doubles single quotes so an argument can be placed inside a quoted SQL literal, and
        /// turns null into an empty string. Values formatted in without it, such as the computed
        /// dates and numbers, go into the SQL as they are.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the highest round number recorded in the current production day for the
        /// equipment and report type, as text. MAX over no matching rows yields NULL, which
        /// ToString turns into an empty string.
        /// </summary>
        [WebMethod]
        public static string gettotalinput(string equid, string report_type)
        {            
            string totalvalue = "";
            System.Data.DataTable tmp = new System.Data.DataTable();
            string ret = "";
            using (FcSql.Function fnc = new FcSql.Function())
            {
                string SQL = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid='{2}' and report_type='{3}' and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // The window comes from shifting now back eight hours. At 03:00 the shifted date
                // is yesterday, so the window is yesterday 08:00 to today 07:59. At 10:00 it is
                // today 08:00 to tomorrow 07:59.
                SQL = string.Format(SQL.ToString(), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(equid), SqlText(report_type));                
                tmp = fnc.SQL_DataTable(SQL.ToString());
                if (tmp.Rows.Count > 0)
                {
                    totalvalue = tmp.Rows[0]["total"].ToString();
                }                
                fnc.closeconnection();
            }
            return totalvalue;
        }

        /// <summary>
        /// Pages through the distinct pizlink values of an item set, one per page, and returns
        /// "pizlink|page|pagecount". The count comes from a separate COUNT DISTINCT query. The
        /// lookup ranks each pizlink group by its largest inspectid and keeps the row whose rank
        /// equals page. With three pizlinks and page 2, the result is the second-ranked link
        /// followed by |2|3. A page outside the ranks returns an empty string.
        /// </summary>
        [WebMethod]
        public static string get_piz_header(string equid, string report_type,string page)
        {
            string retV = string.Empty;
            string numpage = string.Empty;
            using (FcSql.Function fnc = new FcSql.Function())
            {
                string i_sql = string.Format("select count(distinct pizlink) as numtotal from  InspectionItem Where equid='{0}' and report_type='{1}'", SqlText(equid), SqlText(report_type));
                System.Data.DataTable tb = fnc.SQL_DataTable(i_sql.ToString());

                if (tb.Rows.Count > 0)
                {
                    numpage = tb.Rows[0]["numtotal"].ToString();

                }
                

                string SQL = string.Format(" select * from (select Row_Number() over (order by idpiz) as id,* from (select max(inspectid) as idpiz ,pizlink from InspectionItem Where equid='{0}' and report_type='{1}' group by pizlink) as temp) as tmp Where id='{2}' ", SqlText(equid), SqlText(report_type), SqlText(page));
                System.Data.DataTable tmp = fnc.SQL_DataTable(SQL.ToString());

                if (tmp.Rows.Count > 0)
                {
                    retV = tmp.Rows[0]["pizlink"].ToString()+'|'+ page+'|'+numpage;

                }
                fnc.closeconnection();
            }
            return retV;
        }
        /// <summary>
        /// Removes one input round from the current production window, then renumbers the remaining
        /// rounds so they stay consecutive from 1. The returned string is what ExecSQLStatement
        /// gave for the renumbering statement, not for the delete.
        /// </summary>
        [WebMethod]
        public static string deleteinput(string equid, string report_type, string round_input)
        {
            System.Data.DataTable tmp = new System.Data.DataTable();
            string ret = "";
            using (FcSql.Function fnc = new FcSql.Function())
            {
                string SQL = "delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid='{2}' and report_type='{3}' and round_input='{4}' and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                SQL = string.Format(SQL.ToString(), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(equid), SqlText(report_type), SqlText(round_input));
                ret = fnc.ExecSQLStatement(SQL.ToString());

                // ROW_NUMBER over the distinct surviving round numbers maps old to new. After
                // deleting round 2 of rounds 1, 2 and 3, round 1 stays 1 and round 3 becomes 2.
                // The closing inspectid filter limits the rewrite to rows of this report type. It
                // has to run after the delete, or the removed round would still take a number.
                SQL = "update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid='{2}' and b.report_type='{3}' and a.inspectiondate between '{0} 08:00' and '{1} 07:59'\t) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid='{2}' and b.report_type='{3}' and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type='{3}')";
                SQL = string.Format(SQL.ToString(), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(equid), SqlText(report_type));
                ret = fnc.ExecSQLStatement(SQL.ToString());

                fnc.closeconnection();
            }
            return ret;
        }

        /// <summary>
        /// Returns, as DataSet XML, the saved results of one round for the equipment and report
        /// type within the production window, one distinct row per item ordered by inspectid. equid
        /// is bound as a SqlParameter, while round and report type are quote-escaped into the text.
        /// howcheck is cut to 1024 characters by the convert.
        /// </summary>
        [WebMethod]
        public static string getresultdatainput(string user, string input_round, string report_type, string equid)
        {
           
            System.Data.DataSet ds = new System.Data.DataSet();
            string SQL = string.Empty;
            using (FcSql.Function fnc = new FcSql.Function())
            {

                string v_sql = "select distinct a.round_input,resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz   from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input='{3}' and b.report_type='{4}' and a.equid=@equid   order by b.inspectid ";
                SQL = string.Format(v_sql, user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(input_round), SqlText(report_type));

                ds = fnc.SQL_DataSet(SQL, new SqlParameter("@equid", equid));               

                fnc.closeconnection();
            }            
            return ds.GetXml();
        }

        /// <summary>
        /// Saves one item result from a Base64-encoded UTF-8 string. Its '|'-separated fields are,
        /// by index: inspectid, value, user, shift id, shift name, lot number and piz (index 5 is
        /// lot, 6 is piz); fewer than seven fields make the index lookups throw. It derives OK or
        /// NG from the item's limits. It then updates the item's pending row for the day, or
        /// inserts a new row with a fresh id and round number.
        /// </summary>
        [WebMethod]
        public static string savedetail(string parahd)
        {
            string retV = string.Empty;
            string newid = string.Empty;
            string equ_user = string.Empty;
            

            // Callers taking the same InspectionInputId.Lock run one at a time. Without it, two
            // saves could read the same MAX(inspidid) or round and insert duplicates.
            lock (InspectionInputId.Lock)
            using (FcSql.Function fnc = new FcSql.Function())
            {
                byte[] datasource = Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(datasource);
                string[] para = decodedString.Split('|');
                
                try {                                           
                   
                    string inspectid = para[0].ToString();
                    string docno = string.Empty;
                    string itemno = string.Empty;
                    string itemname = string.Empty;
                    string equid = string.Empty;
                    string lamp = string.Empty;
                    string linename = string.Empty;
                    string partnumber = string.Empty;
                    string inspectiondate = string.Empty;
                    string resultstatus = string.Empty;
                    string resultvalue = para[1].ToString();
                    string create_user = para[2].ToString();
                    string update_datetime = string.Empty;
                    string shift_id = para[3].ToString();
                    string shift_name = para[4].ToString();
                    string round_input = string.Empty;
                    string insp_piz = para[6].ToString();
                    string model = string.Empty;
                    string toolname = string.Empty;
                    string serialnumber = string.Empty;
                    string lotno = para[5].ToString();
                    double criteriamin = 0;
                    double criteriamax = 0;

                    // The incoming shift id is replaced. A shift name of exactly D maps to 1, and
                    // anything else, including empty, maps to 2.
                    if (shift_name == "D")
                    {
                        shift_id = "1";
                    }
                    else
                    {
                        shift_id = "2";
                    }
                                          

                    // Pulls the item's display fields from InspectionItem, EquipmentList and
                    // LineGroupMaster. If inspectid matches nothing, these stay empty and both
                    // limits stay 0.
                    string vm = string.Format(" select a.*,c.* from \t InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid   Where inspectid='{0}' ", SqlText(inspectid));
                    System.Data.DataTable dtm = fnc.SQL_DataTable(vm.ToString());
                    if (dtm.Rows.Count > 0)
                    {
                        itemno = dtm.Rows[0]["itemno"].ToString();
                        itemname = dtm.Rows[0]["itemname"].ToString();
                        equid = dtm.Rows[0]["equid"].ToString();
                        partnumber = dtm.Rows[0]["partnumber"].ToString();
                        lamp = dtm.Rows[0]["lamp"].ToString();
                        linename = dtm.Rows[0]["linename"].ToString();
                        docno = dtm.Rows[0]["docno"].ToString();

                        model = dtm.Rows[0]["model"].ToString();

                        // A blank or non-numeric limit leaves that bound at 0 instead of failing
                        // the save.
                        try
                        {
                            criteriamin = double.Parse(dtm.Rows[0]["criteriamin"].ToString());
                        }
                        catch  { }
                        try
                        {
                           criteriamax = double.Parse(dtm.Rows[0]["criteriamax"].ToString());
                        }
                        catch  { }


                    }
                    // Limits are inclusive: with criteriamin 1.0 and criteriamax 2.0, a value of
                    // 2.0 is OK and 2.1 is NG. A value that does not parse, such as a text
                    // judgement, is stored as the status itself, and the numeric value becomes 0.
                    // That keeps the unquoted resultvalue in the SQL a valid number.
                    try{
                         if ((criteriamin <= double.Parse(resultvalue)) && (double.Parse(resultvalue) <= criteriamax))
                            {
                                resultstatus = "OK";                       
                            }
                         else
                            {
                               resultstatus = "NG";
                             }
                        }

                    catch {
                        resultstatus = resultvalue;
                        resultvalue = "0";
                    }

                    // get rounds

                    string get_round = "select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid='{2}' and inspectiondate between '{0} 08:00' and '{1} 07:59'  ";

                    // Only rounds already promoted to W by saveall count, and the filter is per
                    // equipment with no report type. So while items of the current round are still
                    // at status 0, they all get the same number. If the highest W round of the day
                    // is 3, every item saved afterwards gets 4 until saveall commits them.
                    get_round = string.Format(get_round.ToString(), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(equid), inspectid);
                    System.Data.DataTable tm_round = fnc.SQL_DataTable(get_round.ToString());

                    if (tm_round.Rows.Count > 0)
                    {
                        // MAX over no rows still returns one row holding NULL, which prints as
                        // empty, so the first round of the day becomes 1.
                        if (tm_round.Rows[0]["round_input"].ToString().Length == 0 )
                        {
                            round_input = "1";                            
                        }
                        else
                        {
                            round_input = (int.Parse(tm_round.Rows[0]["round_input"].ToString()) + 1).ToString();                           
                        }
                        
                    }
                    if (round_input.Length == 0)
                    {
                        round_input = "1";
                    }
                    // end get round input

                    // get inspidref

                   
                    if (newid.Length == 0)
                    {
                        string vs1;

                        string v_new_id = string.Empty;
                        // The next id is one more than the largest inspidid in the whole table,
                        // compared as int, so ids are global rather than per day. A largest id of
                        // 41 gives 42; an empty table gives NULL and so 1.
                        vs1 = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput ");
                        System.Data.DataTable dtp = fnc.SQL_DataTable(vs1.ToString());

                        if (dtp.Rows.Count == 0)
                        {
                            v_new_id = "1";

                        }
                        else
                        {
                            foreach (DataRow rowdt in dtp.Rows)
                            {
                                if (rowdt[0].ToString() == "")
                                {
                                    v_new_id = "1";


                                }
                                else
                                {
                                    v_new_id = (int.Parse(rowdt[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        newid = v_new_id;
                    }


                    // end get inspidref
                    
                    update_datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    
                    string i_detail="";
                    // In either branch of the hour check, inspectiondate is the current local time
                    // at the moment of saving.
                    var nowHour = DateTime.Now.Hour;
                    string now_date_time = "";
                    if ((nowHour >= 0) && (nowHour < 8))
                    {
                        now_date_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")); ;
                    }
                    else
                    {
                        now_date_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }

                    inspectiondate = now_date_time;
                    // idrefno joins the new id, the inspectid and the unshifted calendar date with
                    // '|'. saveall later looks rows up by this value to promote them.
                    string idrefno = newid + '|' + inspectid + '|'+DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));

                    // A row for this item still at status 0 in the window means it was saved
                    // earlier in the current round. That row is overwritten in place instead of a
                    // second row being added.
                    string SQL_UPD = "select inspidid from \tInspectionInput  Where inspectid='{3}' and equid='{2}' and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    SQL_UPD = string.Format(SQL_UPD.ToString(), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(equid), SqlText(inspectid));

                    System.Data.DataTable ck_upd = fnc.SQL_DataTable(SQL_UPD);
                    if (ck_upd.Rows.Count > 0)
                    {
                        // The update leaves inspidid, round_input and the create fields as they
                        // were. idrefno, however, is rewritten with the newly computed id.
                        i_detail = " update InspectionInput SET equid='" + SqlText(equid) + "',inspectid='" + SqlText(inspectid) + "',itemno='" + SqlText(itemno) + "',itemname='" + SqlText(itemname) + "', partnumber= '" + SqlText(partnumber) + "',inspectiondate= '" + inspectiondate + "',inspectiontype= '3',resultstatus= '" + SqlText(resultstatus) + "',resultvalue=" + resultvalue + ",flagdel=0,Update_user= '" + SqlText(create_user) + "',Update_Datetime= '" + update_datetime + "',insp_status='0',shift_id=" + shift_id + ",shift_name='" + SqlText(shift_name) + "',idrefno='" + SqlText(idrefno) + "',insp_piz='" + SqlText(insp_piz)+ "',toolname='" + SqlText(toolname)+ "',serialnumber='" + SqlText(serialnumber)+ "',lotno='" + SqlText(lotno)+ "' Where inspidid= '" + SqlText(ck_upd.Rows[0][0].ToString()) + "' ";
                        i_detail = string.Format(i_detail.ToString());
                        retV = fnc.ExecSQLStatement(i_detail.ToString());
                    }

                    else
                    {
                        // New rows start at insp_status 0, inspectiontype 3 and flagdel 0.
                        // round_input and resultvalue go in unquoted, so both must be numeric text
                        // here.
                        i_detail = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" + newid + "','" + SqlText(equid) + "','" + SqlText(inspectid) + "', '" + SqlText(itemno) + "','" + SqlText(itemname) + "','" + SqlText(partnumber) + "','" + inspectiondate + "','3','" + SqlText(resultstatus) + "',0,'" + SqlText(create_user) + "','" + update_datetime + "','" + "0" + "'," + shift_id + ",'" + SqlText(shift_name) + "','" + SqlText(idrefno) + "','" + SqlText(insp_piz) + "','" + SqlText(toolname) + "','" + SqlText(serialnumber) + "','" + SqlText(lotno) + "'," + round_input + "," +resultvalue+")";
                        i_detail = string.Format(i_detail.ToString());
                        retV = fnc.ExecSQLStatement(i_detail.ToString());
                    }
                    fnc.closeconnection();
                      }                   
       
              catch  {
                  throw;
              }
            }
            return retV;

        }



        /// <summary>
        /// Builds one page of ten inspection items for the equipment and report type, and returns
        /// it as DataSet XML. Y/N flags are copied into every row. They say whether weekly (freqid
        /// 3) or monthly (freqid 4) items already have input this week or month, whether today is a
        /// weekend or day off, and whether today is Monday.
        /// </summary>
        [WebMethod]
        public static string getinspectiondetail(string equid, string report_type, string currentpage)
        {            
            int pagesize = 10;            
            System.Data.DataSet ds;
            string weeklyinput = "N";
            string monthlyinput = "N";
            string mondayIsExists = "N";
            string holidayIsExists = "N";

            using (FcSql.Function fnc = new FcSql.Function())
            {
               


                // Counts input dates falling in the current SQL week number and not after today,
                // taken from this year's listdate_of_year rows. Because the date condition is on
                // the joined input, items without input drop out, so any returned row means Y.
                string SQLW1 = " select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid='{1}' and a.report_type='{2}' and a.freqid in (3)  and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (  select listday from listdate_of_year('{0}-01-01')  Where weekno in (   select datepart(week, GETDATE()))  and listday <= GETDATE() )";
                SQLW1 = string.Format(SQLW1.ToString(), DateTime.Now.ToString("yyyy", new CultureInfo("en-US")), SqlText(equid), SqlText(report_type));
                System.Data.DataTable dw = fnc.SQL_DataTable(SQLW1.ToString());
                if (dw.Rows.Count > 0)
                {
                    weeklyinput = "Y";
                }

                string SQLM1 = string.Format(" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid='{0}' and a.report_type='{1}' and a.freqid in (4)   and month(b.inspectiondate) = month(GETDATE())   and year(b.inspectiondate) = year(GETDATE())", SqlText(equid), SqlText(report_type));
                System.Data.DataTable dm = fnc.SQL_DataTable(SQLM1.ToString());
                if (dm.Rows.Count > 0)
                {
                    monthlyinput = "Y";
                }



                // check weekend - holiday

                string SQL = "select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";
                // Today counts as a holiday when it appears in listweekend_of_year for this year
                // or in DayOff with flagdel 0. Dates are compared as yyyy-MM-dd text, so the time
                // of day does not matter.
                SQL = string.Format(SQL.ToString(), DateTime.Now.ToString("yyyy", new CultureInfo("en-US")));
                System.Data.DataTable dt = fnc.SQL_DataTable(SQL.ToString());
                if (dt.Rows.Count > 0)
                {
                    holidayIsExists = "Y";
                }


                // check monday

                string SQL1 = "select * from \tlistdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";
                // Monday is read from the listdayname column of the year's date list for today's
                // date, so it follows that function's day naming.
                SQL1 = string.Format(SQL1.ToString(), DateTime.Now.ToString("yyyy", new CultureInfo("en-US")));
                System.Data.DataTable dt1 = fnc.SQL_DataTable(SQL1.ToString());
                if (dt1.Rows.Count > 0)
                {
                    mondayIsExists = "Y";
                }

                string totalvalue = string.Empty;
                

                // total number of input rounds

                System.Data.DataTable  tmp = new System.Data.DataTable();


                string SQL1x = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid='{2}' and report_type='{3}' and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // Same production-window round count as gettotalinput, except that no input maps
                // to 0 instead of empty.
                SQL1x = string.Format(SQL1x.ToString(), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(equid), SqlText(report_type));
                tmp = fnc.SQL_DataTable(SQL1x.ToString());

                if (tmp.Rows.Count > 0)
                {
                    totalvalue = tmp.Rows[0]["total"].ToString();
                }
                if (totalvalue.Length == 0)
                {
                    totalvalue = "0";
                }


                // seqno numbers all items by inspectid, and the outer filter keeps one page: page
                // 2 with pagesize 10 keeps seqno 11 to 20. The page value is quoted and relies on
                // SQL Server converting it to a number. monthstatus is today's day of the month,
                // and the totalpage column carries the round count from totalvalue.
                string SQL1y = "select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage,c.itemname as detail_std,engineering_spec as criteria,c.*,b.machinename from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where  a.equid='{0}' and report_type='{1}' ) as temp WHERE seqno BETWEEN ('{7}' - 1) * {8} + 1 AND '{7}' * {8} " ;
                SQL1y = string.Format(SQL1y.ToString(), SqlText(equid), SqlText(report_type), mondayIsExists, holidayIsExists, weeklyinput, monthlyinput, SqlText(totalvalue), SqlText(currentpage), pagesize);
                ds = fnc.SQL_DataSet(SQL1y.ToString());
               
                fnc.closeconnection();
            }            
            return ds.GetXml();
        }

        /// <summary>
        /// Passes the result of clsControlUI.getuserapprove for level 1 and inspection type 3 to
        /// clsControlUI.sendemail with a fixed subject. Any exception is swallowed, so the caller
        /// gets an empty string whether or not a mail went out.
        /// </summary>
        [WebMethod]
        public static string sendmail(string partnumber)
        {
            try
            {
                string level = "1";
                string inspectiontype = "3";

                string v_getuserapprove = clsControlUI.getuserapprove(level, inspectiontype, partnumber);
                clsControlUI.sendemail(level, "Check sheet document waiting for approval.", v_getuserapprove, inspectiontype);
            }
            catch{ }
            return "";
        }

        /// <summary>
        /// Commits the current round for one item. The Base64-encoded UTF-8 input holds inspectid,
        /// notice, user id and piz, separated by '|'. Each idrefno found on the item's status-0
        /// rows in the window sets notice, piz and status W on every status-0 row sharing it. Those
        /// rows then count toward savedetail's next round number. With no pending rows, nothing
        /// runs and an empty string comes back; otherwise the last update's result is returned.
        /// </summary>
        [WebMethod]
        public static string saveall(string parahd)
        {
            string retV = string.Empty;

            using (FcSql.Function fnc = new FcSql.Function())
            {
                byte[] datasource = Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(datasource);
                string[] para = decodedString.Split('|');



                try
                {

                    string inspectid = para[0].ToString();
                    string notice = para[1].ToString();
                    string userid = para[2].ToString();
                    string insp_piz = para[3].ToString();


                    string s_sql = string.Format("select idrefno from InspectionInput Where inspectid='{0}'  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", SqlText(inspectid), userid, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                    System.Data.DataTable p_ck = fnc.SQL_DataTable(s_sql.ToString());

                    foreach (DataRow pt in p_ck.Rows)
                    {
                        string v_res = pt["idrefno"].ToString();
                        // Rows are matched by idrefno rather than by inspectid. The insp_status
                        // '0' condition means a repeated call leaves already committed rows alone.
                        string up_results = string.Format(" update InspectionInput SET notice= '" + SqlText(notice) + "',insp_piz='" + SqlText(insp_piz) + "',insp_status='W'  Where idrefno= '" + SqlText(v_res) + "' and insp_status='0' ");
                        retV = fnc.ExecSQLStatement(up_results.ToString());

                    }
                    fnc.closeconnection();

                }
                catch {
                    throw;
                }
            }

            return retV;

        }      


        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns to the condition page carrying the same para query value. A request without para
        /// throws when ToString is called on the null.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }
    }
}
