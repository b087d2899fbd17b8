/*
 * Imports jigs into JigMaster from the first worksheet of an uploaded Excel file, one jig per row
 * that has a line name. The upload handler saves the posted file under a timestamped name in the
 * Uploads folder and passes its full path to _fSort. _fSort reads Sheet1 through the Jet OLE DB
 * provider into a DataTable. It takes the next jig id once, as one more than the largest numeric
 * jigid, then increments it locally for each imported row. For each row it removes any jig with
 * the same tool name and serial, looks up the line group's part number, and inserts the jig,
 * updating by jigid instead when the insert reports a duplicate.
 */
using FcSql;
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CheckSheet.setting
{
    public class Upload_jig_CSV : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected Label lbl_upload;
        protected AjaxControlToolkit.AsyncFileUpload AsyncFileUpload2;

        /// <summary>
        /// Virtual path that Server.MapPath turns into the physical folder the upload is saved in.
        /// </summary>
        protected string UploadFolderPath = "~/Uploads/";
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal built by
        /// concatenation, e.g. O'Neil becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private void _fSort(string _file)
        {
            ArrayList arrList = new ArrayList();
            ArrayList arrList_Rowid = new ArrayList();
            string loginID = string.Empty;
            string XlsPath = _file;
            // Excel 8.0 in Extended Properties makes Jet read the file as a workbook; with no HDR
            // setting the first sheet row is taken as column headers, so data starts on the second
            // row.
            string connectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + XlsPath + ";Extended Properties='Excel 8.0;'";
            string filepath = System.IO.Path.GetDirectoryName(XlsPath);
            string filename = System.IO.Path.GetFileName(XlsPath);
            // Only the worksheet named Sheet1 is read; a workbook without it makes Fill throw.
            string sql = "select * from [Sheet1$]";
            OleDbConnection objConn = new OleDbConnection(connectionString);
            OleDbDataAdapter sqlAdapter = new OleDbDataAdapter(sql, objConn);
            DataTable dt = new DataTable();
            // Fill opens and closes the connection itself, which is why objConn is never opened
            // here.
            sqlAdapter.Fill(dt);

            ArrayList arrList_model = new ArrayList();
            string excute_result = string.Empty;
            string _jigid = string.Empty;
            string _equid = string.Empty;


            using (FcSql.Function fc = new FcSql.Function())
            //使用using的语法，直接释放占用资源
            {
                string id = string.Empty;
                try
                {
                    string getid = string.Empty;
                    // max over jigid converted to real gives the highest numeric id; on an empty
                    // table the aggregate still returns one row holding NULL, which ToString turns
                    // into an empty string, handled below.
                    string sqlstr4 = string.Format(" select max(convert(real,jigid)) as id from JigMaster ");
                    DataTable tb5 = fc.SQL_DataTable(sqlstr4.ToString());
                    if (tb5.Rows.Count == 0)
                    {
                        getid = "1";
                    }
                    else
                    {
                        foreach (DataRow row in tb5.Rows)
                        {
                            if (row[0].ToString() == "")
                            {
                                getid = "1";
                            }
                            else
                            {
                                // e.g. a current maximum of 41 gives the first new jig the id 42.
                                getid = (int.Parse(row[0].ToString()) + 1).ToString();
                            }
                        }
                    }
                    id = getid;
                }
                catch
                {
                }

                // Columns are taken by position: lamp, line name, model, tool name, serial, expire
                // date.
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        string _lamp = SqlText(row[0].ToString());
                        string _linename = SqlText(row[1].ToString());

                        // Rows with an empty line name are skipped and do not consume an id.
                        if (_linename.Length > 0)
                        {
                            string _model = SqlText(row[2].ToString());
                            string _tool = SqlText(row[3].ToString());
                            string _serial = SqlText(row[4].ToString());
                            string _date = SqlText(row[5].ToString());
                            // Session userid must be set; if it is missing, ToString throws and
                            // the import stops.
                            string loginUser = SqlText(Session["userid"].ToString());


                            // Deleting any jig with the same tool name and serial first means that
                            // re-uploading a sheet replaces that jig under a new id instead of
                            // keeping both.
                            string sqlstr = string.Format("delete from JigMaster Where  toolname='{0}' and serial='{1}' ", _tool, _serial);
                            string ret = fc.ExecSQLStatement(sqlstr);
                            // ExecSQLStatement reports failure as a non-empty string rather than
                            // throwing, so an error here stops the whole import, and earlier rows
                            // stay written.
                            if (ret.Length > 0) throw new Exception(ret);

                            string _LineGroupID = string.Empty;
                            string _pn = string.Empty;
                            // Only the first matching line group is used; with no match, the line
                            // group id and part number stay empty and the jig is stored with an
                            // empty part number.
                            string sqlstr2 = string.Format("select linename,partnumber,linegroupid from LineGroupMaster Where linename='{0}' and model='{1}' and lamp='{2}'", _linename, _model, _lamp);
                            DataTable tb2 = fc.SQL_DataTable(sqlstr2.ToString());
                            if (tb2.Rows.Count > 0)
                            {
                                _LineGroupID = SqlText(tb2.Rows[0]["linegroupid"].ToString());
                                _pn = SqlText(tb2.Rows[0]["partnumber"].ToString());
                            }


                            // Format and culture are fixed so the stored timestamp text does not
                            // depend on the server's culture settings.
                            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                            string sqlstr0;
                            sqlstr0 = " insert into JigMaster (jigid, toolname, serial, expire_date, flagdel, create_user, create_datetime,lamp,linename,model,partnumber) VALUES ('"
                               + id + "','"
                               + _tool + "','"
                               + _serial + "','"
                               + _date + "',"
                               + 0 + ",'"
                               + loginUser + "','"
                               + time + "','"
                               + _lamp + "','"
                               + _linename + "','"
                               + _model + "','"
                               + _pn + "')";

                            string sqlstr1;
                            sqlstr1 = " update JigMaster SET toolname='"
                                + _tool + "', serial='"
                                + _serial + "', expire_date='"
                                + _date + "',update_user='"
                                + loginUser + "',update_datetime='"
                                + time + "',lamp='"
                                + _lamp + "',linename='"
                                + _linename + "',model='"
                                + _model + "',partnumber='"
                                + _pn + "'  Where jigid= '" + id + "' "; ;

                            excute_result = fc.ExecSQLStatement(sqlstr0.ToString());
                            // When the insert's message contains "duplicate", the row with this
                            // jigid is updated instead.
                            if (excute_result.ToLower().IndexOf("duplicate") != -1)
                            {
                                //重複時更新資料
                                excute_result = fc.ExecSQLStatement(sqlstr1.ToString());
                            }



                            //建立設備並綁定治具
                            _equid = string.Empty;
                            // Finds equipment on the same line group and part number so the jig
                            // can be bound to it; only the first match is taken, and with none,
                            // equid stays empty.
                            sqlstr2 = string.Format("select equid, jigid,linegroupid,partnumber from EquipmentList Where  linegroupid='{0}' and partnumber='{1}' ", _LineGroupID, _pn);
                            tb2 = fc.SQL_DataTable(sqlstr2.ToString());
                            if (tb2.Rows.Count > 0)
                            {
                                _equid = SqlText(tb2.Rows[0]["equid"].ToString());
                            }

                            sqlstr1 = " update EquipmentList SET jigid='"
                               + id + "'  Where equid= '" + _equid + "' "; ;

                            excute_result = fc.ExecSQLStatement(sqlstr0.ToString());
                            if (excute_result.ToLower().IndexOf("duplicate") != -1)
                            {
                                //重複時更新資料
                                excute_result = fc.ExecSQLStatement(sqlstr1.ToString());
                            }
                            // Any error text left from the last statement stops the import through
                            // the rethrowing catch; rows already processed are not undone.
                            if (excute_result.Length > 0) throw new Exception(excute_result);

                            // Each imported row gets the following id, so three rows starting at
                            // 42 use 42, 43 and 44.
                            id = (int.Parse(id) + 1).ToString();
                            fc.closeconnection();
                        }
                    }
                    catch { throw; }

                }
            }
        }

        /// <summary>
        /// Saves the upload under "machine_" followed by a yyyyMMddHHmmss stamp, with no extension,
        /// then imports it right away.
        /// </summary>
        protected void AsyncFileUpload1_UploadComplete(object sender, AjaxControlToolkit.AsyncFileUploadEventArgs e)
        {
            string DateTimeString = "machine_" + DateTime.Now.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));
            AsyncFileUpload2.SaveAs(Server.MapPath(UploadFolderPath) + DateTimeString);
            // MapPath on the relative "Uploads" resolves under this page's setting folder;
            // removing "\setting" points it at the root Uploads folder used by SaveAs, so _fSort
            // gets the saved file.
            string proPath = Server.MapPath("Uploads").Replace(@"\setting", "");
            _fSort(proPath + "\\" + DateTimeString);
        }
    }
}
