/*
 * Backs a page that keeps a per-equipment calendar of day-off dates in CalendarPlan, always with
 * check_type 4. The client first calls GetAllDay to list a month's days, then GetDayOff to load
 * that month's saved day-offs, and save to add or remove one date. save and GetDayOff both turn a
 * line group id and part number into an equid from EquipmentList before touching CalendarPlan. New
 * CalendarPlan rows get their calenid from the table's current maximum plus one. Page_Load only
 * fills the year and month pickers.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;

namespace CheckSheet.approve
{
    public partial class _4m1e_checklist_create : System.Web.UI.Page
    {
        /// <summary>
        /// On the first request only, the pickers get last year and this year, then months 1 to 12.
        /// Postbacks skip this, so the user's choice survives a round trip.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
                // Index 1 is the second item added, which is the current year.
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
                // The month items are the plain strings "1" to "12", so the unpadded
                // DateTime.Now.Month text matches one of them.
                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
            }

        }
        /// <summary>
        /// Removes or replaces one day-off row for the equipment found from lineid and partnumber.
        /// It returns the result text of the last SQL statement it ran.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string save(string dayoff, string type, string month, string year, string lineid, string partnumber, string user)
        {
            string result = string.Empty;
            string result1 = string.Empty;
            string equid = string.Empty;
            using (FcSql.Function objfun = new FcSql.Function())
            {
                string sqlequid = string.Concat("select equid from EquipmentList Where linegroupid='", SqlValue.Text(lineid), "' and partnumber='", SqlValue.Text(partnumber), "'"
                                        );
                DataTable dtlg = objfun.SQL_DataTable(sqlequid);
                // When no EquipmentList row matches, equid stays empty and the delete and insert
                // below run with an empty equid. When several rows match, the first one is used.
                if (dtlg.Rows.Count > 0)
                {
                    equid = dtlg.Rows[0]["equid"].ToString();
                }

                string iid = string.Empty;
                StringBuilder sqlcheck = new StringBuilder();
                // The id is computed as the numeric maximum of calenid plus one. If the maximum is
                // 41, the new id is "42". On an empty table MAX returns NULL, its text is "", and
                // the id becomes "1".
                sqlcheck.AppendFormat(" select max(convert(real,calenid)) as id from CalendarPlan ");
                DataTable dtcheck = objfun.SQL_DataTable(sqlcheck.ToString());
                if (dtcheck.Rows.Count == 0)
                {
                    iid = "1";
                }
                else { foreach (DataRow row in dtcheck.Rows) { if (row[0].ToString() == "") { iid = "1"; } else { iid = (int.Parse(row[0].ToString()) + 1).ToString(); } } }

                string sql;
                // "del" only deletes the row. Any other type deletes and then inserts, so a date
                // is never stored twice for the same equipment and check_type 4.
                if (type == "del")
                {
                    sql = string.Format("delete from  CalendarPlan Where check_type=4 and dayoff='{0}' and equid='{1}' "
                    , SqlValue.Text(dayoff), SqlValue.Text(equid));
                    result = objfun.ExecSQLStatement(sql);
                }
                else
                {
                    sql = string.Format("delete from  CalendarPlan Where check_type=4 and dayoff='{0}' and equid='{1}' ", SqlValue.Text(dayoff), SqlValue.Text(equid));
                    result1 = objfun.ExecSQLStatement(sql);

                    // The timestamp uses en-US so the server's own culture cannot change the
                    // calendar or digits written into create_datetime.
                    sql = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')",
                     iid, SqlValue.Number(month), SqlValue.Number(year), "4", SqlValue.Text(equid), SqlValue.Text(dayoff), SqlValue.Text(user), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")));
                    result = objfun.ExecSQLStatement(sql);
                }
                objfun.closeconnection();
            }
            return result;
        }

        /// <summary>
        /// Lists every day of the given month as XML: the day number, the date in style 120
        /// (yyyy-mm-dd hh:mi:ss), and the day name. The rows come from dbo.listdate_of_year, which
        /// is called with year + "0101" and then filtered to the requested month and year.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet ds;
            using (FcSql.Function objfun = new FcSql.Function())
            {
                string sql = string.Empty;
                sql = string.Format(" select Day(listday) as listnumday,convert(varchar,listday,120) as listday,listdayname from dbo.listdate_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}"
                    , SqlValue.Text(year) + "0101", SqlValue.Number(month), SqlValue.Number(year));
                ds = objfun.SQL_DataSet(sql.ToString());
                objfun.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Returns the saved day-offs for one equipment and month as XML. listnumday joins the day
        /// name and the day number with no space between them.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetDayOff(string year, string month, string lineid, string partnumber, string user)
        {
            DataSet ds;
            string equid = string.Empty;
            using (FcSql.Function objfun = new FcSql.Function())
            {
                string sqlequid = string.Concat("select equid from EquipmentList Where linegroupid='", SqlValue.Text(lineid), "' and partnumber='", SqlValue.Text(partnumber), "'"
                                        );
                DataTable dtlg = objfun.SQL_DataTable(sqlequid);
                if (dtlg.Rows.Count > 0)
                {
                    equid = dtlg.Rows[0]["equid"].ToString();
                }

                string sql = string.Empty;
                sql = string.Format(" select  Datename(dw,dayoff)+''+convert(varchar(3),Day(dayoff)) as listnumday, dayoff from CalendarPlan where  check_type=4 and month(dayoff)={0}"
                        + " and year(dayoff)={1} and equid='{3}' ", SqlValue.Number(month), SqlValue.Number(year), SqlValue.Text(year) + "0101", SqlValue.Text(equid));
                ds = objfun.SQL_DataSet(sql.ToString());

                // When the month has no saved day-offs yet, the weekend dates of that month become
                // its defaults. They are written into CalendarPlan, and the weekend set is what
                // gets returned.
                if (ds.Tables[0].Rows.Count == 0)//load default weekend
                {
                    sql = string.Format("select Datename(dw,listday)+''+convert(varchar(3),Day(listday)) as listnumday,listday as dayoff from dbo.listweekend_of_year('{2}')"
                            + "\tWhere month(listday)={0} and year(listday)={1} ", SqlValue.Number(month), SqlValue.Number(year), SqlValue.Text(year) + "0101");
                    ds = objfun.SQL_DataSet(sql.ToString());

                    foreach (DataRow drdo in ds.Tables[0].Rows)
                    {
                        string iid = string.Empty;
                        StringBuilder sqlcheck = new StringBuilder();
                        sqlcheck.AppendFormat(" select max(convert(real,calenid)) as id from CalendarPlan ");
                        // The maximum is read again for each weekend row, because the insert just
                        // before it has raised the maximum. This keeps every new calenid distinct.
                        DataTable dtcheck = objfun.SQL_DataTable(sqlcheck.ToString());
                        if (dtcheck.Rows.Count == 0)
                        {
                            iid = "1";
                        }
                        else { foreach (DataRow row in dtcheck.Rows) { if (row[0].ToString() == "") { iid = "1"; } else { iid = (int.Parse(row[0].ToString()) + 1).ToString(); } } }

                        string sql2 = "insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')";
                        sql2 = string.Format(sql2, iid, SqlValue.Number(month), SqlValue.Number(year), "4", SqlValue.Text(equid), SqlValue.Text(drdo["dayoff"].ToString()), SqlValue.Text(user), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US")));
                        string result = objfun.ExecSQLStatement(sql2);
                    }
                }
                objfun.closeconnection();
            }
            return ds.GetXml();
        }

        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Returns to the 4M1E inspection result page.
            Response.Redirect("4m1e_inspection_result");
        }




    }
}
