/*
 * Imports line groups into LineGroupMaster from the first worksheet of an uploaded Excel file. The
 * upload handler saves the file under a timestamped name and passes its path to _fSort. _fSort
 * reads Sheet1 through Jet OLE DB and handles each row that has a lamp value. For each such row it
 * reuses the existing line group id for the same code, model and lamp, and the existing lamp id
 * for the same lamp. When either id is missing, clsControlUI.create_master_id supplies a new one.
 * The row is then inserted, or updated by linegroupid when the insert reports a duplicate.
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
    public class Upload_linegroup_CSV : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected Label lbl_upload;
        protected AjaxControlToolkit.AsyncFileUpload AsyncFileUpload2;

        protected string UploadFolderPath = "~/Uploads/";
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Doubles single quotes so values fit inside quoted SQL literals, e.g. A'B becomes A''B;
        /// null is returned as is.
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
            string connectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + XlsPath + ";Extended Properties='Excel 8.0;'";
            string filepath = System.IO.Path.GetDirectoryName(XlsPath);
            string filename = System.IO.Path.GetFileName(XlsPath);
            string sql = "select * from [Sheet1$]";
            OleDbConnection objConn = new OleDbConnection(connectionString);
            OleDbDataAdapter sqlAdapter = new OleDbDataAdapter(sql, objConn);
            DataTable dt = new DataTable();
            // Fill opens and closes the connection itself; the first sheet row is read as headers.
            sqlAdapter.Fill(dt);

            ArrayList arrList_model = new ArrayList();
            string excute_result = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            //使用using的语法，直接释放占用资源
            {
                // Columns are taken by position: lamp, line group code, line name, model, part
                // number.
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        string _linegroupid = string.Empty;
                        string _lamp = SqlText(row[0].ToString());

                        // Rows with an empty lamp are skipped.
                        if (_lamp.Length > 0)
                        {
                            string _linegroupcode = SqlText(row[1].ToString());
                            string _linename = SqlText(row[2].ToString());
                            string _model = SqlText(row[3].ToString());
                            string _pn = SqlText(row[4].ToString());
                            string _lampid = string.Empty;
                            // Session userid must be set, otherwise ToString throws and the import
                            // stops.
                            string loginUser = SqlText(Session["userid"].ToString());
                            // Matching on code, model and lamp lets a re-upload update an existing
                            // line group instead of adding another.
                            string sqlstr2 = string.Format("select linegroupid from LineGroupMaster Where linegroupcode='{0}' and model='{1}' and lamp='{2}' ", _linegroupcode, _model, _lamp);
                            DataTable tb2 = fc.SQL_DataTable(sqlstr2.ToString());
                            if (tb2.Rows.Count > 0)
                            {
                                _linegroupid = SqlText(tb2.Rows[0]["linegroupid"].ToString());
                            }

                            // Every line group of one lamp carries the same lamp id, so the first
                            // row found for the lamp supplies it.
                            sqlstr2 = string.Format("select lampid from LineGroupMaster Where lamp='{0}' ", _lamp);
                            tb2 = fc.SQL_DataTable(sqlstr2.ToString());
                            if (tb2.Rows.Count > 0)
                            {
                                _lampid = SqlText(tb2.Rows[0]["lampid"].ToString());
                            }

                            // A lamp seen for the first time gets a new lamp id from
                            // create_master_id for the named table and column.
                            if (_lampid.Length == 0)
                            {
                                _lampid = clsControlUI.create_master_id("LineGroupMaster", "lampid");
                            }

                            // A new line group id is created only when no row matched code, model
                            // and lamp.
                            if (_linegroupid.Length == 0)
                            {
                                _linegroupid = clsControlUI.create_master_id("LineGroupMaster", "linegroupid");
                            }
                            // Fixed format and en-US culture keep the timestamp text independent
                            // of server settings.
                            string time = (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                            string sqlstr0;
                            sqlstr0 = " insert into LineGroupMaster (linegroupid,linegroupcode, linename, flagdel, create_user, create_datetime,partnumber,model,lamp,lampid) VALUES ('"
                               + _linegroupid + "','"
                               + _linegroupcode + "','"
                               + _linename + "',"
                               + 0 + ",'"
                               + loginUser + "','"
                               + time + "','"
                               + _pn + "','"
                               + _model + "','"
                               + _lamp + "','"
                               + _lampid + "')";

                            string sqlstr1;
                            sqlstr1 = " update LineGroupMaster SET linename= '"
                                + _linename + "',update_user='"
                                + loginUser + "', update_datetime= '"
                                + time + "',partnumber='"
                                + _pn + "',model='"
                                + _model + "',linegroupcode='"
                                + _linegroupcode + "',lamp='"
                                + _lamp + "',lampid='"
                                + _lampid + "'  Where linegroupid= '" + _linegroupid + "' "; ;

                            excute_result = fc.ExecSQLStatement(sqlstr0.ToString());
                            // A "duplicate" message from the insert switches to updating the row
                            // with this linegroupid, which also rewrites its code, model, lamp and
                            // lamp id.
                            if (excute_result.ToLower().IndexOf("duplicate") != -1)
                            {
                                //重複時更新資料
                                excute_result = fc.ExecSQLStatement(sqlstr1.ToString());

                            }
                            // ExecSQLStatement returns error text rather than throwing, so a
                            // non-empty result stops the import, leaving earlier rows written.
                            if (excute_result.Length > 0) throw new Exception(excute_result);
                            fc.closeconnection();
                        }
                    }
                    catch { throw; }

                }
            }
        }

        protected void AsyncFileUpload1_UploadComplete(object sender, AjaxControlToolkit.AsyncFileUploadEventArgs e)
        {
            // The saved file is named "linegroup_" followed by a yyyyMMddHHmmss stamp, with no
            // extension.
            string DateTimeString = "linegroup_" + DateTime.Now.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));
            AsyncFileUpload2.SaveAs(Server.MapPath(UploadFolderPath) + DateTimeString);
            // Stripping "\setting" from the mapped path points it at the root Uploads folder used
            // by SaveAs, so _fSort opens the file just saved.
            string proPath = Server.MapPath("Uploads").Replace(@"\setting", "");
            _fSort(proPath + "\\" + DateTimeString);
        }
    }

}
