/*
 * Registers production lines in LineGroupMaster through static web methods used by the page's
 * client script. save decodes a Base64, UTF-8, pipe-separated record, derives a line group code
 * from the model and reuses or creates the line and lamp ids, then inserts or updates. getdata
 * pages through rows with flagdel=0 ten at a time, and DeleteRow marks one line and part number as
 * deleted.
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
    public partial class RegisterLine : System.Web.UI.Page
    {

        #region Webmethod

        [WebMethod]
        public static string getdata(string parahd, string currentpage)
        {
            DataSet ds = new DataSet();
            //Get First and Last iteam in Page_i
            int pagesize = 10;
            string txtsearch = string.Empty;
            string RowNum = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                byte[] decbyte = Convert.FromBase64String(parahd);
                string paraarr = System.Text.Encoding.UTF8.GetString(decbyte);
                try
                {
                    int page;
                    int.TryParse(currentpage, out page);
                    // Page p covers rows (p-1)*10+1 to p*10 in newest-first order, so page 2 is
                    // rows 11 to 20. An unparsable page gives 0 and an empty result.
                    string stext = string.Format("select * from (Select  ROW_NUMBER() OVER (order by create_datetime desc)  as RowNum, linegroupid,linename,partnumber,model,linegroupcode,lamp,lampid from LineGroupMaster  Where flagdel=0) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", page, pagesize);
                    ds = fc.SQL_DataSet(stext.ToString());
                    fc.closeconnection();
                }
                catch { }
            }

            return ds.GetXml();

        }
        [WebMethod(EnableSession = true)]
        public static string save(string parahd)
        {
            string Text = string.Empty;
            string linegroupid = string.Empty;
            string Check = string.Empty;
            string tcheck = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                // Fields by index are 0 lamp, 1 line name, 2 model, 3 part number and 5 the value
                // stored in linegroup_piz. Index 4 is skipped because the user comes from the
                // session. Invalid Base64 throws before the try.
                byte[] decbyte = Convert.FromBase64String(parahd);
                string paraarr = System.Text.Encoding.UTF8.GetString(decbyte);
                string[] arrpara = paraarr.Split('|');
                try
                {

                    string lamp = arrpara[0].ToString().Replace("'", "''");
                    string linename = arrpara[1].ToString().Replace("'", "''");
                    string model = arrpara[2].ToString().Replace("'", "''");
                    string partnumber = arrpara[3].ToString().Replace("'", "''");
                    string userid = Convert.ToString(System.Web.HttpContext.Current.Session["userid"]).Replace("'", "''");
                    string pznum = arrpara[5].ToString().Replace("'", "''");
                    string tlinegroup = string.Empty;
                    string linegroup = string.Empty;
                    string lampid = string.Empty;

                    // The line group code is the second space-separated word of the model, taken
                    // after quote doubling. "ABC X1 Z" gives "X1", "ABC " gives an empty code, and
                    // a model with no space leaves the code empty.
                    if (model.IndexOf(' ') != -1)
                    {
                    try {
                            string[] arr_lin = model.Split(' ');
                            tlinegroup = arr_lin[1].ToString();
                        }
                    catch { }

                    }
                // An existing line is found by model and lamp only, not by line name, so saving
                // another line name for the same model and lamp rewrites that row. Rows marked
                // deleted are found too, and the update sets flagdel back to 0.
                String sss1 = string.Format("select linegroupid from LineGroupMaster Where model='{0}' and lamp='{1}' ", model, lamp);
                DataTable dtb = fc.SQL_DataTable(sss1.ToString());
                if (dtb.Rows.Count > 0)
                {
                    linegroupid = dtb.Rows[0]["linegroupid"].ToString().Replace("'", "''");
                    tcheck = "U";
                }
                else
                {
                    tcheck = "I";
                    linegroupid = clsControlUI.create_master_id("LineGroupMaster", "linegroupid");
                }

                // All rows with the same lamp share one lampid: the first existing one is reused,
                // and only a lamp not yet in the table gets a new id.
                sss1 = string.Format("select lampid from LineGroupMaster Where lamp='{0}' ", lamp);
                     dtb = fc.SQL_DataTable(sss1.ToString());
                    if (dtb.Rows.Count > 0)
                    {
                        lampid = dtb.Rows[0]["lampid"].ToString().Replace("'", "''");
                    }
                    else
                    {
                        lampid = clsControlUI.create_master_id("LineGroupMaster", "lampid");
                    }



                    // en-US keeps the year Gregorian in the stored timestamp, regardless of the
                    // server's culture.
                    string ct = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                Check = string.Format(" insert into LineGroupMaster (linegroupid,linegroupcode, linename,model,partnumber, flagdel, create_user, create_datetime,linegroup_piz,lampid,lamp) VALUES ('" + linegroupid + "','" + tlinegroup + "','" + linename + "','" + model + "','"
                        + partnumber + "',0,'" + userid + "','" + ct + "','" + pznum + "','" + lampid + "','" + lamp + "')");
                string U_Check = string.Format(" update LineGroupMaster SET linegroupcode='" + tlinegroup + "', linename= '" + linename + "',model='" + model + "',partnumber='" + partnumber
                        + "', flagdel=0, update_user='" + userid + "', update_datetime= '" + ct + "',linegroup_piz='" + pznum + "',lampid='" + lampid + "',lamp='" + lamp + "'"
                        + "  Where linegroupid= '" + linegroupid + "' ");
                    // New lines are inserted. A result mentioning "duplicate" makes the same
                    // values go out as an update keyed on linegroupid.
                    if (tcheck == "I")
                    {
                        Text = fc.ExecSQLStatement(Check.ToString());
                        if (Text.ToLower().IndexOf("duplicate") != -1)
                        {
                             Text = fc.ExecSQLStatement(U_Check.ToString());
                        }
                    }
                    else
                    {
                        Text = fc.ExecSQLStatement(U_Check.ToString());
                    }
                    fc.closeconnection();
                }
                catch
                {
                }
            }
            return Text;
        }


        [WebMethod]
        public static string DeleteRow(string linegroupid,string partnumber)
        {
            string Text = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {

                    // Soft delete of the rows with this line group id and part number; getdata
                    // then filters them out through flagdel=0.
                    String Check = string.Format("update LineGroupMaster set flagdel=1 Where linegroupid='{0}' and partnumber='{1}'", (linegroupid ?? string.Empty).Replace("'", "''"), (partnumber ?? string.Empty).Replace("'", "''"));
                    Text = fc.ExecSQLStatement(Check.ToString());
                    fc.closeconnection();
                }
                catch
                {
                }

            }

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
