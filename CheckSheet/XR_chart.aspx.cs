/*
 * Code-behind whose only behaviour is navigation: loading does nothing, and the two button
 * handlers redirect either to CheckItemSelect one folder up or to XR_check_item.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace CheckSheet
{
    /// <summary>
    /// Class for create XR chart
    /// </summary>
    public partial class XR_chart : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // The leading ../ resolves the target one level above this page.
            Response.Redirect("../CheckItemSelect");
        }

        protected void btninspection_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_check_item");
        }
    }
}
