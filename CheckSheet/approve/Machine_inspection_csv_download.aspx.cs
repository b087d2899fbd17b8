/*
 * Code-behind for a CSV export form. Its download button passes the filter text boxes and two
 * posted date fields to ApproveCsv.Write with type "1", writing to this response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Web.UI.WebControls;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace CheckSheet.approve
{
    public partial class Machine_inspection_csv_download : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btncsvdownload_Click(object sender, EventArgs e)
        {
            // The two dates come from raw posted fields txt_RDate and txt_RDate1, not from server
            // controls.
            ApproveCsv.Write(Response, "1", txt_linegroup.Text, txt_linename.Text, txt_partnumber.Text, txt_MachineName.Text, Request.Form["txt_RDate"], Request.Form["txt_RDate1"]);
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_result");
        }

    }
}
