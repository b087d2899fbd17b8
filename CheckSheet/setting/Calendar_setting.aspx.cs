/*
 * Backs a calendar page that keeps day-off dates in the Dayoff table. GetAllDay returns every day
 * of a chosen month with its day number and day name. GetDayOff returns the month's stored days
 * off, and when there are none yet it first seeds the table with that month's weekend days from
 * listweekend_of_year. save either deletes one date or replaces it with a new row numbered one
 * above the current highest dayoffid. Each page method opens its own FcSql.Function, closes it
 * before returning, and returns GetXml output or the result text of ExecSQLStatement.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;

namespace CheckSheet.setting
{
    public partial class Calendar_setting : System.Web.UI.Page
    {
        [WebMethod]
        public static string save(string dayoff,string type )
        {
            string RetValue=string.Empty;
            string RetValue2=string.Empty;
            if (dayoff != null)
            {
                // Doubling single quotes keeps the date inside the quoted SQL literal built below.
                dayoff = dayoff.Replace("'", "''");
            }
            using (FcSql.Function fc = new FcSql.Function())
            {
                //generate running number
                string dayoffid = string.Empty;
                // The new id is the highest existing id plus one. Converting to real makes text
                // ids compare as numbers, so "10" ranks above "9".
                string sqlCMD = string.Format(@" select max(convert(real,dayoffid)) as id from Dayoff ");
                DataTable dt_gen = fc.SQL_DataTable(sqlCMD.ToString());
                if (dt_gen.Rows.Count == 0)
                {
                    dayoffid = "1";
                }
                else
                {
                    foreach (DataRow row in dt_gen.Rows)
                    {
                        // On an empty table max returns NULL, which ToString turns into an empty
                        // string, so numbering starts at 1. Otherwise a highest id of 7 gives 8.
                        if (row[0].ToString() == "")
                        {
                            dayoffid = "1";
                        }
                        else
                        {
                            dayoffid = (int.Parse(row[0].ToString()) + 1).ToString();
                        }
                    }
                }

                // Any type other than "del" counts as a set. The date's existing row is removed
                // first so that saving the same date again does not leave two rows, and it is then
                // reinserted with flagdel 0.
                if (type == "del")
                {
                    sqlCMD = string.Format(@"delete from  Dayoff Where dayoff='{0}'", dayoff);
                    RetValue = fc.ExecSQLStatement(sqlCMD);
                }
                else
                {
                    sqlCMD = string.Format(@"delete from  Dayoff Where dayoff='{0}'", dayoff);
                    RetValue2 = fc.ExecSQLStatement(sqlCMD);

                    sqlCMD = string.Format(@"insert into Dayoff (dayoffid, dayoff, flagdel) values ('{0}','{1}',0)", dayoffid, dayoff);
                    RetValue = fc.ExecSQLStatement(sqlCMD);
                }


                fc.closeconnection();
            }

            // The caller gets the result text of the delete in the del branch and of the insert
            // otherwise.
            return RetValue;
        }
        [WebMethod]
        public static string GetAllDay(string year, string month)
        {

            DataSet ds = new DataSet();
            int yearValue;
            int monthValue;
            int.TryParse(year, out yearValue);
            int.TryParse(month, out monthValue);
            using (FcSql.Function fc = new FcSql.Function())
            {
                string sqlCMD = string.Empty;
                // The table function receives the year as yyyyMMdd text, so year 2024 becomes
                // '20240101', and the rows are then narrowed to the chosen month. Convert style
                // 120 formats listday as yyyy-mm-dd hh:mi:ss.
                sqlCMD = string.Format(@" select Day(listday) as listnumday,convert(varchar,listday,120) as listday,listdayname from dbo.listdate_of_year('{0}')	Where month(listday)={1} and year(listday)={2}", yearValue + "0101", monthValue, yearValue);
                ds = fc.SQL_DataSet(sqlCMD.ToString());
                fc.closeconnection();
            }
            return ds.GetXml();
        }
        [WebMethod]
        public static string GetDayOff(string year, string month)
        {
            DataSet ds = new DataSet();
            int yearValue;
            int monthValue;
            int.TryParse(year, out yearValue);
            int.TryParse(month, out monthValue);
            using (FcSql.Function fc = new FcSql.Function())
            {
                string sqlCMD = string.Empty;
                // listnumday joins the weekday name and the day number with nothing between them,
                // so a Saturday on the 6th gives Saturday6.
                sqlCMD = string.Format(@" select  Datename(dw,dayoff)+''+convert(varchar(3),Day(dayoff)) as listnumday, dayoff from Dayoff where month(dayoff)={0} and year(dayoff)={1} ", monthValue, yearValue, yearValue + "0101");
                ds = fc.SQL_DataSet(sqlCMD.ToString());

                // A month with no stored days off is treated as not yet set up, so its weekend
                // days become the default days off.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    // listday is aliased as dayoff so this result has the same columns as the
                    // stored-day query and the page reads both the same way.
                    sqlCMD = string.Format(@"select Datename(dw,listday)+''+convert(varchar(3),Day(listday)) as listnumday,listday as dayoff from dbo.listweekend_of_year('{2}')	Where month(listday)={0} and year(listday)={1} ", monthValue, yearValue, yearValue + "0101");
                    ds = fc.SQL_DataSet(sqlCMD.ToString());

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        string dayoffid = string.Empty;
                        // The next id is read again for every weekend day, so each insert sees the
                        // row added just before it and the ids rise by one each time.
                        string sqlCMD1 = string.Format(@" select max(convert(real,dayoffid)) as id from Dayoff ");
                        DataTable dt_gen = fc.SQL_DataTable(sqlCMD1.ToString());
                        if (dt_gen.Rows.Count == 0)
                        {
                            dayoffid = "1";
                        }
                        else
                        {
                            foreach (DataRow rows in dt_gen.Rows)
                            {
                                if (rows[0].ToString() == "")
                                {
                                    dayoffid = "1";
                                }
                                else
                                {
                                    dayoffid = (int.Parse(rows[0].ToString()) + 1).ToString();
                                }
                            }
                        }

                        sqlCMD = string.Format(@"insert into Dayoff (dayoffid, dayoff, flagdel) values ('{0}','{1}',0)", dayoffid, row["dayoff"].ToString());
                        string RetValue2 = fc.ExecSQLStatement(sqlCMD);
                    }
                }

                fc.closeconnection();
            }
            // When seeding happened, the XML returned is the weekend list that was just inserted,
            // not a fresh read of Dayoff.
            return ds.GetXml();
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
                // Index 1 is the current year because last year was added first.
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

        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Menusetting");
        }
    }
}
