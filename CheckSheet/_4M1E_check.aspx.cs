/*
 * Code-behind for a navigation-only page: its two buttons redirect, and loading the page runs no
 * logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet
{
    public partial class _4M1E_check : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemSelect");
        }
        protected void btninspection_Click(object sender, EventArgs e)
        {
            // Resolved against the current folder, whereas the back target climbs one level.
            Response.Redirect("4M1E_input_check");
        }
    }
}
