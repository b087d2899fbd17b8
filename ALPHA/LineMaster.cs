/*
 * Serves two page methods for the Line table. GetDataDetail returns every row as DataSet XML. Save
 * takes a base64 payload of id, line number and line name separated by '|', updates the row with
 * that id or inserts a new one, then looks the row up by line number and returns its id followed
 * by OK. Save requires a signed-in session.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Security;
using System.Web.Services;

namespace ALPHA
{
    public partial class LineMaster : System.Web.UI.Page
    {
        protected Panel Panel1;
        protected Button btnnew;
        protected TextBox txt_ID_0;
        protected TextBox txt_LineNo_0;
        protected TextBox txt_LineName_0;
        protected Button btnsave_0;

        [WebMethod]
        public static string GetDataDetail()
        {
            DataSet ds;
            // Dispose is empty, so closeconnection is what closes the connection here.
            using (FcSql.Function FN = new FcSql.Function())
            {
                string strSQL = "select id, line_no, line_name, create_dt, create_user_id, update_dt, update_user_id FROM  Line";
                ds = FN.SQL_DataSet(strSQL.ToString());
                FN.closeconnection();
            }
            // The XML uses the DataSet's default names, so each row appears as a Table element
            // inside NewDataSet.
            return ds.GetXml();
        }

        [WebMethod(EnableSession = true)]
        public static string Save(string paradt)
        {
            // Session is available inside this static method only because EnableSession is set on
            // the attribute.
            if (HttpContext.Current.Session["username"] == null)
                throw new UnauthorizedAccessException("Please sign in.");
            string result = string.Empty;
            using (FcSql.Function FN = new FcSql.Function())
            {
                byte[] data = Convert.FromBase64String(paradt);
                string decoded = Encoding.UTF8.GetString(data);
                // For example, "5|L01|Line A" gives the id "5", the line number "L01" and the name
                // "Line A". The payload needs at least three fields. An empty line number saves
                // nothing and returns an empty string.
                string[] values = decoded.Split('|');

                if (values[1].Length > 0)
                {
                    // Doubling single quotes keeps each value inside its quoted SQL literal.
                    string id = values[0].ToString().Replace("'", "''");
                    string lineNo = values[1].ToString().Replace("'", "''");
                    string lineName = values[2].ToString().Replace("'", "''");

                    // Both statements are built before the existence check, and only one of them
                    // runs. The insert does not list id, so the new row's id is whatever the table
                    // assigns. Timestamps use a fixed 24-hour en-US format, and the user columns
                    // are always 'sys'.
                    string strInsert = string.Format("insert into Line(line_no,line_name,create_dt, create_user_id,update_dt,update_user_id) VALUES ('{0}','{1}','{2}','sys','{3}','sys')",
                        lineNo, lineName,
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));

                    string strUpdate = string.Format("update Line SET line_no= '{0}',line_name='{1}', update_user_id='sys',update_dt='{2}'  Where id= '{3}'",
                        lineNo, lineName,
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")),
                        id);

                    string strCheck = string.Format("select id from Line Where id='{0}' ", id);
                    DataTable dtCheck = FN.SQL_DataTable(strCheck.ToString());

                    // No row with this id, for example a blank id for a new line, means insert.
                    // Otherwise the row is updated.
                    if (dtCheck.Rows.Count == 0)
                    {
                        result = FN.ExecSQLStatement(strInsert.ToString());
                    }
                    else
                    {
                        result = FN.ExecSQLStatement(strUpdate.ToString());
                    }

                    // An empty result means the statement succeeded. On failure the SqlException
                    // message is returned instead of an id.
                    if (result.Length == 0)
                    {
                        string strSelect = string.Format("select id from Line Where line_no='{0}' ", lineNo);
                        DataTable dtLine = FN.SQL_DataTable(strSelect.ToString());
                        if (dtLine.Rows.Count > 0)
                        {
                            // Takes the first row that matches the line number, for example giving
                            // "12OK".
                            result = dtLine.Rows[0]["id"].ToString() + "OK";
                        }
                    }
                }
                FN.closeconnection();
            }
            return result;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        
    }
}
