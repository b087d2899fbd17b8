/*
 * Maintains the day-off calendar of one piece of equipment in CalendarPlan for a chosen month and
 * year, through page methods called from the browser. Each method that needs the equipment finds
 * its equid from the first EquipmentList row that matches the line group and part number.
 * GetAllDay lists every date of the month. GetDayOff returns the stored days off, and seeds them
 * from that month's weekend dates when the equipment has none yet. save then adds or removes
 * single days, and Page_Load fills the year and month drop-downs on the first request.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Globalization;

namespace CheckSheet.approve
{
    public partial class XR_checklist_create : System.Web.UI.Page
    {
        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' literal in the SQL text
        /// below; null stays null, and string.Format renders it as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only the digit characters, e.g. "12a3" becomes "123" and "-4" becomes "4"; text
        /// with no digits becomes an empty string.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return value == null ? null : new string(value.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Returns the ExecSQLStatement result of the last statement run; for an add, the result of
        /// the preceding delete is kept in result1 and not returned.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string save(string dayoff, string type, string month, string year, string lineid, string partnumber, string user)
        {
            string result = string.Empty;
            string result1 = string.Empty;

            using (FcSql.Function sql = new FcSql.Function())
            {
                string strSQL;
                string equid = string.Empty;
                strSQL = string.Format("select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}'", SqlText(lineid), SqlText(partnumber));
                DataTable dt = sql.SQL_DataTable(strSQL);
                // With no matching equipment, equid stays empty and the delete and insert below
                // run against equid ''.
                if (dt.Rows.Count > 0)
                {
                    equid = dt.Rows[0]["equid"].ToString();
                }

                string CheckId = string.Empty;
                StringBuilder sb = new StringBuilder();

                // The next calenid is the highest existing one, converted to real, plus one; it is
                // computed even when type is "del".
                sb.AppendFormat(" select max(convert(real,calenid)) as id from CalendarPlan ");
                DataTable dtCheckId = sql.SQL_DataTable(sb.ToString());
                if (dtCheckId.Rows.Count == 0)
                {
                    CheckId = "1";
                }
                else
                {
                    foreach (DataRow dr in dtCheckId.Rows)
                    {
                        // MAX over an empty table still returns one row holding NULL, whose text
                        // is "", so the first id becomes "1".
                        if (dr[0].ToString() == "")
                        {
                            CheckId = "1";
                        }
                        else
                        {
                            // Int32.Parse needs plain integer text, e.g. a maximum of "41" gives
                            // CheckId "42".
                            CheckId = (Int32.Parse(dr[0].ToString()) + 1).ToString();
                        }
                    }
                }

                // Only the exact value "del" removes; any other type value is treated as an add.
                if (type == "del")
                {
                    strSQL = string.Format("delete from  CalendarPlan Where check_type=2 and dayoff='{0}' and equid='{1}' ", SqlText(dayoff), equid);
                    result = sql.ExecSQLStatement(strSQL);
                }
                else
                {
                    // Deleting the date first means a repeated save for the same date replaces the
                    // row rather than adding a second one.
                    strSQL = string.Format("delete from  CalendarPlan Where check_type=2 and dayoff='{0}' and equid='{1}' ", SqlText(dayoff), equid);
                    result1 = sql.ExecSQLStatement(strSQL);


                    // The char '2' formats as an unquoted 2, and flagdel starts at 0; formatting
                    // with en-US keeps the timestamp Gregorian and in a fixed layout whatever the
                    // server culture is.
                    strSQL = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')",
                        CheckId, SqlNumber(month), SqlNumber(year), '2', equid, SqlText(dayoff), SqlText(user), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                    result = sql.ExecSQLStatement(strSQL);
                }

                sql.closeconnection();
            }
            return result;
        }

        /// <summary>
        /// Passes the year followed by "0101" to listdate_of_year and keeps the rows of the
        /// requested month; style 120 gives listday as yyyy-mm-dd hh:mi:ss text, and the DataSet is
        /// returned as XML.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet ds;
            using (FcSql.Function sql = new FcSql.Function())
            {
                string strSQL = string.Empty;
                strSQL = string.Format(" select Day(listday) as listnumday,convert(varchar,listday,120) as listday,listdayname from dbo.listdate_of_year('{0}')" +
                                        "\tWhere month(listday)={1} and year(listday)={2}", SqlText(year) + "0101", SqlNumber(month), SqlNumber(year));
                ds = sql.SQL_DataSet(strSQL.ToString());
                sql.closeconnection();
            }

            return ds.GetXml();
        }

        /// <summary>
        /// listnumday joins the weekday name to the day number, so a Monday the 5th reads as the
        /// name followed by "5"; the caller gets the stored rows, or the freshly seeded weekend
        /// rows.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetDayOff(string year, string month, string lineid, string partnumber, string user)
        {

            DataSet ds;
            string equid = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {
                string strSQL;
                strSQL = string.Format("select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}'", SqlText(lineid), SqlText(partnumber));
                DataTable dt = sql.SQL_DataTable(strSQL);
                if (dt.Rows.Count > 0)
                {
                    equid = dt.Rows[0]["equid"].ToString();
                }

                string strSQLWeek = string.Empty;
                strSQLWeek = string.Format(" select  Datename(dw,dayoff)+''+convert(varchar(3),Day(dayoff)) as listnumday, dayoff from CalendarPlan" +
                                      " where check_type=2 and month(dayoff)={0} and year(dayoff)={1} and equid='{3}' ", SqlNumber(month), SqlNumber(year), SqlText(year) + "0101", equid);

                ds = sql.SQL_DataSet(strSQLWeek.ToString());

                // Seeding runs only when there are no check_type 2 rows for this month, year and
                // equid, so a month whose days were all removed is seeded again from its weekends
                // on the next call.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    strSQLWeek = string.Format("select Datename(dw,listday)+''+convert(varchar(3),Day(listday)) as listnumday,listday as dayoff from dbo.listweekend_of_year('{2}')" +
                                    "\tWhere month(listday)={0} and year(listday)={1} ", SqlNumber(month), SqlNumber(year), SqlText(year) + "0101");
                    ds = sql.SQL_DataSet(strSQLWeek.ToString());

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        string CheckId = string.Empty;
                        StringBuilder sb = new StringBuilder();

                        // The id is read again for each weekend row so that every insert sees the
                        // previous one, e.g. a maximum of 10 gives 11, then 12.
                        sb.AppendFormat(" select max(convert(real,calenid)) as id from CalendarPlan ");
                        DataTable dtCheckId = sql.SQL_DataTable(sb.ToString());
                        if (dtCheckId.Rows.Count == 0)
                        {
                            CheckId = "1";
                        }
                        else
                        {
                            foreach (DataRow dr1 in dtCheckId.Rows)
                            {
                                if (dr1[0].ToString() == "")
                                {
                                    CheckId = "1";
                                }
                                else
                                {
                                    CheckId = (Int32.Parse(dr1[0].ToString()) + 1).ToString();
                                }
                            }
                        }

                        string strSQL1;
                        strSQL1 = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')",
                        CheckId, SqlNumber(month), SqlNumber(year), '2', equid, dr["dayoff"].ToString(), SqlText(user), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                        string result = sql.ExecSQLStatement(strSQL1);
                    }
                }
                sql.closeconnection();
            }

            // Returns the weekend set after seeding, so the caller sees the same dates that were
            // just stored.
            return ds.GetXml();
        }


        /// <summary>
        /// The lists are filled only on the first request, which keeps a postback from adding the
        /// items a second time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ListItemCollection litem = txt_checkyear.Items;

                DateTime dt = DateTime.Now;
                dt= dt.AddYears(-1);

                litem.Add(dt.Year.ToString());

                ListItemCollection litem1 = txt_checkyear.Items;
                dt = DateTime.Now;
                litem1.Add(dt.Year.ToString());
                // Index 1 is the second item added, the current year; the previous year sits at
                // index 0.
                txt_checkyear.SelectedIndex = 1;


                txt_checkmonth.Items.Add("1");
                txt_checkmonth.Items.Add("2");
                txt_checkmonth.Items.Add("3");
                txt_checkmonth.Items.Add("4");
                txt_checkmonth.Items.Add("5");
                txt_checkmonth.Items.Add("6");
                txt_checkmonth.Items.Add("7");
                txt_checkmonth.Items.Add("8");
                txt_checkmonth.Items.Add("9");
                txt_checkmonth.Items.Add("10");
                txt_checkmonth.Items.Add("11");
                txt_checkmonth.Items.Add("12");
                // Month.ToString has no leading zero, so it matches item values "1" to "12", e.g.
                // "7".
                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();


            }
        }

        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_inspection_result");

        }
    }
}
