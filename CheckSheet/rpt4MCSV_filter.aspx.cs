/*
 * Server-side code for a web page whose only handler, Page_Load, is empty, so no code here reads
 * the filter text boxes or button clicks.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
namespace CheckSheet
{
    public partial class rpt4MCSV_filter : System.Web.UI.Page
    {
        /// <summary>
        /// ASP.NET calls this on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
