/*
 * Signs a user in by checking both fields are filled, then querying Users joined to mst_Approve
 * for a row that matches the username and password. On a match it writes the user's details into
 * cookies and the session, and redirects. Page_Load does nothing yet, and neither do the two
 * flag-image handlers. Cancel clears the form and the alert styling that btnOK_Click adds to
 * lblError. The change-password button hands the username to frmChangPassword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using System.Data.SqlClient;
using System.Net.Mail;
using FcSql;
using System.Web.Security;

namespace CheckSheet
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack) // Request First Run this Page
            {

            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            txtPassword.Text = "";
            txtUserName.Text = "";
            txtUserName.Focus();
            // Dropping the Class attribute undoes the "cssalert" style that btnOK_Click sets, so a
            // stale error no longer shows as an alert.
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
                ScriptManager.RegisterClientScriptBlock(this, GetType(),"Message", "alert('Please input username information.');", true);
                txtUserName.Focus();
            }
            else
            {
                // The trimmed username goes to frmChangPassword as the key query value; no
                // password check happens here.
                Response.Redirect("frmChangPassword" + "?key=" + txtUserName.Text.Trim());
            }

        }
        protected void btnOK_Click(object sender, EventArgs e)
        {

            if (txtUserName.Text.Length == 0)
            {
                lblError.Text = "Please input username information.";
                txtUserName.Focus();
                 lblError.Attributes.Add("Class", "cssalert");
            }
            else if (txtPassword.Text.Length == 0)
            {
                lblError.Text = "Please input password information.";
                txtPassword.Focus();
                lblError.Attributes.Add("Class", "cssalert");
            }
            else
            {
                lblError.Text = "";
                using (Function DB = new Function())
                {

                    // Doubling each single quote keeps a quote typed in a field inside its SQL
                    // string literal. Users with no mst_Approve row get a NULL approve_position
                    // from the left join, which the CASE turns into 'Inspector'. TOP 1 keeps just
                    // one row if several match.
                    string SQLCommandText = String.Format("select top 1  linegroupid,linename,partnumber,usercode,username,firstname,lastname,position,emailaddress,case when b.approve_position is NULL then 'Inspector' else b.approve_position end as approve_position from Users as a left outer join mst_Approve as b on a.userid=b.approve_userid Where username='{0}' and password='{1}'  ", txtUserName.Text.Trim().TrimStart().TrimEnd().Replace("'", "''"),txtPassword.Text.Trim().TrimStart().Replace("'", "''"));
                    var tbl = DB.SQL_DataTable(SQLCommandText.ToString());
                  
                        if (tbl.Rows.Count > 0)
                        {
                            Response.Cookies["userid"].Value = tbl.Rows[0]["usercode"].ToString();
                            Response.Cookies["username"].Value = tbl.Rows[0]["username"].ToString();
                            // First and last name are joined with two spaces, e.g. "Ann" and "Lee"
                            // give "Ann  Lee".
                            Response.Cookies["fullname"].Value = tbl.Rows[0]["firstname"].ToString() + "  " + tbl.Rows[0]["lastname"].ToString();
                            Response.Cookies["position"].Value = tbl.Rows[0]["approve_position"].ToString();
                            Response.Cookies["useremail"].Value = tbl.Rows[0]["emailaddress"].ToString();
                            Response.Cookies["linegroupid"].Value = tbl.Rows[0]["linegroupid"].ToString();
                            Response.Cookies["linename"].Value = tbl.Rows[0]["linename"].ToString();
                            Response.Cookies["partnumber"].Value = tbl.Rows[0]["partnumber"].ToString();
                            // Who is signed in, as the page methods read it: the cookies above only show it.
                            Session["userid"] = tbl.Rows[0]["usercode"].ToString();
                            Session["username"] = tbl.Rows[0]["username"].ToString();
                            Session["position"] = tbl.Rows[0]["approve_position"].ToString();

                            // Back to the page that sent here for the login (an approval mail's link), if on this site.
                            string back = Request.QueryString["ReturnUrl"] ?? string.Empty;
                            Response.Redirect(back.StartsWith("/") && !back.StartsWith("//") && !back.StartsWith("/\\") ? back : "Mainmenu");



                        }
                        else
                        {
                            // No matching row means a wrong username, a wrong password, or both.
                            // One message covers all three cases, and the username box is emptied
                            // for a fresh try.
                            lblError.Text = "Username/Password is incorrect";
                            lblError.Visible = true;
                            txtUserName.Focus();
                            txtUserName.Text = "";
                            lblError.Attributes.Add("Class", "cssalert");

                        }
                    

                }
            }



        }
    }
}
