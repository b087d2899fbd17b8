using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class Approve : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
