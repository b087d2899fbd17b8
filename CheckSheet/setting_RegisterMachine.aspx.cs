/*
 * Registers a machine and its equipment-list entry through one static web method called from the
 * page's client script. save decodes a Base64, UTF-8, pipe-separated record, then either finds the
 * machine by name or numbers a new one inside its line group, and writes MachineMaster. Only when
 * that write returns no text does it look up the line group id and write the EquipmentList row
 * linking machine, line group and part number. The order matters because the equipment row uses
 * the machine id settled in the first step.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using FcSql;
using System.Data.SqlClient;
using System.Web.Services;

namespace CheckSheet
{
    public partial class RegisterMachine : System.Web.UI.Page
    {

        #region Webmethod

        [WebMethod(EnableSession = true)]
        public static string save(string parahd)
        {
            string Text = string.Empty;
            string machineid = string.Empty;
            string equid = string.Empty;
            string Check = string.Empty;
            string tcheck = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                // Fields by index are 0 lamp, 1 line name, 2 model, 3 part number, 4 machine name
                // and 6 the value stored in machine_piz. Index 5 is skipped because the user comes
                // from the session.
                byte[] decbyte = Convert.FromBase64String(parahd);
                string paraarr = System.Text.Encoding.UTF8.GetString(decbyte);
                string[] arrpara = paraarr.Split('|');
                try
                {
                    string lamp = arrpara[0].ToString().Replace("'", "''");
                    string linename = arrpara[1].ToString().Replace("'", "''");
                    string model = arrpara[2].ToString().Replace("'", "''");
                    string parnumber = arrpara[3].ToString().Replace("'", "''");
                    string machineno = arrpara[4].ToString();
                    // Only &amp; is decoded, and then quotes are doubled for the SQL text, so
                    // "A&amp;B's" becomes "A&B''s".
                    machineno = machineno.Replace("&amp;", "&").Replace("'", "''");
                    string userid = Convert.ToString(System.Web.HttpContext.Current.Session["userid"]).Replace("'", "''");
                    string pznum = arrpara[6].ToString().Replace("'", "''");
                    string linegroupid = string.Empty;
                    string machineautoid = string.Empty;
                    string linegroupcode = string.Empty;

                    // A machine is matched by name alone across all lines. When found, its
                    // existing id is kept and its row updated, with linegroupcode taken from the
                    // first joined row.
                    String sss1 = string.Format("select a.machineid,b.linegroupid,b.linegroupcode from MachineMaster as a inner join LineGroupMaster as b on a.linegroupcode=b.linegroupcode Where a.machinename='{0}' ", machineno);

                    DataTable dtb = fc.SQL_DataTable(sss1);

                    if (dtb.Rows.Count > 0)
                    {
                        machineid = dtb.Rows[0]["machineid"].ToString().Replace("'", "''");
                        linegroupcode = dtb.Rows[0]["linegroupcode"].ToString().Replace("'", "''");
                        tcheck = "U";
                        machineautoid = machineid;
                    }
                    if (machineid.Length == 0)
                    {
                        // Row_Number counts the machines under each of the line's group codes, so
                        // max(num) is that count and the next number is one more: three machines
                        // under code X1 give 4. With no machines yet, the grouped query has no
                        // rows and numbering starts at 1.
                        string sqlstring = string.Format("select max(num) as numid,linegroupcode from (select Row_Number() over (Order by machineid) as num,linegroupcode from MachineMaster Where linegroupcode in (select linegroupcode from LineGroupMaster Where model='{0}' and lamp='{1}' and linename='{2}')) as temp group by linegroupcode ", model, lamp, linename);
                        DataTable dtb_a = fc.SQL_DataTable(sqlstring.ToString());
                        if (dtb_a.Rows.Count == 0)
                        {
                            machineid = "1";
                        }
                        else
                        {
                            foreach (DataRow dr in dtb_a.Rows)
                            {
                                if (dr[0].ToString() == "")
                                {
                                    machineid = "1";
                                }
                                else
                                {
                                    machineid = (int.Parse(dr[0].ToString()) + 1).ToString();
                                }

                            }

                        }

                        if (dtb_a.Rows.Count > 0)
                        {
                            linegroupcode = dtb_a.Rows[0]["linegroupcode"].ToString().Replace("'", "''");
                        }
                        else // the line's first machine: the code of the line itself
                        {
                            // This lookup uses its own parameterised connection from the
                            // ConnectionStringMaster setting, so the raw fields are passed without
                            // quote doubling. When no line matches, ExecuteScalar yields null,
                            // Convert.ToString turns it into an empty string, and the code is
                            // empty.
                            using (SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString))
                            using (SqlCommand cmd = new SqlCommand("select linegroupcode from LineGroupMaster Where model=@model and lamp=@lamp and linename=@linename", cn))
                            {
                                cmd.Parameters.AddWithValue("@model", arrpara[2]); cmd.Parameters.AddWithValue("@lamp", arrpara[0]); cmd.Parameters.AddWithValue("@linename", arrpara[1]);
                                cn.Open(); linegroupcode = Convert.ToString(cmd.ExecuteScalar()).Replace("'", "''");
                            }
                        }



                        // The machine id is the line group code followed by the number, so X1 and
                        // 4 give X14.
                        machineautoid = linegroupcode + machineid;
                        tcheck = "I";
                    }


                    // en-US fixes the Gregorian year in the stored timestamp.
                    string ct = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));


                    Check = string.Format(" insert into MachineMaster (machineid, machinename, flagdel, create_user, create_datetime,machine_piz,linegroupcode) VALUES ('" + machineautoid + "','" + machineno + "',0,'" + userid + "','" + ct + "','" + pznum + "','" + linegroupcode + "')");
                    string U_Check = string.Format(" update MachineMaster SET machinename= '" + machineno + "',update_user='" + userid + "', update_datetime= '" + ct + "',machine_piz='" + pznum + "',linegroupcode='" + linegroupcode + "'"
                            + "  Where machineid= '" + machineautoid + "' ");
                    // New machines are inserted and existing ones updated. An insert result
                    // mentioning "duplicate" is retried as an update on the same machine id.
                    if (tcheck == "I")
                    {
                        Text = fc.ExecSQLStatement(Check.ToString());
                        //เพิ่ม data=Add
                        //อ้างอิงเงื่อนไข อ้างอิง message sqlserver Same value text
                        if (Text.ToLower().IndexOf("duplicate")!=-1)
                        {
                            Text = fc.ExecSQLStatement(U_Check.ToString());
                        }
                    }
                    else
                    {

                        Text = fc.ExecSQLStatement(U_Check.ToString());
                    }
                    if (Text.Length > 0) return Text; // the machine was not saved: its error is the answer, and no equipment row is made

                    // The line group id comes from model, lamp and line name. With no match it
                    // stays empty and is written empty into the equipment row.
                    string sss2 = string.Format("select linegroupid from LineGroupMaster Where model='{0}' and lamp='{1}' and linename='{2}' ", model, lamp, linename);
                    DataTable dtb2 = fc.SQL_DataTable(sss2.ToString());

                    if (dtb2.Rows.Count > 0)
                    {
                        linegroupid = dtb2.Rows[0]["linegroupid"].ToString().Replace("'", "''");

                    }

                    // An equipment row for this machine, line group and part number supplies its
                    // equid, so the same entry is rewritten instead of numbered again.
                    sss2 = string.Format("select equid,linegroupid,partnumber from EquipmentList Where machineid='{0}' and linegroupid='{1}' and partnumber='{2}' ", machineautoid, linegroupid, parnumber);

                    dtb2 = fc.SQL_DataTable(sss2.ToString());
                    if (dtb2.Rows.Count > 0)
                    {
                        equid = dtb2.Rows[0]["equid"].ToString().Replace("'", "''");
                    }

                    if (equid.Length == 0)
                    {
                        string newequid = string.Empty;




                        // A new equid is the largest numeric equid plus one, so 41 gives 42. On an
                        // empty table max returns a single null row, which is read as an empty
                        // string, so numbering starts at 1.
                        string sqlstring1 = string.Format(" select max(convert(real,equid)) as id from EquipmentList ");
                        DataTable dtb_a = fc.SQL_DataTable(sqlstring1.ToString());
                        if (dtb_a.Rows.Count == 0)
                        {
                            newequid = "1";
                        }
                        else
                        {
                            foreach (DataRow dr in dtb_a.Rows)
                            {
                                if (dr[0].ToString() == "")
                                {
                                    newequid = "1";
                                }
                                else
                                {
                                    newequid = (int.Parse(dr[0].ToString()) + 1).ToString();
                                }

                            }

                        }

                        equid = newequid;
                    }

                    Check = string.Format(" insert into EquipmentList (equid, partnumber, linegroupid, machineid, flagdel, create_user, create_datetime) VALUES ('" + equid + "','" + parnumber + "','" + linegroupid + "','" + machineautoid + "',0,'" + userid + "','" + ct + "')");
                    U_Check = string.Format(" update EquipmentList SET partnumber='" + parnumber + "', linegroupid= '" + linegroupid + "', machineid= '" + machineautoid + "',Update_user= '" + userid + "',Update_Datetime= '" + ct + "' Where equid= '" + equid + "' ");
                    // The insert is tried whether or not an equid was found. Only a result
                    // mentioning "duplicate" leads to the update, which rewrites the part number,
                    // line group and machine for that equid.
                    Text = fc.ExecSQLStatement(Check.ToString());
                    if (Text.ToLower().IndexOf("duplicate") != -1)
                    {
                        Text = fc.ExecSQLStatement(U_Check.ToString());
                    }

                    fc.closeconnection();
                }
                catch
                {
                    // Rethrows unchanged, so a failure reaches the caller instead of being
                    // returned as text.
                    throw;
                }
            }
            // On success, the value returned is the result text of the EquipmentList statement.
            return Text;
        }




        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
        #endregion


        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
