/*
 * Reads and writes inspection results for a tooling check sheet through static web methods, using
 * the InspectionItem and InspectionInput tables. Each database method creates its own
 * FcSql.Function and disposes it when done. Queries tied to a day use a production day that runs
 * from 08:00 to 07:59 the next morning, worked out from the current time minus eight hours.
 * savedetail stores one item's result as a draft row (insp_status '0'), and saveall moves an
 * item's drafts to 'W'. The highest 'W' round for the equipment sets the next round number.
 * deleteinput removes a round and renumbers the rest, while getinspectiondetail, gettotalinput and
 * get_piz_header return the paged item list, round counts and page headers.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

namespace CheckSheet.checkinput
{
    public class Tooling_check_sheet : System.Web.UI.Page
    {
        /// <summary>
        /// These are server controls for the page markup. The static web methods below cannot reach
        /// instance fields, so none of them read or set these controls.
        /// </summary>
        protected System.Web.UI.WebControls.Label lbl_lotno;       
        protected System.Web.UI.WebControls.Label txt_lotno;
        protected System.Web.UI.WebControls.Label lblPageName;       
        protected System.Web.UI.WebControls.Button btnnew;

        protected System.Web.UI.WebControls.Button btnremove;      
        protected System.Web.UI.WebControls.Label lbl_line;        
        protected System.Web.UI.WebControls.Label txt_line;
        protected System.Web.UI.WebControls.Label lbl_doctype;      
        protected System.Web.UI.WebControls.Label txt_doctype;     
        protected System.Web.UI.WebControls.Label lbl_modelno;      
        protected System.Web.UI.WebControls.Label txt_modelno;     
        protected System.Web.UI.WebControls.Label lbl_type;     
        protected System.Web.UI.WebControls.Label txt_type;    
        protected System.Web.UI.WebControls.Label lbl_machine;    
        protected System.Web.UI.WebControls.Label txt_machine;     
        protected System.Web.UI.WebControls.Label lbl_date;     
        protected System.Web.UI.WebControls.Label txt_date;     
        protected System.Web.UI.WebControls.Label lbl_shift;     
        protected System.Web.UI.WebControls.Label txt_shift;     
        protected System.Web.UI.WebControls.Label lbl_idno;     
        protected System.Web.UI.WebControls.TextBox txt_idno;     
        protected System.Web.UI.WebControls.Button btnfil_line;     
        protected System.Web.UI.WebControls.Button btn_view;    
        protected System.Web.UI.WebControls.Button btn_back;     
        protected System.Web.UI.WebControls.Button btn_next;    
        protected System.Web.UI.WebControls.Label lbl_navi;    
      
        protected System.Web.UI.WebControls.Label txt_seqno_0;
        protected System.Web.UI.WebControls.Label txt_id_0;
        protected System.Web.UI.WebControls.Label txt_standard_0;
        protected System.Web.UI.WebControls.Label txt_criteria_0;
        protected System.Web.UI.WebControls.Button btnok_0;
        protected System.Web.UI.WebControls.Button btnng_0;
        protected System.Web.UI.WebControls.TextBox txt_result_0;
        protected System.Web.UI.WebControls.Button btnsavereault_0;
        protected System.Web.UI.WebControls.TextBox txt_duedate_0;
        protected System.Web.UI.WebControls.Button btnsavedubdate_0;          
     

        protected System.Web.UI.WebControls.Label lbl_docversion;
        protected System.Web.UI.WebControls.Label txt_docversion;
        protected System.Web.UI.WebControls.Label lbl_notice;
        protected System.Web.UI.WebControls.TextBox txt_notice;
        protected System.Web.UI.WebControls.Button btnrequestapprove;
        protected System.Web.UI.WebControls.Button btnback;


        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal: it's
        /// becomes it''s. A null input returns null, and string concatenation later treats that as
        /// an empty piece.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the input text unchanged when it parses as a plain decimal under the invariant
        /// culture, allowing surrounding spaces, a leading sign and a decimal point. Otherwise it
        /// returns the SQL keyword NULL. So " 12" and "-3.5" pass as written, while "1,000", "1e3",
        /// "abc" and the empty string all become NULL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            double number;
            if (double.TryParse(value, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return "NULL";
        }


        /// <summary>
        /// Returns the highest round_input stored for the equipment and report type within the
        /// current production day. If no rows match, MAX yields NULL, the DBNull value prints as an
        /// empty string, and that empty string is returned.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string gettotalinput(string equid, string report_type)
        {
            string rtn = string.Empty;
            DataTable dt = new DataTable();
            string resultsql = string.Empty;
            using (FcSql.Function Fc = new FcSql.Function())
            {
                string strsql2 = "select max(round_input) as total from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                // Subtracting eight hours picks the production day. At 03:00 the shifted time
                // falls on the previous date, so the window runs from that date 08:00 to today
                // 07:59. At 10:00 the window runs from today 08:00 to tomorrow 07:59.
                string sql2 = string.Format(strsql2, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                dt = Fc.SQL_DataTable(sql2);
                if (dt.Rows.Count > 0)
                {
                    rtn = dt.Rows[0]["total"].ToString();
                }

                Fc.closeconnection();

            }
            return rtn;
        }



        /// <summary>
        /// Builds the header for one page of the sheet, where each distinct pizlink value of the
        /// equipment and report type counts as one page. The result is "pizlink|page|total", or an
        /// empty string when the page number matches no group.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string get_piz_header(string equid, string report_type, string page)
        {
            string rtn = string.Empty;
            string numtotal = string.Empty;


            using (FcSql.Function Fc = new FcSql.Function())
            {
                // The number of distinct pizlink values is the total page count that goes in the
                // third field of the result.
                string strsql = string.Format("select count(distinct pizlink) as numtotal from  InspectionItem Where equid={0} and report_type={1}", SqlNumber(equid), SqlNumber(report_type)); ;
                DataTable dt = Fc.SQL_DataTable(strsql.ToString());
                if (dt.Rows.Count > 0)
                {
                  numtotal=  dt.Rows[0]["numtotal"].ToString();
                }


                // Groups items by pizlink and numbers the groups by each group's largest
                // inspectid. For example, if group A tops out at inspectid 5 and group B at 9,
                // page 1 is A and page 2 is B. A non-numeric page becomes NULL here.
                string strsql2 = string.Format(" select * from (select Row_Number() over (order by idpiz) as id,* from (select max(inspectid) as idpiz ,pizlink from InspectionItem Where equid={0} and report_type={1} group by pizlink) as temp) as tmp Where id={2} ", SqlNumber(equid), SqlNumber(report_type), SqlNumber(page));
                DataTable dt2 = Fc.SQL_DataTable(strsql2.ToString());
                if (dt2.Rows.Count > 0)
                {
                    rtn = dt2.Rows[0]["pizlink"].ToString() + '|'+ page +'|'+numtotal;
                }

                Fc.closeconnection();

            }
            return rtn;


        }


        /// <summary>
        /// Removes one input round for the equipment and report type in the current production day,
        /// then closes the gap in the round numbers.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string deleteinput(string equid, string report_type, string round_input)
        {
            string rtn = string.Empty;
            DataTable dt = new DataTable();
            string resultsql = string.Empty;


            using (FcSql.Function Fc = new FcSql.Function())
            {
                // The join to InspectionItem limits the delete to rows whose item belongs to the
                // given report type.
                string strsql3 = "delete  a from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and report_type={3} and round_input={4} and inspectiondate between '{0} 08:00' and '{1} 07:59'";
                string sql3 = string.Format(strsql3, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type), SqlNumber(round_input));
                resultsql = Fc.ExecSQLStatement(sql3);



                // Renumbers the remaining rounds of the day as 1..n in their existing order, using
                // ROW_NUMBER over the distinct round values. With rounds 1,2,3,4 and round 2
                // deleted, round 1 stays 1, round 3 becomes 2 and round 4 becomes 3.
                string strsql4 = "update InspectionInput set round_input = new_round from InspectionInput as a inner join (select ROW_NUMBER() over (order by round_input) as new_round,round_input,equid,report_type from (select distinct   round_input,a.equid,report_type from InspectionInput as a inner join  InspectionItem as b on a.inspectid=b.inspectid Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59'	) as temp) as b  on a.round_input=b.round_input and a.equid=b.equid  Where a.equid={2} and b.report_type={3} and a.inspectiondate between '{0} 08:00' and '{1} 07:59' and a.inspectid in (select inspectid from InspectionItem Where report_type={3})";
                string sql4 = string.Format(strsql4, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(equid), SqlNumber(report_type));
                resultsql = Fc.ExecSQLStatement(sql4);

                Fc.closeconnection();

            }
            // resultsql holds only the outcome of the renumbering statement, because the delete's
            // result is overwritten.
            return resultsql;


        }




        [System.Web.Services.WebMethod]
        public static string getresultdatainput(string user,string input_round, string report_type, string equid)
        {
             DataSet ds = new DataSet();
            string rtn = string.Empty;
            using (FcSql.Function Fc = new FcSql.Function())
            {
                string strsql = "select distinct a.round_input,case when b.input_type = '1' then a.resultstatus else a.resultvalue end as resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext,b.input_type,a.insp_piz   from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid  Where  inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and a.round_input={3} and b.report_type={4} and a.equid=@equid   order by b.inspectid ";
                string sqlstr = string.Format(strsql, user, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(input_round), SqlNumber(report_type));
                ds = Fc.SQL_DataSet(sqlstr, new SqlParameter("@equid", equid));

                Fc.closeconnection();

            }
            return ds.GetXml(); ;
        }


        /// <summary>
        /// Saves one item's result as a draft row. If a draft for the same item and equipment
        /// already exists in the current production day, that row is updated; otherwise a new row
        /// is inserted with the next id and the next round number.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string savedetail(string parahd)
        {
            string rtn = string.Empty;
            string id_run = string.Empty;
            string id_run2 = string.Empty;
            // The read of the largest inspidid and the insert that uses it run while holding
            // InspectionInputId.Lock. This keeps other calls in the same process that take this
            // lock from reading the same largest value between those two steps.
            lock (InspectionInputId.Lock)
            using (FcSql.Function Fc = new FcSql.Function())
            {
                // parahd is Base64 of UTF-8 text split on '|': [0] inspectid, [1] result value,
                // [2] user, [3] remark, [4] shift code, [5] lot number, [6] insp_piz. If fewer
                // than seven fields arrive, the index into para throws.
                byte[] bytes = Convert.FromBase64String(parahd);
                string result = System.Text.Encoding.UTF8.GetString(bytes);
                string[] para = result.Split('|');
                try
                {
                    string inspectidparameter = para[0].ToString();
                    string lamp = string.Empty;
                    string linename = string.Empty;
                    string equid = string.Empty;
                    string itemno = string.Empty;
                    string itemname = string.Empty;
                    string partnumber = string.Empty;
               
                    string newresultvalue = para[1].ToString();
                    string docno = string.Empty;
                    string insp_piz = para[6].ToString();
                    string toolname = string.Empty;
                    string serialnumber = string.Empty;
                    string updateuser = para[2].ToString();
                    string model = string.Empty;
                    string remark = para[3].ToString();
                    string resultstatus = string.Empty;
                    string shift_id = string.Empty;
                    string shift_desc = para[4].ToString();
                    string lotno = para[5].ToString();
                    string round_input = string.Empty;
                    double valmin = 0;
                    double valmax = 0;
                    // Shift code "D" maps to shift_id 1. Every other code, including an empty one,
                    // maps to 2.
                    if(shift_desc=="D")
                    {
                        shift_id = "1";
                    }else
                    {
                        shift_id = "2";
                    }

                    // Loads the item together with its equipment and line group. If several rows
                    // come back, only the first is used.
                    string strsql = string.Format(" select a.*,c.* from " +
                      " 	InspectionItem as a inner join EquipmentList as b on a.equid=b.equid inner join LineGroupMaster as c on b.linegroupid=c.linegroupid " +
                      "  Where inspectid={0} ", SqlNumber(inspectidparameter));



                    DataTable dt2 = Fc.SQL_DataTable(strsql.ToString());
                    if (dt2.Rows.Count > 0)
                    {

                        // These text values are later placed inside quoted literals, so they are
                        // quote-escaped here once.
                        itemno = SqlText(dt2.Rows[0]["itemno"].ToString());
                        itemname = SqlText(dt2.Rows[0]["itemname"].ToString());
                        equid = SqlText(dt2.Rows[0]["equid"].ToString());
                        partnumber = SqlText(dt2.Rows[0]["partnumber"].ToString());
                   
                        lamp = dt2.Rows[0]["lamp"].ToString();
                        linename = dt2.Rows[0]["linename"].ToString();
                        docno = dt2.Rows[0]["docno"].ToString();
                        model = dt2.Rows[0]["model"].ToString();

                        // If criteriamin is missing or not a number, the parse fails and valmin
                        // stays 0. The same applies to valmax below.
                        try
                        {
                            valmin = Double.Parse(dt2.Rows[0]["criteriamin"].ToString());

                        }
                        catch
                        {

                        }

                        try
                        {
                            valmax = Double.Parse(dt2.Rows[0]["criteriamax"].ToString());

                        }
                        catch
                        {

                        }


                      
                    }

                    // นำค่ำ valmin and valmax มำเปรียบเทียบกัน ถ้าอยู่ระหว่ำง valmin and valmax 
                    try
                    {

                        // The range check is inclusive at both ends. With min 10 and max 20, a
                        // value of 15 or 20 gives OK and 25 gives NG. If neither limit parsed,
                        // both are 0, so only 0 counts as OK.
                        if (valmin <= Double.Parse(newresultvalue) && Double.Parse(newresultvalue) <= valmax)
                        {
                            resultstatus = "OK";
                        }else
                        {
                            resultstatus = "NG";
                        }
                    }catch
                    {
                        // A value that is not a number, such as a typed status word, is stored as
                        // the status text itself, and its numeric value is saved as 0.
                        resultstatus = newresultvalue;
                        newresultvalue = "0";
                    }
                  


                    // The next round is one more than the highest round already submitted ('W')
                    // for this equipment in the production day. Drafts do not count, so every
                    // draft saved before saveall shares the same round. For example, a top round
                    // of 3 gives round 4.
                    string strsql3 = "select  max(round_input) as round_input from  InspectionInput Where insp_status='W' and equid={2} and inspectiondate between '{0} 08:00' and '{1} 07:59'  ";
                    string sql3 = string.Format(strsql3, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), equid, updateuser);
                    DataTable dt3 = Fc.SQL_DataTable(sql3.ToString());
                    if (dt3.Rows.Count > 0)
                    {
                        if(dt3.Rows[0]["round_input"].ToString().Length ==0)
                        {
                            round_input = "1";
                        }else
                        {
                            round_input = (int.Parse(dt3.Rows[0]["round_input"].ToString()) + 1).ToString();
                        }
                    
                    }
                    // Falls back to round 1 when the query returned no row, so the insert never
                    // gets an empty round value.
                    if(round_input.Length ==0)
                    {
                        round_input = "1";
                    }


                    // Finds the next inspidid, which is the largest existing id across the whole
                    // table, converted to int, plus one. For example, 41 gives 42. An empty table
                    // makes MAX NULL, which reads as an empty string and yields 1.
                    if (id_run.Length == 0)
                    {
                        string id = string.Empty;
                        string strsql2 = string.Format(" select max(convert(int,inspidid)) as id from InspectionInput ");
                        DataTable dt = Fc.SQL_DataTable(strsql2.ToString());
                        if (dt.Rows.Count == 0)
                        {
                            id = "1";
                        }
                        else
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                if (row[0].ToString() == "")
                                {
                                    id = "1";
                                }
                                else
                                {
                                    id = (int.Parse(row[0].ToString()) + 1).ToString();
                                }
                            }
                        }

                        id_run = id;
                    }

                    // Formatting with the en-US culture keeps the Gregorian calendar and ASCII
                    // digits whatever the server culture is, so SQL Server can read the text as a
                    // datetime.
                    string updatedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));

                    string newinspectiondate = string.Empty;

                    int thishours = DateTime.Now.Hour;
                    if (thishours >= 0 && thishours < 8)
                    {
                            newinspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    }else
                    {
                        newinspectiondate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    }

                    // The reference joins the new id, the inspectid and today's calendar date in
                    // yyyy-MM-dd form. Between 00:00 and 07:59 this date is one day later than the
                    // start of the production day. saveall later groups rows by this value.
                    string idrefno = id_run + '|' + inspectidparameter + '|' + DateTime.Now.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US"));

                    // Looks for an existing draft ('0') of the same item on the same equipment
                    // within the production day.
                    string strsql4 = "select inspidid from 	InspectionInput  Where inspectid={3} and equid={2} and insp_status='0'  and  inspectiondate between '{0} 08:00' and '{1} 07:59'";
                    string sql4 = string.Format(strsql4, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), equid, SqlNumber(inspectidparameter));
                    DataTable dt4 = Fc.SQL_DataTable(sql4.ToString());

                    if (dt4.Rows.Count > 0)
                    {
                       // Overwrites the draft in place. The update keeps its inspidid, round_input
                       // and create fields, and refreshes the value, status, shift, references and
                       // update user and time. newresultvalue goes in unquoted as a number, or as
                       // 0 for a text result.
                       string strsql5 = " update InspectionInput SET equid='"+equid+ "',inspectid='" + SqlText(inspectidparameter) + "',itemno='" + itemno + "',itemname='" + itemname + "', partnumber= '" + partnumber + "',inspectiondate= '" + newinspectiondate+ "',inspectiontype= '3',resultstatus= '" + SqlText(resultstatus) + "',resultvalue=" + newresultvalue + ",flagdel=0,Update_user= '" + SqlText(updateuser) + "',Update_Datetime= '" + updatedate + "',insp_status='0',shift_id=" + shift_id + ",shift_name='" + SqlText(shift_desc) + "',idrefno='"+ SqlText(idrefno) + "',insp_piz='"+ SqlText(insp_piz) + "',toolname='"+toolname+"',serialnumber='"+serialnumber+"',lotno='"+SqlText(lotno)+"' Where inspidid= '" + dt4.Rows[0][0].ToString() + "' ";
                        string sql = string.Format(strsql5);
                        rtn = Fc.ExecSQLStatement(sql.ToString());


                    }
                    else
                    {
                        // Inserts a new draft with the id and round worked out above, recording
                        // the user as the creator.
                        string strsql5 = " insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber,lotno,round_input,resultvalue) VALUES ('" + id_run + "','" + equid + "','" + SqlText(inspectidparameter) + "', '" + itemno + "','" + itemname+ "','" + partnumber + "','" + newinspectiondate + "','3','" + SqlText(resultstatus) + "',0,'" + SqlText(updateuser) + "','" + updatedate + "','0'," + shift_id + ",'" + SqlText(shift_desc) + "','" + SqlText(idrefno) + "','" + SqlText(insp_piz) + "','" + toolname + "','"+serialnumber+"','"+SqlText(lotno)+"',"+round_input+","+newresultvalue+")";

                        string sql = string.Format(strsql5);
                        rtn = Fc.ExecSQLStatement(sql.ToString());
                    }


                    Fc.closeconnection();
                }
                catch
                {
                    // Rethrows the original exception. The using block still disposes Fc on the
                    // way out.
                    throw;
                }
            }
            // Returns whatever ExecSQLStatement reported for the update or insert.
            return rtn;
        }

        /// <summary>
        /// Returns one page of check items for a model and report type as DataSet XML. Every row
        /// carries the same status flags: Monday, holiday, day of month, weekly and monthly input
        /// done, and the total round count. The toolname argument optionally narrows the items to
        /// one main item name.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getinspectiondetail(string report_type, string modelno, string currentpage,string toolname)
        {

            // Ten items are returned per page.
            int pagesize = 10;

            DataSet ds;
            string holidaystatus = "N";
            string mondaystatus = "N";
            string inputweek = "N";
            string inputmonth = "N";
            string equid = string.Empty;
            using (FcSql.Function Fc = new FcSql.Function())
            {

                // If several pieces of equipment match the model and report type, only the first
                // returned equid is used for the weekly and monthly checks.
                string strsql00 = string.Format("select distinct  a.equid from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid inner join LineGroupMaster as d on  a.linegroupid=d.linegroupid  Where c.report_type={0} and model='{1}'", SqlNumber(report_type), SqlText(modelno));
                DataTable dt00 = Fc.SQL_DataTable(strsql00.ToString());
                if (dt00.Rows.Count > 0)
                {
                    equid = dt00.Rows[0]["equid"].ToString();
                }






                // inputweek becomes Y when any weekly item (freqid 3) has an input dated on a day
                // that listdate_of_year lists for the current week number, up to today.
                string strsql = " select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid  where a.equid={1} and a.report_type={2} and a.freqid in (3)  and replace(convert(varchar(10), b.inspectiondate,102),'.','-') in (  select listday from listdate_of_year('{0}-01-01')  Where weekno in (   select datepart(week, GETDATE()))  and listday <= GETDATE()) ";
                string sql = string.Format(strsql, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")), equid,SqlNumber(report_type));
                DataTable dt = Fc.SQL_DataTable(sql.ToString());
                if (dt.Rows.Count > 0)
                {
                    inputweek = "Y";
                }

                // inputmonth becomes Y when any monthly item (freqid 4) has an input dated in the
                // current calendar month and year.
                string strsql22 = string.Format(" select * from   InspectionItem  as a left outer join InspectionInput  as b on a.inspectid=b.inspectid   where a.equid={0} and a.report_type={1} and a.freqid in (4)   and month(b.inspectiondate) = month(GETDATE())   and year(b.inspectiondate) = year(GETDATE())", equid, SqlNumber(report_type));
                DataTable dt22 = Fc.SQL_DataTable(strsql22.ToString());
                if (dt22.Rows.Count > 0)
                {
                    inputmonth = "Y";
                }


                // holidaystatus becomes Y when today appears among the weekend days from
                // listweekend_of_year or among the DayOff dates not flagged as deleted.
                string strsql3 = "select * from (  select listday from listweekend_of_year('{0}-01-01')  union  select dayoff from DayOff Where flagdel=0  ) as temp   where listday>='{0}-01-01'   and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-') order by listday";
                string sql3 = string.Format(strsql3, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")));
                DataTable dt3 = Fc.SQL_DataTable(sql3.ToString());
                if (dt3.Rows.Count > 0)
                {
                    holidaystatus = "Y";
                }


                // mondaystatus becomes Y when listdate_of_year names today as Monday.
                string strsql4 = "select * from 	listdate_of_year('{0}-01-01') where listdayname='Monday'  and  replace(convert(varchar(10),listday,102),'.','-')=replace(convert(varchar(10),GETDATE(),102),'.','-')";
                string sql4 = string.Format(strsql4, DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("en-US")));
                DataTable dt4 = Fc.SQL_DataTable(sql4.ToString());
                if (dt4.Rows.Count > 0)
                {
                    mondaystatus = "Y";
                }



                string numtotalpage = string.Empty;

                // The highest round recorded for the model and report type in the current
                // production day is sent to the client as totalpage.
                string strsql7 = "select max(round_input) as total from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid inner join LineGroupMaster as d on  a.linegroupid=d.linegroupid Where inspectiondate between '{0} 08:00' and '{1} 07:59' and c.report_type={2} and model='{3}'";
                string sql7 = string.Format(strsql7, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), SqlNumber(report_type), SqlText(modelno));
                DataTable dt7 = Fc.SQL_DataTable(sql7.ToString());
                if (dt7.Rows.Count > 0)
                {
                    numtotalpage = dt7.Rows[0]["total"].ToString();
                }

                // With no rounds yet, MAX is NULL and reads as an empty string. It is replaced by
                // "0" so the quoted totalpage column always holds a number.
                if(numtotalpage.Length==0)
                {
                    numtotalpage = "0";
                }


                // A non-empty tool name is turned into an extra WHERE clause that fills slot {9}.
                // An empty name leaves that slot blank.
                if (toolname.Length > 0)
                {
                    toolname = string.Format(" and c.item_main_name='{0}' ", SqlText(toolname));
                }

                string strsql5 = string.Empty;
                // Items are numbered by inspectid, and the page is then cut out by seqno. Page 3
                // with a page size of 10 gives rows (3-1)*10+1 = 21 through 30. A non-numeric page
                // becomes NULL, and the BETWEEN range then matches no rows.
                strsql5 = "select * from (select Row_Number() over (order by inspectid) as seqno,'{2}' as mondaystatus,'{3}' as holidaystatus,convert(varchar(2),Day(GETDATE())) as monthstatus,'{4}' as inputweek,'{5}' as inputmonth, '{6}' as totalpage,c.item_main_name+' '+cast(c.itemname as varchar(5000)) as detail_std,criteriatext as criteria,c.*,b.machineid,b.machinename from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid inner join LineGroupMaster as d on  a.linegroupid=d.linegroupid Where  c.report_type={0} and d.model='{1}' {9} ) as temp WHERE seqno BETWEEN ({7} - 1) * {8} + 1 AND {7} * {8} ";

              

                string sql5 = string.Format(strsql5, SqlNumber(report_type), SqlText(modelno), mondaystatus, holidaystatus, inputweek, inputmonth, numtotalpage, SqlNumber(currentpage), pagesize, toolname);
                ds = Fc.SQL_DataSet(sql5.ToString());

                Fc.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Looks up the approvers for the part number and sends them the fixed waiting-for-approval
        /// message. Any exception is caught and dropped, so the caller always receives an empty
        /// string.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string sendmail(string partnumber)
        {

            try
            {
                string mailto = clsControlUI.getuserapprove("1", "3", partnumber);
                clsControlUI.sendemail("1", "Check sheet document waiting for approval.", mailto, "3");
            }
            catch
            {

            }
            return "";



        }

        /// <summary>
        /// Submits the drafts of one item. Its Base64 payload decodes to UTF-8 text split on '|':
        /// [0] inspectid, [1] notice, [2] user, [3] pizlink.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string saveall(string parahd)
        {
            string idrefno = string.Empty;

            string resultsql = string.Empty;
            using (FcSql.Function Fc = new FcSql.Function())
            {
                byte[] bytes = Convert.FromBase64String(parahd);
                string result = System.Text.Encoding.UTF8.GetString(bytes);
                string[] para = result.Split('|');
                try
                {
                    string inspectid = para[0].ToString();
                    string notice = para[1].ToString();
                    string createuser = para[2].ToString();
                    string pizlink = para[3].ToString();

                    // Collects the idrefno of every draft ('0') row for the item within the
                    // current production day. Field [2] fills slot {1}.
                    string strsql3 = string.Format("select idrefno from InspectionInput Where inspectid={0}  and insp_status='0' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", SqlNumber(inspectid), createuser, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("en-US")));
                    DataTable dt3 = Fc.SQL_DataTable(strsql3.ToString());
                    // For each reference, every draft row with that idrefno gets the notice and
                    // pizlink and moves to status 'W'. From then on, these rows count in
                    // savedetail's round calculation, so the next draft starts a new round.
                    foreach (DataRow row3 in dt3.Rows)
                    {

                        idrefno = row3["idrefno"].ToString();

                        string strsql = string.Format(" update InspectionInput SET notice= '" + SqlText(notice) + "',insp_piz='" + SqlText(pizlink) + "',insp_status='W'  Where idrefno= '" + SqlText(idrefno) + "' and insp_status='0' ");
                        resultsql = Fc.ExecSQLStatement(strsql.ToString());
                    }



                    Fc.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            // Returns the result of the last update, or an empty string when the item had no
            // drafts.
            return resultsql;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns to Condition_check and carries over the para value from the current request.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Condition_check?para=" + @Request["para"].ToString());
        }




    }
}
