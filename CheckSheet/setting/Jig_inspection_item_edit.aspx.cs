/*
 * Saves a jig record sent from the page as one Base64 string of pipe-separated fields, then links
 * the jig to equipment. The jig is looked up by tool name and serial in JigMaster: if found it is
 * updated, otherwise it is inserted under a new id from clsControlUI.create_master_id. Next, every
 * EquipmentList row that matches the model, lamp and line name through LineGroupMaster gets the
 * jig id, and if none match, a new EquipmentList row is created. Each ExecSQLStatement result
 * overwrites RetValue, so the caller sees the result of the last statement run.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Data.OleDb;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Globalization;
using AjaxControlToolkit;
using System.Text;

namespace CheckSheet.setting
{
    public partial class Jig_inspection_item_edit : System.Web.UI.Page
    {
        [WebMethod(EnableSession = true)]
        public static string save(string parahd)
        {
            string RetValue = string.Empty;
            string jigid = string.Empty;
            string equid = string.Empty;
            string sqlCmd = string.Empty;
            string statusaction = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                // The decoded UTF-8 text is split on | into positional fields. Index 3 is not
                // read, because the user comes from the session instead.
                byte[] data = Convert.FromBase64String(parahd);
                string val = Encoding.UTF8.GetString(data);

                string[] para = val.Split(new char[] { '|' });
                
                try
                { 
                    string toolname = para[0].ToString().Replace("'", "''");
                    string serial = para[1].ToString().Replace("'", "''");
                    string expiredate = para[2].ToString().Replace("'", "''");    
                    // Convert.ToString turns a missing session value into an empty string, so the
                    // user columns are written blank rather than the call failing.
                    string user = Convert.ToString(HttpContext.Current.Session["userid"]).Replace("'", "''");
                    string linegroupid = para[4].ToString().Replace("'", "''");
                    string linename = para[5].ToString().Replace("'", "''");    
                    string partnumber = para[6].ToString().Replace("'", "''");     
                    string lamp = para[7].ToString().Replace("'", "''");
                    string model = para[8].ToString().Replace("'", "''");

                    // convert thai date
                    if (expiredate.IndexOf('/') != -1)
                    {
                        // thai year greater than 2500, minus 543
                        string[] date = expiredate.Split(new char[] { '/' });
                        // A year above 2500 is read as a Buddhist-era year and reduced by 543, so
                        // 2567/05/10 becomes 2024-05-10. The parts must be in year/month/day
                        // order, and a non-numeric first part makes int.Parse throw.
                        if (int.Parse(date[0]) > 2500)
                        {
                            string year = (int.Parse(date[0]) - 543).ToString();
                            expiredate = year + "-" + date[1] + "-" + date[2];
                        }
                        else
                        {
                            // Years of 2500 or less keep their numbers, and only the separators
                            // change from slashes to dashes.
                            expiredate = date[0] + "-" + date[1] + "-" + date[2];
                        }
                    }
                    // find jig serial first
                    sqlCmd = string.Format(@"select jigid from JigMaster Where toolname='{0}' and serial='{1}'  ", toolname, serial);
                    DataTable ds = fc.SQL_DataTable(sqlCmd.ToString());
                    if (ds.Rows.Count > 0)
                    {
                        jigid = ds.Rows[0]["jigid"].ToString();
                        statusaction = "U";
                    }

                    // jigid is still empty only when no JigMaster row matched, which sends the
                    // save down the insert path with a fresh id.
                    if (jigid.Length == 0)
                    {
                        jigid = clsControlUI.create_master_id("JigMaster", "jigid");
                        statusaction = "I";
                    }

                    // Formatting with the en-US culture keeps a Gregorian year in the timestamp
                    // even when the server culture uses another calendar.
                    string sysdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                    // insert/update jigmaster
                    string sqlInsert = " insert into JigMaster (jigid, toolname, serial, expire_date, flagdel, create_user, create_datetime,lamp,linename,model,partnumber) VALUES ('"
                                        + jigid + "','" + toolname + "','" + serial + "','" + expiredate + "',0,'" + user + "','" + sysdatetime + "','" + lamp + "','" + linename + "','" + model + "','"+partnumber+"')";
                    // Format with no arguments returns the text unchanged, but a brace in any
                    // submitted field makes it throw a FormatException.
                    sqlInsert = string.Format(sqlInsert);

                    string sqlUpadte = " update JigMaster SET toolname= '"+toolname+"',expire_date='"+expiredate+"', update_user='"+user+"', update_datetime= '"+sysdatetime+"',lamp='"+lamp+"',linename='"+linename+"',model='"+model+"',partnumber='"+partnumber+"' Where jigid= '"+jigid+"' and serial='"+serial+"'";
                    sqlUpadte = string.Format(sqlUpadte);

                    // If the insert's result text mentions a duplicate, the same data is written
                    // with the update instead, so the save still lands on the existing row.
                    if (statusaction == "I")
                    {
                        RetValue = fc.ExecSQLStatement(sqlInsert.ToString());

                        // ignore duplicate and update
                        if (RetValue.ToLower().IndexOf("duplicate") != -1)
                        {
                            RetValue = fc.ExecSQLStatement(sqlUpadte.ToString());
                        }
                    }
                    else
                    {
                        RetValue = fc.ExecSQLStatement(sqlUpadte.ToString());
                    }

                    // find equipment matching model, lamp and linename; if found then update its jig.
                    sqlCmd = string.Format(@" select * from EquipmentList as a inner join LineGroupMaster as b on a.linegroupid=b.linegroupid and a.partnumber=b.partnumber Where model='{0}' and lamp='{1}' and linename='{2}'", model, lamp, linename);
                    DataTable ds2 = fc.SQL_DataTable(sqlCmd);

                    if (ds2.Rows.Count > 0)
                    {
                        // Every matching equipment row is pointed at this jig, so one save can
                        // relink several machines.
                        foreach (DataRow row in ds2.Rows)
                        {
                            sqlUpadte = " update EquipmentList SET jigid='"+jigid+"',Update_user= '"+user+"',Update_Datetime= '"+sysdatetime+"' Where equid= '"+row["equid"].ToString()+"' ";
                            sqlUpadte = string.Format(sqlUpadte);
                            RetValue = fc.ExecSQLStatement(sqlUpadte.ToString());
                        }
                        statusaction = "U";
                    }
                    else
                    {
                        // not found equipmentlist then insert to equipmentlist
                        equid = clsControlUI.create_master_id("EquipmentList", "equid");
                        statusaction = "I";

                        // The new equipment row takes its part number and line group id from the
                        // submitted fields, not from the lookup.
                        sqlInsert = " insert into EquipmentList (equid, partnumber, linegroupid, jigid, flagdel, create_user, create_datetime) VALUES ('" + equid + "','" + partnumber + "','" + linegroupid + "','" + jigid + "',0,'" + user + "','" + sysdatetime + "')";
                        sqlInsert = string.Format(sqlInsert);

                        sqlUpadte = " update EquipmentList SET partnumber='" + partnumber + "', linegroupid= '" + linegroupid + "', jigid= '" + jigid + "',Update_user= '" + user + "',Update_Datetime= '" + sysdatetime + "' Where equid= '"+equid+"' ";
                        sqlUpadte = string.Format(sqlUpadte);

                        if (statusaction == "I")
                        {
                            RetValue = fc.ExecSQLStatement(sqlInsert.ToString());

                            // ignore duplicate and update
                            if (RetValue.ToLower().IndexOf("duplicate") != -1)
                            {
                                RetValue = fc.ExecSQLStatement(sqlUpadte.ToString());
                            }
                        }
                        else
                        {
                            RetValue = fc.ExecSQLStatement(sqlUpadte.ToString());
                        }
                    }

                   // closeconnection runs only when no exception occurs; on an exception the catch
                   // rethrows and the using block still disposes fc.
                   fc.closeconnection();
                }
                catch 
                {
                    throw;
                }
            }

            return RetValue;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("RegisterEquipment");
        }
    }
}
