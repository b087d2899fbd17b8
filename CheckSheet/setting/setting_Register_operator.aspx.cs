/*
 * Maintains approver registrations in mst_Approve through static web methods called from the
 * page's client script. save decodes a Base64, UTF-8, pipe-separated record and resolves the line
 * group, approval sequence, user position and email, approval level and any existing row from the
 * database, then inserts or updates. getdata pages through active rows ten at a time, getdataedit
 * loads one row for editing, and DeleteRow hides a row by setting flagdel to 1. Each method works
 * in its own FcSql.Function inside a using block.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using FcSql;
using System.Data.SqlClient;
using System.Web.Services;

namespace CheckSheet.setting
{
    public partial class Register_operator : System.Web.UI.Page
    {
        #region Webmethod

        [WebMethod(EnableSession = true)]
        public static string save(string parahd)
        {
            string Text = string.Empty;
            string approvelogid = string.Empty;
            string Check = string.Empty;
            string tcheck = string.Empty;
            string approvelevel = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            {
                // Fields by index are 0 inspection type, 1 approve type, 2 line group, 3 line
                // name, 4 part number, 5 employee id or code, 6 employee name, 7 authority id, 8
                // authority name, 10 position and 11 model. Index 9 is not read because the saving
                // user comes from the session. Decoding sits outside the try, so bad Base64 throws
                // straight to the caller.
                byte[] decbyte = Convert.FromBase64String(parahd);
                string paraarr = System.Text.Encoding.UTF8.GetString(decbyte);
                string[] arrpara = paraarr.Split('|');
                try
                {
                    // Each value has its single quotes doubled because it is pasted into SQL text
                    // between quotes, so A'B becomes A''B.
                    string inspectiontype = arrpara[0].ToString().Replace("'", "''");
                    string approvetype = arrpara[1].ToString().Replace("'", "''");
                    string linegroup = arrpara[2].ToString().Replace("'", "''");
                    string linename = arrpara[3].ToString().Replace("'", "''");

                    if (linename.IndexOf('(') != -1)
                    {
                        // The line name is cut at its first '(', so "L1(A)" becomes "L1" and "L1
                        // (A)" becomes "L1 " with the space kept. The cut value is what is matched
                        // and stored.
                        linename = linename.Substring(0, linename.IndexOf('('));
                    }
                    string partnumber = arrpara[4].ToString().Replace("'", "''");
                    string appemp = arrpara[5].ToString().Replace("'", "''");
                    string appempname = arrpara[6].ToString().Replace("'", "''");

                    string appauthorityid = arrpara[7].ToString().Replace("'", "''");
                    string appauthorityname = arrpara[8].ToString().Replace("'", "''");
                    string userid = Convert.ToString(System.Web.HttpContext.Current.Session["userid"]).Replace("'", "''");
                    string approveposition = arrpara[10].ToString().Replace("'", "''");

                    string model = arrpara[11].ToString().Replace("'", "''");
                    string approveposition_position = string.Empty;
                    string approveposition_email = string.Empty;
                    string approveseq = string.Empty;


                    // When LineGroupMaster has a row for this line name and model, its linegroupid
                    // replaces the one sent by the client; otherwise the client's value is kept.
                    string sqltext_x = string.Format("select linegroupid FROM  LineGroupMaster where linename='{0}' and model='{1}'  ", linename, model);
                    DataTable dtb_2 = fc.SQL_DataTable(sqltext_x.ToString());
                    if (dtb_2.Rows.Count > 0)
                    {
                        linegroup = dtb_2.Rows[0]["linegroupid"].ToString().Replace("'", "''");
                    }

                    //ตรวจสอบ Level สำหรับ ลำดับการอนุมัติ อ้างอิงตามลำดับอนุมัติ
                    sqltext_x = string.Format("select approve_seq FROM  mst_Approve where linename='{0}' and model='{1}' and inspectiontype='{2}' and approve_userid<>'{3}' ", linename, model, inspectiontype, appemp);
                    // Sequence is 2 when any approver other than appemp is already registered for
                    // the same line, model and inspection type, else 1. At this point appemp is
                    // still the raw value from the client, before it is turned into a userid
                    // below.
                    DataTable dtb_3 = fc.SQL_DataTable(sqltext_x.ToString());
                    if (dtb_3.Rows.Count > 0)
                    {
                        approveseq = "2";
                    }
                    else
                    {
                        approveseq = "1";
                    }


                    //**ค้นตำแหน่งและ Email ของรหัสพนักงาน โดยอ้างถึง ตำแหน่งและemail ใน Table users*//
                    string sqltext1 = string.Format("select userid, usercode, position, emailaddress  FROM   Users where userid='{0}' or usercode='{0}' ", appemp);
                    // Users is matched on either userid or usercode. The first row gives the
                    // position and email, and with no match both stay empty in the saved row.
                    DataTable dtb = fc.SQL_DataTable(sqltext1.ToString());
                   

                    if (dtb.Rows.Count > 0)
                    {
                        approveposition_position = dtb.Rows[0]["position"].ToString().Replace("'", "''");
                        approveposition_email = dtb.Rows[0]["emailaddress"].ToString().Replace("'", "''");
                    }


                    //ตรวจสอบว่ามีการลงทะเบียนแล้วหรือยัง
                    string xsql = string.Format("select approve_userid,approve_userid,approve_id from mst_Approve Where  approve_userid in (select userid from Users Where userid='{0}' or usercode='{0}')  ", appemp);
                    // The match is by user alone, not by line or inspection type. Saving an
                    // already registered user again therefore updates that user's first
                    // mst_Approve row, including one marked deleted, which the update revives
                    // through flagdel=0.
                    DataTable dtbapprove = fc.SQL_DataTable(xsql.ToString());
                    if (dtbapprove.Rows.Count > 0)
                    {
                        appemp = dtbapprove.Rows[0]["approve_userid"].ToString().Replace("'", "''");
                        approvelogid = dtbapprove.Rows[0]["approve_id"].ToString().Replace("'", "''");
                        tcheck = "U";
                    }
                    else
                    {

                        // A new registration stores the userid: when the client sent a usercode it
                        // is replaced here, otherwise appemp is kept as sent.
                        xsql = string.Format("select userid from Users Where  usercode='{0}' ", appemp);
                        dtbapprove = fc.SQL_DataTable(xsql.ToString());
                        if (dtbapprove.Rows.Count > 0)
                        {
                            appemp = dtbapprove.Rows[0]["userid"].ToString().Replace("'", "''");
                        }
                        tcheck = "I";
                        approvelogid = clsControlUI.create_master_id("mst_Approve", "approve_id");

                    }

                    //ค้นหา approve level 
                    xsql = string.Format("select approvallevel from mst_Approval_Level Where approvalid='{0}'", appauthorityid);
                    DataTable approval_level = fc.SQL_DataTable(xsql);
                    if (approval_level.Rows.Count > 0)
                    {
                        decimal level;
                        // The level is parsed as a decimal and written with invariant formatting,
                        // so the SQL text uses '.' as the separator, e.g. 1.5 and not 1,5. An
                        // unparsable value or a missing level row leaves it empty.
                        approvelevel = decimal.TryParse(approval_level.Rows[0]["approvallevel"].ToString(), out level)
                            ? level.ToString(System.Globalization.CultureInfo.InvariantCulture)
                            : string.Empty;
                    }

                    // Covers an existing row whose approve_id came back empty: a fresh id is
                    // created and the record is inserted instead.
                    if (approvelogid.Length == 0)
                    {
                        approvelogid = clsControlUI.create_master_id("mst_Approve", "approve_id");
                        tcheck = "I";
                    }


                    // The timestamp is formatted with en-US so the year is Gregorian and the
                    // layout fixed, whatever culture the server runs under.
                    string ct = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    Check = string.Format(" insert into mst_Approve (approve_id, approve_userid, approve_username, approve_position, approve_level, approve_email, approve_seq, inspectiontype, flagdel, create_user, create_datetime,linegroupid,linename,partnumber,approve_positionid) VALUES ('" + approvelogid + "','" + appemp + "','" + appempname + "','" + approveposition_position + "'," + approvelevel + ",'" + approveposition_email + "'," + approveseq + ",'" + inspectiontype + "',0,'" + userid + "','" + ct + "','" + linegroup + "','" + linename + "','" + partnumber + "','" + appauthorityid + "')");
                    string U_Check = string.Format(" update mst_Approve SET approve_userid='" + appemp + "', approve_username='" + appempname + "', approve_position='" + appauthorityname + "', approve_level=" + approvelevel + ", approve_email='" + approveposition_email + "', approve_seq=" + approveseq + ", inspectiontype='" + inspectiontype + "', flagdel=0,update_user='" + userid + "', update_datetime= '" + ct + "',linegroupid='" + linegroup + "',linename='" + linename + "',partnumber='" + partnumber + "',approve_positionid='" + appauthorityid + "'"
                            + "  Where approve_id= '" + approvelogid + "' ");

                    // A new registration is inserted first. When the returned text mentions
                    // "duplicate" in any letter case, the same record is written again as an
                    // update keyed on approvelogid.
                    if (tcheck == "I")
                    {
                        Text = fc.ExecSQLStatement(Check.ToString());
                        //เพิ่ม data=Add
                        //อ้างอิงเงื่อนไข อ้างอิง message sqlserver Same value text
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
                    // Rethrows unchanged, so a database error reaches the client call instead of
                    // being returned as text.
                    throw;
                }
            }
            return Text;
        }

        [WebMethod]
        public static string getdataedit(string approvelogid)
        {
            DataSet ds = new DataSet();

            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {
                    // Inner joins mean a row is returned only when its approval level, its
                    // inspection type and a LineGroupMaster row with the same line name and part
                    // number all exist.
                    string stext = string.Format("select c.inspectionid,c.inspectionname,a.linegroupid,a.linename,a.partnumber,approve_userid as empid,approve_username as empname,approve_positionid as approveid,approve_position as approvename,d.lamp,d.model from mst_Approve as a inner join mst_Approval_Level as b on a.approve_positionid=b.approvalid inner join mst_Inspection as c on a.inspectiontype=c.inspectionid inner join LineGroupMaster as d on a.linename=d.linename and a.partnumber=d.partnumber  Where a.approve_id='{0}'", (approvelogid ?? string.Empty).Replace("'", "''"));
                    ds = fc.SQL_DataSet(stext.ToString());
                    fc.closeconnection();
                }
                catch { }
            }

            // The result is the DataSet as XML. When the query fails or finds nothing, the client
            // gets the XML of an empty DataSet.
            return ds.GetXml();

        }
        [WebMethod]
        public static string getdata(string parahd, string currentpage)
        {
            DataSet ds = new DataSet();

            //Get First and Last iteam in Page_i
            int total = 10;
            string txtsearch = string.Empty;
            string y = string.Empty;
            string z = string.Empty;
            string RowNum = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                byte[] decbyte = Convert.FromBase64String(parahd);
                string paraarr = System.Text.Encoding.UTF8.GetString(decbyte);
                try
                {
                    int page;
                    int.TryParse(currentpage, out page);
                    // Rows are numbered newest create_datetime first and a page of 10 is cut out,
                    // so page 3 gives rows 21 to 30. An unparsable page leaves page at 0, which
                    // gives the range -9 to 0 and no rows. Only rows with flagdel=0 whose
                    // approve_userid is a Users userid appear.
                    string stext = string.Format("select * from (Select  ROW_NUMBER() OVER (order by a.create_datetime desc)  as RowNum,approve_id, approve_userid, approve_username, approve_position,usercode,c.model,c.lamp,c.linename from mst_Approve as a inner join Users as b on a.approve_userid = b.userid inner join LineGroupMaster as c on a.linename=c.linename and a.partnumber=c.partnumber  Where a.flagdel=0) as temp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", page, total);
                    ds = fc.SQL_DataSet(stext.ToString());
                    fc.closeconnection();
                }
                catch { }

            }

            return ds.GetXml();

        }

        [WebMethod]
        public static string DeleteRow(string approvelogid)
        {
            string Text = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            {
                try
                {

                    // This is a soft delete: the row stays in mst_Approve but getdata skips it. A
                    // later save for the same user finds the row and sets flagdel back to 0.
                    String Check = string.Format("update mst_Approve set flagdel=1 Where approve_id='{0}' ", (approvelogid ?? string.Empty).Replace("'", "''"));
                    Text = fc.ExecSQLStatement(Check.ToString());
                    fc.closeconnection();
                }
                catch
                {
                }

            }

            return Text;
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
