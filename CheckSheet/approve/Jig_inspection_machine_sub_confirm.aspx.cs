/*
 * Serves the item-level confirmation step for type 3 jig inspections. getinspection pages through
 * InspectionInput rows by date and inspection id for the caller's approver level. saveconfirm
 * stores a confirm decision against one row keyed by inspidid. As on the machine page, mst_Approve
 * gives the session user's level, which selects both the rows listed and the confirm1_ or
 * confirm2_ columns used. Results return as DataSet XML, and exceptions raised inside the try
 * blocks are caught and dropped.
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

    public class Jig_inspection_machine_sub_confirm : System.Web.UI.Page {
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
        protected System.Web.UI.WebControls.Label lbl_machine;
        protected System.Web.UI.WebControls.Label txt_machine;
        protected System.Web.UI.WebControls.Label txt_Tool_0;
        protected System.Web.UI.WebControls.Label txt_Serial_0;
        protected System.Web.UI.WebControls.Label txt_Expridate_0;
        protected System.Web.UI.WebControls.Label txt_Comment_0;
        protected System.Web.UI.WebControls.Button btnback;

        private static string SqlEscape(string text) {
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Writes the status, notice, timestamp and session user into the confirm columns of that
        /// user's level, on the row whose inspidid equals id. ret stays empty if no approver row
        /// exists or the update throws.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string userid) {
            userid = (string)HttpContext.Current.Session["userid"];
            string ret = string.Empty;
            using (FcSql.Function fc = new FcSql.Function()) {
                try {
                    // Rows[0] fails when the user has no type 3 approver record. Otherwise the
                    // level text ("1" or "2") forms the column names in the update.
                    string level = fc.SQL_DataTable(string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='3' ", SqlEscape(userid))).Rows[0]["approve_level"].ToString();
                    // The timestamp uses yyyy-MM-dd HH:mm:ss with en-US so its text does not vary
                    // with the server culture.
                    string value = string.Format("update InspectionInput set confirm{5}_status='{0}',confirm{5}_notice='{1}',confirm{5}_date='{2}',confirm{5}_userid='{3}' Where inspidid='{4}'", SqlEscape(status), SqlEscape(notice), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlEscape(userid), SqlEscape(id), level);
                    ret = fc.ExecSQLStatement(value);

                    fc.closeconnection();
                } catch (Exception ex) {
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the same conditions as the machine page, with two differences: parahd goes
        /// through SqlValue.Filter with false, and an item list filters inspectid. The query reads
        /// InspectionInput alone, without the equipment and machine joins.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getinspection(string parahd, string currentpage, string dayvalue, string itemvalue, string month, string year, string userid) {
            userid = (string)HttpContext.Current.Session["userid"];
            DataSet ds = new DataSet();
            int pagesize = 10;

            string cond = string.Empty;
            using (FcSql.Function fc = new FcSql.Function()) {
                System.Data.SqlClient.SqlParameter[] filter;
                string ssterm = SqlValue.Filter(parahd, false, out filter);
                try {
                    // A day list wins over an item list. Each day becomes a whole-day between
                    // range, and all of them are joined with or inside one parenthesised and.
                    if (dayvalue.IndexOf("*") != -1) {
                        string[] values = dayvalue.Split('*');


                        foreach (string d in values) {
                            if (d.Length > 0) {
                                if (cond.Length == 0) {
                                    cond = string.Format(" inspectiondate between '{0}' and '{0} 23:59:59' ", SqlEscape(year) + "-" + int.Parse(month).ToString("00") + "-" + SqlEscape(d));
                                } else {
                                    cond = cond + string.Format(" or inspectiondate between '{0}' and '{0} 23:59:59' ", SqlEscape(year) + "-" + int.Parse(month).ToString("00") + "-" + SqlEscape(d));
                                }
                            }
                        }

                        cond = string.Format(" and ({0}) ", cond);
                    } else if (itemvalue.IndexOf("*") != -1) {
                        string[] values = itemvalue.Split('*');


                        foreach (string m in values) {
                            if (m.Length > 0) {
                                if (cond.Length == 0) {
                                    cond = "'" + SqlEscape(m) + "'";
                                } else {
                                    cond = cond + ",'" + SqlEscape(m) + "'";
                                }
                            }
                        }
                        // Example: itemvalue "4*9*" gives " and inspectid in ('4','9') ".
                        cond = string.Format(" and inspectid in ({0}) ", cond);
                    }


                    // The single & evaluates both sides. The month and year fallback applies only
                    // when neither parahd nor a list narrowed the search, and a month or year that
                    // does not parse ends the method through the catch.
                    if (ssterm.Length == 0 & cond.Length == 0) {
                        cond = string.Format(" and month(inspectiondate)={0} and year(inspectiondate)={1} ", int.Parse(month), int.Parse(year));
                    }

                    string userlevel = string.Empty;


                    string approve_level = string.Empty;
                    string sql = string.Empty;
                    sql = string.Format(" select approve_userid,approve_level from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='3' ", SqlEscape(userid));
                    DataTable dtval = fc.SQL_DataTable(sql);
                    // Only the first approver row counts. Without one, no query runs and the empty
                    // DataSet's XML is returned.
                    if (dtval.Rows.Count > 0) {
                        approve_level = dtval.Rows[0]["approve_level"].ToString();
                    }

                    string query = string.Empty;
                    string details = string.Empty;
                    if (approve_level == "1") {
                        // Level 1 rows are waiting inspections missing at least one check,
                        // whatever their confirm state.
                        sql = string.Format(" and insp_status='W' and  (check1_status is NULL or check2_status is NULL) ");
                        // Rows are numbered by inspectiondate, then by inspectid as an integer so
                        // id "10" comes after "9", and page p takes RowNum (p-1)*10+1 through
                        // p*10. The confirm1_ columns are aliased to confirm_status and
                        // confirm_notice so both levels return the same columns.
                        query = "select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm1_status as confirm_status,confirm1_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='3' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        details = string.Format(query, int.Parse(currentpage), pagesize, ssterm, cond, sql);
                        ds = fc.SQL_DataSet(details.ToString(), filter);
                    } else if (approve_level == "2") {
                        // Level 2 rows are waiting inspections with at least one check marked 'Y'.
                        sql = string.Format(" and insp_status='W' and  (check1_status='Y' or check2_status='Y') ");
                        query = "select * from (Select  ROW_NUMBER() OVER (order by inspectiondate, convert(int,inspectid))  as RowNum, inspidid,inspectid,itemno,itemname,inspectiondate, notice,'' as recdate,'' as noticeshort,confirm2_status as confirm_status,confirm2_notice as confirm_notice,'' as confirm_noticeshort from  InspectionInput Where flagdel=0 and  inspectiontype='3' {3} {2} {4} ) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ";
                        details = string.Format(query, int.Parse(currentpage), pagesize, ssterm, cond, sql);
                        ds = fc.SQL_DataSet(details.ToString(), filter);
                    }
                    foreach (DataRow r in ds.Tables[0].Rows) {
                        // inspectiondate is shown as dd/MM/yy. A value that fails to parse stops
                        // the loop through the outer catch.
                        r["recdate"] = DateTime.Parse(r["inspectiondate"].ToString()).ToString("dd/MM/yy", new CultureInfo("en-US"));

                        // Grid notices are cut to their first 15 characters; shorter text is
                        // copied whole.
                        if (r["notice"].ToString().Length > 15) {
                            r["noticeshort"] = r["notice"].ToString().Substring(0, 15);
                        } else {
                            r["noticeshort"] = r["notice"].ToString();
                        }

                        if (r["confirm_notice"].ToString().Length > 15) {
                            r["confirm_noticeshort"] = r["confirm_notice"].ToString().Substring(0, 15);
                        } else {
                            r["confirm_noticeshort"] = r["confirm_notice"].ToString();
                        }
                    }

                    fc.closeconnection();
                } catch (Exception ex) {
                }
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
