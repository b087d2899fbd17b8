/*
 * Menu page whose buttons each do a single redirect, either to one of four result pages under
 * approve/ (machine, XR, jig, 4M1E) or back to Mainmenu. No query values are passed along.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CheckSheet
{
    public partial class CheckItemResultSelect : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnmcc_Click(object sender, EventArgs e)
        {
            Response.Redirect("approve/Machine_inspection_result");

        }

        protected void btnxr_Click(object sender, EventArgs e)
        {
            Response.Redirect("approve/XR_inspection_result");

        }

        protected void btnjcc_Click(object sender, EventArgs e)
        {
            Response.Redirect("approve/Jig_inspection_result");

        }

        protected void btn4m1e_Click(object sender, EventArgs e)
        {
            Response.Redirect("approve/4m1e_inspection_result");

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Mainmenu");
        }

    }
}
