/*
 * Master page for the setting pages; its page load does nothing.
 */
using System;
using System.Web.UI;

namespace CheckSheet.setting
{
    public partial class Setting : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
