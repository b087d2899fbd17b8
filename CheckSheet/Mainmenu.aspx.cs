/*
 * Serves the main menu page: a session-enabled web method returns the signed-in user's usertype
 * from the Users table, and the logout button redirects to Default.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CheckSheet
{
    public partial class Mainmenu : System.Web.UI.Page
    {
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string getadmin_data(string username)
        {
            // The argument is overwritten, so only the session value decides which user is looked
            // up.
            username = (string)HttpContext.Current.Session["username"];
            string usertype = string.Empty;

            using (FcSql.Function sqldb = new FcSql.Function())
            {
                string strsqlCmd = string.Empty;

                // A null name becomes empty and each single quote is doubled, e.g. O'Neil becomes
                // O''Neil.
                strsqlCmd = string.Format(@" select usertype from Users	Where username='{0}'", (username ?? string.Empty).Replace("'", "''"));
                DataTable dc = sqldb.SQL_DataTable(strsqlCmd);
                // With no matching row the method returns an empty string; with several, the first
                // row wins.
                if (dc.Rows.Count > 0)
                {
                    usertype = dc.Rows[0]["usertype"].ToString();
                }

                sqldb.closeconnection();
            }

            return usertype;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

            }

        }

        protected void btnlogout_Click(object sender, EventArgs e)
        {
            Response.Redirect("Default");

        }
    }
}
