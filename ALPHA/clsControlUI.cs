/*
 * Static helpers for an inspection check-sheet web application. They cover next-id and user
 * lookups over SQL tables, HTML approval and rejection mails sent from background threads, string
 * encryption wrappers, and Thai date codes and amount wording. They also read and write key/value
 * entries in an XML settings file. Database work goes through FcSql.Function instances opened in
 * using blocks, and caller-supplied values placed inside SQL quotes pass through SqlText first.
 * Each of the three public mail methods returns at once; its worker thread reads SMTP and host
 * settings from mst_Config row 1, builds the HTML body and logs send failures to EmailSend_log.
 * WriteSetting and GetXML share the url path and agree on add elements whose first attribute is
 * key and second is value.
 */
using System;
using System.Linq;
using System.Web;
using System.Xml;
using System.Data;
using System.Globalization;
using System.Net.Mail;
using System.Threading;
using System.Data.SqlTypes;
using System.Data.SqlClient;

using AjaxControlToolkit;
using System.Text;
using System.Data.OleDb;
using System.Security.Policy;

namespace ALPHA
{
    /// <summary>
    /// All members are static, so the class is used as a function library; url is its only field.
    /// </summary>
    public class clsControlUI
    {
        /// <summary>
        /// MapPath resolves "../config/config.txt" against the current request's path when the
        /// type's static fields initialize. That initialization therefore needs HttpContext.Current
        /// to be non-null, and the resulting folder depends on the page that first triggers it.
        /// </summary>
        public static string url = HttpContext.Current.Server.MapPath("../config/config.txt");

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: it's becomes
        /// it''s. A null input returns null, which string.Format then renders as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the next numeric id for column col of table tbl as text: the largest value after
        /// conversion to real, plus one. Both names are formatted into the SQL exactly as given, so
        /// they must be valid identifiers. Example: a largest value of 41 gives "42", and an empty
        /// table gives "1".
        /// </summary>
        public static string create_master_id(string tbl, string col)
        {
            string master_id = string.Empty;
            using (var Func = new FcSql.Function())
            {
                // MAX without GROUP BY yields one row even on an empty table, with a NULL value
                // that reads back as an empty string and is handled in the loop below.
                string SQLCmd = string.Format(" select max(convert(real,{1})) as id from {0} ", tbl, col);

                DataTable respo = Func.SQL_DataTable(SQLCmd.ToString());
                // Reached only if no row comes back at all; the empty-table case still returns one
                // row with a NULL maximum.
                if (respo.Rows.Count == 0)
                {
                    master_id = "1";
                }
                else
                {
                    foreach (DataRow dr in respo.Rows)
                    {
                        // A NULL maximum prints as "", so an empty table also starts at 1.
                        // Otherwise the text is parsed as int, so the maximum must print as a
                        // whole number such as "41" for int.Parse to accept it.
                        if (dr[0].ToString() == "")
                        { master_id = "1"; }
                        else
                        { master_id = (int.Parse(dr[0].ToString()) + 1).ToString(); }
                    }
                }
                Func.closeconnection();
            }
            return master_id;
        }

        /// <summary>
        /// Finds the approver user id for an approval level and inspection type. A row that also
        /// matches the part number is preferred; otherwise any row for that level and type is used.
        /// Returns the first row's approve_userid, or an empty string when neither query matches.
        /// </summary>
        public static string getuserapprove(string level, string inspectiontype,string partnumber)
        {
            string userid = string.Empty;
            using (var Func = new FcSql.Function())
            {
                string cmd = string.Format("select approve_userid from mst_Approve Where inspectiontype='{0}' and approve_level='{1}' and  partnumber='{2}'", SqlText(inspectiontype), SqlText(level), SqlText(partnumber));
                // cmd2 drops the part-number condition and runs only when the part-specific cmd
                // finds nothing.
                string cmd2 = string.Format("select approve_userid from mst_Approve Where inspectiontype='{0}' and approve_level='{1}'", SqlText(inspectiontype), SqlText(level));
                DataTable dt = Func.SQL_DataTable(cmd);
                if (dt.Rows.Count > 0)
                {
                    // No ORDER BY is given, so with several matches the row taken depends on the
                    // order the database returns them.
                    userid = dt.Rows[0][0].ToString();
                }
                else
                {
                    dt = Func.SQL_DataTable(cmd2);
                    if (dt.Rows.Count > 0)
                    {
                        userid = dt.Rows[0][0].ToString();
                    }
                }
            }    
                return userid;
        }
        /// <summary>
        /// Looks up a user whose usercode or userid equals the given value and returns first and
        /// last name joined by a space, or an empty string if no user matches. The return-mail
        /// tables call it once per row to turn a stored user id into a display name.
        /// </summary>
        public static string getEmpName(string userid)
        {
            string Employee_Name = string.Empty;
            using (var Func = new FcSql.Function())
            {
                // If firstname or lastname is NULL, the SQL concatenation yields NULL under
                // default settings, and that reads back as an empty name.
                string cmd = string.Format("select usercode,firstname+' '+lastname as fullname from Users Where (usercode='{0}' or userid='{0}') ", SqlText(userid));
                DataTable dt = Func.SQL_DataTable(cmd);
                if (dt.Rows.Count > 0)
                {
                    Employee_Name = dt.Rows[0]["fullname"].ToString();
                }
            }
            return Employee_Name;
        }


        /// <summary>
        /// Starts a new thread running thredsendemail and returns an empty string at once, so the
        /// caller never waits for the queries or the SMTP send and never sees their errors. A new
        /// Thread is a foreground thread by default, so a pending send can keep the process running
        /// until it finishes.
        /// </summary>
        public static string sendemail(string level, string subject, string userapproveid, string inspectiontype)
        {
            Thread trd = new Thread(() =>
            {
                thredsendemail(level, subject, userapproveid, inspectiontype);
            });
            trd.Start();
            return "";
        }

