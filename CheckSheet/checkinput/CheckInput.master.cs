/*
 * Master page for the check input pages: it declares the shared controls (a filter box, two close
 * buttons, labels for user id, full name and position, and the MainContent placeholder) and runs
 * nothing on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FcSql;

namespace CheckSheet.checkinput
{
    public partial class CheckInput : System.Web.UI.MasterPage
    {
        #region Declare Project Object
        protected TextBox txtPubFilter;
        protected Button btnclose;
        protected Button btnclose_piz;
        protected Label lbluserid;
        protected Label lblfullname;
        protected Label lblposition;
        protected ContentPlaceHolder MainContent;
        #endregion
        #region Local procedure
        #endregion
        #region Session Manager
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion

    }
}
