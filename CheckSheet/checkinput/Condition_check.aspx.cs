/*
 * Code-behind of the condition check page. Two static WebMethods look up a machine by machineid
 * and a user by usercode and return the matches as DataSet XML. Two buttons redirect back to the
 * main menu or on to Machine_check_item. Both lookups escape their input with SqlText and compare
 * it as text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

namespace CheckSheet.checkinput
{
    public partial class Condition_check : System.Web.UI.Page
    {
        #region Declare Project Object
        protected Label lbldt1;
        protected Label lbl_datetime;
        protected TextBox txt_datetime;
        protected Label lbl_shift;
        protected DropDownList ddl_shift;
        protected Label lbl_inspectionscan;
        protected TextBox txt_empid;
        protected Button btnfil_inspectionscan;
        protected Button btnfil_empid;
        protected Label lbldump1;
        protected TextBox txt_empname;
        protected Label lbl_lamp;
        protected TextBox txt_lamp;
        protected Button btnfil_lamp;
        protected Label lbl_process;
        protected TextBox txt_process;
        protected Button btnfil_process;
        protected Label lbl_line;
        protected TextBox txt_line;
        protected Button btnfil_line;
        protected Label lbl_doctype;
        protected TextBox txt_doctype;
        protected Button btnfil_doctype;
        protected TextBox txt_grouptype;
        protected Label lbl_model;
        protected TextBox txt_model;
        protected Button btnfil_model;
        protected TextBox txt_partnumber;
        protected Label lbl_type;
        protected TextBox txt_type;
        protected Button btnfil_type;
        protected Button btninspection;
        protected Button btnback;
        #endregion
        #region Local procedure
        /// <summary>
        /// Doubles single quotes so the value stays inside the '...' literal it is placed in; null
        /// comes back as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// Returns machineid, machinename and machine_piz for the machine whose id equals the given
        /// text. An id with no match gives the XML of an empty DataSet.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getmachine(string machineid)
        {
            DataSet dst;


            using (FcSql.Function CF = new FcSql.Function())
            {
                string strSQL = string.Empty;
                strSQL = string.Format(" select machineid,machinename,machine_piz from MachineMaster Where machineid='{0}'", SqlText(machineid));
                dst = CF.SQL_DataSet(strSQL.ToString());
                CF.closeconnection();
            }
            return dst.GetXml();
        }
        /// <summary>
        /// Looks up a user by usercode. empname is built as firstname, a space and lastname, and
        /// usercode is repeated as empid. Under SQL Server's default null handling, a NULL first or
        /// last name makes empname NULL. An unknown code gives the XML of an empty DataSet.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getempid(string empid)
        {
            DataSet dst;


            using (FcSql.Function CF = new FcSql.Function())
            {
                string strSQL = string.Empty;
                strSQL = string.Format(" SELECT userid, usercode, username, firstname, lastname, position, emailaddress,firstname+' '+lastname as empname,usercode as empid FROM  Users Where usercode='{0}'", SqlText(empid));
                dst = CF.SQL_DataSet(strSQL.ToString());
                CF.closeconnection();
            }
            return dst.GetXml();
        }
        #endregion
        #region Session Manager
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
        #region Command Button
        /// <summary>
        /// Back to the main menu, one folder up.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../Mainmenu");
        }
        /// <summary>
        /// Goes to Machine_check_item without passing any query string.
        /// </summary>
        protected void btninspection_Click(object sender, EventArgs e)
        {
            //Redirect to next page
            Response.Redirect("Machine_check_item");
        }
        #endregion

    }
}
