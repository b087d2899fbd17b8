/*
 * Exposes HTTP POST endpoints under api/alpha that read and write the Users, UserCredential, Line,
 * WorkHistory and tbl_Datatransfer tables through FcSql.Function. Each action rejects a null body
 * with 400 and builds its SQL text with string.Format, passing string values through SqlText. It
 * then runs the SQL, closes the connection and returns an anonymous object whose success member
 * holds either a DataSet round-tripped through JSON or a status string. SaveLog is the one path
 * with several dependent writes: it inserts a history row, rewrites serial_no and qrcode on
 * pending rows for the same handheld, and then copies the matching rows into tbl_Datatransfer.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Globalization;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;

namespace ALPHA
{
    /// <summary>
    /// The actions share no instance state; each request opens its own FcSql.Function inside a
    /// using block, so the connection lives only for that call.
    /// </summary>
    public class AlphaController : ApiController
    {
        #region NG User Data


        /// <summary>
        /// Looks up a user by id and password, joining Users and UserCredential on both id and
        /// division; a wrong pair is not reported as an error, and the response simply carries
        /// whatever rows the query returned.
        /// </summary>
        [Route("api/alpha/userdata")]
        [HttpPost]
        public IHttpActionResult UserData([FromBody] MyRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {
                string sSql = string.Empty;

                // SqlText doubles single quotes, so a value such as O'Neil is written as O''Neil
                // inside the quoted literal.
                sSql = string.Format("SELECT u.id, name, auth_id, dept_id, status,line_no,leader FROM Users u  INNER JOIN UserCredential uc  ON u.id = uc.id AND u.division = uc.division  WHERE u.id ='{0}' AND password = '{1}' ", SqlText(model.userid), SqlText(model.password));

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                // A DataSet is disconnected once filled, so the connection can be closed before
                // serialization.
                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            // The JSON text is parsed back into an object so that Ok serializes it as nested JSON
            // under success rather than as one escaped string.
            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Builds the next sequence id for today without writing anything: it counts today's
        /// WorkHistory rows and appends count+1, zero-padded to five digits, to the date in
        /// yyyyMMdd form.
        /// </summary>
        [Route("api/alpha/getid")]
        [HttpPost]
        public IHttpActionResult GetID([FromBody] IdRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                // The en-US culture keeps the yyyy-MM-dd text in the Gregorian calendar whatever
                // the server culture is, and the between range covers the whole day up to
                // 23:59:59.
                sSql = string.Format("select COUNT(id) as id,'' as sn from WorkHistory Where process_date between '{0} 00:00:00' and '{0} 23:59:59' ", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")));

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                // COUNT without GROUP BY returns a single row, holding 0 when nothing matches, so
                // this branch handles only a result with no rows at all.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    string sn = DateTime.Now.ToString("yyyyMMdd", new CultureInfo("en-US"));

                    // 1.ToString("00000") gives 00001, so the first id of a day is the date
                    // followed by 00001.
                    string id = sn + 1.ToString("00000");

                    DataRow newrow = ds.Tables[0].NewRow();

                    newrow[0] = 0;

                    newrow[1] = DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));

                    newrow[2] = id;

                    ds.Tables[0].Rows.Add(newrow);

                }
                else
                {
                    string sn = DateTime.Now.ToString("yyyyMMdd", new CultureInfo("en-US"));

                    // With 41 rows already logged today this gives 41 + 1 = 42, formatted as 00042
                    // and appended to the yyyyMMdd date.
                    string id = sn + (int.Parse(ds.Tables[0].Rows[0]["id"].ToString()) + 1).ToString("00000");

                    // The id fills the empty sn placeholder column, so it comes back in the same
                    // row as the count.
                    ds.Tables[0].Rows[0]["sn"] = id;
                }

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Records a handheld result. If the insert succeeds, it tags pending rows with their id
        /// and a QR string and queues them for transfer. The response is "success", "ng", or the
        /// raw text returned by the first insert when that insert fails.
        /// </summary>
        [Route("api/alpha/savelog")]
        [HttpPost]
        public IHttpActionResult SaveLog([FromBody] LogRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {
                string sSql = string.Empty;

                // process_date and create_dt both come from the server's GETDATE(), argument {5}
                // (pic) fills both pic and create_user_id, and send_status starts at 0, which the
                // later statements treat as pending.
                sSql = string.Format("insert into WorkHistory (jigid, handy_id, process_date, line_no, part_no, serial_no, pic, handy_result,create_dt, create_user_id,handy_ip, send_status)  values ('{0}','{1}',GETDATE(),'{2}','{3}','{4}','{5}','{6}',GETDATE(),'{5}','{7}',0)", SqlText(model.jigid), SqlText(model.handyid), SqlText(model.lineno), SqlText(model.partno), SqlText(model.serialno), SqlText(model.pic), SqlText(model.result), SqlText(model.handyip));
                // An empty return from ExecSQLStatement is treated as success; any other text is
                // taken as failure and returned unchanged when this insert fails.
                strJsonData = db.ExecSQLStatement(sSql.ToString());

                if (strJsonData.Length==0)
                {
                    // Appends '-' and the row id to serial_no for every pending row (send_status
                    // 0, no assembly_result) from this jig, handheld and IP. The not-like test
                    // skips rows that already end in that suffix, so repeated calls don't append
                    // twice; for example, serial ABC on row 57 becomes ABC-57.
                    string sUpdateSerialNo = string.Format("update WorkHistory set serial_no = serial_no +'-'+ convert(varchar(10),id) Where jigid='{0}' and handy_id='{1}' and handy_ip='{2}' and send_status=0 and assembly_result is NULL and serial_no not like '%-'+ convert(varchar(10),id) ", SqlText(model.jigid), SqlText(model.handyid), SqlText(model.handyip));
                    strJsonData = db.ExecSQLStatement(sUpdateSerialNo.ToString());

                    // Fills qrcode only where it is still NULL, joining jigid, handy_id, today's
                    // date (argument {3}), part_no, line_no and serial_no with '#'; it runs after
                    // the serial update so the id suffix is included.
                    sUpdateSerialNo = string.Format("update WorkHistory set qrcode = jigid+'#'+handy_id+'#{3}#'+part_no+'#'+ line_no +'#'+ serial_no  Where jigid='{0}' and handy_id='{1}' and handy_ip='{2}' and send_status=0 and assembly_result is NULL and qrcode is NULL ", SqlText(model.jigid), SqlText(model.handyid), SqlText(model.handyip), DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                    strJsonData = db.ExecSQLStatement(sUpdateSerialNo.ToString());
                    
                    // Matches rows whose serial_no equals the submitted serial plus '-' plus their
                    // own id, which are the rows the first update suffixed, that are still pending
                    // for this handheld and IP; jigid is not part of this filter.
                    string sDt = string.Format("select id,serial_no,part_no,process_date from  WorkHistory Where serial_no = '{0}-'+ convert(varchar(10),id)  and handy_id='{1}' and handy_ip='{2}' and send_status=0 and assembly_result is NULL  ", SqlText(model.serialno), SqlText(model.handyid), SqlText(model.handyip));
                    DataTable dt = db.SQL_DataTable(sDt.ToString());

                    foreach (DataRow row in dt.Rows)
                    {
                        // process_date is parsed and reformatted as yyyy-MM-dd HH:mm:ss in en-US
                        // so the literal does not depend on server culture; the id is written
                        // unquoted as a number.
                        string sInsert = string.Format("insert into tbl_Datatransfer (data_id, process_date, part_no, serial_no)  values ({0},'{1}','{2}','{3}')", row["id"].ToString(), DateTime.Parse(row["process_date"].ToString()).ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")), SqlText(row["part_no"].ToString()), SqlText(row["serial_no"].ToString()));
                        strJsonData = db.ExecSQLStatement(sInsert.ToString());
                    }

                    // The outcome reflects only the most recent ExecSQLStatement result: the last
                    // transfer insert, or the qrcode update when no rows were selected.
                    if (strJsonData.Length == 0)
                    {
                        strJsonData = "success";
                    }
                    else
                    {
                        strJsonData = "ng";
                    }
                }

                db.closeconnection();

            }

            var lst = new
            {
                success = strJsonData
            };

            return Ok(lst);
        }

        /// <summary>
        /// Returns line numbers defined in Line together with any used in WorkHistory; UNION
        /// removes duplicates, so a line found in both appears once.
        /// </summary>
        [Route("api/alpha/linedata")]
        [HttpPost]
        public IHttpActionResult LineData([FromBody] IdRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                sSql = string.Format("select line_no from Line union select distinct line_no from WorkHistory");

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Lists each distinct part_no recorded in WorkHistory; apart from the null check, the
        /// request body is not used.
        /// </summary>
        [Route("api/alpha/partdata")]
        [HttpPost]
        public IHttpActionResult PartData([FromBody] IdRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                sSql = string.Format("select distinct part_no from WorkHistory");

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Lists each distinct serial_no in WorkHistory, including any suffixed by SaveLog, in the
        /// same way as PartData.
        /// </summary>
        [Route("api/alpha/serialdata")]
        [HttpPost]
        public IHttpActionResult SerialData([FromBody] IdRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                sSql = string.Format("select distinct serial_no from WorkHistory");

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Filters WorkHistory by any mix of the optional request fields: each non-empty field adds
        /// an AND clause, and a request with every field empty returns all rows.
        /// </summary>
        [Route("api/alpha/workhistorydata")]
        [HttpPost]
        public IHttpActionResult WorkHistoryData([FromBody] WorkHistoryRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;
                string sCon = string.Empty;

                if (!string.IsNullOrEmpty(model.processdate))
                {
                    // The date text is expanded to a whole-day range, so it must be in a form SQL
                    // Server reads as a date, such as yyyy-MM-dd.
                    sCon += string.Format(" and  process_date between '{0} 00:00:00' and '{0} 23:59:59'", SqlText(model.processdate));

                }
                if (!string.IsNullOrEmpty(model.partno))
                {
                    sCon += string.Format(" and  part_no='{0}'", SqlText(model.partno));

                }
                if (!string.IsNullOrEmpty(model.lineno))
                {
                    sCon += string.Format(" and  line_no='{0}'", SqlText(model.lineno));
                }
                if (!string.IsNullOrEmpty(model.serialno))
                {
                    sCon += string.Format(" and  serial_no='{0}'", SqlText(model.serialno));
                }
                if (!string.IsNullOrEmpty(model.result))
                {
                    // The result field filters on assembly_result, not on handy_result.
                    sCon += string.Format(" and  assembly_result='{0}'", SqlText(model.result));
                }

                // WHERE 1=1 lets every optional condition begin with AND. Style 106 gives "dd mon
                // yyyy" in 11 characters, and replacing the spaces gives str_date as dd-mon-yyyy.
                sSql = string.Format("select *,REPLACE(CONVERT(CHAR(11),process_date, 106),' ','-') as str_date,assembly_result as result from WorkHistory Where 1=1 {0}", sCon);

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Checks that userid belongs to a user with leader=1 and, if so, writes that id into the
        /// leader column of every WorkHistory row with the given serial. The lookup DataSet is
        /// returned either way, so an empty table means the caller is not a leader and nothing was
        /// updated.
        /// </summary>
        [Route("api/alpha/leaderdata")]
        [HttpPost]
        public IHttpActionResult LeaderData([FromBody] LeaderRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                sSql = string.Format("select id,name from Users Where leader=1 and id='{0}'", SqlText(model.userid));

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                if (ds.Tables[0].Rows.Count > 0)
                {
                    string sUPDATE = string.Format("update WorkHistory set leader='{0}' Where serial_no='{1}'", SqlText(model.userid), SqlText(model.serialno));
                    // The update's result is discarded; the response reflects only the leader
                    // lookup.
                    db.ExecSQLStatement(sUPDATE.ToString());
                }

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        /// <summary>
        /// Returns one pipe-delimited playload string per WorkHistory row with the given serial.
        /// </summary>
        [Route("api/alpha/playloaddata")]
        [HttpPost]
        public IHttpActionResult PlayLoadData([FromBody] PlayLoadRequest model)
        {
            if (model == null)
            {
                return BadRequest("Invalid input");
            }

            string strJsonData = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {

                string sSql = string.Empty;

                // Layout: part|line|serial|pic|"result", then four spaces, the date as
                // dd-mon-yyyy, the time as HH:mm (style 108 cut to 5 characters), then |qrcode.
                // With + concatenation, a NULL assembly_result or qrcode makes the whole value
                // NULL.
                sSql = string.Format("select part_no+'|'+line_no+'|'+serial_no+'|'+pic+'|\"'+assembly_result+'\"    '+REPLACE(CONVERT(CHAR(11),process_date, 106),' ','-')+' '+CONVERT(VARCHAR(5), process_date, 108)+'|'+qrcode as playload from WorkHistory Where serial_no='{0}'", SqlText(model.serialno));

                DataSet ds = db.SQL_DataSet(sSql.ToString());

                db.closeconnection();

                strJsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented);
            }

            var lst = new
            {

                success = Newtonsoft.Json.JsonConvert.DeserializeObject(strJsonData)

            };

            return Ok(lst);
        }

        #endregion NG User Data

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' literal; null passes through,
        /// and string.Format renders it as empty text, so a missing field becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

    #region Model MyRequest

    /// <summary>
    /// Login body for UserData; both values are compared as plain text in the query.
    /// </summary>
    public class MyRequest
    {
        public string userid { get; set; }
        public string password { get; set; }
    }
    /// <summary>
    /// Body shared by GetID, LineData, PartData and SerialData; these actions only require it to be
    /// non-null.
    /// </summary>
    public class IdRequest
    {
        public string deviceid { get; set; }
    }
    /// <summary>
    /// SaveLog body: result is stored as handy_result and pic as both pic and create_user_id.
    /// </summary>
    public class LogRequest
    {
        public string jigid { get; set; }
        public string handyid { get; set; }
        public string handyip { get; set; }
        public string lineno { get; set; }
        public string partno { get; set; }
        public string serialno { get; set; }
        public string partslabelno { get; set; }
        public string result { get; set; }
        public string pic { get; set; }
    }
    /// <summary>
    /// Every field is optional; a null or empty value leaves that filter out of the query.
    /// </summary>
    public class WorkHistoryRequest
    {
        public string processdate { get; set; }
        public string partno { get; set; }
        public string lineno { get; set; }
        public string serialno { get; set; }
        public string result { get; set; }
    }

    /// <summary>
    /// userid must be a leader for the update to happen; serialno selects the WorkHistory rows to
    /// stamp.
    /// </summary>
    public class LeaderRequest
    {
        public string userid { get; set; }
        public string serialno { get; set; }
    }

    /// <summary>
    /// serialno must match the stored serial_no exactly, including any -id suffix added by SaveLog.
    /// </summary>
    public class PlayLoadRequest
    {
        public string serialno { get; set; }
    }

    #endregion

}
