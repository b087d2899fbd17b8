/*
 * Sends the line group, line name, part number, machine name, type "2" and the two posted dates to
 * ApproveCsv.Write, which writes the CSV into the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class XR_inspection_csv_download : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            // The two dates are read from Request.Form by field name, so the posted inputs must be
            // named txt_RDate and txt_RDate1.
            ApproveCsv.Write(Response, "2", txt_linegroup.Text, txt_linename.Text, txt_partnumber.Text, txt_MachineName.Text, Request.Form["txt_RDate"], Request.Form["txt_RDate1"]);
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_result");
        }

    }
}
