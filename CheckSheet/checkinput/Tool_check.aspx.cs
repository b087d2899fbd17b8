/*
 * Backs a check sheet for tools (JigMaster entries). Most of the work runs in static web methods
 * that read and write InspectionInput rows with inspectiontype '3' and return either DataSet XML
 * or the status string from ExecSQLStatement. Writes arrive as Base64 of UTF-8 text holding
 * '|'-separated fields, and the field positions differ per method. Reads and duplicate checks
 * cover one production day, from 08:00:00 to 07:59:59 of the next date, found by moving the clock
 * back eight hours. save and savedetail pick a row id (existing, or max plus one) under a shared
 * lock, then insert and fall back to an update by inspidid when the insert reports a duplicate;
 * saveall later stamps notice, insp_piz and status on all rows sharing one idrefno.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using FcSql;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;

namespace CheckSheet.checkinput
{
    /// <summary>
    /// Page class; apart from the back button, its work is done by static methods with no access to
    /// page state, so each one opens and closes its own Function connection.
    /// </summary>
    public class Tool_check : System.Web.UI.Page
    {
        /// <summary>
        /// Server controls from the page markup; the static web methods can't reach these, so
        /// values come to the server only through the method arguments.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblPageName;
        protected System.Web.UI.WebControls.Label lbl_model;
        protected System.Web.UI.WebControls.Label txt_model;
        protected System.Web.UI.WebControls.Label txt_partnumber;
        protected System.Web.UI.WebControls.Label lbl_toolname;
        protected System.Web.UI.WebControls.TextBox txt_toolname;
        protected System.Web.UI.WebControls.TextBox txt_toolno;
        protected System.Web.UI.WebControls.Button btnfil_type;

        protected System.Web.UI.WebControls.Label txt_seqno_0;
        protected System.Web.UI.WebControls.Label txt_itemname_0;
        protected System.Web.UI.WebControls.Button btnok_0;
        protected System.Web.UI.WebControls.Button btnng_0;
        protected System.Web.UI.WebControls.TextBox txt_serialno_0;
        protected System.Web.UI.WebControls.Button btnsaveserialno_0;
        protected System.Web.UI.WebControls.TextBox txt_duedate_0;
        protected System.Web.UI.WebControls.Button btnduedate_0;
        protected System.Web.UI.WebControls.Button btnfil_takephoto_0;
        protected System.Web.UI.WebControls.Label lbl_notice;
        protected System.Web.UI.WebControls.TextBox txt_notice;
        protected System.Web.UI.WebControls.Button btnrequestapprove;
        protected System.Web.UI.WebControls.Button btnback;

        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' SQL literal built with
        /// string.Format, e.g. O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns, as DataSet XML, the check items of report_type '6' attached to one jig id,
        /// joined with that jig's toolname and serial and ordered by inspectid. DISTINCT runs over
        /// the inner select, so repeated joined rows collapse to one.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getsubdata(string id)
        {
            DataSet dsDS = new DataSet();
            string res = string.Empty;

            using (Function conn = new Function())
            {
                // howcheck is returned twice, as itemname and as howcheck, and the convert keeps
                // only its first 1024 characters in each.
                string strsql = @"                               
                                                select distinct * from (select  inspectid,itemno,convert(varchar(1024),a.howcheck) as itemname,jm.toolname,jm.serial,convert(varchar(1024),a.howcheck) as howcheck,criteriatext from InspectionItem as a  inner join JigMaster as jm on a.item_main_no=jm.jigid     Where report_type='6' and  jm.jigid='{0}') as temp order by  inspectid 
                                                ";
                strsql = string.Format(strsql, EscapeSql(id));

                dsDS = conn.SQL_DataSet(strsql);

                conn.closeconnection();
            }
            return dsDS.GetXml();
        }


        /// <summary>
        /// Returns, as DataSet XML, the stored results and notices joined to their report_type '6'
        /// check items for every jig with the given toolname, from the current production day only.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getresultdata(string toolname)
        {
            DataSet dsDS = new DataSet();
            string res = string.Empty;
            using (Function conn = new Function())
            {
                string strsql = @"
                select distinct a.resultstatus ,convert(varchar(1024),b.howcheck) as howcheck,a.notice,b.inspectid,criteriatext from InspectionInput as a inner join InspectionItem as b on a.inspectid=b.inspectid inner join JigMaster as c on  b.item_main_no=c.jigid Where report_type='6' and inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' and c.toolname='{0}'  order by b.inspectid 
                ";
                // {1} is the production-day date and {2} the next date, both taken from the clock
                // minus eight hours: at 03:00 the shifted time falls on the previous date D, so
                // the window is D 08:00:00 to D+1 07:59:59; at 09:00 it runs from today 08:00:00
                // to tomorrow 07:59:59.
                strsql = string.Format(strsql, EscapeSql(toolname), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                dsDS = conn.SQL_DataSet(strsql);
                conn.closeconnection();
            }
            return dsDS.GetXml();
        }




        /// <summary>
        /// Saves one item result of a tool check. Fields 1 to 9 of the decoded payload are part
        /// number, serial, toolname, model, item number, howcheck text, result, user and piz; field
        /// 0 is not read. It reuses the row already stored for the same part, item, tool and serial
        /// in the production day, or else takes a new id, then writes the row with status 'W'. It
        /// returns the ExecSQLStatement text, or an empty string when a step inside the try throws,
        /// such as a payload with fewer than ten fields.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string savedetail(string parahd)
        {
            string res = string.Empty;

            string inspid = string.Empty;
            string inspstatus = string.Empty;
            // Holding InspectionInputId.Lock from the id lookup through the insert stops two
            // requests that take this lock from reading the same maximum and inserting the same
            // new id.
            lock (InspectionInputId.Lock)
            using (Function conn = new Function())
            {
                // Decoding sits outside the try, so a payload that is not valid Base64 throws out
                // of the method instead of returning an empty string.
                byte[] todecode_byte = Convert.FromBase64String(parahd);
                string decodetext = Encoding.UTF8.GetString(todecode_byte);
                // Split keeps empty fields, so "a||b" gives three entries and the positions stay
                // fixed even when a field is blank.
                string[] data = decodetext.Split('|');
                try
                {
                    #region save   

                    string partnumber = EscapeSql(data[1].ToString());
                    string serialnumber = EscapeSql(data[2].ToString());
                    string toolname = EscapeSql(data[3].ToString());
                    string model = EscapeSql(data[4].ToString());
                    string itemno = EscapeSql(data[5].ToString());
                    string howcheck = EscapeSql(data[6].ToString());
                    string result = EscapeSql(data[7].ToString());
                    string createuser = EscapeSql(data[8].ToString());
                    string piz = EscapeSql(data[9].ToString());

                    string linename = string.Empty;
                    string lamp = string.Empty;
                    // lamp and linename stay empty when no LineGroupMaster row matches model and
                    // part number; they feed the idrefno and the shift lookup below.
                    string strselectlinegroup = string.Format("select lamp,linename from LineGroupMaster where model = '{0}' and partnumber='{1}'", model, partnumber); 
                    DataTable dt = conn.SQL_DataTable(strselectlinegroup);
                    if (dt.Rows.Count > 0)
                    {
                        lamp = dt.Rows[0]["lamp"].ToString();
                         linename = dt.Rows[0]["linename"].ToString();
                    }
           
                    // A stored row counts as the same entry only when part, item number, toolname
                    // and serial all match within the production day; its inspidid is then reused,
                    // and the update below is keyed by it.
                    string strcheck = "select inspidid from InspectionInput Where partnumber='{0}' and   itemno='{1}'  and inspectiontype='3' and toolname='{4}' and serialnumber='{5}' and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ";
                    string str = string.Format(strcheck, partnumber, itemno, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), toolname, serialnumber);
                  
                    DataTable dt_inspresult = conn.SQL_DataTable(str.ToString());
                    if (dt_inspresult.Rows.Count > 0)
                    {
                        inspid = dt_inspresult.Rows[0]["inspidid"].ToString();
                    }

                    // idrefno groups the item rows of one lamp, line and model for the production
                    // day; with lamp L, line A and model M it reads 3-L-A-M- followed by the
                    // production-day date as yyyy-MM-dd. saveall later finds rows by this value.
                    string idrefno = "3-"+lamp+"-"+linename+"-"+model+"-"+DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US"));

                    if (inspid.Length == 0)//first time
                    {
                        string insidid = string.Empty;
                        string seq = string.Empty;

                        // A new id is the numeric maximum of inspidid over the whole table plus
                        // one, e.g. a maximum of 57 gives 58; on an empty table MAX yields NULL,
                        // whose ToString is empty, which gives 1.
                        string strid = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        DataTable dtid = conn.SQL_DataTable(strid.ToString());
                        if (dtid.Rows.Count == 0)
                        {
                            seq = "1";
                        }
                        else
                        {
                            foreach (DataRow dr in dtid.Rows)
                            {
                                if (dr[0].ToString() == "")
                                    seq = "1";
                                else
                                    seq = (int.Parse(dr[0].ToString()) + 1).ToString();
                            }
                        }

                        inspid = seq;
                    }


                    #endregion

                    string cedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    // A shift matches when the current time of day, as HH:mm:ss, lies between its
                    // start and end for the line group found by lamp, model and line name.
                    string select_shift = "select  shift_id,shift_name from Work_shift as a inner join LineGroupMaster as b on a.linegroupid=b.linegroupid  Where b.lamp='{0}' and b.model='{1}' and b.linename='{2}' 	and '{3}' between shift_timestart and shift_timeend";

                    string shiftid = string.Empty;
                    string shiftname = string.Empty;

                    string strselectshift = string.Format(select_shift, lamp,model,linename ,DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US")));
                    DataTable dtshift = conn.SQL_DataTable(strselectshift);
                    if (dtshift.Rows.Count > 0)
                    {
                        shiftid = dtshift.Rows[0]["shift_id"].ToString();
                        shiftname = dtshift.Rows[0]["shift_name"].ToString();
                    }
                    else
                    {
                        // With no matching shift this method falls back to shift 2, Night; save
                        // instead falls back to 1, Day.
                        shiftid = "2";
                        shiftname = "Night";
                    }

                    // Reached only when a matching shift row has an empty shift_id, which then
                    // becomes 1, Day.
                    if (shiftid.Length == 0)
                    {
                        shiftid = "1";
                        shiftname = "Day";
                    }

                    //select id inspection


                    string equid = "0";

                    string seqinspect = string.Empty;

                    // Finds the check item by its howcheck text, compared on the first 1024
                    // characters, and by item_main_name equal to toolname; with no match,
                    // inspectid stays empty and equid stays 0.
                    string strseqinspect = string.Format("select inspectid,equid from InspectionItem  Where  convert(varchar(1024),howcheck)='{0}' and item_main_name='{1}' and report_type='6' ", howcheck, toolname);
                    DataTable dt_inspid_seq = conn.SQL_DataTable(strseqinspect);
                    if (dt_inspid_seq.Rows.Count > 0)
                    {

                        seqinspect = dt_inspid_seq.Rows[0]["inspectid"].ToString();
                        equid = dt_inspid_seq.Rows[0]["equid"].ToString();
                    }

                    string inspdate = string.Empty;

                    Int64 hh = System.DateTime.Now.Hour;
                    if (hh >= 0 && hh < 8)
                    {
                        inspdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    else
                        inspdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    

                    string insert = string.Empty;
                    string update = string.Empty;
                    // shift_id is written without quotes, so it must be numeric text;
                    // inspectiontype is fixed at 3 and insp_status at W.
                    insert = string.Format(" insert into InspectionInput (inspidid,equid,inspectid,itemno,itemname,partnumber, inspectiondate, inspectiontype,resultstatus, flagdel, create_user, create_datetime,insp_status,shift_id,shift_name,idrefno,insp_piz,toolname,serialnumber) VALUES ('" +
                                             inspid + "','" + equid + "','" + seqinspect + "', '" + itemno + "','" + howcheck + "','" +
                                            partnumber + "','" + inspdate + "','3','" + result + "',0,'" + createuser + "','" + cedate + "','W',"+ shiftid + ",'"+ shiftname+"','"+ idrefno+"','"+piz+"','"+ toolname + "','"+serialnumber+"')");
                    // The update rewrites the same columns on the row with this inspidid, putting
                    // the user and time into Update_user and Update_Datetime instead of the create
                    // fields.
                    update = string.Format(" update InspectionInput SET equid='" + equid + "',inspectid='" + seqinspect + "',itemno='" + itemno + "',itemname='"+howcheck+"', partnumber= '" + partnumber + "',inspectiondate= '" + inspdate + "',inspectiontype= '3',resultstatus= '" + result + "',flagdel=0,Update_user= '" + createuser + "',Update_Datetime= '" + cedate + "',insp_status='W',shift_id="+ shiftid + ",shift_name='"+ shiftname+"',idrefno='"+idrefno+"',insp_piz='"+piz+"',toolname='"+toolname+"',serialnumber='"+serialnumber+"' Where inspidid= '" + inspid + "' ");


                    // A status text containing "duplicate" in any letter case switches to the
                    // update; any other text is returned as it is.
                    res = conn.ExecSQLStatement(insert.ToString());
                    if (res.ToLower().IndexOf("duplicate") != -1)
                    {
                        res = conn.ExecSQLStatement(update.ToString());
                    }



                    conn.closeconnection();
                }
                catch { }
            }


            return res;
        }

        /// <summary>
        /// Returns, as DataSet XML, every stored tool-check row for the part number, serial and
        /// toolname in fields 0 to 2 of the decoded payload, limited to the production day. If
        /// reading the fields or running the query throws, the XML of an empty DataSet is returned.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getdata(string parahd)
        {
            DataSet dsDS = new DataSet();
            string res = string.Empty;
            string inspid = string.Empty;
            string inspstatus = string.Empty;

            using (Function conn = new Function())
            {
                byte[] todecode_byte = Convert.FromBase64String(parahd);
                string decodetext = Encoding.UTF8.GetString(todecode_byte);
                string[] data = decodetext.Split('|');
                try
                {
                    string partnumber = EscapeSql(data[0].ToString());
                    string serialnumber = EscapeSql(data[1].ToString());

                    string toolname = EscapeSql(data[2].ToString());


                  
                    string strselect = "select inspidid, insp_piz,notice,partnumber, toolname, serialnumber, resultvalue, resultstatus from InspectionInput Where partnumber='{0}' and serialnumber='{1}' and inspectiontype='3' and toolname='{2}'  and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";
                    string str = string.Format(strselect, partnumber, serialnumber, toolname, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));


                    dsDS = conn.SQL_DataSet(str.ToString());
                    conn.closeconnection();



                }
                catch { }
            }


            return dsDS.GetXml();
        }


        /// <summary>
        /// Saves the header entry of a tool check: the row with no item number for a part, serial
        /// and toolname in the production day. It carries result status, notice, user and piz from
        /// fields 5 to 8, with part number, serial and toolname in fields 1 to 3; fields 0 and 4
        /// are not read. The id choice and the insert-or-update steps follow savedetail, under the
        /// same lock.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string save(string parahd)
        {
            string res = string.Empty;

            string inspid = string.Empty;
            string inspstatus = string.Empty;
            lock (InspectionInputId.Lock)
            using (Function conn = new Function())
            {
                byte[] todecode_byte = Convert.FromBase64String(parahd);
                string decodetext = Encoding.UTF8.GetString(todecode_byte);
                string[] data = decodetext.Split('|');
                try
                {
                    #region save   

                    string partnumber = EscapeSql(data[1].ToString());
                    string serialnumber = EscapeSql(data[2].ToString());

                    string toolname = EscapeSql(data[3].ToString());


                    // itemno is null separates this header row from the per-item rows that
                    // savedetail writes for the same part, serial and tool.
                    string strcheck = "select inspidid from InspectionInput Where partnumber='{0}' and serialnumber='{1}' and toolname='{2}' and inspectiontype='3' and itemno is null and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ";
                    string str = string.Format(strcheck, partnumber, serialnumber, toolname, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));                   
                    DataTable dt_inspresult = conn.SQL_DataTable(str.ToString());
                    if (dt_inspresult.Rows.Count > 0)
                    {
                        inspid = dt_inspresult.Rows[0]["inspidid"].ToString();
                    }

                    if (inspid.Length == 0)//first time
                    {
                        string insidid = string.Empty;
                        string seq = string.Empty;

                        string strid = string.Format(" select max(convert(real,inspidid)) as id from InspectionInput ");
                        DataTable dtid = conn.SQL_DataTable(strid.ToString());
                        if (dtid.Rows.Count == 0)
                        {
                            seq = "1";
                        }
                        else
                        {
                            foreach (DataRow dr in dtid.Rows)
                            {
                                if (dr[0].ToString() == "")
                                    seq = "1";
                                else
                                    seq = (int.Parse(dr[0].ToString()) + 1).ToString();
                            }
                        }

                        inspid = seq;
                    }

                    //get jigid

                    string jigid = string.Empty;

                    // The jig id comes from JigMaster by toolname and serial; with no match it
                    // stays empty, and the shift and piz lookups below use that value.
                    string strjigid = string.Format("select jigid from JigMaster Where toolname='{0}' and serial='{1}'", toolname, serialnumber);
                    DataTable dtjigid = conn.SQL_DataTable(strjigid);
                    if (dtjigid.Rows.Count > 0)
                    {
                        jigid = dtjigid.Rows[0]["jigid"].ToString();
                    }

                    string resultstatus = EscapeSql(data[5].ToString());
                    string notice = EscapeSql(data[6].ToString());
                    string createuser = EscapeSql(data[7].ToString());
                    string piz = EscapeSql(data[8].ToString());
                    string cedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    // Unlike savedetail, the shift is found through EquipmentList by jig id; with
                    // no match shiftid stays empty, and the next check turns it into 1, Day.
                    string select_shift = "select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.jigid='{0}'	and '{1}' between shift_timestart and shift_timeend";

                    Int64 hh = System.DateTime.Now.Hour;

                    string shiftid = string.Empty;
                    string shiftname = string.Empty;

                    string strselectshift = string.Format(select_shift, jigid, DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US")));
                    DataTable dtshift = conn.SQL_DataTable(strselectshift);
                    if (dtshift.Rows.Count > 0)
                    {
                        shiftid = dtshift.Rows[0]["shift_id"].ToString();
                        shiftname = dtshift.Rows[0]["shift_name"].ToString();
                    }
            
                    if (shiftid.Length == 0)
                    {
                        shiftid = "1";
                        shiftname = "Day";
                    }
                    // An empty piz is filled from the newest tool-check row, by create_datetime,
                    // for the same jig, part and serial; the copied value is escaped again because
                    // it goes back into a literal.
                    if (piz.Length == 0)
                    {
                        string strpizz = string.Format("select top 1 insp_piz from InspectionInput Where inspectiontype='3' and jigid='{0}' and partnumber='{1}' and serialnumber='{2}' order by create_datetime desc", jigid, partnumber,serialnumber);
                        DataTable dtpiz = conn.SQL_DataTable(strpizz);
                        if (dtpiz.Rows.Count > 0)
                        {
                            piz = EscapeSql(dtpiz.Rows[0][0].ToString());
                        }
                    }

                  

                    string inspdate = string.Empty;

                  
                    if (hh >= 0 && hh < 8)
                    {
                        inspdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    }
                    else
                        inspdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));



                    string insert = string.Empty;
                    string update = string.Empty;

                    // This insert stores jigid, serialnumber and notice, and itemno is not among
                    // its columns.
                    insert = string.Format(" insert into InspectionInput (inspidid, partnumber,serialnumber,jigid,toolname, inspectiondate, inspectiontype, resultstatus, notice, flagdel, create_user, create_datetime,insp_piz,shift_id,shift_name,insp_status) VALUES ('" +
                                           inspid + "','" + partnumber + "','" + serialnumber+"','" + jigid + "','" + toolname+"','" +
                                            inspdate + "','3','" + resultstatus + "','" + notice + "',0,'" + createuser + "','" + cedate + "','"+piz+"',"+ shiftid + ",'"+ shiftname+"','W')");
                    update = string.Format(" update InspectionInput SET partnumber= '" + partnumber + "',serialnumber='" + serialnumber + "', jigid= '" + jigid + "', toolname= '" + toolname+"',inspectiondate= '" + inspdate + "',inspectiontype= '3',resultstatus= '" + resultstatus + "',notice= '" + notice + "',flagdel=0,Update_user= '" + createuser + "',Update_Datetime= '" + cedate + "',insp_piz='"+ piz + "',shift_id="+ shiftid + ",shift_name='"+ shiftname+"' Where inspidid= '" + inspid + "' ");

                    #endregion
                    // As in savedetail, a status containing "duplicate" leads to the update of the
                    // row with this inspidid.
                    res = conn.ExecSQLStatement(insert.ToString());
                    if (res.ToLower().IndexOf("duplicate") != -1)
                    {
                        res = conn.ExecSQLStatement(update.ToString());
                    }



                    conn.closeconnection();
                }
                catch { }

            }


            
            return res;
        }

        /// <summary>
        /// Looks up approver addresses for the part number and sends them a mail saying a check
        /// sheet waits for approval; any exception is swallowed, and the method returns an empty
        /// string in every case.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string sendmail(string partnumber)
        {
            
              
                    #region SEND MAIL
                    try
                    {
                        string memberemail = clsControlUI.getuserapprove("1", "3", partnumber);
                        clsControlUI.sendemail("1", "Check sheet document waiting for approval.", memberemail, "3");

                    }
                    catch { }

                    #endregion
                    return "";
           
        }


        /// <summary>
        /// Finishes a day's tool check for a part. It reads part number, model, user, notice and
        /// piz from fields 0, 1, 2, 4 and 5 of the decoded payload, finds the idrefno of that
        /// part's tool-check rows in the production day, and sets notice, insp_piz and insp_status
        /// W on every row sharing it. It takes no lock and returns the ExecSQLStatement text, or an
        /// empty string if a step throws.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string saveall(string parahd)
        {
            string res = string.Empty;
            string idrefno = string.Empty;

       
            using (Function conn = new Function())
            {
                byte[] todecode_byte = Convert.FromBase64String(parahd);
                string decodetext = Encoding.UTF8.GetString(todecode_byte);
                string[] data = decodetext.Split('|');
                try
                {
                    #region save   

                    string partnumber = EscapeSql(data[0].ToString());
                    string model = EscapeSql(data[1].ToString());
                    string createuser = EscapeSql(data[2].ToString());
                    string notice = EscapeSql(data[4].ToString());
                    string piz = EscapeSql(data[5].ToString());

                    // Only idrefno values starting with 3- count; when several rows match, the
                    // idrefno of the first row returned is used.
                    string stridid = string.Format("select idrefno from InspectionInput Where partnumber='{0}'  and inspectiontype='3' and idrefno like '3-%' and inspectiondate between '{1} 08:00:00' and '{2} 07:59:59' ", partnumber, DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));

                    DataTable dt_idref = conn.SQL_DataTable(stridid.ToString());
                    if (dt_idref.Rows.Count > 0)
                    {
                       
                        // The value is escaped because it goes back into the update literal below.
                        idrefno = EscapeSql(dt_idref.Rows[0]["idrefno"].ToString());
                    }

                    string updateall = string.Format(" update InspectionInput SET notice= '" + notice + "',insp_piz='" + piz + "',insp_status='W'  Where idrefno= '" + idrefno + "' ");




                    #endregion
                    res = conn.ExecSQLStatement(updateall.ToString());
                  

                    conn.closeconnection();
                }
                catch { }

            }



            return res;
        }

        /// <summary>
        /// Returns one page of active jigs (FlagDel 0) that have an EquipmentList entry, ten per
        /// page and ordered by jig id, as DataSet XML. expire_date is also given as yyyy/MM/dd in
        /// the added expiredate column. A non-empty filterstring limits the list to that part
        /// number.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getItem(string currentpage, string filterstring)
        {
            int pagesize = 10;
            string res = string.Empty;
            DataSet dsDS;
            using (Function conn = new Function())
            {
                string strsql = string.Empty;
                strsql = @"select * from (Select  ROW_NUMBER() OVER (order by a.jigid)  as RowNum,  a.jigid, toolname, serial, expire_date,'' as expiredate from JigMaster as a inner join EquipmentList as b on a.jigid=b.jigid Where 1=1 and a.FlagDel=0 {0}  ) as temp WHERE RowNum BETWEEN ({1} - 1) * {2} + 1 AND {1} * {2}     ";

                int page;
                // Page 3 selects RowNum from (3 - 1) * 10 + 1 = 21 to 3 * 10 = 30; text that fails
                // to parse gives page 0, which selects RowNum -9 to 0 and so returns no rows.
                int.TryParse(currentpage, out page);

                // The part number goes in as the @partnumber parameter, not into the SQL text;
                // when filterstring is empty the clause is left out and every jig qualifies.
                strsql = string.Format(strsql, filterstring.Length > 0 ? "and b.partnumber=@partnumber" : "", page, pagesize);
                dsDS = conn.SQL_DataSet(strsql.ToString(), new SqlParameter("@partnumber", filterstring));
                foreach (DataRow dr in dsDS.Tables[0].Rows)
                {
                    // DateTime.Parse reads expire_date through its string form, so parsing follows
                    // the server's current culture before the value is rewritten in the fixed
                    // yyyy/MM/dd form.
                    dr["expiredate"] = DateTime.Parse(dr["expire_date"].ToString()).ToString("yyyy/MM/dd", new CultureInfo("en-US"));
                   
                }
                conn.closeconnection();
            }
            return dsDS.GetXml();
        }


        /// <summary>
        /// Nothing runs on load; data comes through the static web methods.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns to CheckItemSelect and passes on the same para value this page received.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemSelect?para=" + Request["para"].ToString());
        }
    }
}
