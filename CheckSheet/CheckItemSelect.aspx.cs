/*
 * Menu page that routes to one of four check-input pages under checkinput/, passing the incoming
 * para value unchanged in each redirect's query string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CheckSheet
{
    public partial class CheckItemSelect : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // When para is absent, Request["para"] is null and ToString throws. Here that
            // exception is caught, whereas the other handlers on this page let it propagate.
            try
            {
                Response.Redirect("checkinput/Machine_condition_check?para=" + Request["para"].ToString());
            }
            catch
            {
            }
        }

        protected void btnmcc_Click(object sender, EventArgs e)
        {
            Response.Redirect("checkinput/Machine_check_item?para=" + Request["para"].ToString());
        }

        protected void btnxr_Click(object sender, EventArgs e)
        {
            Response.Redirect("checkinput/XR_check_item?para=" + Request["para"].ToString());
        }

        protected void btnjcc_Click(object sender, EventArgs e)
        {
            Response.Redirect("checkinput/Tool_input_check?para=" + Request["para"].ToString());
        }

        protected void btn4m1e_Click(object sender, EventArgs e)
        {
            Response.Redirect("checkinput/4M1E_check_item?para=" + Request["para"].ToString());
        }


    }
}
