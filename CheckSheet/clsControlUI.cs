/*
 * Provides static helpers for the check sheet pages: next-id and name lookups, three
 * approval-related mails, wrappers around classEncriptDecript, Thai-era date codes, Thai baht
 * text, and key/value settings kept in an XML file. Each public send method starts a thread and
 * returns an empty string at once. The thread reads SMTP settings and the link base from
 * mst_Config, builds an HTML body from InspectionInput rows or from the caller's delete details,
 * adds recipients from mst_Approve or Users, and sends over SSL. A failing SMTP send is written to
 * EmailSend_log, and any other error ends the thread silently. Each database step creates and
 * disposes its own FcSql.Function, so no instance is shared between calls or threads. WriteSetting
 * and GetXML share the file path in url, and GetXML depends on the attribute order that
 * WriteSetting writes.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Xml;

namespace CheckSheet
{
    /// <summary>
    /// All members are static and the class keeps no per-call state. url is its only field; it is
    /// computed once when the class is first touched and then shared by every request in the
    /// application domain.
    /// </summary>
    public class clsControlUI
    {
        /// <summary>
        /// Resolved against the path of the request that first touches this class, so the relative
        /// "../config" depends on where that page sits.
        /// </summary>
        public static string url = System.Web.HttpContext.Current.Server.MapPath("../config/config.txt");

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string by doubling apostrophes. Null becomes
        /// an empty string.
        /// </summary>
        private static string sqlvalue(string value)
        {
            // The null check runs before Replace, so a null value cannot throw here. Example:
            // O'Neil becomes O''Neil, which a quoted SQL literal reads back as O'Neil. The result
            // is only meant for use between single quotes; it does nothing for numeric positions,
            // which go through sqlnumber instead.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Lets only whole numbers into a numeric SQL position. Anything else becomes the literal
        /// NULL, and a "= NULL" comparison matches no rows.
        /// </summary>
        private static string sqlnumber(string value)
        {
            // The parsed number is written back with ToString instead of passing the caller's text
            // on. Whitespace and a leading plus sign are dropped that way, so only digits and an
            // optional minus sign reach the statement.
            long number;
            // TryParse uses the current culture and rejects decimals and values outside the long
            // range. Examples: " 42 " gives 42, while "4.2", "abc", an empty string and null all
            // give NULL.
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// HTML-encodes a value for the email tables. Null becomes an empty string.
        /// </summary>
        private static string htmlvalue(string value)
        {
            // HtmlEncode turns <, >, & and quotes into entities. A notice such as a<b therefore
            // shows as text in the mail table and does not open a tag. Dates are not passed
            // through here, because they are rebuilt from a parsed DateTime.
            return HttpUtility.HtmlEncode(value ?? string.Empty);
        }

        /// <summary>
        /// Returns the next numeric id for a table as the string of the column's maximum plus one.
        /// Example: a largest value of 41 gives "42".
        /// </summary>
        public static string create_master_id(string tbl, string col)
        {
            // Every branch below assigns result, so a normal return is never empty. A failing
            // query or an id that cannot be parsed throws out of the method instead.
            string result = string.Empty;

            // The using block disposes the connection object even when the query throws.
            // closeconnection further down is reached only on success.
            using (FcSql.Function SQLFunction = new FcSql.Function())
            {
                StringBuilder SQLSt = new StringBuilder();
                // The table and column names are inserted into the statement as written, with no
                // quoting, so callers must pass fixed identifiers. The convert to real makes the
                // maximum numeric even when the column is stored as text.
                SQLSt.AppendFormat(" select max(convert(real,{1})) as id from {0} ", tbl, col);
                // An aggregate with no group by yields a single row, so the loop below normally
                // runs once.
                System.Data.DataTable dtUser = SQLFunction.SQL_DataTable(SQLSt.ToString());
                if (dtUser.Rows.Count == 0)
                {
                    result = "1";
                }
                else
                {
                    // If several rows came back, each would overwrite result and the last one
                    // would decide it.
                    foreach (System.Data.DataRow dr in dtUser.Rows)
                    {
                        // An aggregate over an empty table returns one row holding NULL, which
                        // reads as an empty string, so the first id is "1".
                        if (dr[0].ToString() == "")
                        {
                            result = "1";
                        }
                        else
                        {
                            // int.Parse needs the maximum to read back as a plain integer. Any
                            // other text throws out of this method.
                            result = (int.Parse(dr[0].ToString()) + 1).ToString();
                        }
                    }
                }
                // closeconnection is called before the using block disposes the object. The same
                // close-then-dispose pattern repeats throughout this class.
                SQLFunction.closeconnection();
            }

            // Nothing here reserves the id. Two callers that read the same maximum before either
            // inserts both get the same value, so an insert that needs a unique id must hold a
            // lock around this read and its insert, as InspectionInputId.Lock does for
            // InspectionInput. Example: ids 1, 7 and 41 give "42".
            return result;
        }

        /// <summary>
        /// Finds the approver user id for a level and inspection type. A row for the given part
        /// number is used first. Otherwise any row for that type and level is used. Returns an
        /// empty string when neither exists, and only the first row counts when there are several.
        /// </summary>
        public static string getuserapprove(string level, string inspectiontype, string partnumber)
        {
            // Stays empty when neither query finds a row or when the first matching approve_userid
            // is NULL.
            string result = string.Empty;
            // One connection object serves both queries, and its using block disposes it at the
            // end.
            using (FcSql.Function SQLFunction = new FcSql.Function())
            {
                // The part-specific query. sqlnumber keeps the level numeric, and a non-numeric
                // level becomes "= NULL", so both queries then find nothing and the method returns
                // an empty string.
                string SQLSt = string.Format("select approve_userid from mst_Approve Where inspectiontype='{0}' and approve_level={1} and  partnumber='{2}'", sqlvalue(inspectiontype), sqlnumber(level), sqlvalue(partnumber));
                // The fallback has no part-number filter, so it can return an approver row that
                // was set up for a different part, or for none.
                string SQLStApp = string.Format("select approve_userid from mst_Approve Where inspectiontype='{0}' and approve_level={1}", sqlvalue(inspectiontype), sqlnumber(level));
                // The part-specific query always runs first; the fallback runs only if it comes
                // back empty.
                System.Data.DataTable dtemail = SQLFunction.SQL_DataTable(SQLSt);
                if (dtemail.Rows.Count > 0)
                {
                    // No order by is given, so with several matching rows the database decides
                    // which row comes first.
                    result = dtemail.Rows[0][0].ToString();
                }
                else
                {
                    // Reached only when no approver row exists for this exact part number.
                    dtemail = SQLFunction.SQL_DataTable(SQLStApp);
                    if (dtemail.Rows.Count > 0)
                    {
                        // The same first-row rule as above, now applied across all parts for this
                        // type and level.
                        result = dtemail.Rows[0][0].ToString();
                    }
                }
            }

            // Callers that need an approver must treat an empty string as none found.
            return result;
        }

        /// <summary>
        /// Looks up a full name by user code or numeric user id. A non-numeric id can only match
        /// usercode, because sqlnumber turns it into NULL.
        /// </summary>
        public static string getEmpName(string userid)
        {
            // Stays empty when no user matches.
            string result = string.Empty;
            using (FcSql.Function SQLFunction = new FcSql.Function())
            {
                // The two tests are joined with or. A user whose usercode is "15" and another
                // whose numeric userid is 15 can both match, and Rows[0] then picks one with no
                // fixed order. For a text code such as "A15" only the usercode test can match.
                string SQLSt = string.Format("select usercode,firstname+' '+lastname as fullname from Users Where (usercode='{0}' or userid={1}) ", sqlvalue(userid), sqlnumber(userid));
                // One query per call. The rejection mail calls this method once for every row it
                // lists, each with its own connection object.
                System.Data.DataTable dtemail = SQLFunction.SQL_DataTable(SQLSt);
                if (dtemail.Rows.Count > 0)
                {
                    // A NULL fullname, for example when firstname or lastname is NULL, reads as an
                    // empty string through ToString, the same as when no user is found.
                    result = dtemail.Rows[0]["fullname"].ToString();
                }
            }
            // Callers insert this directly into mail cells after htmlvalue, so an empty result
            // leaves an empty cell.
            return result;
        }
        #region send email
        /// <summary>
        /// Starts the mail on a separate thread so the page does not wait for SMTP. It always
        /// returns an empty string, and the caller never learns whether the mail was sent.
        /// </summary>
        public static string sendemail(string level, string subject, string userapproveid, string inspectiontype)
        {
            // The delegate captures the four arguments, so the thread works on the values passed
            // at call time. The new thread has no request context, and the method it runs reads
            // only its arguments and the database. Threads created this way are foreground threads
            // by default, so the mail keeps running after the page's request has ended.
            System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate { thredsendemail(level, subject, userapproveid, inspectiontype); }));
            // Start returns immediately. Errors inside the thread are caught there and never reach
            // this caller.
            oThread.Start();


            return "";
        }
        /// <summary>
        /// Builds and sends the approval mail. Any failure other than the SMTP send itself is
        /// swallowed by the outer catch with no log entry.
        /// </summary>
        static void thredsendemail(string level, string subject, string userapproveid, string inspectiontype)
        {
            // The try covers the whole method. An exception that escaped a thread started with
            // Thread.Start would bring down the process instead of returning to a page.
            try
            {
                // These five settings start empty and are filled from mst_Config below. If that
                // query finds no row, they stay empty for the rest of the method.
                string emailStmpServer = string.Empty;
                string emailStmpIPServer = string.Empty;
                string emailStmpServer_Username = string.Empty;
                string emailStmpServer_Password = string.Empty;
                string emailStmpServer_port = string.Empty;
                #region global_var
                // The settings read has its own short-lived connection, closed before any
                // inspection query runs.
                using (FcSql.Function SQLFunction = new FcSql.Function())
                {
                    StringBuilder SQLStgvar = new StringBuilder();
                    // SMTP settings and the base link address all come from mst_Config row id 1.
                    // If that row is missing, every value stays empty and the later port parse
                    // throws.
                    SQLStgvar.AppendFormat("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                    // A missing table or column throws here, and the outer catch ends the thread
                    // with no mail and no log entry.
                    System.Data.DataTable dtSetting = SQLFunction.SQL_DataTable(SQLStgvar.ToString());
                    if (dtSetting.Rows.Count > 0)
                    {
                        // iphost is the base address placed in front of the approval page paths in
                        // the link. It is not used to reach the SMTP server.
                        emailStmpIPServer = dtSetting.Rows[0]["iphost"].ToString();
                        // smtp is the host name passed to SmtpClient.
                        emailStmpServer = dtSetting.Rows[0]["smtp"].ToString();
                        // email serves as both the sender address and the SMTP user name.
                        emailStmpServer_Username = dtSetting.Rows[0]["email"].ToString();
                        // The password is read as stored in the table and passed to
                        // NetworkCredential as it is.
                        emailStmpServer_Password = dtSetting.Rows[0]["password"].ToString();
                        // The port is kept as text here and parsed only when the SMTP client is
                        // set up.
                        emailStmpServer_port = dtSetting.Rows[0]["port"].ToString();
                    }
                    // The settings are now in local variables, so this connection is no longer
                    // needed.
                    SQLFunction.closeconnection();
                }

                #endregion

                // Copies under the names used for the rest of the method: smtpServer for the
                // client, from for sender and login, pathUrl for links.
                string smtpServer = emailStmpServer;
                string from = emailStmpServer_Username;
                string pathUrl = emailStmpIPServer;
                // First collects the table rows, then is replaced by the complete table markup
                // with the header.
                string messageBody = string.Empty;
                // Each branch sets its own header, so the header and the row cells must be changed
                // together.
                string messageHeader = string.Empty;
                // These five fields feed only the link payload. They are filled from the data rows
                // and end up holding the values of the last row read.
                string sublinegroup = string.Empty;
                string linename = string.Empty;
                string partnumber = string.Empty;
                // Month and year of the inspection date, formatted with en-US culture so they stay
                // Gregorian. Example: 5 March 2024 gives "03" and "2024".
                string Monthinspec = string.Empty;
                string YearInspec = string.Empty;
                // Level "1" lists waiting records this approver has not checked yet (check column
                // NULL). Other levels list waiting records whose check column is 'Y', meaning they
                // are ready for the next step.
                if (level == "1")
                {
                    // approveSeq becomes part of column names such as check1_status, which decides
                    // which approval step this mail reports on.
                    string approveSeq = string.Empty;
                    // The sequence lookup has its own connection, closed before the data query
                    // opens another.
                    using (FcSql.Function SQLFunction = new FcSql.Function())
                    {
                        // approve_seq of the given approver becomes part of a column name below
                        // (check{seq}_status). If no row matches, the name becomes "check_status".
                        string approvesql = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where userid={0}) and inspectiontype='{1}' ", sqlnumber(userapproveid), sqlvalue(inspectiontype));

                        // approve_userid in (select userid ...) matches only when the id exists in
                        // Users. A non-numeric id gives userid=NULL, no row, and an empty
                        // sequence.
                        System.Data.DataTable dtaApprove = SQLFunction.SQL_DataTable(approvesql.ToString());
                        if (dtaApprove.Rows.Count > 0)
                        {
                            // If the approver has several rows for this type, the first row's
                            // sequence is used, with no order by to fix which one.
                            approveSeq = dtaApprove.Rows[0]["approve_seq"].ToString();
                        }
                        // Closed before the branch that reads inspection rows.
                        SQLFunction.closeconnection();
                    }

                    // Types "1" and "2" share a layout, "3" uses the jig join with part, serial
                    // and tool columns, and every other type uses the change-point layout.
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {
                        // Seven header cells. Each data row below adds exactly seven cells in the
                        // same order.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";
                        // Only records with insp_status 'W' are included. The line-group join is
                        // needed because the link payload carries the line group and line name.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid Where inspectiontype='{0}'\tand insp_status='W' and check{1}_status is NULL  ", sqlvalue(inspectiontype), approveSeq);

                        // The data query runs on a new connection object, separate from the
                        // sequence lookup above.
                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // The result column shows resultvalue as text when present, otherwise
                            // resultstatus, through the case expression in the query.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            // With no rows the loop is skipped, messageBody stays empty and the
                            // payload fields keep their empty values.
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // Each text cell goes through htmlvalue so stored text cannot add
                                // tags to the mail.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                // itemno and itemname are the inspection item number and its name
                                // in this layout.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                // Dates use dd/MM/yy in en-US so the email shows Gregorian years
                                // whatever the thread culture is.
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                // result already holds either the numeric value or the status, as
                                // chosen in the query.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                // The notice cell closes the row, which is the seventh cell
                                // matching the header.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td></tr>";

                                // These are overwritten on every row, so the link payload carries
                                // the line group, part, month and year of the last row read. With
                                // no rows they stay empty.
                                sublinegroup = dr["linegroupid"].ToString();
                                // linename comes from LineGroupMaster, which the inner join in the
                                // query supplies.
                                linename = dr["linename"].ToString();
                                // In this layout only b.partnumber is selected, so the payload
                                // carries the equipment list's part number.
                                partnumber = dr["partnumber"].ToString();
                                // DateTime.Parse reads the text that ToString produced under the
                                // same thread culture, so the stored date parses back. A NULL
                                // inspection date reads as an empty string, which throws and ends
                                // the thread with no mail.
                                Monthinspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new System.Globalization.CultureInfo("en-US"));
                                // Example: 5 March 2024 gives YearInspec "2024", because en-US
                                // uses the Gregorian calendar.
                                YearInspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new System.Globalization.CultureInfo("en-US"));
                            }
                            // The table is wrapped even when there are no rows, leaving a
                            // header-only table.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            // The table markup is complete before the connection is closed.
                            SQLFunction.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {
                        // Eight header cells. The jig layout adds a part number column and shows
                        // serial number and tool name under the item headings.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";
                        // Joins EquipmentList on jigid instead of equid. serialnumber and toolname
                        // are aliased as itemno and itemname, so the row code can read the same
                        // column names as the other layouts.
                        string sql = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a inner join EquipmentList as b on a.jigid=b.jigid  inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid Where inspectiontype='{0}'\tand insp_status='W' and check{1}_status is NULL ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Like the other layouts, only rows with insp_status 'W' and an unset
                            // check step come back.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            // Each row adds eight cells, one more than the types 1 and 2 layout.
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // Machine id and machine name come from EquipmentList and
                                // MachineMaster through the joins.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                // The third cell holds a part number here, where the other layouts
                                // show the item number.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["partnumber"].ToString()) + "</td>";
                                // itemno here is the serial number, through the alias in the
                                // query.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                // itemname here is the tool name.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                // The same en-US dd/MM/yy date format as the other layouts.
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td></tr>";
                                // As in the other branches, the payload fields are overwritten by
                                // every row.
                                sublinegroup = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                Monthinspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new System.Globalization.CultureInfo("en-US"));
                                YearInspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new System.Globalization.CultureInfo("en-US"));
                            }
                            // Wrapped in the same table style as the other layouts.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }

                    }
                    else
                    {
                        // Eleven header cells. The change-point layout shows the detail and two
                        // result and action pairs instead of a single result.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th></tr>";
                        // This branch serves type 4 and any type other than 1, 2 and 3. It reads
                        // result1, action1, result2 and action2 directly and has no combined
                        // result column.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid Where inspectiontype='{0}'\tand insp_status='W' and check{1}_status is NULL ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // The query joins on equid, like the types 1 and 2 layout.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                // The change-point detail text goes in the sixth cell, matching
                                // the Detail heading.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["detailchangepoint"].ToString()) + "</td>";
                                // The first result and action pair fills the seventh and eighth
                                // cells.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action1"].ToString()) + "</td>";
                                // The second pair follows, then the notice closes the eleven-cell
                                // row.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td></tr>";
                                sublinegroup = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                // Month and year are formatted the same way as in the other two
                                // layouts.
                                Monthinspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new System.Globalization.CultureInfo("en-US"));
                                YearInspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new System.Globalization.CultureInfo("en-US"));
                            }
                            // Header and rows are joined into one table string for the body.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }
                    }
                }
                else
                {
                    // Looked up the same way as in the level-1 branch, but here it names the check
                    // column that must already be 'Y'.
                    string approveSeq = string.Empty;
                    using (FcSql.Function SQLFunction = new FcSql.Function())
                    {
                        string approvesql = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where userid={0}) and inspectiontype='{1}' ", sqlnumber(userapproveid), sqlvalue(inspectiontype));

                        // With no matching approver row, approveSeq stays empty and the query
                        // reads check_status.
                        System.Data.DataTable dtaApprove = SQLFunction.SQL_DataTable(approvesql.ToString());
                        if (dtaApprove.Rows.Count > 0)
                        {
                            approveSeq = dtaApprove.Rows[0]["approve_seq"].ToString();
                        }
                        SQLFunction.closeconnection();
                    }

                    // The same three layouts as in the level-1 branch, chosen by the same type
                    // values.
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {
                        // Identical header to the level-1 layout for types 1 and 2.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";
                        // The only difference from the level-1 query is check{seq}_status='Y'
                        // instead of IS NULL, so this level lists rows the earlier step has
                        // passed.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid Where inspectiontype='{0}'\tand insp_status='W' and check{1}_status='Y'  ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Rows that the check step rejected ('N') or has not reached (NULL)
                            // are not listed.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // Row cells match the level-1 layout cell for cell.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td></tr>";

                                // As before, only the last row's line group, line name, part,
                                // month and year reach the payload.
                                sublinegroup = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                Monthinspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new System.Globalization.CultureInfo("en-US"));
                                YearInspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new System.Globalization.CultureInfo("en-US"));
                            }
                            // A header-only table results when no row passed the check step.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {
                        // Identical header to the level-1 jig layout.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th></tr>";
                        // The jig query with the same 'Y' filter on the check column.
                        string sql = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a inner join EquipmentList as b on a.jigid=b.jigid  inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid Where inspectiontype='{0}'\tand insp_status='W' and check{1}_status='Y' ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Reads the same column names as the level-1 jig branch.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                // The third cell again holds a part number in this layout.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["partnumber"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td></tr>";
                                sublinegroup = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                Monthinspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new System.Globalization.CultureInfo("en-US"));
                                YearInspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new System.Globalization.CultureInfo("en-US"));
                            }
                            // Same table wrapping as the other layouts.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }

                    }
                    else
                    {
                        // Identical eleven-column header to the level-1 change-point layout.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th></tr>";
                        // The change-point query with the 'Y' filter, used for type 4 and any type
                        // outside 1 to 3.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,b.linegroupid,b.partnumber,d.linename from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid inner join LineGroupMaster as d on b.linegroupid=d.linegroupid Where inspectiontype='{0}'\tand insp_status='W' and check{1}_status='Y' ", sqlvalue(inspectiontype), approveSeq);
                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Each row produces the same eleven cells as the level-1 change-point
                            // branch.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                // detailchangepoint again fills the Detail column.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["detailchangepoint"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td></tr>";
                                sublinegroup = dr["linegroupid"].ToString();
                                linename = dr["linename"].ToString();
                                partnumber = dr["partnumber"].ToString();
                                Monthinspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("MM", new System.Globalization.CultureInfo("en-US"));
                                YearInspec = DateTime.Parse(dr["inspectiondate"].ToString()).ToString("yyyy", new System.Globalization.CultureInfo("en-US"));
                            }
                            // Both level branches leave messageBody as one complete table before
                            // the recipients are read.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }

                    }

                }


                string toAddress = string.Empty;
                // addbody is the final HTML body. It stays empty unless an approver row is found
                // and the type is 1 to 4.
                string addbody = string.Empty;

                // The message is disposed after sending together with its address list.
                using (MailMessage oMessage = new MailMessage())
                {
                    // Current recipient address and name while looping. Only the last row's values
                    // remain after the loop.
                    string toemail = string.Empty;
                    string toname = string.Empty;
                    // One connection object serves both recipient queries.
                    using (FcSql.Function SQLFunction = new FcSql.Function())
                    {

                        #region mst_userlevel
                        {
                            // approve_email on the approver record takes priority, and the Users
                            // email is used only when it is NULL. This branch is limited to the
                            // approver id passed in.
                            string SQLSt = string.Format("select distinct case when approve_email is NULL then b.emailaddress else a.approve_email end as approve_email,approve_userid,approve_username,approve_position from mst_Approve as a inner join Users as b on a.approve_userid=b.userid Where approve_level={0} and inspectiontype='{1}' and approve_userid='{2}'", sqlnumber(level), sqlvalue(inspectiontype), sqlvalue(userapproveid));
                            // Here the approver id is compared as quoted text, so it goes through
                            // sqlvalue, not sqlnumber. distinct collapses identical approver rows
                            // so the same address is not added twice for them.
                            System.Data.DataTable dt = SQLFunction.SQL_DataTable(SQLSt.ToString());
                            // When this approver has no row at the level and type, the else branch
                            // mails every approver set up for that level instead.
                            if (dt.Rows.Count > 0)
                            {
                                // Usually one row, because the query is limited to a single
                                // approver id.
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {
                                    // Because of the case expression, this address is empty only
                                    // if approve_email and the user's own emailaddress are both
                                    // NULL.
                                    toemail = dr["approve_email"].ToString();
                                    // The display name comes from approve_username on the approver
                                    // record, not from Users.
                                    toname = dr["approve_username"].ToString();
                                    try
                                    {
                                        // An address that MailAddress rejects, such as an empty
                                        // one, is skipped silently and the rest of the mail still
                                        // goes out.
                                        oMessage.To.Add(new System.Net.Mail.MailAddress(toemail, toname));
                                    }
                                    catch { }

                                    // Link payload, pipe-separated in this order: approver id,
                                    // name, position, line group, line name, part number, month,
                                    // year, with a trailing pipe. '#' is removed, and the bytes
                                    // are Base64 encoded as UTF-8; Base64 is only an encoding, so
                                    // the receiving page decodes it back.
                                    string approveuser_decript = dr["approve_userid"].ToString() + "|" + dr["approve_username"].ToString() + "|" + dr["approve_position"].ToString() + "|" + sublinegroup + "|" + linename + "|" + partnumber + "|" + Monthinspec + "|" + YearInspec + "|";
                                    // Example: fields 7, Name, Leader, 3, L1, P-01, 03 and 2024
                                    // give "7|Name|Leader|3|L1|P-01|03|2024|" before encoding. A
                                    // '#' in any field is dropped from the decoded text.
                                    byte[] yourByteArray = Encoding.UTF8.GetBytes(approveuser_decript.Replace("#", ""));
                                    // The trailing pipe means a split of the decoded text on '|'
                                    // yields an empty last element.
                                    string approveuser = Convert.ToBase64String(yourByteArray);

                                    // Each inspection type has its own approval page. For a type
                                    // outside 1 to 4, addbody stays empty and the mail is sent
                                    // with no body.
                                    if (inspectiontype == "1")
                                    {
                                        // addbody is reassigned for each approver row, so the
                                        // message body carries the link built for the last row.
                                        addbody = string.Format("<a href='{0}/approve/Machine_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }
                                    else if (inspectiontype == "2")
                                    {
                                        // Type 2 links to its own result page with the same
                                        // payload and table.
                                        addbody = string.Format("<a href='{0}/approve/XR_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }
                                    else if (inspectiontype == "3")
                                    {
                                        // Type 3 links to the jig result page, matching the jig
                                        // table built earlier.
                                        addbody = string.Format("<a href='{0}/approve/Jig_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }
                                    else if (inspectiontype == "4")
                                    {
                                        // Type 4 is the only change-point type with a link. Other
                                        // types that fell into the change-point layout get no
                                        // body.
                                        addbody = string.Format("<a href='{0}/approve/4m1e_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }

                                }
                            }
                            else
                            {

                                //User Email is added.
                                SQLSt = string.Format("select distinct approve_email,approve_userid,approve_username,approve_position from mst_Approve Where approve_level={0} and inspectiontype='{1}' ", sqlnumber(level), sqlvalue(inspectiontype));
                                // No Users join in this fallback, so a NULL approve_email gives an
                                // empty address, which MailAddress rejects and the catch skips.
                                dt = SQLFunction.SQL_DataTable(SQLSt.ToString());

                                // Every approver row at this level becomes a recipient, but the
                                // body keeps only the link built from the last row. All recipients
                                // therefore get a link carrying that last approver's id, name and
                                // position.
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {
                                    // approve_email is read raw here, with no fallback to the
                                    // Users address.
                                    toemail = dr["approve_email"].ToString();
                                    toname = dr["approve_username"].ToString();
                                    try
                                    {
                                        // A rejected address is skipped, and the next row is still
                                        // processed.
                                        oMessage.To.Add(new System.Net.Mail.MailAddress(toemail, toname));
                                    }
                                    catch { }

                                    // This payload has no line name field, so from the fifth field
                                    // on its positions differ from the primary branch.
                                    string approveuser_decript = dr["approve_userid"].ToString() + "|" + dr["approve_username"].ToString() + "|" + dr["approve_position"].ToString() + "|" + sublinegroup + "|" + partnumber + "|" + Monthinspec + "|" + YearInspec + "|";
                                    // '#' is removed and the text encoded the same way as in the
                                    // primary branch.
                                    byte[] yourByteArray = Encoding.UTF8.GetBytes(approveuser_decript.Replace("#", ""));
                                    // Recomputed on each row, so only the last one reaches the
                                    // link.
                                    string approveuser = Convert.ToBase64String(yourByteArray);

                                    if (inspectiontype == "1")
                                    {
                                        // Same type-to-page mapping as in the primary branch.
                                        addbody = string.Format("<a href='{0}/approve/Machine_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }
                                    else if (inspectiontype == "2")
                                    {
                                        // Type 2 fallback link.
                                        addbody = string.Format("<a href='{0}/approve/XR_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }
                                    else if (inspectiontype == "3")
                                    {
                                        // Type 3 fallback link to the jig page.
                                        addbody = string.Format("<a href='{0}/approve/Jig_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }
                                    else if (inspectiontype == "4")
                                    {
                                        // Type 4 fallback link. Other types still end with an
                                        // empty body.
                                        addbody = string.Format("<a href='{0}/approve/4m1e_inspection_result?user={1}' target='_blank'>Please click to check approval information.</a><br/><br/>{2}", pathUrl, approveuser, messageBody);
                                    }

                                }
                            }


                            // Recipients are now fixed. The connection closes before the SMTP work
                            // starts.
                            SQLFunction.closeconnection();
                        }
                        #endregion
                    }
                    // The sender address is also the SMTP login name.
                    oMessage.From = new MailAddress(from, "Check Sheet System");
                    // The caller's subject is used as given.
                    oMessage.Subject = subject;
                    // Empty when neither recipient query produced a row, or when the type is
                    // outside 1 to 4.
                    oMessage.Body = addbody;
                    // The body holds a link and table markup, so it is sent as HTML.
                    oMessage.IsBodyHtml = true;
                    // The client is disposed after the send attempt, which ends its session with
                    // the server.
                    using (SmtpClient smtp = new SmtpClient(smtpServer))
                    {
                        // Turned off so the explicit credentials below are used and not the
                        // identity of the process.
                        smtp.UseDefaultCredentials = false;
                        // An empty or non-numeric port throws here. That happens before the try
                        // around Send, so only the outer catch sees it and nothing is logged.
                        smtp.Port = int.Parse(emailStmpServer_port);
                        // The login uses the sender address with the password from mst_Config.
                        smtp.Credentials = new NetworkCredential(from, emailStmpServer_Password);
                        // SSL is always on, so the configured server and port must accept
                        // encrypted connections.
                        smtp.EnableSsl = true;

                        try
                        {
                            // Send also throws when no recipient could be added. That failure is
                            // logged like any other send error.
                            smtp.Send(oMessage);
                        }
                        catch (Exception ex)
                        {
                            // A separate connection object writes the log row. If that insert also
                            // fails, the exception goes to the outer catch and is dropped.
                            using (FcSql.Function SQLFunction = new FcSql.Function())
                            {
                                StringBuilder SQLStp = new StringBuilder();
                                // The exception text is escaped for the string literal, and the
                                // timestamp uses a fixed invariant-style format so the database
                                // parses it the same way under any culture.
                                SQLStp.AppendFormat("insert into EmailSend_log (error_msg, log_datetime) values ('{0}','{1}')",
                                     sqlvalue(ex.ToString()),
                                     DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")));
                                // One log row per failed send, holding the full exception text.
                                SQLFunction.ExecSQLStatement(SQLStp.ToString());
                                // Closed right after the insert, inside the catch.
                                SQLFunction.closeconnection();
                            }
                        }

                    }

                }
            }
            catch
            { }



        }
        #endregion

        #region send email
        /// <summary>
        /// Sends the rejection mail on a separate thread and always returns an empty string.
        /// </summary>
        public static string sendreturnemail(string level, string subject, string userapproveid, string inspectiontype, string userreject)
        {
            // Same thread pattern as sendemail, with the rejecting user as a fifth captured
            // argument.
            System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate { thredsendreturnemail(level, subject, userapproveid, inspectiontype, userreject); }));
            oThread.Start();


            // Returns before the rejection mail is built, so callers never see its outcome.
            return "";
        }
        /// <summary>
        /// Builds the mail for returned (rejected) records. The approve_seq is taken from the
        /// rejecting user, while the mail goes to userapproveid.
        /// </summary>
        static void thredsendreturnemail(string level, string subject, string userapproveid, string inspectiontype, string userreject)
        {
            // The whole rejection mail runs inside this try, so any failure ends the thread
            // silently apart from a logged send error.
            try
            {
                string emailStmpServer = string.Empty;
                string emailStmpIPServer = string.Empty;
                string emailStmpServer_Username = string.Empty;
                string emailStmpServer_Password = string.Empty;
                string emailStmpServer_port = string.Empty;
                #region global_var
                // The same mst_Config id 1 read as in the approval mail.
                using (FcSql.Function SQLFunction = new FcSql.Function())
                {
                    StringBuilder SQLStgvar = new StringBuilder();
                    // The same five settings are selected.
                    SQLStgvar.AppendFormat("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                    // An empty result leaves all five settings empty.
                    System.Data.DataTable dtSetting = SQLFunction.SQL_DataTable(SQLStgvar.ToString());
                    if (dtSetting.Rows.Count > 0)
                    {
                        // iphost is read but, since this mail carries no link, it only fills
                        // pathUrl.
                        emailStmpIPServer = dtSetting.Rows[0]["iphost"].ToString();
                        emailStmpServer = dtSetting.Rows[0]["smtp"].ToString();
                        emailStmpServer_Username = dtSetting.Rows[0]["email"].ToString();
                        emailStmpServer_Password = dtSetting.Rows[0]["password"].ToString();
                        // The port text is parsed later, just before sending.
                        emailStmpServer_port = dtSetting.Rows[0]["port"].ToString();
                    }
                    // Closed before the rejection queries run.
                    SQLFunction.closeconnection();
                }

                #endregion

                // Same roles as in the approval mail: host, sender and login, link base.
                string smtpServer = emailStmpServer;
                string from = emailStmpServer_Username;
                string pathUrl = emailStmpIPServer;
                // Gathers the rows of returned records, then becomes the whole table.
                string messageBody = string.Empty;
                string messageHeader = string.Empty;
                // Unlike the approval mail, the sequence is looked up once, before the level
                // branch, and serves both levels.
                string approveSeq = string.Empty;
                using (FcSql.Function SQLFunction = new FcSql.Function())
                {
                    // The sequence of the user who rejected picks which check{seq} or approve{seq}
                    // columns are read below.
                    string approvesql = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where userid={0}) and inspectiontype='{1}' ", sqlnumber(userreject), sqlvalue(inspectiontype));

                    // userreject goes through sqlnumber, so a text user code finds no row and
                    // leaves the sequence empty.
                    System.Data.DataTable dtaApprove = SQLFunction.SQL_DataTable(approvesql.ToString());
                    if (dtaApprove.Rows.Count > 0)
                    {
                        // With several approver rows for this user and type, the first row decides
                        // the sequence.
                        approveSeq = dtaApprove.Rows[0]["approve_seq"].ToString();
                    }
                    // The sequence is fixed for all queries below.
                    SQLFunction.closeconnection();
                }

                // Level "1" reports check{seq} and confirm1 results. Other levels report
                // approve{seq} and confirm2 results. Either way, only rows with insp_status 'R'
                // where one of the pair is 'N' are listed.
                if (level == "1")
                {
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {
                        // Eleven header cells: the seven approval columns plus four for who
                        // rejected, when, the result and the notice.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";
                        // These queries do not join the line-group table, because the rejection
                        // mail carries no link payload.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,check{1}_status,check{1}_date,check{1}_notice,check{1}_userid,confirm1_status,confirm1_date,confirm1_notice,confirm1_userid from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid Where inspectiontype='{0}'\tand insp_status='R' and (check{1}_status='N' or confirm1_status='N') ", sqlvalue(inspectiontype), approveSeq);

                        // The data query has its own connection object.
                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Rows come from either rejection source: the check{seq} pair or
                            // confirm1.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // The first seven cells match the approval mail's types 1 and 2
                                // layout.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                // The notice cell here leaves the row open, because four more
                                // cells follow.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td>";
                                // When the check date is set, the check columns describe the
                                // rejection. Otherwise the confirm columns are shown, and their
                                // date must then parse or the thread stops.
                                if (dr["check" + approveSeq + "_date"].ToString() != "")
                                {
                                    // getEmpName opens its own connection for every row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["check" + approveSeq + "_userid"].ToString())) + "</td>";
                                    // The column name is rebuilt from approveSeq, so it matches
                                    // the check{seq}_date column the query selected. Example:
                                    // sequence 2 reads check2_date.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["check" + approveSeq + "_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    // Shows the stored status as it is, for example N for a row
                                    // picked by check{seq}_status='N'.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["check" + approveSeq + "_status"].ToString()) + "</td>";
                                    // This cell closes the row in this layout.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["check" + approveSeq + "_notice"].ToString()) + "</td></tr>";
                                }
                                else
                                {
                                    // Reached when check{seq}_date is empty, meaning the row was
                                    // picked with no check date, by check{seq}_status='N' or by
                                    // confirm1_status='N'.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["confirm1_userid"].ToString())) + "</td>";
                                    // Confirm dates use the same en-US dd/MM/yy format as the
                                    // check dates.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm1_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    // confirm1_status is shown as stored.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm1_status"].ToString()) + "</td>";
                                    // The confirm notice closes the row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm1_notice"].ToString()) + "</td></tr>";
                                }
                            }
                            // An empty result still gives a header-only table in the mail.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            // Closed once the table is built.
                            SQLFunction.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {
                        // Twelve header cells: the eight jig columns plus the four rejection
                        // columns.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";
                        // The jig join on jigid with the same rejection filter as the types 1 and
                        // 2 query.
                        string sql = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,check{1}_status,check{1}_date,check{1}_notice,check{1}_userid,confirm1_status,confirm1_date,confirm1_notice,confirm1_userid from InspectionInput as a inner join EquipmentList as b on a.jigid=b.jigid  inner  join MachineMaster as c on b.machineid=c.machineid Where inspectiontype='{0}'\tand insp_status='R' and (check{1}_status='N' or confirm1_status='N') ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Columns are read by the same names as in the other rejection
                            // layouts.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // The first eight cells match the jig approval layout.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                // Part number in the third cell, as in the jig approval layout.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["partnumber"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td>";
                                // Same choice between the check columns and confirm1 as in the
                                // types 1 and 2 layout.
                                if (dr["check" + approveSeq + "_date"].ToString() != "")
                                {
                                    // Looks up the checker's name for every row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["check" + approveSeq + "_userid"].ToString())) + "</td>";
                                    // The date parses from its own text, formatted as dd/MM/yy.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["check" + approveSeq + "_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    // Status shown as stored.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["check" + approveSeq + "_status"].ToString()) + "</td>";
                                    // This branch closes no row tag, unlike the confirm branch and
                                    // the other layouts, so the following row starts inside this
                                    // one.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["check" + approveSeq + "_notice"].ToString()) + "</td>";
                                }
                                else
                                {
                                    // Confirm columns are used when no check date is present.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["confirm1_userid"].ToString())) + "</td>";
                                    // A NULL confirm1_date throws here, which ends the thread
                                    // before any mail goes out.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm1_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    // Status shown as stored.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm1_status"].ToString()) + "</td>";
                                    // The confirm branch closes its row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm1_notice"].ToString()) + "</td></tr>";
                                }
                            }
                            // Same table wrapping as the other layouts.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }

                    }
                    else
                    {
                        // Fifteen header cells: the eleven change-point columns plus the four
                        // rejection columns.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";
                        // Serves type 4 and any type outside 1 to 3 at level 1, with the
                        // check{seq} and confirm1 filter.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,check{1}_status,check{1}_date,check{1}_notice,check{1}_userid,confirm1_status,confirm1_date,confirm1_notice,confirm1_userid from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid Where inspectiontype='{0}'\tand insp_status='R' and (check{1}_status='N' or confirm1_status='N') ", sqlvalue(inspectiontype), approveSeq);
                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Each row gets fifteen cells.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // The first eleven cells match the change-point approval layout.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                // Detail and the two result and action pairs follow the item
                                // columns.
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["detailchangepoint"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td>";


                                // Picks the check columns when check{seq}_date is set, otherwise
                                // the confirm1 columns.
                                if (dr["check" + approveSeq + "_date"].ToString() != "")
                                {
                                    // Name lookup from check{seq}_userid, one query per row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["check" + approveSeq + "_userid"].ToString())) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["check" + approveSeq + "_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["check" + approveSeq + "_status"].ToString()) + "</td>";
                                    // Closes the fifteen-cell row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["check" + approveSeq + "_notice"].ToString()) + "</td></tr>";
                                }
                                else
                                {
                                    // The confirm1 user is looked up the same way.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["confirm1_userid"].ToString())) + "</td>";
                                    // Parsed the same way as the check date.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm1_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm1_status"].ToString()) + "</td>";
                                    // Closes the row in the confirm branch.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm1_notice"].ToString()) + "</td></tr>";
                                }
                            }
                            // The table is complete.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }

                    }
                }
                else
                {

                    // Levels other than 1 read the approve{seq} and confirm2 columns instead of
                    // check{seq} and confirm1.
                    if (inspectiontype == "1" || inspectiontype == "2")
                    {
                        // Same eleven-column header as the level-1 layout for types 1 and 2.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";
                        // The same column-name substitution as above, using approve{seq}. An empty
                        // seq gives "approve_status".
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,approve{1}_status,approve{1}_date,approve{1}_notice,approve{1}_userid,confirm2_status,confirm2_date,confirm2_notice,confirm2_userid from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid Where inspectiontype='{0}'\tand insp_status='R' and (approve{1}_status='N' or confirm2_status='N') ", sqlvalue(inspectiontype), approveSeq);

                        // A new connection object for the data query.
                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Only rows with insp_status 'R' and an 'N' in approve{seq} or
                            // confirm2 come back.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // The first seven cells are the same as at level 1.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td>";
                                // approve{seq}_date set means the rejection came from this
                                // approval step.
                                if (dr["approve" + approveSeq + "_date"].ToString() != "")
                                {
                                    // The approver's name is looked up per row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["approve" + approveSeq + "_userid"].ToString())) + "</td>";
                                    // Example: sequence 1 reads approve1_date.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["approve" + approveSeq + "_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["approve" + approveSeq + "_status"].ToString()) + "</td>";
                                    // Closes the row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["approve" + approveSeq + "_notice"].ToString()) + "</td></tr>";
                                }
                                else
                                {
                                    // The confirm2 columns are used otherwise.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["confirm2_userid"].ToString())) + "</td>";
                                    // A NULL confirm2_date throws and ends the thread.
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm2_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm2_status"].ToString()) + "</td>";
                                    // Closes the row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm2_notice"].ToString()) + "</td></tr>";
                                }
                            }
                            // The table is complete for types 1 and 2.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }
                    }
                    else if (inspectiontype == "3")
                    {
                        // Twelve header cells, the same as the level-1 jig layout.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>Part<br/>number</th><th style='border: 1px solid;'>Serial<br/>number</th><th style='border: 1px solid;'>Tool name</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Result</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";
                        // The jig join with the approve{seq} and confirm2 filter.
                        string sql = string.Format("select b.machineid,c.machinename,a.partnumber,a.serialnumber as itemno,a.toolname as itemname,a.inspectiondate,case when resultvalue is NULL then resultstatus else  convert(varchar(10),resultvalue) end as result,notice,approve{1}_status,approve{1}_date,approve{1}_notice,approve{1}_userid,confirm2_status,confirm2_date,confirm2_notice,confirm2_userid from InspectionInput as a inner join EquipmentList as b on a.jigid=b.jigid  inner  join MachineMaster as c on b.machineid=c.machineid Where inspectiontype='{0}'\tand insp_status='R'  and (approve{1}_status='N' or confirm2_status='N')  ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // The same column names as the level-1 jig query, with approve and
                            // confirm2 in place of check and confirm1.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // The first eight cells follow the jig layout.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["partnumber"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td>";
                                // Same approve-or-confirm2 choice as for types 1 and 2.
                                if (dr["approve" + approveSeq + "_date"].ToString() != "")
                                {
                                    // One name query per row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["approve" + approveSeq + "_userid"].ToString())) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["approve" + approveSeq + "_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["approve" + approveSeq + "_status"].ToString()) + "</td>";
                                    // Closes the row in the approve branch.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["approve" + approveSeq + "_notice"].ToString()) + "</td></tr>";
                                }
                                else
                                {
                                    // The confirm2 user name.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["confirm2_userid"].ToString())) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm2_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm2_status"].ToString()) + "</td>";
                                    // Closes the row in the confirm branch.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm2_notice"].ToString()) + "</td></tr>";
                                }
                            }
                            // The jig table is complete.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            SQLFunction.closeconnection();
                        }

                    }
                    else
                    {
                        // Fifteen header cells for the change-point rejection layout at this
                        // level.
                        messageHeader = "<tr><th style='border: 1px solid;'>Machine<br/>ID</th><th style='border: 1px solid;'>Machine</th><th style='border: 1px solid;'>No.</th><th style='border: 1px solid;'>Inspection<br/>Item</th><th style='border: 1px solid;'>Inspection<br/>Date</th><th style='border: 1px solid;'>Detail</th><th style='border: 1px solid;'>Result 1</th><th style='border: 1px solid;'>Action 1</th><th style='border: 1px solid;'>Result 2</th><th style='border: 1px solid;'>Action 2</th><th style='border: 1px solid;'>Notice</th><th style='border: 1px solid;'>Approve<br/>By</th><th style='border: 1px solid;'>Approve<br/>Date</th><th style='border: 1px solid;'>Approve<br/>Result</th><th style='border: 1px solid;'>Approve<br/>Notice</th></tr>";
                        // Serves type 4 and any type outside 1 to 3 at levels other than 1.
                        string sql = string.Format("select b.machineid,c.machinename,a.itemno,a.itemname,a.inspectiondate,detailchangepoint,result1,action1,result2,action2,notice,approve{1}_status,approve{1}_date,approve{1}_notice,approve{1}_userid,confirm2_status,confirm2_date,confirm2_notice,confirm2_userid from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid  inner  join MachineMaster as c on b.machineid=c.machineid Where inspectiontype='{0}'\tand insp_status='R' and (approve{1}_status='N' or confirm2_status='N')  ", sqlvalue(inspectiontype), approveSeq);

                        using (FcSql.Function SQLFunction = new FcSql.Function())
                        {
                            // Each row gets fifteen cells.
                            System.Data.DataTable dtdata = SQLFunction.SQL_DataTable(sql);
                            foreach (System.Data.DataRow dr in dtdata.Rows)
                            {
                                // Cells follow the change-point approval layout, then the four
                                // rejection cells.
                                messageBody += "<tr><td style='border: 1px solid;'>" + htmlvalue(dr["machineid"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["machinename"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemno"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["itemname"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["inspectiondate"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["detailchangepoint"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action1"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["result2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["action2"].ToString()) + "</td>";
                                messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["notice"].ToString()) + "</td>";
                                // The date decides between approve{seq} and confirm2, as above.
                                if (dr["approve" + approveSeq + "_date"].ToString() != "")
                                {
                                    // Name lookup for the approver.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["approve" + approveSeq + "_userid"].ToString())) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["approve" + approveSeq + "_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["approve" + approveSeq + "_status"].ToString()) + "</td>";
                                    // Closes the row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["approve" + approveSeq + "_notice"].ToString()) + "</td></tr>";
                                }
                                else
                                {
                                    // Name lookup for the confirm2 user.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(getEmpName(dr["confirm2_userid"].ToString())) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + DateTime.Parse(dr["confirm2_date"].ToString()).ToString("dd/MM/yy", new System.Globalization.CultureInfo("en-US")) + "</td>";
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm2_status"].ToString()) + "</td>";
                                    // Closes the row.
                                    messageBody += "<td style='border: 1px solid;'>" + htmlvalue(dr["confirm2_notice"].ToString()) + "</td></tr>";
                                }
                            }
                            // After this, messageBody holds the table for whichever branch ran.
                            messageBody = "<table style='border: 1px solid;width:100%;border-collapse: collapse;'>" + messageHeader + messageBody + "</table>";
                            // The last data connection closes before the recipient lookup.
                            SQLFunction.closeconnection();
                        }

                    }

                }

                // userapproveid.Replace throws on null, which ends the thread through the outer
                // catch.
                byte[] yourByteArray = Encoding.UTF8.GetBytes(userapproveid.Replace("#", ""));
                string approveuser = Convert.ToBase64String(yourByteArray);
                // Only the table placeholder {2} appears in this body.
                string bodyEmail = string.Format("<br/><br/>{2}", pathUrl, approveuser, messageBody);

                string toAddress = string.Empty;

                // The rejection mail goes only to the user given as userapproveid, looked up in
                // Users rather than mst_Approve.
                using (MailMessage oMessage = new MailMessage())
                {
                    string toemail = string.Empty;
                    string toname = string.Empty;
                    // The recipient lookup has its own connection.
                    using (FcSql.Function SQLFunction = new FcSql.Function())
                    {

                        #region mst_userlevel
                        {
                            // The recipient is matched by usercode or numeric userid, so a single
                            // id can match two different users and both get the mail.
                            string SQLSt = string.Format("select distinct emailaddress,usercode as approve_userid,firstname+' '+lastname as approve_username from Users Where (usercode='{0}' or userid={1}) ", sqlvalue(userapproveid), sqlnumber(userapproveid));
                            // No matching user means no recipient. Send then throws, and that
                            // error is logged.
                            System.Data.DataTable dt = SQLFunction.SQL_DataTable(SQLSt.ToString());
                            foreach (System.Data.DataRow dr in dt.Rows)
                            {
                                // A NULL emailaddress reads as an empty string, which MailAddress
                                // rejects and the catch skips.
                                toemail = dr["emailaddress"].ToString();
                                // The display name is the full name built in the query.
                                toname = dr["approve_username"].ToString();

                                try
                                {
                                    // Each matching user is added as a separate recipient.
                                    oMessage.To.Add(new System.Net.Mail.MailAddress(toemail, toname));
                                }
                                catch { }
                            }
                            // Closed before the SMTP client is set up.
                            SQLFunction.closeconnection();
                        }
                        #endregion
                    }
                    // Same sender account and display name as the approval mail.
                    oMessage.From = new MailAddress(from, "Check Sheet System");
                    // The caller's subject is used as given.
                    oMessage.Subject = subject;
                    // bodyEmail is two line breaks followed by the table. This mail carries no
                    // link.
                    oMessage.Body = bodyEmail;
                    // Sent as HTML because of the table markup.
                    oMessage.IsBodyHtml = true;
                    using (SmtpClient smtp = new SmtpClient(smtpServer))
                    {
                        // Explicit credentials are used, as in the approval mail.
                        smtp.UseDefaultCredentials = false;
                        // An empty or non-numeric port throws before Send, outside the logging
                        // try.
                        smtp.Port = int.Parse(emailStmpServer_port);
                        // Login with the configured sender address and password.
                        smtp.Credentials = new NetworkCredential(from, emailStmpServer_Password);
                        // SSL is required, as in the other two mails.
                        smtp.EnableSsl = true;

                        try
                        {
                            // Failures from Send, including a mail with no recipients, go to the
                            // catch below.
                            smtp.Send(oMessage);
                        }
                        catch (Exception ex)
                        {
                            // A new connection object writes the error row.
                            using (FcSql.Function SQLFunction = new FcSql.Function())
                            {
                                StringBuilder SQLStp = new StringBuilder();
                                // Same log format as the approval mail: escaped exception text and
                                // a fixed-format timestamp.
                                SQLStp.AppendFormat("insert into EmailSend_log (error_msg, log_datetime) values ('{0}','{1}')",
                                     sqlvalue(ex.ToString()),
                                     DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")));
                                // If this insert fails, the outer catch drops the error.
                                SQLFunction.ExecSQLStatement(SQLStp.ToString());
                                SQLFunction.closeconnection();
                            }
                        }

                    }

                }
            }
            catch
            { }



        }
        #endregion
        /// <summary>
        /// Sends the equipment-delete approval request on a separate thread and always returns an
        /// empty string.
        /// </summary>
        public static string sendemail_delete_linegroup(string lineid, string partnumber, string machineid, string detail, string subject, string userapproveid)
        {
            // The six captured arguments are used as passed.
            System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate { thredsendemail_delete_linegroup(lineid, partnumber, machineid, detail, subject, userapproveid); }));
            oThread.Start();


            // Returns at once, like the other send methods.
            return "";
        }
        /// <summary>
        /// Builds and sends the equipment-delete request. It reads mst_Config, makes one link
        /// carrying the approver, line, part and machine, mails the user's level-2 approver
        /// addresses, and logs only send failures.
        /// </summary>
        static void thredsendemail_delete_linegroup(string lineid, string partnumber, string machineid, string detail, string subject, string userapproveid)
        {
            // Any error outside the Send call ends the thread silently.
            try
            {
                string emailStmpServer = string.Empty;
                string emailStmpIPServer = string.Empty;
                string emailStmpServer_Username = string.Empty;
                string emailStmpServer_Password = string.Empty;
                string emailStmpServer_port = string.Empty;
                #region global_var
                // The same mst_Config id 1 read as in the other mails.
                using (FcSql.Function SQLFunction = new FcSql.Function())
                {
                    StringBuilder SQLStgvar = new StringBuilder();
                    SQLStgvar.AppendFormat("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                    // With no configuration row, all settings stay empty and the port parse later
                    // throws.
                    System.Data.DataTable dtSetting = SQLFunction.SQL_DataTable(SQLStgvar.ToString());
                    if (dtSetting.Rows.Count > 0)
                    {
                        // iphost becomes the base of the confirmation link.
                        emailStmpIPServer = dtSetting.Rows[0]["iphost"].ToString();
                        emailStmpServer = dtSetting.Rows[0]["smtp"].ToString();
                        emailStmpServer_Username = dtSetting.Rows[0]["email"].ToString();
                        emailStmpServer_Password = dtSetting.Rows[0]["password"].ToString();
                        emailStmpServer_port = dtSetting.Rows[0]["port"].ToString();
                    }
                    // Closed before the body is built.
                    SQLFunction.closeconnection();
                }

                #endregion

                // Host, sender and link base, as in the other mails.
                string smtpServer = emailStmpServer;
                string from = emailStmpServer_Username;
                string pathUrl = emailStmpIPServer;
                string linegroupid = string.Empty;
                string mailBody = string.Empty;
                string modelname = string.Empty;

                // Link payload: approver id | line id | part number | machine id, with a trailing
                // pipe, '#' removed and Base64 encoded as UTF-8.
                string payload = userapproveid + "|" + lineid + "|" + partnumber + "|" + machineid + "|";
                // Example: approver 5, line L2, part P-01 and machine M10 give "5|L2|P-01|M10|"
                // before encoding. A '#' in any field is dropped.
                byte[] yourByteArray = Encoding.UTF8.GetBytes(payload.Replace("#", ""));
                // Base64 is an encoding, not a cipher, so the receiving page can read the fields
                // back directly.
                string apporvepara = Convert.ToBase64String(yourByteArray);
                // mailBody holds the whole HTML body: the confirmation link
                // followed by the caller's detail text, which is inserted as given with no
                // encoding.
                mailBody = string.Format("<a href='{0}/approve/Confirm_delete_equ?user={1}' target='_blank'>click to approval.</a><br/><br/>{2}", pathUrl, apporvepara, detail);

                // The message and its address list are disposed when the block ends.
                using (MailMessage oMessage = new MailMessage())
                {
                    string toemail = string.Empty;
                    string toname = string.Empty;

                    // One connection object for the recipient query.
                    using (FcSql.Function SQLFunction = new FcSql.Function())
                    {
                        #region mst_userlevel
                        {
                            // Recipients are limited to level-2 approver rows of this user across
                            // all inspection types. A null approve_email gives an empty address,
                            // which Add rejects and the code skips.
                            string SQLSt = string.Format("select distinct approve_email,approve_userid,approve_username,approve_position from mst_Approve Where approve_level=2 and  approve_userid in (select userid from Users Where userid={0})", sqlnumber(userapproveid));
                            // userapproveid goes through sqlnumber, so a text user code finds no
                            // rows.
                            System.Data.DataTable dt = SQLFunction.SQL_DataTable(SQLSt.ToString());
                            // If the user has no level-2 approver row, no recipient is added and
                            // Send throws, which is logged.
                            if (dt.Rows.Count > 0)
                            {
                                // Every returned row is added. The mail goes to each distinct
                                // address and name combination found.
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {
                                    // approve_email is read with no fallback to the Users address.
                                    toemail = dr["approve_email"].ToString();
                                    toname = dr["approve_username"].ToString();
                                    try
                                    {
                                        // A rejected address is skipped and the loop continues.
                                        oMessage.To.Add(new System.Net.Mail.MailAddress(toemail, toname));
                                    }
                                    catch { }
                                }
                            }

                            // Closed before the SMTP client is set up.
                            SQLFunction.closeconnection();
                        }
                        #endregion
                    }
                    // The display name here differs from the other mails, but the address is the
                    // same configured account.
                    oMessage.From = new MailAddress(from, "Approve delete equipment.");
                    // The caller's subject is used as given.
                    oMessage.Subject = subject;
                    // The link followed by the caller's detail text.
                    oMessage.Body = mailBody;
                    // Sent as HTML so the link and any markup in detail are rendered.
                    oMessage.IsBodyHtml = true;
                    using (SmtpClient smtp = new SmtpClient(smtpServer))
                    {
                        // Explicit credentials, as in the other mails.
                        smtp.UseDefaultCredentials = false;
                        // An empty or non-numeric port throws here and is not logged.
                        smtp.Port = int.Parse(emailStmpServer_port);
                        // Login with the configured sender account.
                        smtp.Credentials = new NetworkCredential(from, emailStmpServer_Password);
                        // SSL is always enabled for this mail too.
                        smtp.EnableSsl = true;

                        try
                        {
                            // Send errors, including no recipients, are logged below.
                            smtp.Send(oMessage);
                        }
                        catch (Exception ex)
                        {
                            // A separate connection object for the log insert.
                            using (FcSql.Function SQLFunction = new FcSql.Function())
                            {
                                StringBuilder SQLStp = new StringBuilder();
                                // The same log row format as the other two mails.
                                SQLStp.AppendFormat("insert into EmailSend_log (error_msg, log_datetime) values ('{0}','{1}')",
                                     sqlvalue(ex.ToString()),
                                     DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")));
                                // If the insert fails, the outer catch drops the error.
                                SQLFunction.ExecSQLStatement(SQLStp.ToString());
                                SQLFunction.closeconnection();
                            }
                        }

                    }

                }
            }
            catch
            { }



        }

        /// <summary>
        /// The key combines a fixed prefix with the trimmed user id, so the same password gives
        /// different ciphertext for different users. The same user id is needed to decrypt. Any
        /// failure, including a null argument, returns an empty string.
        /// </summary>
        public static string encriptpassword(string userid, string password)
        {
            // An empty string here signals failure to the caller.
            string result = string.Empty;
            try
            {
                // Trim removes spaces around the user id, so "u1" and " u1 " give the same key. A
                // null userid throws here and is caught.
                CheckSheet.classEncriptDecript ndep = new CheckSheet.classEncriptDecript("<encryption-key>" + userid.Trim());
                // The password is trimmed too, so leading or trailing spaces are not kept in the
                // ciphertext. An empty password still encrypts to a non-empty string, because AES
                // pads the input to a full 16-byte block.
                result = ndep.Encrypt(password.Trim());
            }
            catch
            {

            }
            // Since even an empty password gives ciphertext, an empty result means the call
            // failed.
            return result;
        }
        /// <summary>
        /// Must get the same user id as was used to encrypt. Wrong keys or bad input return an
        /// empty string.
        /// </summary>
        public static string decriptpassword(string userid, string password)
        {
            // Stays empty when decryption fails.
            string result = string.Empty;
            try
            {
                // The key string must match the one built in encriptpassword after trimming.
                CheckSheet.classEncriptDecript ndep = new CheckSheet.classEncriptDecript("<encryption-key>" + userid.Trim());
                // Trim removes whitespace around the Base64 text. A wrong key usually fails the
                // padding check and throws, which gives an empty string, though it can rarely
                // return unrelated text instead.
                result = ndep.Decrypt(password.Trim());
            }
            catch
            {

            }
            // An empty result cannot be told apart from an empty stored password.
            return result;
        }

        /// <summary>
        /// Uses only the fixed key, so values can be decrypted without knowing a user. Errors
        /// return an empty string.
        /// </summary>
        public static string encriptpara(string value)
        {
            // Stays empty on any failure, including a null value.
            string result = string.Empty;
            try
            {
                // The key uses only the fixed text, with no user part, so every call shares one
                // key.
                CheckSheet.classEncriptDecript ndep = new CheckSheet.classEncriptDecript("<encryption-key>");
                // The value is trimmed before encryption, so surrounding spaces are lost.
                result = ndep.Encrypt(value.Trim());
            }
            catch
            {

            }
            // Example: a value of up to 15 bytes encrypts to one 16-byte block, which is 24 Base64
            // characters ending in "==". A caller that removes those two characters can pass the
            // rest to decriptpara.
            return result;
        }
        public static string decriptpara(string value)
        {
            // Stays empty on failure.
            string result = string.Empty;
            try
            {
                // The same fixed key as encriptpara, so anything it produced can be reversed here.
                CheckSheet.classEncriptDecript ndep = new CheckSheet.classEncriptDecript("<encryption-key>");
                // Two '=' characters are appended before decrypting, so input is expected without
                // that trailing padding. Input that already has it fails and returns an empty
                // string.
                result = ndep.Decrypt(value.Trim() + "==");
            }
            catch
            {

            }
            // Empty when the input was not valid Base64 after the two '=' were appended, or when
            // decryption failed.
            return result;
        }
        /// <summary>
        /// The key is derived from idname, so the same idname is needed to reverse the token.
        /// Errors return an empty string.
        /// </summary>
        public static string createtoken(string idname, string idemail)
        {
            // Stays empty on failure.
            string result = string.Empty;
            try
            {
                // No Trim is applied, so spaces in idname change the key. A null idname
                // concatenates as an empty string and still gives a key.
                CheckSheet.classEncriptDecript ndep = new CheckSheet.classEncriptDecript(idname + "_<encryption-key>");
                // idemail is encrypted as given. A null value throws inside Encrypt and the method
                // returns an empty string.
                result = ndep.Encrypt(idemail);
            }
            catch
            {

            }
            // The token is plain Base64 and can contain '+', '/' and '='.
            return result;
        }
        /// <summary>
        /// Returns a Thai-era date code. The type "yyMMdd" gives six digits and any other type
        /// gives "yyMM". An empty para uses today's date, and a para that fails to parse also falls
        /// back to today.
        /// </summary>
        public static string getformatdate(string para, string type)
        {
            // Every path below assigns result, so the method never returns an empty string.
            string result = string.Empty;
            // The match is exact and case-sensitive; "yymmdd" takes the four-digit branch.
            if (type == "yyMMdd")
            {
                // A null para is not equal to "", so it goes to the parse branch, fails, and falls
                // back to today.
                if (para != "")
                {
                    try
                    {
                        // Years below 2500 are treated as Gregorian and moved to the Buddhist era
                        // by adding 543. Years already at 2500 or above are kept as they are.
                        // Example: 2024-03-05 becomes 2567, and the result is "670305".
                        if (DateTime.Parse(para).Year < 2500)
                        {
                            // Formatting with en-US keeps the Gregorian calendar after the shift,
                            // so the year digits are those of the shifted year.
                            result = DateTime.Parse(para).AddYears(543).ToString("yyMMdd", new System.Globalization.CultureInfo("en-US"));
                        }
                        else
                        {
                            // Example: a date written as 2567-03-05 stays in year 2567 and gives
                            // "670305".
                            result = DateTime.Parse(para).ToString("yyMMdd", new System.Globalization.CultureInfo("en-US"));
                        }
                    }
                    catch
                    {
                        // Reached when para cannot be parsed; the current date is used instead of
                        // failing.
                        if (DateTime.Now.Year < 2500)
                        {
                            // Today's date gets the same 543-year shift.
                            result = DateTime.Now.AddYears(543).ToString("yyMMdd", new System.Globalization.CultureInfo("en-US"));
                        }
                        else
                        {
                            result = DateTime.Now.ToString("yyMMdd", new System.Globalization.CultureInfo("en-US"));
                        }
                    }

                }
                else
                {
                    // Only month and day come from th-TH here, and they match the Gregorian
                    // values, while the year was shifted by hand.
                    if (DateTime.Now.Year < 2500)
                    {
                        // The year is computed arithmetically here and only month and day come
                        // from the culture. Example: 2024 + 543 = 2567, and Substring(2, 2) gives
                        // "67".
                        result = (DateTime.Now.Year + 543).ToString().Substring(2, 2) + DateTime.Now.ToString("MMdd", new System.Globalization.CultureInfo("th-TH"));
                    }
                    else
                    {
                        result = DateTime.Now.ToString("yyMMdd", new System.Globalization.CultureInfo("th-TH"));
                    }
                }
            }
            else
            {
                // Same rules as above, with the day left out.
                if (para != "")
                {
                    try
                    {
                        // The same 2500 threshold decides whether the year is shifted.
                        if (DateTime.Parse(para).Year < 2500)
                        {
                            // Example: 2024-03-05 becomes 2567 and gives "6703".
                            result = DateTime.Parse(para).AddYears(543).ToString("yyMM", new System.Globalization.CultureInfo("en-US"));
                        }
                        else
                        {
                            // A year already at 2500 or above is formatted unchanged.
                            result = DateTime.Parse(para).ToString("yyMM", new System.Globalization.CultureInfo("en-US"));
                        }
                    }
                    catch
                    {
                        if (DateTime.Now.Year < 2500)
                        {
                            // Failed parse: today's date, shifted.
                            result = DateTime.Now.AddYears(543).ToString("yyMM", new System.Globalization.CultureInfo("en-US"));
                        }
                        else
                        {
                            result = DateTime.Now.ToString("yyMM", new System.Globalization.CultureInfo("en-US"));
                        }
                    }
                }
                else
                {
                    // An empty para uses today's year, shifted by hand.
                    if (DateTime.Now.Year < 2500)
                    {
                        // Example: March 2024 gives "67" + "03" = "6703".
                        result = (DateTime.Now.Year + 543).ToString().Substring(2, 2) + DateTime.Now.ToString("MM", new System.Globalization.CultureInfo("th-TH"));
                    }
                    else
                    {
                        result = DateTime.Now.ToString("yyMM", new System.Globalization.CultureInfo("th-TH"));
                    }
                }
            }
            // The result is four or six characters, depending on type.
            return result;
        }

        /// <summary>
        /// Spells an amount as Thai baht text, with integer baht followed by either the "ถ้วน"
        /// suffix or spelled satang.
        /// </summary>
        public static string ThaiBahtText(string strNumber, bool IsTrillion = false)
        {
            // Built up digit by digit from left to right.
            string BahtText = "";
            // Holds the leading digits that are spelled apart when there are more than seven.
            string strTrillion = "";

            // Index n holds the word for digit n, so int.Parse of a single digit picks its word
            // directly.
            string[] TxtNumber = { "ศูนย์", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า", "สิบ" };
            // Index k is the position word for a digit k places from the right, up to the millions
            // position at 6.
            string[] TxtPosition = { "", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน", "ล้าน" };

            decimal number = 0;
            // A failed parse leaves number at 0, which the next check turns into the zero text.
            decimal.TryParse(strNumber, out number);
            // Zero and any text that does not parse as a decimal both give the fixed zero-baht
            // text.
            if (number == 0)
            {
                return "ศูนย์บาทถ้วน";
            }
            // The amount is rounded to two decimals before splitting. Split('.') expects the
            // current culture to format decimals with a dot; with any other separator, index [1]
            // does not exist.
            strNumber = number.ToString("0.00");
            // Example: 1234.5 becomes "1234.50", so integer is "1234" and pennis is "50". Amounts
            // are expected to be positive: a leading minus sign ends up in integer and reaches
            // int.Parse below as a digit, which throws.
            string integer = strNumber.Split('.')[0];
            // The two-decimal format always gives exactly two satang digits.
            string pennis = strNumber.Split('.')[1];

            // Integer parts longer than 13 digits are rejected with an exception instead of being
            // spelled.
            if (integer.Length > 13)
                throw new Exception("รองรับตัวเลขได้เพียง ล้านล้าน เท่านั้น!");

            // Amounts with more than seven integer digits are split into two parts. All digits
            // except the last six are spelled recursively with IsTrillion set, which adds the
            // millions word and returns before any baht or satang text. The last six digits are
            // then spelled below. Example: 12345678 splits into "12", spelled as twelve followed
            // by the millions word, and "345678".
            bool IsMoreTrillion = integer.Length > 7;
            // A seven-digit integer is spelled in one pass, using the millions word at index 6. At
            // most 13 digits reach here, so strTrillion has at most seven digits and the recursive
            // call never splits again.
            if (IsMoreTrillion)
            {
                // Example: "12345678" gives strTrillion "12".
                strTrillion = integer.Substring(0, integer.Length - 6);
                // The recursive call sees IsTrillion true and returns the spelled digits plus the
                // millions word, with no baht or satang text.
                BahtText = ThaiBahtText(strTrillion, IsMoreTrillion);
                // Example: 1000000000 leaves "000000". Its zeros add nothing, so the result is the
                // spelled thousand, the millions word, then baht and the ถ้วน suffix.
                integer = integer.Substring(strTrillion.Length);
            }

            // count is the length of the part now being spelled, six after a split.
            int count = integer.Length;
            // Walks the digits from left to right.
            for (int i = 0; i < integer.Length; i++)
            {
                // One digit at a time as text.
                string number2 = integer.Substring(i, 1);
                // Zero digits add neither a digit word nor a position word, so 105 has no tens
                // word.
                if (number2 != "0")
                {
                    // Thai spelling rules: a final digit 1 in a number of two or more digits uses
                    // the "เอ็ด" form, a tens digit 2 uses "ยี่", and a tens digit 1 adds no digit
                    // word, only "สิบ". Example: 21 becomes ยี่สิบเอ็ด, 11 becomes สิบเอ็ด, and 1
                    // alone becomes หนึ่ง.
                    if ((i == count - 1) && (number2 == "1") && (count != 1))
                    {
                        // Example: 101 ends in 1 with count 3, so the last digit is written เอ็ด.
                        BahtText += "เอ็ด";
                    }
                    else if ((i == count - 2) && (number2 == "2") && (count != 1))
                    {
                        // Example: the tens digit of 25 gives ยี่ before the tens word.
                        BahtText += "ยี่";
                    }
                    else if (!((i == count - 2) && (number2 == "1")))
                    {
                        // Any other non-zero digit uses its plain word. A tens digit 1 is the case
                        // skipped here.
                        BahtText += TxtNumber[int.Parse(number2)];
                    }
                    // The position word comes from the distance to the last digit. Example: in
                    // "345678" the 3 is at index 0, so count - i - 1 = 5 selects the
                    // hundred-thousands word. At most seven digits reach this loop, so the index
                    // stays within TxtPosition.
                    BahtText += TxtPosition[count - i - 1];
                }
            }

            // Only the recursive call for the leading millions part sets this flag. It returns the
            // bare spelled number plus the millions word, and the caller appends the rest.
            if (IsTrillion)
            {
                // The outer call continues appending the last six digits to this text.
                return BahtText + "ล้าน";
            }

            // An integer part of "0", as in 0.50, gets no baht word, so the result is only the
            // satang text.
            if (integer != "0")
            {
                // Example: 21 gives ยี่สิบเอ็ด, then บาท.
                BahtText += "บาท";
            }

            // A whole amount gets the ถ้วน suffix and no satang.
            if (pennis == "00")
            {
                // Example: 5 gives ห้าบาทถ้วน.
                BahtText += "ถ้วน";
            }
            else
            {
                // pennis always has two characters, so count is 2.
                count = pennis.Length;
                for (int i = 0; i < pennis.Length; i++)
                {
                    // The satang digits are walked in the same way as the baht digits.
                    string number2 = pennis.Substring(i, 1);
                    if (number2 != "0")
                    {
                        // For satang the special forms depend on whether the first satang digit is
                        // non-zero. Example: 0.21 becomes ยี่สิบเอ็ดสตางค์, while 0.01 becomes
                        // หนึ่งสตางค์, not เอ็ด.
                        if ((i == count - 1) && (number2 == "1") && (pennis[0].ToString() != "0"))
                        {
                            // Applied only when the tens satang digit is non-zero, as in 0.11 or
                            // 0.21.
                            BahtText += "เอ็ด";
                        }
                        else if ((i == count - 2) && (number2 == "2") && (pennis[0].ToString() != "0"))
                        {
                            // Example: 0.25 gives ยี่ for the tens satang digit.
                            BahtText += "ยี่";
                        }
                        else if (!((i == count - 2) && (number2 == "1")))
                        {
                            // Plain digit words for the remaining satang digits.
                            BahtText += TxtNumber[int.Parse(number2)];
                        }
                        // With count 2, the first satang digit takes the tens word at index 1 and
                        // the second takes none.
                        BahtText += TxtPosition[count - i - 1];
                    }
                }
                // Example: 21.50 gives ยี่สิบเอ็ดบาทห้าสิบสตางค์.
                BahtText += "สตางค์";
            }
            // The text holds no spaces or separators between words.
            return BahtText;
        }


        //Write setting xml.
        public static void WriteSetting(string key, string value)
        {

            // Declared outside the try so the code after it can use the loaded document.
            XmlDocument xmldoc = null;
            try
            {
                // A new document on each call; nothing is cached between calls.
                xmldoc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                xmldoc.XmlResolver = null;
                // url was fixed when the class was first used, so every call reads and writes the
                // same file.
                xmldoc.Load(url);
            }
            catch (System.IO.FileNotFoundException e)
            {
                // Only a missing file is rewrapped. Other load errors, such as malformed XML,
                // propagate as they are.
                throw new Exception("No configuration file found.", e);
            }
            // //configapp finds the first configapp element anywhere in the document.
            XmlNode node = xmldoc.SelectSingleNode("//configapp");

            // Without a configapp element nothing is written and the file stays as it was.
            if (node == null)
                throw new InvalidOperationException("appSettings section not found in config file.");

            try
            {
                // The key is inserted into the XPath unescaped, so a key containing an apostrophe
                // makes the expression invalid. "//add" searches the whole document, not only the
                // configapp node.
                XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("//add[@key='{0}']", key));
                // Example: WriteSetting("port", "25") with an existing add key="port" element
                // changes only its value attribute.
                if (elem != null)
                {
                    //if it exists, OVERWRITE the value!
                    elem.SetAttribute("value", value);
                }
                else
                {
                    //otherwise, create a new element and set the key/value pair, then append it.
                    elem = xmldoc.CreateElement("add");
                    // A new element gets key first and then value, which is the attribute order
                    // GetXML reads by position.
                    elem.SetAttribute("key", key);
                    // The value is stored as given.
                    elem.SetAttribute("value", value);
                    // New entries go at the end of the configapp element.
                    node.AppendChild(elem);

                }
                // Saving rewrites the whole config file in place.
                xmldoc.Save(url);
            }
            catch
            {
                // The rethrow keeps the original stack trace, so XPath and save errors reach the
                // caller as they were.
                throw;
            }
        }

        //get value setting.
        public static string GetXML(string key)
        {
            // A new document on each call, so a value written by WriteSetting is seen by the next
            // read.
            XmlDocument xmldoc = new XmlDocument();
            // As in WriteSetting, external resources referenced by the file are not fetched.
            xmldoc.XmlResolver = null;
            // A missing file throws FileNotFoundException here, without the wrapping that
            // WriteSetting adds.
            xmldoc.Load(url);

            // Returned unchanged when no child matches.
            string returnValue = string.Empty;
            // Only the first configapp element is searched.
            XmlNodeList nodeList = xmldoc.GetElementsByTagName("configapp");
            // Throws when the file has no configapp element, because nodeList[0] is null.
            for (int j = 0; j < nodeList[0].ChildNodes.Count; j++)
            {
                // The try is per child, so one unreadable child does not stop the search.
                try
                {
                    // Attributes are read by position: the first is taken as the key and the
                    // second as the value, so attribute order in the file matters. Child nodes
                    // without attributes, such as comments, throw and are skipped. If a key
                    // appears more than once, the last match wins. A key that is not found gives
                    // an empty string.
                    if (nodeList[0].ChildNodes[j].Attributes[0].Value == key)
                    {
                        // Example: add key="port" value="25" returns "25" for key "port". An
                        // element written with value before key would be matched on its value
                        // instead.
                        returnValue = nodeList[0].ChildNodes[j].Attributes[1].Value;
                    }
                }
                catch
                {

                }

            }
            // An empty string stands for both a missing key and a key whose stored value is empty.
            return returnValue;
        }
    }
}
