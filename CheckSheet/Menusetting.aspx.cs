/*
 * Code-behind for a settings menu whose button handlers only redirect: each numbered setting
 * button goes to a page under the application-root setting folder, and the back button goes to
 * Mainmenu one folder up. Nothing is read or stored on the server.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet
{
    public partial class Menusetting : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The ~ prefix resolves the target from the application root.
        /// </summary>
        protected void btnsetting0_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/RegisterEquipment");
        }

        protected void btnsetting1_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/RegisterLine");
        }

        protected void btnsetting2_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/RegisterMachine");
        }

        protected void btnsetting3_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/Calendar_setting");
        }

        protected void btnsetting4_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/RegisterCSV");
        }

        protected void btnsetting5_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/Register_operator");
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Unlike the ~ targets, ../ is resolved from the current request URL, so it depends on
            // the path this page was reached by.
            Response.Redirect("../Mainmenu");
        }

        protected void btnsetting6_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/CreateUser");
        }

        protected void btnsetting7_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/setting/Setup");
        }
    }

}
