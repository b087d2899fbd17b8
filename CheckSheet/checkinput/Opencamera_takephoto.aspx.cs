/*
 * Declares a Web Forms page whose load handler is empty, so the server does nothing when it loads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.checkinput
{
    public partial class Opencamera_takephoto : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
