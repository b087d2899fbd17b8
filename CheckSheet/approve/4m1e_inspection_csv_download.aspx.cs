/*
 * Sends the line group, line name, part number and machine boxes, plus the posted txt_RDate and
 * txt_RDate1 fields, to ApproveCsv.Write with type "4", which writes through Response. The back
 * button returns to the result page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class _4m1e_inspection_csv_download : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            ApproveCsv.Write(Response, "4", txt_linegroup.Text, txt_linename.Text, txt_partnumber.Text, txt_MachineName.Text, Request.Form["txt_RDate"], Request.Form["txt_RDate1"]);
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("4m1e_inspection_result");
        }

    }
}
