/*
 * Builds and runs calendar lookups that count a date as a day off when it appears in the
 * non-deleted dayoff rows or in the rows returned by dbo.listweekend_of_year. The two month
 * queries also count non-deleted CalendarPlan rows of the given Check_type. Every value placed
 * into the SQL text first goes through sql_text. Each method opens its own FcSql.Function inside a
 * using block, so calls share no connection.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Globalization;


namespace CheckSheet
{
    public class CenterFunction
    {

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null stays
        /// null, which string.Format then writes as an empty string.
        /// </summary>
        internal static string sql_text(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one month's day-off dates. The weekend function gets the year with "0101"
        /// appended, while the month and year arguments filter the union afterwards.
        /// </summary>
        public static DataTable dt_check_dayoff_type(string year ,string month, string type)
        {
            DataTable dt = new DataTable();

            using (FcSql.Function fc = new FcSql.Function())
            {
                string str_query = string.Format("select * from (" +
                        " select dayoff from dayoff  where flagdel=0  union "+
	                    " select * from dbo.listweekend_of_year('{0}') "+
	                    " union "+
	                    " select dayoff from CalendarPlan Where FlagDel=0 and Check_type='{1}') as temp"+
		                 " Where month(dayoff)='{2}' and year(dayoff)='{3}' ", sql_text(year + "0101"), sql_text(type), sql_text(month), sql_text(year));

                dt = fc.SQL_DataTable(str_query);
            }

            return dt;
        }


        /// <summary>
        /// Builds exactly the same text as dt_check_dayoff_type but returns the SQL instead of
        /// running it.
        /// </summary>
        public static string str_check_dayoff_type(string year, string month, string type)
        {
            string str_query = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            {
                str_query = string.Format("select * from (" +
                        " select dayoff from dayoff  where flagdel=0  union " +
                        " select * from dbo.listweekend_of_year('{0}') " +
                        " union " +
                        " select dayoff from CalendarPlan Where FlagDel=0 and Check_type='{1}') as temp" +
                         " Where month(dayoff)='{2}' and year(dayoff)='{3}' ", sql_text(year + "0101"), sql_text(type), sql_text(month), sql_text(year));
            }

            return str_query;
        }

        /// <summary>
        /// Returns ddate unchanged when it is not a day off. Otherwise it steps back one day at a
        /// time, for up to five days, and returns the first earlier date that is not a day off, as
        /// yyyy-MM-dd. If all five earlier days are also off, it returns the empty string.
        /// CalendarPlan is not consulted here.
        /// </summary>
        public static string check_dayoff(string stryear, string ddate)
        {
            string str_checkdate = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            {

                string strquery = string.Format("select * from (" +
                       " select dayoff from dayoff  where flagdel=0  union " +
                       " select * from dbo.listweekend_of_year('{0}')) as temp Where dayoff = '{1}' ",
                                        sql_text(stryear),
                                        sql_text(ddate));

                DataTable dtdayoff = fc.SQL_DataTable(strquery);
                if ((dtdayoff.Rows.Count) > 0)
                {
                    // Example: if ddate and the day before it are both off but the day before that
                    // is not, the loop stops at i = 2 and returns that date.
                    for (int i = 1; i <= 5; i++)
                    {
                        strquery = string.Format("select * from (" +
                        " select dayoff from dayoff  where flagdel=0  union " +
	                    " select * from dbo.listweekend_of_year('{0}')) as temp Where dayoff = DateAdd(Day,-{2},'{1}') ",
                                          sql_text(stryear),
                                          sql_text(ddate),
                                          i.ToString());

                        dtdayoff = fc.SQL_DataTable(strquery);
                        if ((dtdayoff.Rows.Count) == 0)
                        {
                            double minusDay = -1 * i;
                            // The date is parsed with the server's current culture, and the output
                            // is formatted with en-US, which fixes the result to Gregorian
                            // yyyy-MM-dd.
                            DateTime resultdate = DateTime.Parse(ddate.ToString());
                            resultdate = resultdate.AddDays(minusDay);

                            str_checkdate = resultdate.ToString("yyyy-MM-dd", new CultureInfo("en-US"));
                            break;
                        }
                    }

                }
                else
                {
                    str_checkdate = ddate;
                }

                fc.closeconnection();
            }


            return str_checkdate;
        }
    }
}
