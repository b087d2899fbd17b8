/*
 * Shows a read-only control chart sheet header. Its only behaviour is the back button, which
 * returns to the check sheet entry page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CheckSheet.checkinput
{
    public class Controlchart_show_sheet : System.Web.UI.Page
    {

        protected Label lbl_lotno;
        protected Label txt_lotno;
        protected Label lblPageName;
        protected Label lbl_line;
        protected Label txt_line;
        protected Label lbl_doctype;
        protected Label txt_doctype;
        protected Label lbl_modelno;
        protected Label txt_modelno;
        protected Label lbl_type;
        protected Label txt_type;
        protected Label lbl_machine;
        protected Label txt_machine;
        protected Label lbl_date;
        protected Label txt_date;
        protected Label lbl_shift;
        protected Label txt_shift;
        protected Button btnback;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes para and para_fil back unchanged, so the check sheet reopens with the same query
        /// values. If either is missing from the request, ToString throws on the null.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Controlchart_check_sheet?para=" + Request["para"].ToString() + "&para_fil=" + Request["para_fil"].ToString());
        }
    }
}
