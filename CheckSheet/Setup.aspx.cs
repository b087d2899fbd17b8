/*
 * Reads and writes the single mst_Config row with id 1 (host, SMTP server, email, password, port)
 * through two page web methods, and the back button returns to the menu page.
 */
namespace CheckSheet
{
    using System;
    using System.Data;

    public partial class Setup : System.Web.UI.Page
    {
        /// <summary>
        /// Updates row id 1 with each value passed through _esc, so a'b becomes a''b, and returns
        /// ExecSQLStatement's result text unchanged. A null value formats as empty, so that column
        /// becomes ''.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string save(string docno, string hostip, string smtp, string email, string password, string port)
        {
            string _rtn = string.Empty;
            using (var _dc = new FcSql.Function())
            {
                string lstrSQL = string.Format("update mst_Config set iphost='{0}', smtp='{1}', email='{2}', password='{3}', port='{4}' Where id=1 ", _esc(hostip), _esc(smtp), _esc(email), _esc(password), _esc(port));
                _rtn = _dc.ExecSQLStatement(lstrSQL);
                _dc.closeconnection();
            }
            return _rtn;
        }
        private static string _esc(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Example result "|h|s|e|p|n": the leading bar makes a split on '|' give six parts, with
        /// index 0 empty and port at index 5. When row id 1 is missing, the result is an empty
        /// string.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getdata()
        {
            string _rtn = string.Empty;
            using (var _dc = new FcSql.Function())
            {
                string lstrSQL = string.Format("select id, iphost, smtp, email, password, port from mst_Config Where id=1");
                DataTable dt = _dc.SQL_DataTable(lstrSQL);
                if (dt.Rows.Count > 0)
                {
                    _rtn = "|" + dt.Rows[0]["iphost"].ToString() + '|' + dt.Rows[0]["smtp"].ToString()+ '|' + dt.Rows[0]["email"].ToString() + '|' + dt.Rows[0]["password"].ToString() +'|' + dt.Rows[0]["port"].ToString();
                }
            }
            return _rtn;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
