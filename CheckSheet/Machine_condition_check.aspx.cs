/*
 * Looks up a machine by id and an employee by user code for a condition check page, returning the
 * matching rows as DataSet XML to client script. The two buttons redirect to the main menu or to
 * the check item page. Each lookup opens its own FcSql.Function, runs one query and closes the
 * connection before the XML is built.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using FcSql;
using System.Data;

namespace CheckSheet
{
    public partial class Machine_condition_check : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        [WebMethod]
        public static string getmachine(string machineid)
        {
            DataSet ds;
            using (FcSql.Function fn = new FcSql.Function())
            {
                string sql = string.Empty;
                sql = string.Format(" select machineid,machinename,machine_piz from MachineMaster Where machineid='{0}'", SqlText(machineid));
                ds = fn.SQL_DataSet(sql.ToString());
                fn.closeconnection();
            }

            return ds.GetXml();

        }


        [WebMethod]
        public static string getempid(string empid)
        {
            DataSet ds;
            using (FcSql.Function fn = new FcSql.Function())
            {
                string sql = string.Empty;
                // The empname and empid aliases give the client a full name and the code under
                // fixed column names. A usercode with no match yields XML that holds no row
                // element.
                sql = string.Format(" SELECT userid, usercode, username, firstname, lastname, position, emailaddress,firstname+' '+lastname as empname,usercode as empid FROM  Users Where usercode='{0}'", SqlText(empid));
                ds = fn.SQL_DataSet(sql.ToString());
                fn.closeconnection();
            }

            return ds.GetXml();

        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            // Leaves this page for the menu one folder up, so the relative path depends on this
            // page staying in the CheckSheet folder.
            Response.Redirect("../Mainmenu");
        }
        protected void btninspection_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_check_item");
        }
    }
}