        /// <summary>
        /// Builds and sends the approval-request mail for one approver. Level "1" lists waiting
        /// rows that the user's step has not yet checked; any other level lists waiting rows that
        /// step has already marked "Y". The table layout follows inspectiontype, while recipients
        /// and their personal links come from mst_Approve. Any exception outside the send itself
        /// ends the method through the empty outer catch, and nothing is sent.
        /// </summary>
        private static void thredsendemail(string level, string subject, string userapproveid, string inspectiontype)
        {
            try
            {
                string msg = string.Empty;

                string webhost = string.Empty;
                string smtphost = string.Empty;
                string mailaddress = string.Empty;
                string mailpass = string.Empty;
                string portsend = string.Empty;


                using (var Func = new FcSql.Function())
                {

                    // Only the settings row with id 1 is read. If it is missing, every setting
                    // stays empty; the later int.Parse of the port then throws and the outer catch
                    // drops the mail.
                    string cmd = string.Format("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                    DataTable dt = Func.SQL_DataTable(cmd);
                    if (dt.Rows.Count > 0)
                    {
                        // iphost becomes the start of each approval link in the form
                        // {iphost}/approve/..., so it should hold the scheme and host without a
                        // trailing slash.
                        webhost = dt.Rows[0]["iphost"].ToString();
                        smtphost = dt.Rows[0]["smtp"].ToString();
                        mailaddress = dt.Rows[0]["email"].ToString();
                        mailpass = dt.Rows[0]["password"].ToString();
                        portsend = dt.Rows[0]["port"].ToString();
                    }
                    Func.closeconnection();
                }

                var PassSend = mailpass;
                var SMTPhost = smtphost;
                // MailAdd serves as both the sender address and the SMTP user name below, with
                // MailPass as its password.
                var MailAdd = mailaddress;
                var MailPass = PassSend;
                string str = String.Empty;

                string emailbody = string.Empty;
                string tableitem = string.Empty;
                string group = string.Empty;
                string linename = string.Empty;
                string partnumber = string.Empty;
                string mounth = string.Empty;
                string year = string.Empty;

                // Level "1" picks rows still waiting on the user's own step. Every other level
                // value takes the else branch, which picks rows that step already passed with 'Y'.
                if (level == "1")
                {
                    string statusnext = string.Empty;
                    string cmd = string.Empty;
                    using (var Func = new FcSql.Function())
                    {
                        // Finds the user's approve_seq for this inspection type; the subquery only
                        // admits ids present in Users. The seq text is later placed into a column
                        // name, so seq 2 selects check2_status.
                        cmd = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve " +
                                            " Where  approve_userid in (select userid from Users Where userid='{0}') and inspectiontype='{1}' ", SqlText(userapproveid), SqlText(inspectiontype));
                        DataTable dt = Func.SQL_DataTable(cmd);
                        if (dt.Rows.Count > 0)
                        {
                            // With no matching row statusnext stays empty, and the column name
                            // below becomes check_status.
                            statusnext = dt.Rows[0]["approve_seq"].ToString();
                        }
                        Func.closeconnection();
                    }

                    // Types "1" and "2" share one layout: machine items joined through equid, with
                    // the result shown as resultvalue converted to text, or resultstatus when
                    // resultvalue is NULL.
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {
                        // This is the header row only; data rows are appended below and the whole
                        // string is then wrapped in a table element.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";

                        // statusnext is placed unquoted into the column name and does not pass
                        // through SqlText. insp_status 'W' with a NULL check column selects rows
                        // that this step has not yet decided.
                        cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a " +
                                       " inner join EquipmentList as b on a.equid=b.equid " +
                                       " inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid " +
                                       " Where inspectiontype='{0}'" +
                                       "	and insp_status='W' and check{1}_status is NULL ", SqlText(inspectiontype), statusnext);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            // Each result row adds one tr whose cells follow the header order
                            // above.
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                // inspectiondate is read back as text, parsed with the current
                                // culture and written as dd/MM/yy with en-US digits. A NULL date
                                // reads as "" and makes DateTime.Parse throw, which ends the whole
                                // mail in the outer catch, so every selected row needs a date.
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td></tr>";
                                // group, linename, partnumber, month and year are overwritten on
                                // every row. After the loop they hold the last row's values, or
                                // stay empty when no row matched, and they go into every
                                // recipient's link parameter.
                                group = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                // Month and year come from the same inspectiondate, as two-digit
                                // month and four-digit year text.
                                mounth = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new CultureInfo("en-US"));
                                year = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new CultureInfo("en-US"));
                            }
                            // With no rows the table still carries its header, so the mail shows
                            // an empty table.
                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {

                        // Type "3" lists jigs. InspectionInput joins EquipmentList on jigid, and
                        // serialnumber and toolname are aliased to itemno and itemname so the row
                        // code reads the same names as the other layouts.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";

                        // Same 'W' and NULL-step filter as types 1 and 2; only the join key and
                        // the selected columns differ.
                        cmd = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a " +
                                      " inner join EquipmentList as b on a.jigid=b.jigid " +
                                      " inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid " +
                                      " Where inspectiontype='{0}'" +
                                      "	and insp_status='W' and check{1}_status is NULL ", SqlText(inspectiontype), statusnext);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Unlike the machine layout, part number gets its own cell between
                                // machine name and serial number.
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["partnumber"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td></tr>";
                                group = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                mounth = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new CultureInfo("en-US"));
                                year = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new CultureInfo("en-US"));
                            }
                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }

                    }
                    else
                    {

                        // Any other type, "4" included, uses the change-point layout: a detail
                        // column and two result/action pairs instead of one result column.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th></tr>";

                        // This layout has no result CASE; result1, action1, result2 and action2
                        // are shown as stored.
                        cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a " +
                                        " inner join EquipmentList as b on a.equid=b.equid " +
                                        " inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid " +
                                        " Where inspectiontype='{0}'" +
                                        "	and insp_status='W' and check{1}_status is NULL ", SqlText(inspectiontype), statusnext);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                // Detail, the two result/action pairs and the notice follow in the
                                // same order as the header cells.
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["detailchangepoint"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td></tr>";
                                group = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                mounth = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new CultureInfo("en-US"));
                                year = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new CultureInfo("en-US"));
                            }

                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }

                }
                else
                {
                    // Same approve_seq lookup as the level "1" branch, stored as statuscur, but
                    // here it selects rows that the step has already passed.
                    string cmd = string.Empty;
                    string statuscur = string.Empty;
                    using (var Func = new FcSql.Function())
                    {
                        cmd = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve " +
                                            " Where  approve_userid in (select userid from Users Where userid='{0}') and inspectiontype='{1}' ", SqlText(userapproveid), SqlText(inspectiontype));
                        DataTable dt = Func.SQL_DataTable(cmd);
                        if (dt.Rows.Count > 0)
                        {
                            statuscur = dt.Rows[0]["approve_seq"].ToString();
                        }
                        Func.closeconnection();
                    }

                    if (inspectiontype == "1" || inspectiontype == "2")
                    {
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";

                        // check{seq}_status = 'Y' while insp_status is still 'W' selects rows this
                        // step has marked 'Y' that are still in the waiting state.
                        cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a " +
                                         " inner join EquipmentList as b on a.equid=b.equid " +
                                         " inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid " +
                                         " Where inspectiontype='{0}'" +
                                         "	and insp_status='W' and check{1}_status='Y' ", SqlText(inspectiontype), statuscur);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            // Row rendering matches the level "1" machine layout exactly; only the
                            // filter differs.
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td></tr>";
                                group = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                mounth = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new CultureInfo("en-US"));
                                year = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new CultureInfo("en-US"));
                            }
                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {

                        // Jig layout for rows already passed by this step, with the same aliases
                        // as in the level "1" branch.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";

                        // Joined on jigid with the 'Y' filter on the user's step column.
                        cmd = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a " +
                                     " inner join EquipmentList as b on a.jigid=b.jigid " +
                                     " inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid " +
                                     " Where inspectiontype='{0}'" +
                                     "	and insp_status='W' and check{1}_status='Y' ", SqlText(inspectiontype), statuscur);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["partnumber"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td></tr>";
                                group = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                mounth = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new CultureInfo("en-US"));
                                year = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new CultureInfo("en-US"));
                            }
                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }

                    }
                    else
                    {

                        // Change-point layout for every type other than "1", "2" and "3" in this
                        // branch too.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th></tr>";

                        // Selects change-point rows this step has marked 'Y' while still in status
                        // 'W'.
                        cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a " +
                                        " inner join EquipmentList as b on a.equid=b.equid " +
                                        " inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid " +
                                        " Where inspectiontype='{0}'" +
                                        "	and insp_status='W' and check{1}_status='Y' ", SqlText(inspectiontype), statuscur);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["detailchangepoint"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td></tr>";
                                group = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                mounth = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new CultureInfo("en-US"));
                                year = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new CultureInfo("en-US"));
                            }
                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }

                }

                // Collects one link paragraph per recipient; the paragraphs go before the item
                // table in the body.
                var Comment = string.Empty;

                using (MailMessage msg2 = new MailMessage())
                {
                    var MailSendAdd = "";
                    DataTable dt;
                    using (var Func = new FcSql.Function())
                    {
                        // Selects recipients for this level and type, limited to the given
                        // approver. The CASE uses approve_email and falls back to the user's
                        // emailaddress in Users when approve_email is NULL. distinct removes
                        // duplicate rows.
                        MailSendAdd = string.Format("select distinct case when approve_email is NULL then b.emailaddress else a.approve_email end as approve_email,approve_userid,approve_username,approve_position from mst_Approve as a inner join Users as b on a.approve_userid=b.userid Where approve_level='{0}' and inspectiontype='{1}' and approve_userid='{2}'"
                       , SqlText(level), SqlText(inspectiontype), SqlText(userapproveid));
                        dt = Func.SQL_DataTable(MailSendAdd);
                        if (dt.Rows.Count > 0)
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                var MailSend = row["approve_email"].ToString();
                                var MaiSenddname = row["approve_username"].ToString();
                                // MailAddress throws on an address it can't parse. The empty catch
                                // skips that recipient, but its link is still added to Comment.
                                try
                                {
                                    msg2.To.Add(new MailAddress(MailSend, MaiSenddname));
                                }
                                catch (Exception)
                                {
                                }

                                // The link parameter joins, with pipes: approver id, name and
                                // position, then line group, line name, part number, month and
                                // year from the last table row, plus a trailing pipe. '#'
                                // characters are removed before UTF-8 encoding and Base64. For
                                // example, "7|A|B|G1|L1|P1|03|2024|" is encoded whole and placed
                                // after ?user=.
                                var param = row["approve_userid"].ToString() + "|" + row["approve_username"].ToString() + "|" + row["approve_position"].ToString() + "|" + group + "|" + linename + "|" + partnumber + "|" + mounth + "|" + year + "|";
                                byte[] bytes = Encoding.UTF8.GetBytes(param.Replace("#", ""));
                                var base64 = Convert.ToBase64String(bytes);
                                // inspectiontype picks the approval page: "1" Machine, "2" XR, "3"
                                // Jig and "4" 4m1e results. Any other value adds no link for this
                                // recipient.
                                if (inspectiontype == "1")
                                {
                                    // {0} is the configured host, {1} the encoded parameter and
                                    // {2} the recipient name shown before the link.
                                    Comment += string.Format("{2}: <a href='{0}/approve/Machine_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                                else if (inspectiontype == "2")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/XR_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                                else if (inspectiontype == "3")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/Jig_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                                else if (inspectiontype == "4")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/4m1e_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                            }
                        }
                        else
                        {
                            // Fallback when the approver has no row for this level and type: every
                            // approver of that level and type is mailed. This query reads
                            // approve_email as stored, without the Users fallback, so a NULL
                            // address reads as "" and is skipped by the MailAddress catch.
                            MailSendAdd = string.Format("select distinct approve_email,approve_userid,approve_username,approve_position from mst_Approve Where approve_level='{0}' and inspectiontype='{1}' "
                                    , SqlText(level), SqlText(inspectiontype));
                            dt = Func.SQL_DataTable(MailSendAdd);
                            // Same per-recipient steps as the branch above: add the address,
                            // encode the parameter and append the link for the type.
                            foreach (DataRow row in dt.Rows)
                            {
                                var MailSend = row["approve_email"].ToString();
                                var MaiSenddname = row["approve_username"].ToString();
                                try
                                {
                                    msg2.To.Add(new MailAddress(MailSend, MaiSenddname));
                                }
                                catch (Exception)
                                {
                                }

                                var param = row["approve_userid"].ToString() + "|" + row["approve_username"].ToString() + "|" + row["approve_position"].ToString() + "|" + group + "|" + linename + "|" + partnumber + "|" + mounth + "|" + year + "|";
                                byte[] bytes = Encoding.UTF8.GetBytes(param.Replace("#", ""));
                                var base64 = Convert.ToBase64String(bytes);
                                if (inspectiontype == "1")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/Machine_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                                else if (inspectiontype == "2")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/XR_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                                else if (inspectiontype == "3")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/Jig_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                                else if (inspectiontype == "4")
                                {
                                    Comment += string.Format("{2}: <a href='{0}/approve/4m1e_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>", webhost, base64, MaiSenddname);
                                }
                            }
                        }
                        Func.closeconnection();
                    }

                    // The configured address from mst_Config is the sender. An empty or malformed
                    // value throws here, and the outer catch drops the mail.
                    msg2.From = new MailAddress(MailAdd, "Check Sheet System");
                    msg2.Subject = subject;
                    // Links come first, then the item table; IsBodyHtml makes mail clients render
                    // both as HTML.
                    msg2.Body = Comment + tableitem;
                    msg2.IsBodyHtml = true;

                    // With EnableSsl set, the server at SMTPhost on the configured port must
                    // accept TLS, and it authenticates with the configured sender and password
                    // rather than default credentials.
                    using (SmtpClient smtp = new SmtpClient(SMTPhost))
                    {
                        smtp.UseDefaultCredentials = false;
                        // portsend must be an integer string; empty or non-numeric text throws
                        // before any send is attempted.
                        smtp.Port = int.Parse(portsend);
                        smtp.Credentials = new System.Net.NetworkCredential(MailAdd, MailPass);
                        smtp.EnableSsl = true;
                        // Only failures of Send itself are logged. If no recipient was added, Send
                        // throws and that failure is logged here as well.
                        try
                        {
                            smtp.Send(msg2);
                        }
                        catch (Exception ex)
                        {
                            using (var Func = new FcSql.Function())
                            {
                                // Stores the full exception text, with quotes doubled, and the
                                // local time formatted as yyyy-MM-dd HH:mm:ss.
                                string Cmd = string.Format("insert into EmailSend_log (error_msg, log_datetime) values ('{0}','{1}')", SqlText(ex.ToString()), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                                Func.ExecSQLStatement(Cmd.ToString());
                                Func.closeconnection();
                            }
                        }
                    }
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Same pattern as sendemail: starts a foreground thread for thredsendreturnemail and
        /// returns an empty string immediately.
        /// </summary>
        public static string sendreturnemail(string level, string subject, string userapproveid, string inspectiontype,string userreject)
        {
            Thread trd = new Thread(() =>
            {
                thredsendreturnemail(level, subject, userapproveid, inspectiontype, userreject);
            });
            trd.Start();
            return "";
        }

        /// <summary>
        /// Builds the mail that reports rejected rows to a user. The rejecting user's approve_seq
        /// picks the step columns. Level "1" reports check{seq} and confirm1 decisions, and any
        /// other level reports approve{seq} and confirm2. Rows have insp_status 'R' and 'N' in
        /// either column. The mail goes to the Users record matching userapproveid and carries only
        /// the table.
        /// </summary>
        private static void thredsendreturnemail(string level, string subject, string userapproveid, string inspectiontype, string userreject)
        {
            try
            {
                string msg = string.Empty;

                string webhost = string.Empty;
                string smtphost = string.Empty;
                string mailaddress = string.Empty;
                string mailpass = string.Empty;
                string portsend = string.Empty;


                using (var Func = new FcSql.Function())
                {

                    // Reads the same settings row as thredsendemail, with the same effect if it is
                    // missing.
                    string cmd = string.Format("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                    DataTable dt = Func.SQL_DataTable(cmd);
                    if (dt.Rows.Count > 0)
                    {
                        webhost = dt.Rows[0]["iphost"].ToString();
                        smtphost = dt.Rows[0]["smtp"].ToString();
                        mailaddress = dt.Rows[0]["email"].ToString();
                        mailpass = dt.Rows[0]["password"].ToString();
                        portsend = dt.Rows[0]["port"].ToString();
                    }
                    Func.closeconnection();
                }

                var PassSend = mailpass;
                var SMTPhost = smtphost;
                var MailAdd = mailaddress;
                var MailPass = PassSend;
                string str = String.Empty;

                string emailbody = string.Empty;
                string tableitem = string.Empty;
                string approveseq = string.Empty;

                // The seq comes from the rejecting user (userreject), not the recipient. With no
                // match it stays empty, and the column names become check_status, approve_status
                // and so on.
                string cmd2 = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve " +
                                           " Where  approve_userid in (select userid from Users Where userid='{0}') and inspectiontype='{1}' ", SqlText(userreject), SqlText(inspectiontype));
                using (var Func = new FcSql.Function())
                {
                    DataTable dt = Func.SQL_DataTable(cmd2);
                    if (dt.Rows.Count > 0)
                    {
                        approveseq = dt.Rows[0]["approve_seq"].ToString();
                    }
                    Func.closeconnection();
                }

                // Level "1" reads check{seq} and confirm1 columns; the else branch reads
                // approve{seq} and confirm2 with the same three layouts.
                if (level == "1")
                {
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {

                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";

                        // Selects rows in status 'R' where this step's check column or confirm1 is
                        // 'N', fetching both decision sets so the loop can show whichever applies.
                        string cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,check{1}_status,check{1}_date,check{1}_notice,check{1}_userid,confirm1_status,confirm1_date,confirm1_notice,confirm1_userid from InspectionInput as a " +
                                       " inner join EquipmentList as b on a.equid=b.equid " +
                                       " inner  join MachineMaster as c on b.machineid=c.machineid " +
                                       " Where inspectiontype='{0}'" +
                                       "	and insp_status='R' and (check{1}_status='N' or confirm1_status='N') ", SqlText(inspectiontype), approveseq);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td>";
                                // A non-empty check{seq}_date means the step itself decided, so
                                // its user, date, status and notice fill the four approval cells;
                                // otherwise confirm1's values are used. getEmpName runs one more
                                // query per row to turn the stored id into a name.
                                if (dr["check" + approveseq + "_date"].ToString() != "")
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["check" + approveseq + "_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["check" + approveseq + "_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["check" + approveseq + "_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["check" + approveseq + "_notice"].ToString() + "</td></tr>";
                                }
                                else
                                {
                                    // In this branch confirm1_date must hold a date; an empty
                                    // value makes DateTime.Parse throw, and the outer catch drops
                                    // the whole mail.
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["confirm1_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm1_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm1_notice"].ToString() + "</td></tr>";

                                }
                            }

                            // The table is wrapped the same way as in the approval mail, and keeps
                            // its header when no row was rejected.
                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }

                    }
                    else if (inspectiontype == "3")
                    {

                        // Jig layout with the four approval cells added after Notice.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";

                        // Same rejection filter as the machine query, joined on jigid, with
                        // serialnumber and toolname aliased to the shared names.
                        string cmd = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,check{1}_status,check{1}_date,check{1}_notice,check{1}_userid,confirm1_status,confirm1_date,confirm1_notice,confirm1_userid from InspectionInput as a " +
                                      " inner join EquipmentList as b on a.jigid=b.jigid " +
                                      " inner  join MachineMaster as c on b.machineid=c.machineid " +
                                      " Where inspectiontype='{0}'" +
                                      "	and insp_status='R' and (check{1}_status='N' or confirm1_status='N') ", SqlText(inspectiontype), approveseq);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["partnumber"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td>";
                                // Same choice as above: the step's own decision if dated,
                                // otherwise confirm1.
                                if (dr["check" + approveseq + "_date"].ToString() != "")
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["check" + approveseq + "_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["check" + approveseq + "_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["check" + approveseq + "_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["check" + approveseq + "_notice"].ToString() + "</td></tr>";
                                }
                                else
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["confirm1_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm1_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm1_notice"].ToString() + "</td></tr>";

                                }
                            }

                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }

                    }
                    else
                    {

                        // Change-point layout with the four approval cells appended after Notice.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";

                        // Change-point columns plus both decision sets, under the same 'R' and 'N'
                        // filter.
                        string cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,check{1}_status,check{1}_date,check{1}_notice,check{1}_userid,confirm1_status,confirm1_date,confirm1_notice,confirm1_userid from InspectionInput as a " +
                                        " inner join EquipmentList as b on a.equid=b.equid " +
                                        " inner  join MachineMaster as c on b.machineid=c.machineid " +
                                        " Where inspectiontype='{0}'" +
                                        "	and insp_status='R' and (check{1}_status='N' or confirm1_status='N') ", SqlText(inspectiontype), approveseq);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["detailchangepoint"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td>";
                                // Same choice between the step's decision and confirm1 as in the
                                // other layouts.
                                if (dr["check" + approveseq + "_date"].ToString() != "")
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["check" + approveseq + "_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["check" + approveseq + "_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["check" + approveseq + "_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["check" + approveseq + "_notice"].ToString() + "</td></tr>";
                                }
                                else
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["confirm1_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm1_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm1_notice"].ToString() + "</td></tr>";

                                }
                            }

                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }

                }
                else
                {
                    // Levels other than "1" read approve{seq} and confirm2 instead of check{seq}
                    // and confirm1; layouts and cell order are otherwise unchanged.
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {

                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";

                        // Selects rows in status 'R' where approve{seq} or confirm2 is 'N'.
                        string cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,approve{1}_status,approve{1}_date,approve{1}_notice,approve{1}_userid,confirm2_status,confirm2_date,confirm2_notice,confirm2_userid from InspectionInput as a " +
                                       " inner join EquipmentList as b on a.equid=b.equid " +
                                       " inner  join MachineMaster as c on b.machineid=c.machineid " +
                                       " Where inspectiontype='{0}'" +
                                       "	and insp_status='R' and (approve{1}_status='N' or confirm2_status='N') ", SqlText(inspectiontype), approveseq);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td>";
                                // A non-empty approve{seq}_date shows the step's own decision;
                                // otherwise confirm2's values fill the approval cells.
                                if (dr["approve" + approveseq + "_date"].ToString() != "")
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["approve" + approveseq + "_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["approve" + approveseq + "_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["approve" + approveseq + "_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["approve" + approveseq + "_notice"].ToString() + "</td></tr>";
                                }
                                else
                                {
                                    // confirm2_date must hold a date when this branch is taken;
                                    // otherwise the parse throws and no mail is sent.
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["confirm2_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm2_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm2_notice"].ToString() + "</td></tr>";

                                }
                            }

                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {

                        // Jig layout for the approve{seq} and confirm2 decisions.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";

                        string cmd = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,approve{1}_status,approve{1}_date,approve{1}_notice,approve{1}_userid,confirm2_status,confirm2_date,confirm2_notice,confirm2_userid from InspectionInput as a " +
                                      " inner join EquipmentList as b on a.jigid=b.jigid " +
                                      " inner  join MachineMaster as c on b.machineid=c.machineid " +
                                      " Where inspectiontype='{0}'" +
                                      "	and insp_status='R'  and (approve{1}_status='N' or confirm2_status='N')  ", SqlText(inspectiontype), approveseq);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["partnumber"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td>";
                                // Same dated-decision test as the machine layout above, on the
                                // approve columns.
                                if (dr["approve" + approveseq + "_date"].ToString() != "")
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["approve" + approveseq + "_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["approve" + approveseq + "_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["approve" + approveseq + "_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["approve" + approveseq + "_notice"].ToString() + "</td></tr>";
                                }
                                else
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["confirm2_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm2_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm2_notice"].ToString() + "</td></tr>";

                                }
                            }

                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }

                    }
                    else
                    {

                        // Change-point layout for the approve{seq} and confirm2 decisions.
                        tableitem = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";

                        string cmd = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,approve{1}_status,approve{1}_date,approve{1}_notice,approve{1}_userid,confirm2_status,confirm2_date,confirm2_notice,confirm2_userid from InspectionInput as a " +
                                        " inner join EquipmentList as b on a.equid=b.equid " +
                                        " inner  join MachineMaster as c on b.machineid=c.machineid " +
                                        " Where inspectiontype='{0}'" +
                                        "	and insp_status='R' and (approve{1}_status='N' or confirm2_status='N')  ", SqlText(inspectiontype), approveseq);

                        using (var Func = new FcSql.Function())
                        {
                            DataTable dt = Func.SQL_DataTable(cmd);
                            foreach (DataRow dr in dt.Rows)
                            {
                                tableitem = tableitem + "<tr><td style='border: 1px solid;'>" + dr["machineid"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["machinename"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemno"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["itemname"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["detailchangepoint"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action1"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["result2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["action2"].ToString() + "</td>";
                                tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["notice"].ToString() + "</td>";
                                // The step's own decision if dated, otherwise confirm2, as in the
                                // other layouts of this branch.
                                if (dr["approve" + approveseq + "_date"].ToString() != "")
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["approve" + approveseq + "_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["approve" + approveseq + "_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["approve" + approveseq + "_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["approve" + approveseq + "_notice"].ToString() + "</td></tr>";
                                }
                                else
                                {
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + getEmpName(dr["confirm2_userid"].ToString()) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US")) + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm2_status"].ToString() + "</td>";
                                    tableitem = tableitem + "<td style='border: 1px solid;'>" + dr["confirm2_notice"].ToString() + "</td></tr>";

                                }
                            }

                            tableitem = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + tableitem + "</table>";
                            Func.closeconnection();
                        }
                    }
                }

                {

                    var param = Encoding.UTF8.GetBytes(userapproveid.Replace("#", ""));
                    var base64 = Convert.ToBase64String(param);
                    // The body is two line breaks followed by the rejected-items table.
                    var Comment = string.Format("<br/><br/>{2}", webhost, base64, tableitem);

                    var Comment2 = string.Empty;


                    using (MailMessage msg2 = new MailMessage())
                    {
                        // Wraps recipient lookup, message setup and send. An error outside the
                        // logged Send failure returns quietly.
                        try
                        {
                            string mailaddress2 = string.Empty;
                            string emailname2 = string.Empty;
                            using (var Func = new FcSql.Function())
                            {
                                // The recipient is every user whose usercode or userid equals
                                // userapproveid, using emailaddress from Users, so several matches
                                // add several recipients.
                                string cmd3 = string.Format("select distinct emailaddress,usercode as approve_userid,firstname+' '+lastname as approve_username from Users Where (usercode='{0}' or userid='{0}') ", SqlText(userapproveid));
                                DataTable dt = Func.SQL_DataTable(cmd3);

                                // mailaddress2 and emailname2 are overwritten on each row; only
                                // the To list keeps every address.
                                foreach (DataRow dr in dt.Rows)
                                {
                                    mailaddress2 = dr["emailaddress"].ToString();
                                    emailname2 = dr["approve_username"].ToString();
                                    try { 

                                        msg2.To.Add(new MailAddress(mailaddress2, emailname2));
                                    }
                                    catch (Exception)
                                    {
                                    }

                                }
                                Func.closeconnection();
                            }

                            // Same sender address as the approval mail, with the same display
                            // name.
                            msg2.From = new MailAddress(MailAdd, "Check Sheet System");
                            msg2.Subject = subject;
                            msg2.Body = Comment;
                            msg2.IsBodyHtml = true;

                            // Same SSL, credential and port rules as the approval mail; only Send
                            // failures reach EmailSend_log.
                            using (SmtpClient smtp = new SmtpClient(SMTPhost))
                            {
                                smtp.UseDefaultCredentials = false;
                                smtp.Port = int.Parse(portsend);
                                smtp.Credentials = new System.Net.NetworkCredential(MailAdd, MailPass);
                                smtp.EnableSsl = true;
                                try
                                {
                                    smtp.Send(msg2);
                                }
                                catch (Exception ex)
                                {
                                    using (var Func = new FcSql.Function())
                                    {
                                        // Logs the exception text and local timestamp in the same
                                        // format as the other senders.
                                        string Cmd = string.Format("insert into EmailSend_log (error_msg, log_datetime) values ('{0}','{1}')", SqlText(ex.ToString()), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                                        Func.ExecSQLStatement(Cmd.ToString());
                                        Func.closeconnection();
                                    }
                                }
                            }

                        }
                        catch
                        {
                            return;
                        }
                    }
                }

            }
            catch
            {

            }
        }


        /// <summary>
        /// Starts a foreground thread for the delete-approval mail and returns an empty string
        /// immediately, like the other senders.
        /// </summary>
        public static string sendemail_delete_linegroup(string lineid,string partnumber,string machineid,string detail, string subject, string userapproveid)
        {
            Thread trd = new Thread(() =>
            {
                thredsendemail_delete_linegroup(lineid, partnumber, machineid, detail, subject, userapproveid);
            });
            trd.Start();
            return "";
        }

        /// <summary>
        /// Sends a request to approve deleting equipment. The caller's detail HTML becomes the body
        /// under a single link whose parameter carries the approver and the line, part and machine
        /// concerned. Recipients are the given user's level 2 rows in mst_Approve. Failures outside
        /// Send end quietly.
        /// </summary>
        private static void thredsendemail_delete_linegroup(string lineid, string partnumber, string machineid, string detail, string subject, string userapproveid)
        {
            try
            {
                string msg = string.Empty;

                string webhost = string.Empty;
                string smtphost = string.Empty;
                string mailaddress = string.Empty;
                string mailpass = string.Empty;
                string portsend = string.Empty;


                using (var Func = new FcSql.Function())
                {

                    string cmd = string.Format("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                    DataTable dt = Func.SQL_DataTable(cmd);
                    if (dt.Rows.Count > 0)
                    {
                        webhost = dt.Rows[0]["iphost"].ToString();
                        smtphost = dt.Rows[0]["smtp"].ToString();
                        mailaddress = dt.Rows[0]["email"].ToString();
                        mailpass = dt.Rows[0]["password"].ToString();
                        portsend = dt.Rows[0]["port"].ToString();
                    }
                    Func.closeconnection();
                }


                var PassSend = mailpass;
                var SMTPhost = smtphost;
                var MailAdd = mailaddress;
                var MailPass = PassSend;

                string emailbody = string.Empty;

                {
                    var Comment = string.Empty;
                    // detail is inserted into the body exactly as given, so callers supply ready
                    // HTML.
                    string tableitem = detail;

                    // The parameter order is approver id, line id, part number and machine id,
                    // each followed by a pipe, for example "9|L2|P7|M3|". '#' is stripped before
                    // UTF-8 and Base64 encoding, as in thredsendemail.
                    var param = userapproveid + "|" + lineid + "|" + partnumber + "|" + machineid + "|";
                    byte[] bytes = Encoding.UTF8.GetBytes(param.Replace("#", ""));
                    var base64 = Convert.ToBase64String(bytes);
                    // A single link to Confirm_delete_equ, then the caller's detail.
                    Comment = string.Format("<a href='{0}/approve/Confirm_delete_equ?user={1}' target='_blank'>click to approval.</a><br/><br/>{2}", webhost, base64, tableitem);

                    using (MailMessage msg2 = new MailMessage())
                    {
                        // Errors in recipient lookup or message setup return quietly; only Send
                        // failures are logged.
                        try
                        {
                            string mailaddress2 = string.Empty;
                            string emailname2 = string.Empty;
                            using (var Func = new FcSql.Function())
                            {
                                // approve_level is compared with the number 2, and the user is
                                // matched only through the Users subquery. approve_email is used
                                // as stored, with no fallback to Users.
                                string cmd3 = string.Format("select distinct approve_email,approve_userid,approve_username,approve_position from mst_Approve Where approve_level=2 and  approve_userid in (select userid from Users Where userid='{0}')", SqlText(userapproveid));
                                DataTable dt = Func.SQL_DataTable(cmd3);

                                // With no rows no recipient is added; Send then throws and the
                                // failure is logged below.
                                if (dt.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        mailaddress2 = dr["approve_email"].ToString();
                                        emailname2 = dr["approve_username"].ToString();
                                        // Addresses MailAddress can't parse are skipped by the
                                        // empty catch.
                                        try
                                        {

                                            msg2.To.Add(new MailAddress(mailaddress2, emailname2));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                Func.closeconnection();
                            }

                            // The display name differs from the other senders, but the address is
                            // the same configured sender.
                            msg2.From = new MailAddress(MailAdd, "Approve delete equipment.");
                            msg2.Subject = subject;
                            msg2.Body = Comment;
                            msg2.IsBodyHtml = true;

                            using (SmtpClient smtp = new SmtpClient(SMTPhost))
                            {
                                smtp.UseDefaultCredentials = false;
                                smtp.Port = int.Parse(portsend);
                                smtp.Credentials = new System.Net.NetworkCredential(MailAdd, MailPass);
                                smtp.EnableSsl = true;
                                try
                                {
                                    smtp.Send(msg2);
                                }
                                catch (Exception ex)
                                {
                                    using (var Func = new FcSql.Function())
                                    {
                                        // Same log row format as the other senders: quote-doubled
                                        // exception text and a yyyy-MM-dd HH:mm:ss local time.
                                        string Cmd = string.Format("insert into EmailSend_log (error_msg, log_datetime) values ('{0}','{1}')", SqlText(ex.ToString()), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                                        Func.ExecSQLStatement(Cmd.ToString());
                                        Func.closeconnection();
                                    }
                                }
                            }
                        }
                        catch
                        {
                            return;
                        }
                    }

                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Encrypts a trimmed password under a key string made of a fixed prefix and the trimmed
        /// userid, so the same password under two users gives different text. Returns
        /// classEncriptDecript's Base64 output, or an empty string if anything throws, such as a
        /// null userid or password.
        /// </summary>
        public static string encriptpassword(string userid, string password)
        {
            string encripttext = string.Empty;
            try
            {
                // classEncriptDecript hashes the key string: SHA-256 for the 32-byte AES key and
                // MD5 for the 16-byte IV. Both are fixed per user, so the same userid and password
                // always give the same text.
                classEncriptDecript enc = new classEncriptDecript("ENCRYPTION_KEY_PLACEHOLDER" + userid.Trim());
                encripttext = enc.Encrypt(password.Trim());
            }
            catch
            {

            }
            return encripttext;
        }
        /// <summary>
        /// Reverses encriptpassword; the userid must match the one used to encrypt, trimmed the
        /// same way. A wrong key, bad Base64 or bad padding all return an empty string rather than
        /// an exception.
        /// </summary>
        public static string decriptpassword(string userid, string password)
        {
            string encripttext = string.Empty;
            try
            {
                classEncriptDecript enc = new classEncriptDecript("ENCRYPTION_KEY_PLACEHOLDER" + userid.Trim());
                encripttext = enc.Decrypt(password.Trim());
            }
            catch
            {

            }
            return encripttext;
        }

        /// <summary>
        /// Encrypts a trimmed value under the fixed key string alone, so every caller shares one
        /// key and the same value always gives the same Base64.
        /// </summary>
        public static string encriptpara(string value)
        {
            string encripttext = string.Empty;
            try
            {
                classEncriptDecript enc = new classEncriptDecript("ENCRYPTION_KEY_PLACEHOLDER");
                encripttext = enc.Encrypt(value.Trim());
            }
            catch
            {

            }
            return encripttext;
        }

        /// <summary>
        /// Reverses encriptpara for values whose Base64 padding was stripped; any failure returns
        /// an empty string.
        /// </summary>
        public static string decriptpara(string value)
        {
            string encripttext = string.Empty;
            try
            {
                classEncriptDecript enc = new classEncriptDecript("ENCRYPTION_KEY_PLACEHOLDER");
                // '==' is appended before decoding, so the input must be Base64 that ended in
                // exactly '=='. Aes.Create defaults to PKCS7 padding, so 0 to 15 UTF-8 bytes
                // become one 16-byte block: 24 Base64 characters ending in '=='. Dropping those
                // leaves 22, and this line restores them. 32-byte and 48-byte ciphertexts end in
                // one '=' and none respectively.
                encripttext = enc.Decrypt(value.Trim() + "==");
            }
            catch
            {

            }
            return encripttext;
        }

        /// <summary>
        /// Encrypts idemail, untrimmed, under a key string of idname plus a fixed suffix; the same
        /// pair always gives the same token. Returns an empty string if anything throws, such as a
        /// null idemail.
        /// </summary>
        public static string createtoken(string idname,string idemail)
        {
            string text = string.Empty;
            try
            {
                classEncriptDecript enc = new classEncriptDecript(idname+"_ENCRYPTION_KEY_PLACEHOLDER");
                text = enc.Encrypt(idemail);
            }
            catch
            {

            }
            return text;
        }

        /// <summary>
        /// Turns a date string into a short year-based code: "yyMMdd" when type is exactly that,
        /// and "yyMM" for any other type. Years below 2500 get 543 added first, so a year already
        /// at 2500 or above is kept. An empty para, or one DateTime.Parse rejects, falls back to
        /// the current date.
        /// </summary>
        public static string getformatdate(string para, string type) 
        {
            string resultdate = string.Empty;
            

            if (type == "yyMMdd")
            {

                if (para != "")
                {
                    try
                    {
                        // para is parsed with the current culture, once for the year test and
                        // again for the output.
                        var checkdate_ = DateTime.Parse(para).Year;
                        // Example: a parsed year of 1990 becomes 2533, so the code starts with
                        // "33", followed by the month and day digits.
                        if (checkdate_ < 2500) { resultdate = DateTime.Parse(para).AddYears(543).ToString("yyMMdd", new CultureInfo("en-US")); }
                        else { resultdate = DateTime.Parse(para).ToString("yyMMdd", new CultureInfo("en-US")); }

                    }
                    catch
                    {
                        // An unparsable para falls back to today with the same year rule.
                        var checkdate_ = DateTime.Now.Year;
                        if (checkdate_ < 2500) { resultdate = DateTime.Now.AddYears(543).ToString("yyMMdd", new CultureInfo("en-US")); }
                        else { resultdate = DateTime.Now.ToString("yyMMdd", new CultureInfo("en-US")); }

                    }
                }
                else
                {
                    var checkdate_ = DateTime.Now.Year;
                    // For an empty para the year is built by hand from the third and fourth digits
                    // of the shifted year (2533 gives "33"). Month and day come from th-TH
                    // formatting, whose month and day numbers match the other branches.
                    if (checkdate_ < 2500) { resultdate = (DateTime.Now.Year + 543).ToString().Substring(2, 2) + DateTime.Now.ToString("MMdd", new CultureInfo("th-TH")); }
                    else { resultdate = DateTime.Now.ToString("yyMMdd", new CultureInfo("en-US")); }
                }
            }
            else
            {
                // Any type other than "yyMMdd" lands here and produces the four-character
                // year-month code.
                if (para != "")
                {
                    try
                    {
                        var checkdate_ = DateTime.Parse(para).Year;
                        // Same shift rule as above, written as "yyMM", e.g. a 1990 year gives "33"
                        // followed by the month.
                        if (checkdate_ < 2500) { resultdate = DateTime.Parse(para).AddYears(543).ToString("yyMM", new CultureInfo("en-US")); }
                        else { resultdate = DateTime.Parse(para).ToString("yyMM", new CultureInfo("en-US")); }

                    }
                    catch
                    {
                        var checkdate_ = DateTime.Now.Year;
                        if (checkdate_ < 2500) { resultdate = DateTime.Now.AddYears(543).ToString("yyMM", new CultureInfo("en-US")); }
                        else { resultdate = DateTime.Now.ToString("yyMM", new CultureInfo("en-US")); }

                    }
                }
                else
                {
                    var checkdate_ = DateTime.Now.Year;
                    // Hand-built year as in the "yyMMdd" branch, followed by the month only.
                    if (checkdate_ < 2500) { resultdate = (DateTime.Now.Year + 543).ToString().Substring(2, 2) + DateTime.Now.ToString("MM", new CultureInfo("th-TH")); }
                    else { resultdate = DateTime.Now.ToString("yyMM", new CultureInfo("en-US")); }
                }
            }
            return resultdate;
        }

        /// <summary>
        /// Spells an amount in Thai words for baht and satang. The number is rounded to two
        /// decimals and split at the point, and each part is written digit by digit with a place
        /// word. Integer parts over seven digits are split so a recursive call spells the leading
        /// digits and ends them with the seventh-place word. Zero or unparsable text returns the
        /// fixed zero wording; more than 13 integer digits throws.
        /// </summary>
        public static string ThaiBahtText(string strNumber, bool IsTrillion = false)
        {
            string BahtText = "";
            string strTrillion = "";

            // cNumber is indexed by digit value 0 to 9. cDigit is indexed by place: 0 for units up
            // to 6 for the seventh digit from the right, with an empty word for units.
            string[] cNumber = { "ศูนย์", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า", "สิบ" };
            string[] cDigit = { "", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน", "ล้าน" };

            decimal tmp_strNumber = 0;
            // A failed parse leaves 0, so unparsable text is treated as zero.
            decimal.TryParse(strNumber, out tmp_strNumber);
            if (tmp_strNumber == 0)
            {
                // Returns before any formatting, so 0, "" and unparsable text all give this
                // wording.
                return "ศูนย์บาทถ้วน";
            }
            // "0.00" rounds to two fraction digits, e.g. 1234.567 becomes "1234.57", so the satang
            // part below has exactly two digits.
            strNumber = tmp_strNumber.ToString("0.00");

            string strBaht = strNumber.Split('.')[0];
            string strSatang = strNumber.Split('.')[1];

            // Thirteen digits is the limit: up to seven go to the recursive leading part, which
            // does not recurse again, and six stay below it.
            if (strBaht.Length > 13)
                throw new Exception("รองรับตัวเลขได้เพียง ล้านล้าน เท่านั้น!");

            //Is Trillion
            bool bIsTrillion = (strBaht.Length > 7);
            if (bIsTrillion)
            {
                // Example: "12345678" splits into "12", spelled by the recursive call with the
                // seventh-place word appended, and "345678", spelled by the loop below.
                strTrillion = strBaht.Substring(0, strBaht.Length - 6);
                BahtText = ThaiBahtText(strTrillion, bIsTrillion);
                strBaht = strBaht.Substring(strTrillion.Length);
            }

            // iPos is the digit count of this group; digit i sits at place iPos - i - 1.
            Int32 iPos = strBaht.Length;
            //Million
            for (Int32 i = 0; i < strBaht.Length; i++)
            {
                string strCh = (strBaht.Substring(i, 1));
                // Zero digits add nothing, neither a digit word nor a place word.
                if (strCh != "0")
                {
                    // A 1 in the units place of a group longer than one digit gets its own word
                    // instead of the plain digit word, and so does a 2 in the tens place. A 1 in
                    // the tens place writes only the tens word. Example: "21" gives the special
                    // two-word plus the tens word, then the special one-word; "11" gives the tens
                    // word, then the special one-word.
                    if (i == (iPos - 1) && strCh == "1" && iPos != 1)
                        BahtText += "เอ็ด";
                    else if (i == (iPos - 2) && strCh == "2" && iPos != 1)
                        BahtText += "ยี่";
                    else if (!(i == iPos - 2 && strCh == "1"))
                        BahtText += cNumber[Convert.ToInt32(strCh)];
                    // Place word for this position; for units it is the empty first entry.
                    BahtText += cDigit[(iPos - i) - 1];
                }
            }

            // Inside the recursive call the leading group ends with the seventh-place word and
            // returns before any baht or satang words.
            if (IsTrillion)
                return BahtText + "ล้าน";

            // An amount below one baht, e.g. 0.50, skips the baht word and goes straight to
            // satang.
            if (strBaht != "0")
                BahtText += "บาท";
            // "00" appends the word for an exact amount. Other values spell the two satang digits
            // with the same special words, applied only when the first satang digit is not 0, so
            // "05" and "01" give just the plain digit word.
            if (strSatang == "00")
                BahtText += "ถ้วน";
            else
            {
                iPos = strSatang.Length;
                for (int i = 0; i < strSatang.Length; i++)
                {
                    string strCh = (strSatang.Substring(i, 1));
                    if (strCh != "0")
                    {
                        if (i == iPos - 1 && strCh == "1" && strSatang[0].ToString() != "0")
                            BahtText += "เอ็ด";
                        else if (i == iPos - 2 && strCh == "2" && strSatang[0].ToString() != "0")
                            BahtText += "ยี่";
                        else if (!(i == iPos - 2 && strCh == "1"))
                            BahtText += cNumber[Convert.ToInt32(strCh)];
                        BahtText += cDigit[iPos - i - 1];
                    }
                }
                // The satang word closes the text whenever any satang digits were spelled.
                BahtText += "สตางค์";
            }
            return BahtText;
        }

        /// <summary>
        /// Sets the value attribute of the add element whose key attribute equals key, or appends a
        /// new add element under configapp, then saves the file back to url. A missing file is
        /// wrapped in a new Exception; a file without a configapp element throws
        /// InvalidOperationException.
        /// </summary>
        public static void WriteSetting(string key, string value)
        {
            XmlDocument doc = null;

            try
            {
                // load config document for current assembly
                doc = new XmlDocument();
                // With no resolver, the loader does not fetch external resources that the file
                // refers to.
                doc.XmlResolver = null;

                doc.Load(url);
            }
            catch (System.IO.FileNotFoundException e)
            {
                throw new Exception("No configuration file found.", e);
            }

            // "//configapp" finds the first such element anywhere in the document.
            XmlNode node = doc.SelectSingleNode("//configapp");

            if (node == null)
                throw new InvalidOperationException("appSettings section not found in config file.");

            // The add search path begins with //, so it matches the first add with this key
            // anywhere in the document, not only under configapp. A key containing a single quote
            // makes the expression invalid, and the exception is rethrown.
            try
            {
                // select the 'add' element that contains the key
                XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("//add[@key='{0}']", key));

                if (elem != null)
                {
                    elem.SetAttribute("value", value);
                }
                else
                {
                    // New elements get key first and value second, which is the attribute order
                    // GetXML reads by position.
                    XmlElement el = doc.CreateElement("add");
                    el.SetAttribute("key", key);
                    el.SetAttribute("value", value);
                    node.AppendChild(el); ;
                }

                // save the config file
                doc.Save(url);
            }
            catch
            {
                // Rethrows the original exception unchanged, so XPath and save errors reach the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// Returns the value of the add entry whose key matches, looking only at children of the
        /// first configapp element, or an empty string if none matches.
        /// </summary>
        public static string GetXML(string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Unlike WriteSetting, load errors are not wrapped; a missing file throws
            // FileNotFoundException to the caller.
            doc.Load(url);

            string result = string.Empty;
            XmlNodeList nl = doc.GetElementsByTagName("configapp");

            // nl[0] is null when the file has no configapp element, and reading its ChildNodes
            // then throws.
            for (int i = 0; i < nl[0].ChildNodes.Count; i++)
            {
                try
                {
                    // Attributes are read by position, so the first must be the key and the second
                    // the value. Nodes without attributes, such as comments, throw here and are
                    // skipped by the empty catch. No break follows a match, so with duplicate keys
                    // the last one wins.
                    if (nl[0].ChildNodes[i].Attributes[0].Value == key)
                    {
                        result = nl[0].ChildNodes[i].Attributes[1].Value;
                    }
                }
                catch
                {
                }
            }
            return result;
        }
    }

}
