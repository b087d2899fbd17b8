/*
 * Code-behind for an equipment edit page whose only server logic is the back button, which
 * redirects to RegisterEquipment; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FcSql;

namespace CheckSheet.setting
{
    public partial class Register_equipment_edit : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("RegisterEquipment");
        }
    }
}
