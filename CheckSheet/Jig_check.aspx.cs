/*
 * Backs a jig check page. One script-callable method looks up the line-group value for a part
 * number and returns it as DataSet XML. Two button handlers redirect to the item selection page or
 * to the jig input page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using FcSql;

namespace CheckSheet
{
    public class Jig_check : System.Web.UI.Page
    {
        protected Label lbldt1;
        protected Label lbl_datetime;        
        protected System.Web.UI.WebControls.TextBox txt_datetime;        
        protected Label lbl_partnumber;        
        protected System.Web.UI.WebControls.TextBox txt_partnumber;        
        protected Button btnfil_partnumber;
        protected Label lbl_inspectionscan;
        protected System.Web.UI.WebControls.TextBox txt_empid;
        protected Button btnfil_inspectionscan;
        protected Button btnfil_empid;
        protected Label lbldump1;
        protected System.Web.UI.WebControls.TextBox txt_empname;
        protected Label lbl_img;
        protected Button btninspection;
        protected Button btnback;

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. Null
        /// becomes an empty string, so a missing argument is matched as an empty key rather than
        /// failing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        [System.Web.Services.WebMethod]
        public static string getequ(string partnumber)
        {            
            DataSet ds;

            using (FcSql.Function fnc = new FcSql.Function())
            {
                string SQLRT = String.Empty;

                // The value comes back in a column renamed to equ_piz. A part number with no
                // LineGroupMaster row yields XML without data rows.
                SQLRT = string.Format(" select linegroup_piz as equ_piz from LineGroupMaster Where partnumber='{0}'", SqlText(partnumber));
                ds = fnc.SQL_DataSet(SQLRT.ToString());                

                fnc.closeconnection();
            }            
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
          
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemSelect");
        }

        protected void btninspection_Click(object sender, EventArgs e)
        {
            Response.Redirect("Jig_input_check");
        }        
    }
}
