/*
 * Serves a page whose download button sends a CSV export of type 3 inspections into the page's
 * Response through ApproveCsv.Write. The export is filtered by line group, line name, part number,
 * machine name and a date range. The back button returns to the result page.
 */
namespace CheckSheet.approve {
    #region using
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    #endregion

    public class Jig_inspection_csv_download : System.Web.UI.Page {
        protected System.Web.UI.WebControls.Label lblPageName;
        protected System.Web.UI.WebControls.Label lbl_linegroup;
        protected System.Web.UI.WebControls.TextBox txt_linegroup;
        protected System.Web.UI.WebControls.Button btnfil_linegroup;
        protected System.Web.UI.WebControls.Label lbl_linename;
        protected System.Web.UI.WebControls.TextBox txt_linename;
        protected System.Web.UI.WebControls.Button btnfil_linename;
        protected System.Web.UI.WebControls.Label lbl_partnumber;
        protected System.Web.UI.WebControls.TextBox txt_partnumber;
        protected System.Web.UI.WebControls.Button btnfil_partnumber;
        protected System.Web.UI.WebControls.Label lbl_machinename;
        protected System.Web.UI.WebControls.TextBox txt_MachineName;
        protected System.Web.UI.WebControls.Button btnfil_machine;
        protected System.Web.UI.WebControls.ImageButton imb_RDate;
        protected System.Web.UI.WebControls.ImageButton imb_RDate1;
        protected System.Web.UI.WebControls.Button btncsvdownload;
        protected System.Web.UI.WebControls.Button btnback;

        #region event handler start

        protected void Page_Load(object sender, System.EventArgs e) {
        }

        protected void btncsvdownload_Click(object sender, System.EventArgs e) {
            // The two dates are read from the raw posted form fields txt_RDate and txt_RDate1
            // rather than from server controls, so each is null when the form does not post that
            // field. "3" selects the inspection type.
            ApproveCsv.Write(Response, "3", txt_linegroup.Text, txt_linename.Text, txt_partnumber.Text, txt_MachineName.Text, Request.Form["txt_RDate"], Request.Form["txt_RDate1"]);
        }

        protected void btnback_Click(object sender, System.EventArgs e) {
            Response.Redirect("Jig_inspection_result");
        }

        #endregion
    }
}
