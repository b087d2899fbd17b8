/*
 * A page method records the check (level 1) or approve (level 2) decision on InspectionInput
 * records. saveconfirm reads the session user's mst_Approve row for the inspection type to get the
 * level, the sequence number N (approve_seq) and a part number. It then updates the checkN_ or
 * approveN_ columns for every machine id in a '*'-separated list. At level 1, an approval emails
 * the level-2 approvers. A rejection at either level sets insp_status 'R' on the matching records
 * and sends a return email. A level-2 approval moves waiting records to insp_status 'S'. An id
 * without '*' changes nothing, and the method returns an empty string.
 */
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
    public class ConfirmApprove : System.Web.UI.Page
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
        /// The userid parameter is replaced by Session["userid"], which is why EnableSession is
        /// set. result concatenates the return text of every update; the code treats non-empty text
        /// from ExecSQLStatement as an error.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveconfirm(string id, string status, string notice, string insp_type, string checktype, string userid)
        {
            userid = (string)HttpContext.Current.Session["userid"];
            string result = string.Empty;

            using (FcSql.Function func = new FcSql.Function())
            {

                try
                {



                    String Level = string.Empty;
                    string ApproveUser = string.Empty;
                    string checkseq = string.Empty;
                    string coltbpn = string.Empty;
                    // When the user has several mst_Approve rows for the type, only the first row
                    // returned is used. With no row, Level stays empty, neither branch runs, and
                    // nothing is written.
                    string str = string.Format(@" select approve_userid,approve_level,approve_username,approve_seq,partnumber from mst_Approve  Where  approve_userid in (select userid from Users Where usercode='{0}') and inspectiontype='{1}' ", SqlText(userid), SqlText(insp_type));
                    DataTable dt = func.SQL_DataTable(str);

                    

                    if (dt.Rows.Count > 0)
                    {
                        Level = dt.Rows[0]["approve_level"].ToString();
                        ApproveUser = dt.Rows[0]["approve_username"].ToString();
                        // approve_seq becomes N in the column names below, so a sequence of 2
                        // writes check2_ or approve2_ fields.
                        checkseq = dt.Rows[0]["approve_seq"].ToString();
                        coltbpn = dt.Rows[0]["partnumber"].ToString();
                    }
                    string strconfirm = string.Empty;


                    // Level 1 writes the checkN_ fields only on rows whose confirmN_status is 'Y',
                    // so a record must be confirmed before it can be checked.
                    if (Level == "1")
                    {

                        if (id.IndexOf("*") != -1)
                        {
                            // The id list holds machine ids. "M1*M2" gives two ids, and each is
                            // updated in turn.
                            string[] limitArr = id.Split('*');
                            foreach (string idconfirm in limitArr)
                            {
                                if (status == "Y")
                                {
                                    // An approval clears the notice, so only rejections keep a
                                    // reason.
                                    notice = "";
                                }
                                string valUpdatesql = string.Empty;
                                valUpdatesql = string.Format("update InspectionInput set check{6}_status='{0}',check{6}_notice='{1}',check{6}_date='{2}',check{6}_userid='{3}' Where inspectiontype='{5}' and confirm{6}_status='Y'  and  equid in (select equid from EquipmentList Where  machineid='{4}') ", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(idconfirm), SqlText(insp_type), checkseq);
                                result += func.ExecSQLStatement(valUpdatesql);
                                // Type 3 records are also matched through jigid, so jig rows of
                                // the machine get the same update.
                                if (insp_type == "3")
                                {
                                    valUpdatesql = string.Format("update InspectionInput set check{6}_status='{0}',check{6}_notice='{1}',check{6}_date='{2}',check{6}_userid='{3}' Where inspectiontype='{5}' and confirm{6}_status='Y'  and  jigid in (select jigid from EquipmentList Where  machineid='{4}') ", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(idconfirm), SqlText(insp_type), checkseq);
                                    result += func.ExecSQLStatement(valUpdatesql);
                                }
                            }
                            if (status == "Y")
                            {
                                // Failures in getuserapprove or sendemail are swallowed, so a mail
                                // problem neither fails the call nor undoes the updates already
                                // run.
                                try
                                {
                                    string ApprUser = clsControlUI.getuserapprove("2",insp_type, coltbpn);
                                    clsControlUI.sendemail("2", "Check sheet document waiting for approval.", ApprUser, insp_type);
                                }
                                catch { }
                                
                            }
                            else
                            {
                                string create_user =string.Empty;
                                // The machine list goes in as numbered parameters: for "M1*M2" the
                                // IN list is "@m0,@m1", and two SqlParameters carry the values.
                                // The query selects records of those machines that were rejected
                                // at check N and not yet approved.
                                string str0 = string.Format("select create_user,inspidid from InspectionInput Where check{1}_status='N' and approve{1}_status is NULL and inspectiontype='{0}' and (equid in (select equid from EquipmentList Where machineid in ({2})) or jigid in (select jigid from EquipmentList Where machineid in ({2})))", SqlText(insp_type), checkseq, string.Join(",", limitArr.Select((m, i) => "@m" + i)));
                                DataTable dt0 = func.SQL_DataTable(str0, limitArr.Select((m, i) => new System.Data.SqlClient.SqlParameter("@m" + i, m)).ToArray());
                                if (dt0.Rows.Count > 0)
                                {
                                    // The return email names only the first record's create_user,
                                    // even when several records are rejected.
                                    create_user = dt0.Rows[0]["create_user"].ToString();
                                }
                                foreach (DataRow dr0 in dt0.Rows)
                                {
                                   

                                    string str1 = string.Format("update InspectionInput SET insp_status='R' Where inspidid='{0}' ", dr0["inspidid"].ToString());
                                    string result1 = func.ExecSQLStatement(str1);
                                    // Non-empty text from ExecSQLStatement is thrown as an
                                    // exception. That stops the remaining status updates and the
                                    // email.
                                    if (result1.Length > 0) throw new Exception(result1);
                                }
                                // Level can only be "1" when dt had a row, so dt.Rows[0] exists
                                // here.
                                clsControlUI.sendreturnemail("1", "Check sheet document have been Reject.", create_user, insp_type,dt.Rows[0]["approve_userid"].ToString());

                            }


                        }



                    }
                    else if (Level == "2")
                    {
                        // Level 2 writes the approveN_ fields only on rows whose checkN_status is
                        // 'Y', so the level-1 check must come first.
                        if (id.IndexOf("*") != -1)
                        {
                            string[] limitArr = id.Split('*');
                            foreach (string idconfirm in limitArr)
                            {
                                if (status == "Y")
                                {
                                    notice = "";
                                }
                                string valUpdatesql = string.Empty;
                                valUpdatesql = string.Format("update InspectionInput set approve{6}_status='{0}',approve{6}_notice='{1}',approve{6}_date='{2}',approve{6}_userid='{3}' Where inspectiontype='{5}' and check{6}_status='Y'  and  equid in (select equid from EquipmentList Where  machineid='{4}') ", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(idconfirm), SqlText(insp_type), checkseq);
                                result += func.ExecSQLStatement(valUpdatesql);
                                if (insp_type == "3")
                                {
                                    valUpdatesql = string.Format("update InspectionInput set approve{6}_status='{0}',approve{6}_notice='{1}',approve{6}_date='{2}',approve{6}_userid='{3}' Where inspectiontype='{5}' and check{6}_status='Y'  and  jigid in (select jigid from EquipmentList Where  machineid='{4}') ", SqlText(status), SqlText(notice), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(userid), SqlText(idconfirm), SqlText(insp_type), checkseq);
                                    result += func.ExecSQLStatement(valUpdatesql);
                                }
                            }
                            if (status == "Y")
                            {
                                string create_user = string.Empty;
                                // This selection is not limited to the listed machines. Every
                                // record of the type that is approved at N and still 'W' becomes
                                // 'S'.
                                string str0 = string.Format("select inspidid,create_user from InspectionInput Where approve{1}_status='Y' and insp_status='W'  and inspectiontype='{0}'", SqlText(insp_type), checkseq);
                                DataTable dt0 = func.SQL_DataTable(str0);

                                foreach (DataRow dr0 in dt0.Rows)
                                {
                                    string str1 = string.Format("update InspectionInput SET insp_status='S' Where inspidid='{0}' ", dr0["inspidid"].ToString());
                                    string result1 = func.ExecSQLStatement(str1);
                                    if (result1.Length > 0) throw new Exception(result1);
                                }


                            }
                            else
                            {
                                string create_user = string.Empty;
                                // A level-2 rejection returns only listed-machine records that are
                                // still waiting ('W'), rejected at approve N, and have
                                // confirmN_status set.
                                string str0 = string.Format("select inspidid,create_user from InspectionInput Where  insp_status='W' and approve{1}_status='N' and confirm{1}_status is NOT NULL and inspectiontype='{0}' and (equid in (select equid from EquipmentList Where machineid in ({2})) or jigid in (select jigid from EquipmentList Where machineid in ({2})))", SqlText(insp_type), checkseq, string.Join(",", limitArr.Select((m, i) => "@m" + i)));
                                DataTable dt0 = func.SQL_DataTable(str0, limitArr.Select((m, i) => new System.Data.SqlClient.SqlParameter("@m" + i, m)).ToArray());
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
                                // dt.Rows[0] exists because Level "2" came from it. The first
                                // record's create_user receives the return email.
                                clsControlUI.sendreturnemail("2", "Check sheet document have been Reject.", create_user, insp_type,dt.Rows[0]["approve_userid"].ToString());



                            }


                        }



                    }



                    // When an exception is thrown, this call is skipped and only the disposal of
                    // func closes the connection.
                    func.closeconnection();
                }
                catch
                {
                    // Rethrows unchanged, so the caller sees the original exception.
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
