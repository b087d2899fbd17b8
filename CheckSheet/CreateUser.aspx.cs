/*
 * Saves and loads user accounts for a page whose script calls two static page methods. saveuser
 * doubles single quotes in each text argument, looks for an existing row by username or user code,
 * then inserts a new row or updates the matched one, stamping it with the session's user id and
 * the current time. getdata returns the non-deleted row for one user code as DataSet XML.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Web.UI.WebControls.WebParts;


namespace CheckSheet

{
    public partial class CreateUser : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// EnableSession is required because saveuser reads Session["userid"]; without it
        /// HttpContext.Current.Session is null inside a static page method.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string saveuser(string username, string password, string repassword, string name, string surname, string position, string email, string code, string useridcreate, string type, string admintype)
        {
            string returnval = string.Empty;
            string userid = string.Empty;

            username = SqlText(username);
            password = SqlText(password);
            name = SqlText(name);
            surname = SqlText(surname);
            position = SqlText(position);
            email = SqlText(email);
            code = SqlText(code);
            // The useridcreate argument is overwritten with the session value; a missing session
            // entry casts to null, and SqlText turns that into an empty string.
            useridcreate = SqlText((string)HttpContext.Current.Session["userid"]);
            type = SqlText(type);

            using (FcSql.Function fs = new FcSql.Function())
            {
                // A match on either username or code sends the save to the update branch, and only
                // the first matched row's userid is used.
                var chkuser = string.Format("select userid from Users Where username='{0}' or usercode='{1}'  ", username, code);
                System.Data.DataTable dt = fs.SQL_DataTable(chkuser.ToString());
                if (dt.Rows.Count > 0)
                {
                    userid = dt.Rows[0]["userid"].ToString();
                }

                // Anything other than exactly "Y", null included, is stored as usertype U.
                if (admintype == "Y") { admintype = "A"; } else { admintype = "U"; }

                string todaydatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                if (userid.Length == 0)
                {
                    string statement = string.Format("Insert into Users (usercode, username, password, firstname, lastname, position, emailaddress, flagdel, create_user, create_datetime,usertype) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}',0,'{7}','{8}','{9}')", code,username, password, name, surname, position, email,useridcreate,todaydatetime, admintype);
                    returnval = fs.ExecSQLStatement(statement.ToString());
                }
                else
                {
                    // An empty password keeps the stored one because the password clause is left
                    // out; the type argument is written into flagdel.
                    var statement = string.Format(@"update Users set usercode='" + code + "', username='" + username + "', " + (password.Length > 0 ? "password='" + password + "', " : "") + "firstname='" + name + "', lastname='" + surname + "', position='" + position + "', emailaddress='" + email + "', flagdel='" + type + "', update_user='" + useridcreate + "', update_datetime='" + todaydatetime + "',usertype='"+admintype+"' Where userid=" + userid + "");
                    returnval = fs.ExecSQLStatement(statement.ToString());
                }

                fs.closeconnection();
            }
            return returnval;
        }



        [WebMethod]
        public static string getdata(string code)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            using (FcSql.Function fs = new FcSql.Function())
            {
                try
                {
                    var Statement = String.Format(@"SELECT userid, usercode, username, firstname, lastname, position, emailaddress, flagdel,usertype  FROM   Users Where usercode='{0}' and flagdel=0 ", SqlText(code));
                    ds = fs.SQL_DataSet(Statement.ToString());
                    fs.closeconnection();
                }
                catch
                {

                }
            }
            // If the query throws, the empty catch leaves ds as the new empty DataSet, so the
            // caller gets its XML instead of an error.
            return ds.GetXml();
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
