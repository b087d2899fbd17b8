/*
 * A page method records a level-1 or level-2 confirm decision on InspectionInput records.
 * saveconfirm looks up the session user's approve_level for the inspection type. It writes
 * confirm1_ fields at level 1 or confirm2_ fields at level 2. Type 3 records are addressed by
 * idrefno and all other types by inspidid. A rejection ('N') sets insp_status 'R' on the matched
 * records and sends a return email to the first record's creator.
 */
using CheckSheet;
using FcSql;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;

namespace CheckSheet.approve
{
    public class ConfirmMessage : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal; null passes
        /// through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The userid parameter is replaced by Session["userid"]. The method returns the
        /// ExecSQLStatement text of the confirm update, and the code treats non-empty text as an
        /// error.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice,string userid , string insp_type)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;

            using (FcSql.Function func = new FcSql.Function())
            {

                    try
                    {

                        

                        String Level = string.Empty;
                        string ApproveUser = string.Empty;
                        // Only the first matching mst_Approve row decides the level. A user with
                        // no row for the type changes nothing and gets an empty result.
                        string strd = string.Format(@" select approve_userid,approve_level,approve_seq from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='{1}' ", SqlText(userid), SqlText(insp_type));
                        DataTable dtd = func.SQL_DataTable(strd);
                        string checkseq = string.Empty;
                        if (dtd.Rows.Count > 0)
                        {
                            Level = dtd.Rows[0]["approve_level"].ToString();

                            checkseq = dtd.Rows[0]["approve_seq"].ToString();
                        }
                        string strconfirm = string.Empty;


                        if (Level == "1")
                        {
                            // An approval clears the notice, so only a rejection keeps its reason.
                            if (status == "Y")
                            {
                                notice = "";
                            }
                            strconfirm = string.Empty;
                            // Type 3 matches on idrefno, so one call updates every row sharing
                            // that reference; other types match a single inspidid.
                            if (insp_type == "3")
                            {
                                strconfirm = string.Format("update InspectionInput set confirm1_status='{0}',confirm1_notice='{1}',confirm1_date='{2}',confirm1_userid='{3}' Where idrefno='{4}'", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                            }
                            else if (insp_type == "4")
                            {
                                strconfirm = string.Format("update InspectionInput set confirm1_status='{0}',confirm1_notice='{1}',confirm1_date='{2}',confirm1_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                            }
                            else
                            {
                                strconfirm = string.Format("update InspectionInput set confirm1_status='{0}',confirm1_notice='{1}',confirm1_date='{2}',confirm1_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                            }


                            result = func.ExecSQLStatement(strconfirm);
                            // Only status "N" triggers the return path. Any other status just
                            // records the confirm fields.
                            if (status == "N")
                            {
                                string create_user = string.Empty;
                                // The key column is chosen the same way as in the update, and the
                                // id travels as the @id parameter. Records with check2_status set
                                // are not returned to 'R'.
                                string str0 = string.Format("select create_user,inspidid from InspectionInput Where confirm1_status='N' and check2_status is NULL and inspectiontype='{0}' and {1}=@id", SqlText(insp_type), insp_type == "3" ? "idrefno" : "inspidid");
                                DataTable dt0 = func.SQL_DataTable(str0, new System.Data.SqlClient.SqlParameter("@id", id));
                                if (dt0.Rows.Count > 0)
                                {
                                    create_user = dt0.Rows[0]["create_user"].ToString();
                                }
                                foreach (DataRow dr0 in dt0.Rows)
                                {
                                    string str1 = string.Format("update InspectionInput SET insp_status='R' Where inspidid='{0}' ", dr0["inspidid"].ToString());
                                    string result1 = func.ExecSQLStatement(str1);
                                    // Non-empty text from ExecSQLStatement is thrown, which stops
                                    // the remaining updates and the email.
                                    if (result1.Length > 0) throw new Exception(result1);

                                }
                                // The email is sent even when no record matched, and create_user
                                // is then empty.
                                clsControlUI.sendreturnemail("1", "Check sheet document have been Reject.", create_user, insp_type,userid);

                            }

                        }
                        else if (Level == "2")
                        {

                            if (status == "Y")
                            {
                                notice = "";
                            }
                            strconfirm = string.Empty;
                            if (insp_type == "3")
                            {
                                strconfirm = string.Format("update InspectionInput set confirm2_status='{0}',confirm2_notice='{1}',confirm2_date='{2}',confirm2_userid='{3}' Where idrefno='{4}'", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                            }
                            else if (insp_type == "4")
                            {
                                strconfirm = string.Format("update InspectionInput set confirm2_status='{0}',confirm2_notice='{1}',confirm2_date='{2}',confirm2_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                            }
                            else
                            {
                                strconfirm = string.Format("update InspectionInput set confirm2_status='{0}',confirm2_notice='{1}',confirm2_date='{2}',confirm2_userid='{3}' Where inspidid='{4}'", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(id));
                            }


                            result = func.ExecSQLStatement(strconfirm);
                            if (status == "N")
                            {
                                string create_user = string.Empty;
                                // Same as level 1, but it selects on confirm2_status. Records are
                                // returned only while check2_status is NULL.
                                string str0 = string.Format("select create_user,inspidid from InspectionInput Where confirm2_status='N' and check2_status is NULL and inspectiontype='{0}' and {1}=@id", SqlText(insp_type), insp_type == "3" ? "idrefno" : "inspidid");
                                DataTable dt0 = func.SQL_DataTable(str0, new System.Data.SqlClient.SqlParameter("@id", id));
                                if (dt0.Rows.Count > 0)
                                {
                                    create_user = dt0.Rows[0]["create_user"].ToString();
                                }
                                foreach (DataRow dr0 in dt0.Rows)
                                {
                                    string str1 = string.Format("update InspectionInput SET insp_status='R' Where inspidid='{0}' ", dr0["inspidid"].ToString());
                                    string result1 = func.ExecSQLStatement(str1);
                                    if (result1.Length > 0) throw new Exception(result1);

                                }
                                 clsControlUI.sendreturnemail("2", "Check sheet document have been Reject.", create_user, insp_type,userid);

                            }
                        }



                        // When an exception is thrown, this call is skipped and disposal of func
                        // closes the connection.
                        func.closeconnection();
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

    }
}
