/*
 * Backs a user-maintenance page with static page methods: GetDataDetail lists users with their
 * credentials, getLineNo lists lines, and Save inserts or updates a user. GetDataDetail and Save
 * throw UnauthorizedAccessException unless a username is present in session state. Save decodes a
 * Base64, pipe-delimited payload and writes Users and then UserCredential, switching from insert
 * to update when the insert's result mentions a duplicate.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Services;
using System.Globalization;
using System.Web.Services.Protocols;

namespace ALPHA
{
    public partial class UserMaster : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Returns the result as the DataSet's XML text; seqno numbers the rows by Users.id
        /// starting at 1, and the password column is included.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetDataDetail()
        {
            if (HttpContext.Current.Session["username"] == null)
                throw new UnauthorizedAccessException("Please sign in.");
            DataSet ds;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                sSql = string.Format("select ROW_NUMBER() over (order by b.id) as seqno,  b.name,a.id as userid,a.password,b.dept_id,b.leader,b.line_no,a.status from UserCredential as a inner join Users as b on a.id=b.id ");

                ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

            }

            return ds.GetXml();
        }

        /// <summary>
        /// Returns line_no and line_name for every Line row as DataSet XML.
        /// </summary>
        [WebMethod]
        public static string getLineNo()
        {
            DataSet ds;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                sSql = string.Format("select line_no,line_name from  Line ");

                ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

            }

            return ds.GetXml();
        }

        [WebMethod(EnableSession = true)]
        public static string Save(string paradt)
        {
            if (HttpContext.Current.Session["username"] == null)
                throw new UnauthorizedAccessException("Please sign in.");
            string sresult = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                // paradt carries Base64 of UTF-8 text; FromBase64String throws when the input is
                // not valid Base64.
                byte[] data = Convert.FromBase64String(paradt);

                string parasplitdt = System.Text.Encoding.UTF8.GetString(data);

                // Expected order is action|userid|password|name|lineno|leader|status, for example
                // x|u1|pw|Name|L1|true|1. An empty userid skips all writes and returns empty text,
                // while fewer than seven fields with a non-empty userid makes the index reads
                // below throw.
                string[] sSplit = parasplitdt.Split(new Char[] { '|' });

                if (sSplit[1].Length > 0)
                {
                    string action = sSplit[0].ToString();
                    string hiduserid = SqlText(sSplit[1].ToString());
                    string txtpassword = SqlText(sSplit[2].ToString());
                    string txtname = SqlText(sSplit[3].ToString());
                    string ddlLineno = SqlText(sSplit[4].ToString());
                    string chkLeader = sSplit[5].ToString();
                    // Anything that is not an int becomes 0, so status is always inserted as a
                    // bare number.
                    string ddlAct = SqlNumber(sSplit[6].ToString());

                    // Only the exact lower-case string true sets leader to 1; anything else stores
                    // 0.
                    if (chkLeader == "true")
                    {
                        chkLeader = "1";
                    }
                    else
                    {
                        chkLeader = "0";
                    }

                    string sInsert, sUpdate;

                    // New users get fixed values for division, language, auth, department,
                    // timezone and homepage, with sys as creator and updater.
                    sInsert = "insert into Users(id, name, division, lang_id, auth_id, dept_id, dept_division, timezone,create_dt, create_user_id, homepage,update_dt,update_user_id,leader,line_no) VALUES ('" + hiduserid + "','" + txtname + "',1,'en','admin','0001',1,346,'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")) + "','sys','menu00','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")) + "','sys'," + chkLeader + ",'" + ddlLineno + "')";

                    sUpdate = "update Users SET name= '" + txtname + "', update_user_id='sys',update_dt='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")) + "',leader="+ chkLeader + ",line_no='" + ddlLineno + "' Where id= '" + hiduserid + "'";

                    sresult = db.ExecSQLStatement(sInsert.ToString());

                    // If the insert's error text contains "duplicate" in any case, the same user
                    // is written with the update instead; any other error is kept and stops the
                    // credential step.
                    if (sresult.ToLower().IndexOf("duplicate") != -1)
                    {
                        
                        sresult = db.ExecSQLStatement(sUpdate.ToString());

                    }

                    // Credentials are written only when the Users write returned no text.
                    if (sresult.Length == 0){

                        sInsert = "insert into UserCredential(id, division, password, status, create_dt, create_user_id,update_dt,update_user_id) VALUES ('" + hiduserid + "',1,'" + txtpassword + "'," + ddlAct + ",'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")) + "','sys','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")) + "','sys')";

                        sUpdate = "update UserCredential  SET password= '" + txtpassword + "',status=" + ddlAct + ", update_user_id='sys',update_dt='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")) + "' Where id= '" + hiduserid + "'";
                        
                        sresult = db.ExecSQLStatement(sInsert.ToString());
                        

                        if (sresult.ToLower().IndexOf("duplicate") != -1)
                        {

                            sresult = db.ExecSQLStatement(sUpdate.ToString());
                        }
                   }
                }

                db.closeconnection();
            }

            // Returns empty text on success, otherwise the last text returned by ExecSQLStatement.
            return sresult;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' literal; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses the value as an int and writes it back out in invariant culture, so " 7" becomes
        /// 7, while "abc" or "1.5" becomes 0.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString(CultureInfo.InvariantCulture) : "0";
        }
    }
}
