/*
 * Code-behind for an inspection-item registration page; on the server it only handles the back
 * button, which redirects to Menusetting relative to the current URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data.Common;
using System.Web.Configuration;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Web.UI.WebControls.WebParts;


namespace CheckSheet
{
    public partial class RegisterInspection : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }



        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
