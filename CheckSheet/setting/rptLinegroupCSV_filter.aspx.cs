/*
 * Filter page for the line group report; its page load does nothing.
 */
namespace CheckSheet.setting
{
    using System;

    public partial class rptLinegroupCSV_filter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
