/*
 * Login page code-behind: Page_Load sets Thai culture on the request thread when no "global"
 * session value exists. The OK button checks both text boxes, looks up a matching credential row
 * with status 0, stores the user's id, name and department in session and redirects, or else shows
 * an error styled with the "cssalert" class. Cancel clears the form and that class, and Change
 * redirects with the username in the query string.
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
using System.Globalization;
using System.Threading;

namespace ALPHA
{
    public class _default : System.Web.UI.Page
    {
        protected TextBox txtUserName;
        protected TextBox txtPassword;
        protected Button btnOK;
        protected Label lblError;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Thread culture lasts only for the current request, so it is set again on each load;
            // when Session["global"] is present the thread keeps the culture it already has.
            if (Session["global"] == null)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("th-TH");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            txtPassword.Text = "";
            txtUserName.Text = "";
            txtUserName.Focus();
            // Removing the class undoes the alert styling that btnOK_Click adds on a failed login.
            lblError.Attributes.Remove("Class");
        }
        protected void bttTH_Click(object sender, ImageClickEventArgs e)
        {
        }
        protected void bttEN_Click(object sender, ImageClickEventArgs e)
        {
        }
        protected void btnChange_Click(object sender, EventArgs e)
        {
            if (txtUserName.Text.Length == 0)
            {
                // The username is required because it becomes the key query value passed to the
                // change-password page.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "Message", "alert('Please specify your username before changing the password.');", true);
                txtUserName.Focus();
                return;
            }
            Response.Redirect("frmChangPassword.aspx?key=" + txtUserName.Text.Trim());

        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (txtUserName.Text.Length == 0)
            {
                lblError.Text = "Please enter your username.";
                txtUserName.Focus();
                lblError.Attributes.Add("Class", "cssalert");
                return;
            }
            if (txtPassword.Text.Length == 0)
            {
                lblError.Text = "Please enter your password.";
                txtPassword.Focus();
                lblError.Attributes.Add("Class", "cssalert");
                return;
            }
            lblError.Text = "";
            using (FcSql.Function db = new FcSql.Function())
            {
                string SQLSTR;
                // Each input is trimmed and every single quote is doubled so the value stays
                // inside its quoted SQL literal; for example O'Neil becomes O''Neil.
                SQLSTR = "select  b.name,a.id,a.password,b.dept_id from UserCredential as a " +
                    "inner join Users as b on a.id=b.id Where a.id='" + txtUserName.Text.Trim().TrimStart().TrimEnd().Replace("'", "''") + "' " +
                    "and a.password='" + txtPassword.Text.Trim().TrimStart().Replace("'", "''") + "' and a.status=0 ";

                DataTable tbl = db.SQL_DataTable(SQLSTR.ToString());

                // The rows are already in the DataTable, so the connection can be closed before
                // they are read.
                db.closeconnection();
                if (tbl.Rows.Count > 0)
                {
                    // If several rows match, only the first is used.
                    string username = tbl.Rows[0]["id"].ToString();
                    Session["username"] = username;
                    Session["fullname"] = tbl.Rows[0]["name"].ToString();
                    Session["deptid"] = tbl.Rows[0]["dept_id"].ToString();
                    // Response.Redirect with one argument ends the request, so the closing call
                    // below is reached only when no row matched.
                    Response.Redirect("UserMaster");
                }
                else
                {
                    lblError.Text = "Your username and password are incorrect.";
                    lblError.Visible = true;
                    txtUserName.Focus();
                    txtUserName.Text = "";
                    lblError.Attributes.Add("Class", "cssalert");
                }


                db.closeconnection();
            }
        }

    }
}
