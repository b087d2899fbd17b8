/*
 * Maintains per-equipment day-off entries (check_type 1) in CalendarPlan for one month of the
 * checklist calendar. Each writing or reading method first maps the line group and part number to
 * the first matching equid, or to an empty string if there is none. GetDayOff reads the saved
 * entries and, when the month has none, seeds them from the weekend calendar. save then adds or
 * removes single days, and GetAllDay supplies the month grid. Each new calenid is the current
 * maximum plus one, read just before the insert.
 */
using FcSql;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CheckSheet.approve
{
    public partial class Machine_checklist_create : System.Web.UI.Page
    {

        /// <summary>
        /// Adds or removes one day off for the equipment. Type del only deletes; any other type
        /// deletes and then inserts, so saving the same day twice leaves one row. The return value
        /// is the text that ExecSQLStatement gives for the last statement run.
        /// </summary>
        [WebMethod]
        public static string save(string dayoff, string type, string month, string year, string lineid, string partnumber, string user)
        {
            string result = string.Empty;
            string result1 = string.Empty;
            string equid = string.Empty;
            using (Function sqlFun = new Function())
            {
                string sSqle = string.Format("select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}'", SqlText(lineid), SqlText(partnumber));
                DataTable dt_line = sqlFun.SQL_DataTable(sSqle);

                if (dt_line.Rows.Count > 0)
                {
                    equid = dt_line.Rows[0]["equid"].ToString();
                }

                string cno = string.Empty;
                // The next calenid is max(calenid) + 1, read as real; a maximum of 41 gives 42. An
                // empty table gives one row holding NULL, which reads as an empty string and
                // yields 1.
                string ssl = string.Format(" select max(convert(real,calenid)) as id from CalendarPlan ");
                DataTable dtq = sqlFun.SQL_DataTable(ssl.ToString());
                if (dtq.Rows.Count == 0)
                {
                    cno = "1";
                }
                else
                {
                    foreach (DataRow dr in dtq.Rows)
                    {
                        if (dr[0].ToString() == "")
                        {
                            cno = "1";
                        }
                        else
                        {
                            cno = (int.Parse(dr[0].ToString()) + 1).ToString();
                        }

                    }
                }

                if (type == "del")
                {
                    sSqle = string.Format("delete from  CalendarPlan Where check_type=1 and dayoff='{0}' and equid='{1}' ", SqlText(dayoff), equid);
                    result = sqlFun.ExecSQLStatement(sSqle);
                }
                else
                {
                    sSqle = string.Format("delete from  CalendarPlan Where check_type=1 and dayoff='{0}' and equid='{1}' ", SqlText(dayoff), equid);
                    result1 = sqlFun.ExecSQLStatement(sSqle);

                    // The row is created with flagdel 0 and the current time formatted yyyy-MM-dd
                    // HH:mm:ss in en-US culture.
                    sSqle = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) " +
                                          "values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')",
                                          cno, SqlNumber(month), SqlNumber(year), "1", equid, SqlText(dayoff), SqlText(user), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                    result = sqlFun.ExecSQLStatement(sSqle);

                }

                sqlFun.closeconnection();
            }
            return result;
        }

        /// <summary>
        /// Lists the month's days with the day number, the date as style 120 text and the day name,
        /// all from dbo.listdate_of_year.
        /// </summary>
        [WebMethod]
        public static string GetAllDay(string year, string month)
        {
            DataSet ds;

            using (Function sqlFun = new Function())
            {
                string sSql = string.Empty;
                sSql = string.Format(" select Day(listday) as listnumday,convert(varchar,listday,120) as listday,listdayname from dbo.listdate_of_year('{0}')\tWhere month(listday)={1} and year(listday)={2}",
                                     SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));

                ds = sqlFun.SQL_DataSet(sSql.ToString());
                sqlFun.closeconnection();
            }
            return ds.GetXml();
        }

        /// <summary>
        /// Returns the month's saved days off for the equipment. listnumday joins the weekday name
        /// and the day number with no separator; for example, Sunday and 7 give Sunday7.
        /// </summary>
        [WebMethod]
        public static string GetDayOff(string year, string month, string lineid, string partnumber, string user)
        {
            DataSet ds;
            string equid = string.Empty;

            using (Function sqlFun = new Function())
            {
                string sSqle = string.Format("select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}'", SqlText(lineid), SqlText(partnumber));
                DataTable dt_line = sqlFun.SQL_DataTable(sSqle);

                if (dt_line.Rows.Count > 0)
                {
                    equid = dt_line.Rows[0]["equid"].ToString();
                }


                string sSql = string.Empty;
                sSql = string.Format(" select  Datename(dw,dayoff)+''+convert(varchar(3),Day(dayoff)) as listnumday, dayoff from CalendarPlan where " +
                                     "check_type=1 and month(dayoff)={0} and year(dayoff)={1} and equid='{3}' ", SqlNumber(month), SqlNumber(year), SqlText(year + "0101"), equid);
                ds = sqlFun.SQL_DataSet(sSql.ToString());



                // With no saved days for this month, the weekend days are read instead and each is
                // inserted as a saved day off. That weekend set is returned, so later calls read
                // the saved rows instead.
                if (ds.Tables[0].Rows.Count == 0)
                {

                    sSql = string.Format("select Datename(dw,listday)+''+convert(varchar(3),Day(listday)) as listnumday,listday as dayoff from dbo.listweekend_of_year('{2}')\t" +
                                         "Where month(listday)={0} and year(listday)={1} ",
                                         SqlNumber(month), SqlNumber(year), SqlText(year + "0101"));

                    ds = sqlFun.SQL_DataSet(sSql.ToString());

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        string parent_no1 = string.Empty;
                        string cno = string.Empty;
                        // The maximum is read again inside the loop, so each inserted row gets the
                        // next calenid after the previous insert.
                        string ssl = string.Format(" select max(convert(real,calenid)) as id from CalendarPlan ");
                        DataTable dtq = sqlFun.SQL_DataTable(ssl.ToString());
                        if (dtq.Rows.Count == 0)
                        {
                            cno = "1";
                        }
                        else
                        {
                            foreach (DataRow drq in dtq.Rows)
                            {
                                if (drq[0].ToString() == "")
                                {
                                    cno = "1";
                                }
                                else
                                {
                                    cno = (int.Parse(drq[0].ToString()) + 1).ToString();
                                }

                            }
                        }

                        sSqle = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) " +
                                              "values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')",
                                              cno, SqlNumber(month), SqlNumber(year), "1", equid, dr["dayoff"].ToString(), SqlText(user), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                        parent_no1 = sqlFun.ExecSQLStatement(sSqle);
                    }

                }

                sqlFun.closeconnection();
            }
            return ds.GetXml();
        }
        /// <summary>
        /// Fills the same year and month lists as the result page, and only on first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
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

                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
            }
        }

        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Machine_inspection_result");
        }

        /// <summary>
        /// Doubles single quotes for quoted literals; null passes through.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the parsed int as text, or the literal NULL for empty, null or non-numeric
        /// input.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
