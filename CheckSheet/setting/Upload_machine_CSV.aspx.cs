/*
 * Imports machines into MachineMaster from the first worksheet of an uploaded Excel file and links
 * each one to an EquipmentList entry. The upload handler saves the file under a timestamped name
 * and passes its path to _fSort, which reads Sheet1 through Jet OLE DB. For each row with a lamp,
 * _fSort finds the line group for the lamp, model and line name. It builds a machine id from the
 * line group code plus a running number and upserts the machine. It then reuses the equipment
 * already tied to that machine, line group and part number, or takes the next numeric equid, and
 * upserts the EquipmentList row. Both upserts try an insert first and update when a duplicate is
 * reported.
 */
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
using FcSql;

namespace CheckSheet.setting
{
    public class Upload_machine_CSV : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected Label lbl_upload;
        protected AjaxControlToolkit.AsyncFileUpload AsyncFileUpload2;

        /// <summary>
        /// Virtual path that Server.MapPath turns into the folder where the upload is saved.
        /// </summary>
        protected string UploadFolderPath = "~/Uploads/";
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a quoted SQL literal built by
        /// concatenation; null is returned unchanged.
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
            // Fill opens and closes the connection itself; with no HDR setting, the first sheet
            // row is read as headers.
            sqlAdapter.Fill(dt);

