/*
 * Answers every request with a fixed list of settings, one "name,value" pair per line, sent as a
 * downloadable CSV attachment named MngInfo.csv.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ALPHA
{
    public partial class MngInfo : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

            string csv = "web_api,http://203.0.113.10/Alpha\nuser,admin\npassword,YOUR_PASSWORD\nauth_permit_inbound_ng,admin|qc\nprinter_server_host,203.0.113.10\nprinter_server_port,13000\nprinter_preset,SATO_CL4NX01-\nskip_print,1\nlpc_host,203.0.113.10\nlpc_port,13000";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(csv);
            Response.Clear();
            Response.ContentType = "text/csv";
            Response.AddHeader("Content-Disposition", "attachment; filename=MngInfo.csv");
            Response.OutputStream.Write(bytes, 0, bytes.Length);
            // Ends the response after the write, so no page markup follows the CSV bytes.
            Response.End();

        }
    }
}
