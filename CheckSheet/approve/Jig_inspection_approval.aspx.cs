/*
 * Serves a jig inspection approval screen through page methods. getinspection returns one ten-row
 * page of machines waiting at the caller's approver level. saveconfirm writes an approval decision
 * onto the pending inspections of one or more machines. GetRoot and GetMachineMaster return lookup
 * lists. Every method runs SQL text through an FcSql.Function connection and answers with DataSet
 * XML or the statement result. getinspection and saveconfirm read the user from the session, so
 * the userid argument they receive is overwritten before use. The approver level from mst_Approve
 * decides which rows a user sees.
 */
namespace CheckSheet.approve {
    #region using
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    #endregion

    public class Jig_inspection_approval : System.Web.UI.Page {
        #region " Web Form Designer Generated Code "

        protected System.Web.UI.WebControls.Label lblPageName;

        #endregion

        protected System.Web.UI.WebControls.Label lbl_lamp;
        protected System.Web.UI.WebControls.Label txt_lamp;
        protected System.Web.UI.WebControls.Label lbl_linename;
        protected System.Web.UI.WebControls.Label txt_linename;
        protected System.Web.UI.WebControls.Label txt_linegroup;
        protected System.Web.UI.WebControls.Label lbl_model;
        protected System.Web.UI.WebControls.Label txt_model;
        protected System.Web.UI.WebControls.Label txt_partnumber;
        protected System.Web.UI.WebControls.Button btnback;

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal. Null passes
        /// through as null, which string.Format then writes as nothing.
        /// </summary>
        private static string SqlEscape(string text) {
            return text == null ? null : text.Replace("'", "''");
        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid) {
            // The session user replaces whatever the client sent, so the value in the request has
            // no effect on what is written.
            userid = (string)HttpContext.Current.Session["userid"];
            string ret = string.Empty;
            using (FcSql.Function fc = new FcSql.Function()) {
                try {
                    // Ids arrive joined with '*' and each piece is treated as a machine id. An id
                    // with no '*' skips the loop, updates nothing and returns an empty string.
                    // Example: "M1*M2" runs two updates, one per machine.
                    if (id.IndexOf("*") != -1) {
                        string[] ids = id.Split('*');
                        foreach (string i in ids) {
                            // Only type 3 inspections that are confirmed ('Y') and still waiting
                            // ('W') change, so rows already decided are left as they are. The date
                            // is written as yyyy-MM-dd HH:mm:ss with the en-US culture so its text
                            // does not depend on the server's culture.
                            string value = string.Format("update InspectionInput set approve_status='{0}',approve_notice='{1}',approve_date='{2}',approve_userid='{3}' Where inspectiontype='3' and confirm_status='Y' and approve_status = 'W' and  jigid in (select jigid from EquipmentList Where  machineid='{4}') ", SqlEscape(status), SqlEscape(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlEscape(userid), SqlEscape(i));
                            // The results of the separate updates are concatenated, in order, into
                            // the single string returned to the caller.
                            ret += fc.ExecSQLStatement(value);
                        }
                    }

                    fc.closeconnection();
                } catch (Exception ex) {
                    // The exception is rethrown unchanged, so the page method's caller receives
                    // the failure; the using block still disposes the connection object.
                    throw;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a WHERE fragment from the day list or the machine list, and falls back to the
        /// whole month when neither that nor the parahd filter narrows the search. It then runs the
        /// query for the caller's approver level and reworks each row for display. Any exception
        /// inside the try is swallowed, so a failure shows up as an empty or partly filled result
        /// rather than an error.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year, string userid) {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            // Fixed page size of ten rows, used in the RowNum range of both queries.
            int pagesize = 10;

            string cond = string.Empty;
            using (FcSql.Function fc = new FcSql.Function()) {
                System.Data.SqlClient.SqlParameter[] filter;
                // SqlValue.Filter turns parahd into the SQL text placed at {2} in the query. It
                // also fills filter with the SqlParameter array that is passed to SQL_DataSet
                // alongside that query.
                string ssterm = SqlValue.Filter(parahd, true, out filter);
                try {
                    // A day list takes precedence: when dayvalue contains '*', itemvalue is not
                    // looked at.
                    if (dayvalue.IndexOf("*") != -1) {
                        string[] values = dayvalue.Split('*');


                        foreach (string d in values) {
                            if (d.Length > 0) {
                                if (cond.Length == 0) {
                                    // Each day becomes a whole-day range. The month is padded to
                                    // two digits but the day is inserted as given. Example: month
                                    // "3" and day "7" give 'Y-03-7' through 'Y-03-7 23:59:59', and
                                    // several days are joined with or.
                                    cond = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlEscape(year) + "-" + int.Parse(month).ToString("00") + "-" + SqlEscape(d));
                                } else {
                                    cond = cond + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", SqlEscape(year) + "-" + int.Parse(month).ToString("00") + "-" + SqlEscape(d));
                                }
                            }
                        }

                        // The or-chain is wrapped in parentheses so it combines with the other and
                        // conditions as one test.
                        cond = string.Format(" and ({0}) ", cond);
                    } else if (itemvalue.IndexOf("*") != -1) {
                        string[] values = itemvalue.Split('*');


                        foreach (string m in values) {
                            // Empty pieces, such as the one after a trailing '*', are skipped so
                            // the in list holds only quoted ids: "A*B*" yields 'A','B'.
                            if (m.Length > 0) {
                                if (cond.Length == 0) {
                                    cond = "'" + SqlEscape(m) + "'";
                                } else {
                                    cond = cond + ",'" + SqlEscape(m) + "'";
                                }
                            }
                        }
                        cond = string.Format(" and b.machineid in ({0}) ", cond);
                    }



                    // With no parahd term and no day or machine list, the search falls back to the
                    // whole of the given month and year. If month or year does not parse as an
                    // integer, the catch ends the method with the empty DataSet's XML.
                    if (ssterm.Length == 0 & cond.Length == 0) {
                        cond = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", int.Parse(month), int.Parse(year));
                    }

                    string userlevel = string.Empty;


                    string approve_level = string.Empty;
                    string sql = string.Empty;
                    string details = string.Empty;
                    string approve_seq = string.Empty;
                    // Looks up the caller's approver record for inspection type 3 by user code.
                    // Only the first row is used. With no row, approve_level stays empty and
                    // neither query runs.
                    sql = string.Format(" select approve_userid,approve_level,approve_username,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='3' ", SqlEscape(userid));
                    DataTable dtval = fc.SQL_DataTable(sql);
                    if (dtval.Rows.Count > 0) {
                        approve_level = dtval.Rows[0]["approve_level"].ToString();
                        details = dtval.Rows[0]["approve_username"].ToString();
                        approve_seq = dtval.Rows[0]["approve_seq"].ToString();
                    }

                    string query = string.Empty;
                    // Level 1 lists machines confirmed at step 1 (confirm1_status 'Y') whose
                    // inspection is waiting and that still lack a first or second check.
                    if (approve_level == "1") {
                        sql = string.Format(" and insp_status='W'  and  (check1_status is NULL or check2_status is NULL) ");
                        // Placeholders: {0} page number, {1} page size, {2} parahd term, {3} day
                        // or machine condition, {4} the level filter just built, {6} the approver
                        // sequence echoed in every row. The empty literal columns are slots filled
                        // in the row loop below. Rows are numbered by machineid and page p takes
                        // RowNum (p-1)*10+1 to p*10, so page 3 returns rows 21 to 30.
                        query = "select * from (select ROW_NUMBER() OVER (order by machineid)  as RowNum,* from  (Select  distinct '{6}' as approve_seq, '1' as level, '' as recdate1,'' as recdate2,'' as recdate3,'' as recdate4,'' as noticeshort1,'' as noticeshort2,'' as noticeshort3,'' as noticeshort4,check1_status, check1_notice,'' as check1_noticeshort,check1_date,check1_userid,approve1_status,approve1_notice,'' as approve1_noticeshort,approve1_date,approve1_userid,c.machinename,b.machineid,check2_status, check2_notice,'' as check2_noticeshort,check2_date,check2_userid,approve2_status,approve2_notice,'' as approve2_noticeshort,approve2_date,approve2_userid from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='3' and confirm1_status='Y'  {3} {2} {4}  ) as subtemp) as temp  WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        details = string.Format(query, int.Parse(currentpage), pagesize, ssterm, cond, sql, details, approve_seq);
                        ds = fc.SQL_DataSet(details.ToString(), filter);
                    } else if (approve_level == "2") {
                        // Level 2 lists machines confirmed at step 2 that are waiting or in state
                        // S, have no approval recorded yet, and have at least one check marked
                        // 'Y'.
                        sql = string.Format(" and insp_status in ('W','S')  and (approve1_status is NULL and approve2_status is NULL)  and  (check1_status='Y' or check2_status='Y') ");
                        // Same columns as the level 1 query apart from the level constant, so the
                        // client reads both results the same way.
                        query = "select * from (select ROW_NUMBER() OVER (order by machineid)  as RowNum,* from  (Select  distinct '{6}' as approve_seq,'2' as level,'' as recdate1,'' as recdate2,'' as recdate3,'' as recdate4,'' as noticeshort1,'' as noticeshort2,'' as noticeshort3,'' as noticeshort4,check1_status, check1_notice,'' as check1_noticeshort,check1_date,check1_userid,approve1_status,approve1_notice,'' as approve1_noticeshort,approve1_date,approve1_userid,c.machinename,b.machineid,check2_status, check2_notice,'' as check2_noticeshort,check2_date,check2_userid,approve2_status,approve2_notice,'' as approve2_noticeshort,approve2_date,approve2_userid from  InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join MachineMaster as c on b.machineid=c.machineid Where a.flagdel=0 and  inspectiontype='3' and confirm2_status='Y'  {3} {2} {4}  ) as subtemp) as temp  WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        details = string.Format(query, int.Parse(currentpage), pagesize, ssterm, cond, sql, details, approve_seq);
                        ds = fc.SQL_DataSet(details.ToString(), filter);
                    }

                    // When no query ran, ds has no table and Tables[0] throws; the empty catch
                    // then returns the XML of the empty DataSet.
                    foreach (DataRow r in ds.Tables[0].Rows) {
                        try {
                            // A missing date turns into an empty string that DateTime.Parse
                            // rejects, so the catch leaves recdate1 at its '' placeholder. Valid
                            // dates become dd/MM/yy; the other three date slots below work the
                            // same way.
                            r["recdate1"] = DateTime.Parse(r["check1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        } catch (Exception ex) {
                        }

                        try {
                            r["recdate2"] = DateTime.Parse(r["approve1_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        } catch (Exception ex) {
                        }

                        try {
                            r["recdate3"] = DateTime.Parse(r["check2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        } catch (Exception ex) {
                        }
                        try {
                            r["recdate4"] = DateTime.Parse(r["approve2_date"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));
                        } catch (Exception ex) {
                        }


                        // Non-empty user ids become 'id/name', using the name from
                        // clsControlUI.getEmpName, once per id column and row. Empty ids stay
                        // empty.
                        r["check1_userid"] = (r["check1_userid"].ToString().Length == 0 ? "" : r["check1_userid"].ToString() + "/" + clsControlUI.getEmpName(r["check1_userid"].ToString()));
                        r["check2_userid"] = (r["check2_userid"].ToString().Length == 0 ? "" : r["check2_userid"].ToString() + "/" + clsControlUI.getEmpName(r["check2_userid"].ToString()));
                        r["approve1_userid"] = (r["approve1_userid"].ToString().Length == 0 ? "" : r["approve1_userid"].ToString() + "/" + clsControlUI.getEmpName(r["approve1_userid"].ToString()));
                        r["approve2_userid"] = (r["approve2_userid"].ToString().Length == 0 ? "" : r["approve2_userid"].ToString() + "/" + clsControlUI.getEmpName(r["approve2_userid"].ToString()));

                        // Short notices for the grid keep the first 15 characters: a 40-character
                        // note shows only its first 15, and anything shorter is copied whole.
                        if (r["approve1_notice"].ToString().Length > 15) {
                            r["approve1_noticeshort"] = r["approve1_notice"].ToString().Substring(0, 15);
                        } else {
                            r["approve1_noticeshort"] = r["approve1_notice"].ToString();
                        }

                        if (r["check1_notice"].ToString().Length > 15) {
                            r["check1_noticeshort"] = r["check1_notice"].ToString().Substring(0, 15);
                        } else {
                            r["check1_noticeshort"] = r["check1_notice"].ToString();
                        }

                        if (r["approve2_notice"].ToString().Length > 15) {
                            r["approve2_noticeshort"] = r["approve2_notice"].ToString().Substring(0, 15);
                        } else {
                            r["approve2_noticeshort"] = r["approve2_notice"].ToString();
                        }

                        if (r["check2_notice"].ToString().Length > 15) {
                            r["check2_noticeshort"] = r["check2_notice"].ToString().Substring(0, 15);
                        } else {
                            r["check2_noticeshort"] = r["check2_notice"].ToString();
                        }
                    }

                    fc.closeconnection();
                } catch (Exception ex) {
                }
            }
            // The XML includes whatever rows were filled in before any exception stopped the loop.
            return ds.GetXml();
        }

        /// <summary>
        /// Returns every RootApproval row with flagdel=0 as DataSet XML. Each row gains approveid,
        /// which is emp_approve_status followed by emp_approve_seqno.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string GetRoot(string equid) {
            DataSet ds;
            using (FcSql.Function fc = new FcSql.Function()) {
                string value = string.Empty;

                value = string.Format(" select emp_approve_status,emp_approve_seqno,emp_approve_status+''+emp_approve_seqno as approveid from RootApproval where flagdel=0", equid);
                ds = fc.SQL_DataSet(value.ToString());
                fc.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Returns all machines with flagdel=0 as XML. They are sorted by machineid converted to
        /// int, so "10" follows "9" rather than "1".
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string GetMachineMaster() {
            DataSet ds;
            using (FcSql.Function fc = new FcSql.Function()) {
                string value = string.Empty;

                value = String.Format("select machineid,machinename from  MachineMaster Where flagdel=0 order by convert(int,machineid)");
                ds = fc.SQL_DataSet(value.ToString());
                fc.closeconnection();
            }
            return ds.GetXml();
        }

        protected void Page_Load(object sender, System.EventArgs e) {


        }

        /// <summary>
        /// Goes back to the result page through a relative redirect.
        /// </summary>
        protected void btnback_Click(object sender, System.EventArgs e) {
            Response.Redirect("Jig_inspection_result");
        }
    }
}
