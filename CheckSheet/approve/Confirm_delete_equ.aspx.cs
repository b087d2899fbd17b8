/*
 * A page method soft-deletes a machine. It decodes a Base64 UTF-8 argument into '|'-separated
 * fields. It then sets flagdel=1, the session user's name and the current time on the matching
 * EquipmentList rows and on MachineMaster rows with that machine id.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;

namespace CheckSheet.approve
{
    public class Confirm_delete_equ : System.Web.UI.Page
    {
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string confirmdelete(string parahd)
        {
            string result = string.Empty;

            // An argument that is not valid Base64 throws FormatException here, before the try
            // block.
            byte[] mybyte = Convert.FromBase64String(parahd);
            string decoded = System.Text.Encoding.UTF8.GetString(mybyte);
            string[] nameArr = decoded.Split('|');
            try
            {
                string usercode = (string)HttpContext.Current.Session["userid"];
                // Fields 1 to 3 hold the line group, part number and machine id; field 0 is not
                // read. "x|L1|P1|M1" gives L1, P1 and M1. Fewer than four fields throws
                // IndexOutOfRangeException.
                string linegroupid = nameArr[1].ToString();
                string partnumber = nameArr[2].ToString();
                string machineid = nameArr[3].ToString();
                // update_user stores the name returned by getEmpName, not the session code.
                usercode = clsControlUI.getEmpName(usercode);
                using (FcSql.Function objfun = new FcSql.Function())
                {

                    StringBuilder sql = new StringBuilder();
                    sql.AppendFormat("update EquipmentList set flagdel=1,update_user='{3}',update_datetime='{4}' Where linegroupid='{0}' and partnumber='{1}' and machineid='{2}'", SqlText(linegroupid), SqlText(partnumber), SqlText(machineid), SqlText(usercode), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                    result = objfun.ExecSQLStatement(sql.ToString());

                    sql.Clear();
                    // Only {2}, {3} and {4} appear, so MachineMaster rows are flagged by machine
                    // id alone, whatever the line group or part number.
                    sql.AppendFormat("update MachineMaster set flagdel=1,update_user='{3}',update_datetime='{4}' Where  machineid='{2}'", SqlText(linegroupid), SqlText(partnumber), SqlText(machineid), SqlText(usercode), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                    result += objfun.ExecSQLStatement(sql.ToString());

                }

                
            }
            catch
            {
                throw;
            }
            // Returns both statements' texts joined together.
            return result;
        }
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
