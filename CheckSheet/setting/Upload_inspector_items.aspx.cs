/*
 * Imports inspection items from an uploaded Excel sheet into the InspectionItem table. The upload
 * handler saves the file under ~/Uploads/ and passes its physical path to _fSort, which reads
 * Sheet1 through the Jet OLEDB provider. For each row that has an item number, _fSort tries an
 * insert and falls back to an update when the database reports a duplicate. The first failing row
 * raises an exception that stops the import at that row.
 */
namespace CheckSheet.setting
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;


    public partial class Upload_inspector_items : System.Web.UI.Page
    {
        /// <summary>
        /// App-relative folder where uploads are saved. The upload handler rebuilds the parse path
        /// separately, and that path must point to this same folder.
        /// </summary>
        protected string UploadFolderPath = "~/Uploads/";

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Column positions are fixed: columns 0 to 13 and 19 to 23 of Sheet1 are read, and 14 to
        /// 18 are ignored. The user stamp comes from Session["userid"], which throws when that
        /// session value is absent.
        /// </summary>
        private void _fSort(String _file)
        {
            ArrayList _field = new ArrayList();
            ArrayList _values = new ArrayList();
            String sqlString = String.Empty;
            String FilePath = _file;
            String directoryName = Path.GetDirectoryName(FilePath);
            String fileName = Path.GetFileName(FilePath);

            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FilePath + ";Extended Properties='Excel 8.0;'";

            string sqlStatement = "select * from [Sheet1$]";


            OleDbConnection connection = new OleDbConnection(connectionString);

            OleDbDataAdapter da = new OleDbDataAdapter(sqlStatement, connection);

            DataTable dt = new DataTable();
            da.Fill(dt);



            ArrayList _wipAry = new ArrayList();
            string sql = string.Empty;

            string _msg = string.Empty;

            using (var _dc = new FcSql.Function())
            {




                foreach (DataRow _row in dt.Rows)
                {
                    try
                    {
                        string sqldr = string.Empty;
                        string _itemid = _row[0].ToString().Replace("'", "''");
                        string _equid = _row[1].ToString().Replace("'", "''");
                        string _itemno = _row[2].ToString().Replace("'", "''");
                        // A row whose third column is empty is skipped, which also passes over
                        // fully blank rows.
                        if (_itemno.Length > 0)
                        {
                            String _itemname = _row[3].ToString().Replace("'", "''");
                            String _whoid = _row[4].ToString().Replace("'", "''");
                            String _whochecklist = _row[5].ToString().Replace("'", "''");
                            String _freqid = _row[6].ToString().Replace("'", "''");
                            String _frequency = _row[7].ToString().Replace("'", "''");
                            String _howcheck = _row[8].ToString().Replace("'", "''");
                            String _creteriatext = _row[9].ToString().Replace("'", "''");
                            // An empty min or max becomes "0". These two values go through
                            // SqlParameters rather than quote doubling.
                            String _criteriamin = _row[10].ToString().Length == 0 ? "0" : _row[10].ToString();
                            String _criteriamax = _row[11].ToString().Length == 0 ? "0" : _row[11].ToString();
                            string _unitid = _row[12].ToString().Replace("'", "''");
                            string _unit = _row[13].ToString().Replace("'", "''");

                            string _createuser = Session["userid"].ToString().Replace("'", "''");
                            // The en-US culture fixes the calendar and digits, so the stamp reads
                            // yyyy-MM-dd HH:mm:ss whatever the server culture is.
                            string _createdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));


                            string _inputmethod = _row[19].ToString().Replace("'", "''");
                            string _inputX = _row[20].ToString().Replace("'", "''");
                            string _inputtype = _row[21].ToString().Replace("'", "''");
                            string _inspectiontype = _row[22].ToString().Replace("'", "''");
                            string _reporttype = _row[23].ToString().Replace("'", "''");
                            string _id = string.Empty;
                            // An inspectid that already exists is reused, so the later update
                            // targets that row. Otherwise clsControlUI.create_master_id supplies a
                            // new id.
                            string lstrSQL = string.Format("select inspectid from InspectionItem Where inspectid='{0}' ", _itemid);
                            DataTable mdt = _dc.SQL_DataTable(lstrSQL.ToString());
                            if (mdt.Rows.Count > 0)
                            {
                                _id = mdt.Rows[0]["inspectid"].ToString();
                            }
                            else
                            {
                                _id = clsControlUI.create_master_id("InspectionItem", "inspectid");
                            }
                            // Both statements are built up front. The insert always runs first and
                            // writes flagdel 0 with the create stamp, while the update writes the
                            // same values as the update stamp.
                            sqldr = " insert into InspectionItem (inspectid, equid, itemno, itemname, whoid, whochecklist, freqid, frequency, howcheck, criteriatext, criteriamin," +
                                                                    " criteriamax, unitid, unit, flagdel, create_user, create_datetime, input_method, input_x, input_type, inspection_type, report_type) VALUES  ('" +
                                                                    _id + "','" + _equid + "','" + _itemno + "','" + _itemname + "','" + _whoid + "','" +
                                                                    _whochecklist + "','" + _freqid + "','" + _frequency + "','" + _howcheck + "','" +
                                                                    _creteriatext + "',@criteriamin,@criteriamax,'" + _unitid + "','" +
                                                                    _unit + "',0,'" + _createuser + "','" + _createdatetime + "','" + _inputmethod + "','" + _inputX + "','" + _inputtype + "','" + _inspectiontype + "','" + _reporttype + "')";
                            string lstrSQLUpdate = " update InspectionItem SET equid='" + _equid + "', itemno='" + _itemno + "', itemname='" + _itemname + "', whoid='" + _whoid + "', whochecklist='" + _whochecklist + "', freqid='" + _freqid + "'," +

                                " frequency='" + _frequency + "', howcheck='" + _howcheck
                                + "', criteriatext='" + _creteriatext + "', criteriamin=@criteriamin, criteriamax=@criteriamax, unitid='" + _unitid
                                + "', unit='" + _unit + "', update_user='" + _createuser + "', update_datetime='" + _createdatetime + "', input_method='" + _inputmethod + "', input_x='" + _inputX + "', input_type='" + _inputtype + "', inspection_type='" + _inspectiontype + "', report_type='" + _reporttype
                                + "' Where inspectid= '" + _id + "' ";

                            _msg = _dc.ExecSQLStatement(sqldr.ToString(), new SqlParameter("@criteriamin", _criteriamin), new SqlParameter("@criteriamax", _criteriamax));
                            // Example: for a row whose inspectid already exists, the insert
                            // returns a message containing "duplicate" in any letter case, so the
                            // update runs with the same id. Any other non-empty message, or a
                            // message from the update, is thrown.
                            if (_msg.ToLower().IndexOf("duplicate") != -1)
                            {
                                _msg = _dc.ExecSQLStatement(lstrSQLUpdate.ToString(), new SqlParameter("@criteriamin", _criteriamin), new SqlParameter("@criteriamax", _criteriamax));
                            }
                            if (_msg.Length > 0) throw new Exception(_msg);
                            _dc.closeconnection();
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Saves the upload as inspect_ plus a yyyyMMddHHmmss stamp with no extension, then imports
        /// that file.
        /// </summary>
        protected void AsyncFileUpload1_UploadComplete(object sender, AjaxControlToolkit.AsyncFileUploadEventArgs e)
        {
            string strfile1name = "inspect_" + DateTime.Now.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));
            AsyncFileUpload2.SaveAs(Server.MapPath(UploadFolderPath) + strfile1name);
            // MapPath("Uploads") resolves relative to this page's setting folder. Removing
            // "\setting" turns ...\setting\Uploads into ...\Uploads, the folder that SaveAs used.
            string _url = Server.MapPath("Uploads").Replace("\\setting", "");

            _fSort(_url + "\\" + strfile1name);
        }
    }
}