            ArrayList arrList_model = new ArrayList();
            string excute_result = string.Empty;
            string _equid = string.Empty;
            string machineid = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            //使用using的语法，直接释放占用资源
            {
                // Columns are taken by position: lamp, line name, model, machine name.
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        string _lamp = SqlText(row[0].ToString());
                        string _linename = SqlText(row[1].ToString());

                        // Rows with an empty lamp are skipped.
                        if (_lamp.Length > 0)
                        {
                            string _model = SqlText(row[2].ToString());
                            string _machinename = SqlText(row[3].ToString());
                            // Machine names holding the HTML entity "&amp;" are stored with a
                            // plain ampersand instead.
                            _machinename = _machinename.Replace("&amp;", "&");
                            string loginUser = SqlText(Session["userid"].ToString());
                            // machine_piz is written as empty text in both the insert and the
                            // update.
                            string _machine_piz = "";
                            string _LineGroupID = string.Empty;
                            string _pn = string.Empty;
                            string _linegroupcode = string.Empty;

                            // The first matching line group supplies the line group id, part
                            // number and code; with no match, all three stay empty.
                            string sqlstr2 = string.Format("select linegroupid,partnumber,linegroupcode from LineGroupMaster Where lamp='{0}' and model='{1}' and linename='{2}' ", _lamp, _model, _linename);
                            DataTable tb2 = fc.SQL_DataTable(sqlstr2.ToString());

                            if (tb2.Rows.Count > 0)
                            {
                                _LineGroupID = SqlText(tb2.Rows[0]["linegroupid"].ToString());
                                _pn = SqlText(tb2.Rows[0]["partnumber"].ToString());
                                _linegroupcode = SqlText(tb2.Rows[0]["linegroupcode"].ToString());
                            }
                            string ls_id = string.Empty;
                            // Numbers all machines in the line groups matching model, lamp and
                            // line name in machineid order, then takes the highest number per line
                            // group code. When all of those machines share one code, this equals
                            // their count, so 3 existing machines give 3 and the new suffix 4.
                            sqlstr2 = string.Format("select max(num) as numid,linegroupcode from (select Row_Number() over (Order by machineid) as num,linegroupcode from MachineMaster Where linegroupcode in (select linegroupcode from LineGroupMaster Where model='{0}' and lamp='{1}' and linename='{2}')) as temp group by linegroupcode ", _model, _lamp, _linename);
                            DataTable tb = fc.SQL_DataTable(sqlstr2.ToString());
                            if (tb.Rows.Count <= 0)
                            {
                                // With no existing machines in the matching line groups, numbering
                                // starts at 1.
                                ls_id = "1";
                            }
                            else
                            {
                                // If several line group codes come back, the value from the last
                                // row is the one kept.
                                foreach (DataRow row1 in tb.Rows)
                                {
                                    if (row1[0].ToString() == "")
                                    {
                                        ls_id = "1";
                                    }
                                    else
                                    {
                                        ls_id = (int.Parse(row1[0].ToString()) + 1).ToString();
                                    }
                                }
                            }

                            if (tb.Rows.Count > 0)
                            {
                                // When existing machines were found, the code from the first
                                // result row replaces the one from the line group lookup.
                                _linegroupcode = SqlText(tb.Rows[0]["linegroupcode"].ToString());
                            }

                            // The code and the suffix are joined with no separator, e.g. code L01
                            // with suffix 4 gives machine id L014.
                            machineid = _linegroupcode + ls_id;

                            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                            string sqlstr0;
                            sqlstr0 = " insert into MachineMaster (linegroupcode,machineid, machinename, flagdel, create_user, create_datetime,machine_piz) VALUES ('"
                               + _linegroupcode + "','"
                               + machineid + "','"
                               + _machinename + "',"
                               + 0 + ",'"
                               + loginUser + "','"
                               + time + "','"
                               + _machine_piz + "')";

                            string sqlstr1;
                            sqlstr1 = " update MachineMaster SET machinename= '"
                                + _machinename + "',update_user='"
                                + loginUser + "', update_datetime= '"
                                + time + "',machine_piz='"
                                + _machine_piz + "',linegroupcode='"
                                + _linegroupcode + "' Where machineid= '" + machineid + "' "; ;

                            // A "duplicate" message from the insert switches to updating the
                            // machine with this machineid.
                            excute_result = fc.ExecSQLStatement(sqlstr0.ToString());
                            if (excute_result.ToLower().IndexOf("duplicate") != -1)
                            {
                                //重複時更新資料
                                excute_result = fc.ExecSQLStatement(sqlstr1.ToString());
                            }
                            // ExecSQLStatement returns error text instead of throwing, so a
                            // non-empty result stops the import; earlier rows stay written.
                            if (excute_result.Length > 0) throw new Exception(excute_result);

                            string _equipment_id = "";
                            // Equipment already tied to this machine, line group and part number
                            // is reused, so a re-upload updates it instead of adding another.
                            sqlstr2 = string.Format("select equid,linegroupid,partnumber from EquipmentList Where machineid='{0}' and linegroupid='{1}' and partnumber='{2}' ", machineid, _LineGroupID, _pn);
                            tb2 = fc.SQL_DataTable(sqlstr2.ToString());

                            if (tb2.Rows.Count > 0)
                            {
                                _equipment_id = SqlText(tb2.Rows[0]["equid"].ToString());
                            }

                            if (_equipment_id.Length == 0)
                            {
                                string getid = string.Empty;
                                // The next equid is one more than the largest numeric equid. On an
                                // empty table the aggregate returns NULL, which reads as an empty
                                // string, so numbering starts at 1.
                                string sqlstr4 = string.Format(" select max(convert(real,equid)) as id from EquipmentList ");
                                DataTable tb5 = fc.SQL_DataTable(sqlstr4.ToString());
                                if (tb5.Rows.Count == 0)
                                {
                                    getid = "1";
                                }
                                else
                                {
                                    foreach (DataRow row0 in tb5.Rows)
                                    {
                                        if (row0[0].ToString() == "")
                                        {
                                            getid = "1";
                                        }
                                        else
                                        {
                                            // e.g. a current maximum equid of 120 gives the new
                                            // equipment 121.
                                            getid = (int.Parse(row0[0].ToString()) + 1).ToString();
                                        }
                                    }
                                }

                                _equipment_id = getid;
                            }

                            // The insert and update texts are rebuilt for EquipmentList, reusing
                            // the variables of the machine upsert.
                            sqlstr0 = " insert into EquipmentList (equid, partnumber, linegroupid, machineid, flagdel, create_user, create_datetime) VALUES ('"
                               + _equipment_id + "','"
                               + _pn + "','"
                               + _LineGroupID + "','"
                               + machineid + "',"
                               + 0 + ",'"
                               + loginUser + "','"
                               + time + "')";

                            sqlstr1 = " update EquipmentList SET partnumber='"
                                + _pn + "', linegroupid= '"
                                + _LineGroupID + "', machineid= '"
                                + machineid + "',Update_user= '"
                                + loginUser + "',Update_Datetime= '"
                                + time + "' Where equid= '" + _equipment_id + "' ";

                            excute_result = fc.ExecSQLStatement(sqlstr0.ToString());
                            // On a duplicate report, the equipment row with this equid is updated
                            // instead, with the machine, line group and part number it should now
                            // carry.
                            if (excute_result.ToLower().IndexOf("duplicate") != -1)
                            {
                                //重複時更新資料
                                excute_result = fc.ExecSQLStatement(sqlstr1.ToString());
                            }
                            if (excute_result.Length > 0) throw new Exception(excute_result);
                            fc.closeconnection();
                        }
                    }
                    catch { throw; }
                }
            }
        }

        /// <summary>
        /// Runs when the asynchronous upload finishes: it saves the file and imports it in the same
        /// request.
        /// </summary>
        protected void AsyncFileUpload1_UploadComplete(object sender, AjaxControlToolkit.AsyncFileUploadEventArgs e)
        {
            // The saved file is named "machine_" followed by a yyyyMMddHHmmss stamp, with no
            // extension.
            string DateTimeString = "machine_" + DateTime.Now.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));
            AsyncFileUpload2.SaveAs(Server.MapPath(UploadFolderPath) + DateTimeString);
            // Stripping "\setting" from the mapped path points it at the root Uploads folder used
            // by SaveAs, so _fSort opens the file just saved.
            string proPath = Server.MapPath("Uploads").Replace(@"\setting", "");
            _fSort(proPath + "\\" + DateTimeString);
        }
    }
}
