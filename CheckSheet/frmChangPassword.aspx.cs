/*
 * Changes a user's password with one parameterized UPDATE on Users, keyed by username and current
 * password. The number of affected rows chooses between an error label and the redirect to
 * Default.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace CheckSheet
{
    // The page Default.btnChange_Click sends to: sets a new password for the user in ?key where the current one matches.
    public partial class frmChangPassword : System.Web.UI.Page
    {
        protected TextBox txtPassword;
        protected TextBox txtNewPassword;
        protected Button btnOK;
        protected Label lblError;

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Both boxes are trimmed before use, so spaces around a password are never stored or
            // compared; only the new password is checked for blank.
            if (txtNewPassword.Text.Trim().Length == 0)
            {
                lblError.Text = "Please input new password information.";
                return;
            }
            int rows;
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString))
            using (SqlCommand cmd = new SqlCommand("update Users set password=@newpassword where username=@username and password=@password", conn))
            {
                cmd.Parameters.AddWithValue("@username", Request.QueryString["key"] ?? "");
                cmd.Parameters.AddWithValue("@password", txtPassword.Text.Trim());
                cmd.Parameters.AddWithValue("@newpassword", txtNewPassword.Text.Trim());
                conn.Open();
                rows = cmd.ExecuteNonQuery();
            }
            // Zero rows covers both a wrong password and an unknown or missing username.
            if (rows == 0)
            {
                lblError.Text = "Current password is incorrect";
                return;
            }
            Response.Redirect("Default");
        }
    }
}
