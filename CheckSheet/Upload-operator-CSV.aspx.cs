/*
 * Imports approver accounts from an uploaded spreadsheet into the Users and mst_Approve tables.
 * The upload handler saves the file under a timestamped name and passes its physical path to
 * _fSort, which reads the sheet named Sheet1 through OLE DB and handles one row at a time. For
 * each row with a line value, the role name is mapped to a level, the user is inserted or updated
 * by usercode, the line group and part number are looked up, and an mst_Approve entry is either
 * replaced under its existing id or added with the next numeric id. Values go into SQL text after
 * _fEscape; any failure is thrown and ends the import.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Security.Cryptography;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;

using System.Data.OleDb;

using System.Dynamic;
using FcSql;

namespace CheckSheet
{
    public partial class Upload_operator_CSV : System.Web.UI.Page
    {
        /// <summary>
        /// App-relative folder that Server.MapPath turns into the physical folder where the
        /// uploaded file is saved; _fSort later reads the file from the path built in the upload
        /// handler, which must point at this same folder.
        /// </summary>
        protected string UploadFolderPath = "~/Uploads/";
        /// <summary>
        /// Nothing happens on load; all work is driven by the AsyncFileUpload completion event.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Doubles each single quote so a value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null.
        /// </summary>
        private static string _fEscape(string _value)
        {
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Takes the full physical path of the saved file, and each processed row issues its
        /// lookups and writes in a fixed order: user upsert, user id reread, line group lookup,
        /// sequence lookup, existing entry lookup, then delete and insert or insert alone.
        /// </summary>
        private void _fSort(string _file)
        {
            System.Collections.ArrayList _ArrayList = new System.Collections.ArrayList();
            System.Collections.ArrayList _xUser = new System.Collections.ArrayList();
            string strFileName = string.Empty;
            string FilePath = _file;
            string connPath = Path.GetDirectoryName(FilePath);
            string fileName = Path.GetFileName(FilePath);
            // Jet OLE DB connection string that opens the file as an Excel 8.0 workbook, matching
            // the Extended Properties value.
            string Path_cmd = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FilePath + ";Extended Properties='Excel 8.0;'";
            // By the provider's default the first sheet row is read as column headers, so table
            // rows start at the second sheet row.
            string SQuery = "select * from [Sheet1$]";

            OleDbConnection conn = new OleDbConnection(Path_cmd);
            OleDbDataAdapter da = new OleDbDataAdapter(SQuery, conn);
            DataTable dtSheet = new DataTable();
            // Fill opens the closed connection itself, loads every row into memory and closes it
            // again.
            da.Fill(dtSheet);

            ArrayList _result = new ArrayList();

            string _cmd = string.Empty;
            string _result1 = string.Empty;
            string _loginuser = string.Empty;

            // One FcSql.Function instance serves every row and is disposed after the loop ends or
            // an exception leaves it.
            using (FcSql.Function _db = new FcSql.Function())
            {
                foreach (DataRow dr in dtSheet.Rows)
                {
                    try
                    {
                        //Approve
                        string _approve_id = string.Empty;
                        // Columns are read by position, 0 through 10: lamp, line, model, usercode,
                        // username, password, first name, last name, position, email and role
                        // name; a sheet with fewer columns throws here.
                        string _lamp = _fEscape(dr[0].ToString()); //lamp
                        string _line = _fEscape(dr[1].ToString()); //line
                        string _model = _fEscape(dr[2].ToString()); //model
                        string _usercode = _fEscape(dr[3].ToString());
                        string _username = _fEscape(dr[4].ToString());
                        string _password = _fEscape(dr[5].ToString());
                        string _firstname = _fEscape(dr[6].ToString());
                        string _lastname = _fEscape(dr[7].ToString());
                        string _position = _fEscape(dr[8].ToString());
                        string _email = _fEscape(dr[9].ToString());
                        string _approvename = _fEscape(dr[10].ToString());

                        string _approvelevel = string.Empty;
                        string _linegroupid = string.Empty;
                        string _partnumber = string.Empty;
                        string _approve_userid = string.Empty;

                        string _approveseq = "1";
                        string _inspectiontype = "1";

                        // Rows whose line column is empty are skipped without any database work.
                        if (_line.Length > 0)
                        {
                            _loginuser = "";

                            // Exact, case-sensitive match: Inspector gives level 0, Checker 1,
                            // Approvol 2; any other text throws and stops the rest of the sheet.
                            if (_approvename == "Inspector")
                            {
                                _approvelevel = "0";
                            }
                            else if (_approvename == "Checker")
                            {
                                _approvelevel = "1";
                            }
                            else if (_approvename == "Approvol")
                            {
                                _approvelevel = "2";
                            }
                            else
                            {
                                throw new Exception("Unknown approve name: " + _approvename);
                            }

                            // Id of the logged-in uploader, stored as create_user or update_user;
                            // if the session has no userid entry, ToString throws a
                            // NullReferenceException.
                            string _userid = _fEscape(HttpContext.Current.Session["userid"].ToString());
                            // Fixed pattern and en-US culture keep the timestamp text independent
                            // of the server's regional settings.
                            string _createdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));

                            string _setwording = string.Empty;
                            string _setscript = string.Empty;

                            _setwording = string.Format("select usercode,userid from Users Where usercode='{0}'", _usercode);
                            // usercode is the match key: no row means a new user is inserted,
                            // otherwise the first match is updated by its numeric userid.
                            DataTable _dtLookup = _db.SQL_DataTable(_setwording.ToString());
                            if (_dtLookup.Rows.Count == 0)
                            {
                                _setscript = " insert into Users ( usercode, username, password, firstname, lastname, position, emailaddress, flagdel, create_user, create_datetime) VALUES ('"
                                       + _usercode + "','"
                                       + _username + "','"
                                       + _password + "','"
                                       + _firstname + "','"
                                       + _lastname + "','"
                                       + _position + "','"
                                       + _email + "',0,'"
                                       + _userid + "','"
                                       + _createdate + "')";

                                _result1 = _db.ExecSQLStatement(_setscript.ToString());
                            }
                            else
                            {
                                // userid is placed unquoted in the WHERE clause, so it is treated
                                // as a number.
                                _approve_userid = _dtLookup.Rows[0]["userid"].ToString();

                                _setscript = " update Users SET usercode='" + _usercode + "', "
                                + "username='" + _username + "', "
                                + "password='" + _password + "', "
                                + "firstname='" + _firstname + "', "
                                + "lastname='" + _lastname + "', "
                                + "position='" + _position + "', "
                                + "emailaddress='" + _email + "', "
                                + "update_user='" + _userid + "', "
                                + "update_datetime='" + _createdate + "' Where userid= " + _approve_userid;

                                _result1 = _db.ExecSQLStatement(_setscript.ToString());
                            }
                            // ExecSQLStatement results are treated as error text: an empty string
                            // means success, anything else is thrown.
                            if (_result1.Length > 0) throw new Exception(_result1);

                            //user id
                            _setwording = string.Format("select usercode,userid from Users Where usercode='{0}'", _usercode);
                            // Read again so a user inserted just above also gets its generated
                            // userid for the mst_Approve row.
                            _dtLookup = _db.SQL_DataTable(_setwording.ToString());
                            if (_dtLookup.Rows.Count > 0)
                            {
                                _approve_userid = _fEscape(_dtLookup.Rows[0]["userid"].ToString());
                            }

                            //get linename
                            _setwording = string.Format("select linename,partnumber,linegroupid from LineGroupMaster Where linename='{0}' and model='{1}' and lamp='{2}'", _line, _model, _lamp);
                            _dtLookup = _db.SQL_DataTable(_setwording.ToString());
                            // With no LineGroupMaster match, linegroupid and partnumber stay
                            // empty, and the next lookups and the insert use empty part number
                            // text.
                            if (_dtLookup.Rows.Count > 0)
                            {
                                _linegroupid = _fEscape(_dtLookup.Rows[0]["linegroupid"].ToString()); //get linegroupid
                                _partnumber = _fEscape(_dtLookup.Rows[0]["partnumber"].ToString()); //get partnumber
                            }


                            //find approve sequence
                            _setwording = string.Format("select max(approve_seq) as seq from mst_Approve  Where linename='{0}' and partnumber='{1}' and approve_positionid='{2}'", _line, _partnumber, _approvelevel);
                            // MAX over no matching rows yields NULL, which ToString turns into an
                            // empty string, so the level falls back to 1. An existing maximum is
                            // used as is, e.g. a highest approve_seq of 2 gives this row 2.
                            DataTable _dtApprove = _db.SQL_DataTable(_setwording);

                            if (_dtApprove.Rows.Count > 0)
                            {
                                _approveseq = _dtApprove.Rows[0]["seq"].ToString();

                                if (_approveseq.Length == 0)
                                {
                                    _approveseq = "1";    //set sequence first approve
                                }
                            }

                            //find old approveid                             
                            _setwording = string.Format("select approve_id,linename,partnumber,linegroupid from mst_Approve Where linename='{0}' and partnumber='{1}' and approve_userid='{2}' ", _line, _partnumber, _approve_userid);
                            // An existing entry for the same user, line and part number decides
                            // between replacing it and adding a new one; only the first match's id
                            // is used.
                            _dtApprove = _db.SQL_DataTable(_setwording.ToString());
                            if (_dtApprove.Rows.Count > 0)
                            {
                                _approve_id = _dtApprove.Rows[0]["approve_id"].ToString();
                            }

                            if (_approve_id.Length == 0)
                            {
                                //main
                                string _newApproveId = string.Empty;
                                // approve_id is compared as a number, not text: with ids 1, 2 and
                                // 10, a text MAX would give 2, while converting gives 10 and the
                                // new id becomes 11.
                                string _setwordingx = string.Format(" select max(convert(real,approve_id)) as id from mst_Approve ");
                                DataTable dtxx = _db.SQL_DataTable(_setwordingx.ToString());
                                if (dtxx.Rows.Count == 0)
                                {
                                    _newApproveId = "1";
                                }
                                else
                                {
                                    foreach (DataRow dr9 in dtxx.Rows)
                                    {
                                        // An empty mst_Approve table makes MAX return NULL, read
                                        // as an empty string, so numbering starts at 1.
                                        if (dr9[0].ToString() == "")
                                        {
                                            _newApproveId = "1";
                                        }
                                        else
                                        {
                                            // int.Parse needs the real value to print as a plain
                                            // whole number; text such as a decimal point or
                                            // exponent makes it throw.
                                            _newApproveId = (int.Parse(dr9[0].ToString()) + 1).ToString();
                                        }
                                    }
                                }

                                _approve_id = _newApproveId;

                                // approve_positionid and inspectiontype are written as quoted
                                // text, while approve_level and approve_seq go in unquoted as
                                // numbers.
                                _setscript = " insert into mst_Approve (approve_id, approve_userid, approve_username, approve_positionid, approve_position, approve_level, approve_email, approve_seq, inspectiontype, flagdel, create_user, create_datetime, linegroupid, linename, partnumber) VALUES ('"
                                    + _approve_id + "','"
                                    + _approve_userid + "','"
                                    + _firstname + "','"
                                    + _approvelevel + "','"
                                    + _approvename + "',"
                                    + _approvelevel + ",'"
                                    + _email + "',"
                                    + _approveseq + ",'"
                                    + _inspectiontype + "',0,'"
                                    + _userid + "','"
                                    + _createdate + "','"
                                    + _linegroupid + "','"
                                    + _line + "','"
                                    + _partnumber + "')";

                            }
                            else
                            {
                                //main

                                string _dscript = string.Format("delete from mst_Approve  Where approve_id='{0}'", _approve_id);

                                // The old row is deleted first and the insert below reuses its
                                // approve_id, so the entry keeps its id while every other column
                                // is rewritten.
                                _result1 = _db.ExecSQLStatement(_dscript.ToString());
                                if (_result1.Length > 0) throw new Exception(_result1);

                                _setscript = " insert into mst_Approve (approve_id, approve_userid, approve_username, approve_positionid, approve_position, approve_level, approve_email, approve_seq, inspectiontype, flagdel, create_user, create_datetime, linegroupid, linename, partnumber) VALUES ('"
                                    + _approve_id + "','"
                                    + _approve_userid + "','"
                                    + _firstname + "','"
                                    + _approvelevel + "','"
                                    + _approvename + "',"
                                    + _approvelevel + ",'"
                                    + _email + "',"
                                    + _approveseq + ",'"
                                    + _inspectiontype + "',0,'"
                                    + _userid + "','"
                                    + _createdate + "','"
                                    + _linegroupid + "','"
                                    + _line + "','"
                                    + _partnumber + "')";
                            }

                            // Runs whichever insert the branch above built, new id or reused id.
                            _result1 = _db.ExecSQLStatement(_setscript.ToString());
                            if (_result1.Length > 0) throw new Exception(_result1);
                            // Called once per processed row; the same _db then serves the next
                            // row's queries.
                            _db.closeconnection();
                        }
                    }
                    catch
                    {
                        // Rethrows with the original stack trace, so the error reaches the upload
                        // handler and no further rows are processed.
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Runs after the asynchronous upload finishes: saves the file, then imports its rows in
        /// the same request.
        /// </summary>
        protected void AsyncFileUpload1_UploadComplete(object sender, AjaxControlToolkit.AsyncFileUploadEventArgs e)
        {
            // File name is machine_ followed by a 14-digit timestamp down to the second, with no
            // extension.
            string _uploadfile = "machine_" + DateTime.Now.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));

            //Save file
            AsyncFileUpload2.SaveAs(Server.MapPath(UploadFolderPath) + _uploadfile);


            //bind user data from uploaded sheet
            string _folder = Server.MapPath("Uploads").Replace(@"\setting", ""); ;
            // Passes the full physical path of the just-saved file so _fSort can open it as the
            // OLE DB data source.
            _fSort(_folder + "\\" + _uploadfile);
        }
    }
}
