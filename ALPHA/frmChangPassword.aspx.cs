/*
 * Changes a user's password with one parameterized UPDATE on UserCredential, which also stamps
 * update_dt and sets update_user_id to that same id. The number of affected rows chooses between
 * an error label and the redirect.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace ALPHA
{
    // The page _default.btnChange_Click sends to: sets a new password for the user in ?key where the current one matches.
    public partial class frmChangPassword : System.Web.UI.Page
    {
        protected TextBox txtPassword;
        protected TextBox txtNewPassword;
        protected Button btnOK;
        protected Label lblError;

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (txtNewPassword.Text.Trim().Length == 0)
            {
                lblError.Text = "Please enter your new password.";
                return;
            }
            int rows;
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString))
            using (SqlCommand cmd = new SqlCommand("update UserCredential set password=@newpassword, update_dt=GETDATE(), update_user_id=@id where id=@id and password=@password", conn))
            {
                // A missing key becomes an empty id, so the update then matches no row and the
                // page reports a wrong current password.
                cmd.Parameters.AddWithValue("@id", Request.QueryString["key"] ?? "");
                cmd.Parameters.AddWithValue("@password", txtPassword.Text.Trim());
                cmd.Parameters.AddWithValue("@newpassword", txtNewPassword.Text.Trim());
                conn.Open();
                rows = cmd.ExecuteNonQuery();
            }
            // Zero rows covers both a wrong current password and an unknown id; the two cases are
            // not told apart.
            if (rows == 0)
            {
                lblError.Text = "Your current password is incorrect.";
                return;
            }
            Response.Redirect("Default.aspx");
        }
    }
}
