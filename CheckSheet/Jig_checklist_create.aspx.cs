/*
 * Backend page methods that keep per-equipment day-off dates in CalendarPlan rows with check_type
 * 3. Each method that touches day-offs first resolves an equid from EquipmentList by line group id
 * and part number, then reads or writes CalendarPlan rows for that equid. GetAllDay lists every
 * date of a chosen month from the listdate_of_year database function. GetDayOff returns the stored
 * day-offs for a month; when there are none, it first seeds them from listweekend_of_year. save
 * deletes one day-off and, unless asked only to delete, inserts it again. Page_Load only fills the
 * month and year drop-downs.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;

namespace CheckSheet
{
    /// <summary>
    /// เปลี่ยนวันหยุด
    /// </summary>
    public class Jig_checklist_create : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblPageName;
        protected System.Web.UI.WebControls.Label lbl_lamp;
        protected System.Web.UI.WebControls.TextBox txt_lamp;
        protected System.Web.UI.WebControls.Button btnfil_lamp;
        protected System.Web.UI.WebControls.Label lbl_linename;
        protected System.Web.UI.WebControls.TextBox txt_linename;
        protected System.Web.UI.WebControls.Button btnfil_linename;
        protected System.Web.UI.WebControls.TextBox txt_linegroup;
        protected System.Web.UI.WebControls.Label lbl_model;
        protected System.Web.UI.WebControls.TextBox txt_model;
        protected System.Web.UI.WebControls.Button btnfil_model;
        protected System.Web.UI.WebControls.TextBox txt_partnumber;
        protected System.Web.UI.WebControls.Label lbl_month;
        protected System.Web.UI.WebControls.DropDownList txt_checkmonth;
        protected System.Web.UI.WebControls.Label lbl_year;
        protected System.Web.UI.WebControls.DropDownList txt_checkyear;
        protected System.Web.UI.WebControls.Button btnview;
        protected System.Web.UI.WebControls.Label lblhd;
        protected System.Web.UI.WebControls.Button btncreatenextmonth;
        protected System.Web.UI.WebControls.Button btnback;

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. Null passes through as null, which string.Format renders as
        /// nothing, giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Renders a value as an unquoted SQL integer, or as the keyword NULL when int.TryParse
        /// fails. For example "07" becomes 7 and "abc" becomes NULL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        /// <summary>
        /// Writes one day-off for the equipment found from lineid and partnumber. Type "del" only
        /// deletes the row for that date. Any other type deletes the row and then inserts it again,
        /// so adding the same date twice still leaves one row. The method returns the
        /// ExecSQLStatement text of the last statement; the delete's text in the insert path goes
        /// to deleteresult and is not returned.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string save(string dayoff, string type, string month, string year, string lineid, string partnumber, string user)
        {
            string resut = string.Empty;
            string deleteresult = string.Empty;
            string equid = string.Empty;
            using (FcSql.Function func = new FcSql.Function())
            {
                string stgEqu = string.Format("select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}'", SqlText(lineid), SqlText(partnumber));
                DataTable dtEqu = func.SQL_DataTable(stgEqu);
                // When no EquipmentList row matches, equid stays empty and the statements below
                // still run with that value. When several rows match, the first row returned is
                // used.
                if (dtEqu.Rows.Count > 0)
                {
                    equid = dtEqu.Rows[0]["equid"].ToString();
                }

                string id = string.Empty;
                StringBuilder str = new StringBuilder();
                // The next calenid is the current maximum plus one. The maximum is read as real
                // and then parsed back with int.Parse, so a maximum of 41 gives id "42".
                str.AppendFormat(" select max(convert(real,calenid)) as id from CalendarPlan ");
                DataTable dt = func.SQL_DataTable(str.ToString());
                if (dt.Rows.Count == 0)
                { //Default
                    id = "1";
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // An empty CalendarPlan table makes max() return NULL, which reads as an
                        // empty string here, so numbering starts at "1".
                        if (dr[0].ToString() == "")
                        {
                            id = "1";
                        }
                        else
                        {
                            id = (int.Parse(dr[0].ToString()) + 1).ToString();
                        }

                    }
                }

              

                // "del" is the only type value that skips the insert.
                if (type == "del")
                {
                    string strUpdateDE = string.Format("delete from  CalendarPlan Where check_type=3 and dayoff='{0}' and equid='{1}' ", SqlText(dayoff), equid);
                    resut = func.ExecSQLStatement(strUpdateDE);
                }
                else
                {


                    string strUpdateDE = string.Format("delete from  CalendarPlan Where check_type=3 and dayoff='{0}' and equid='{1}' ", SqlText(dayoff), equid);
                    deleteresult = func.ExecSQLStatement(strUpdateDE);
                    // month and year go in unquoted through SqlNumber. create_datetime is
                    // formatted as yyyy-MM-dd HH:mm:ss with the en-US culture, so the stored text
                    // uses the Gregorian calendar whatever the server's current culture is.
                    string strDayOff = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')", id, SqlNumber(month), SqlNumber(year), "3", equid, SqlText(dayoff), SqlText(user), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                    resut = func.ExecSQLStatement(strDayOff);

                }
                // Closes the connection explicitly before the using block disposes func.
                func.closeconnection();
            }

            return resut;
        }

       /// <summary>
       /// Returns, as DataSet XML, each date of the month with its day number, its style-120 text
       /// (yyyy-mm-dd hh:mi:ss) and its day name. The dates come from listdate_of_year, called with
       /// the year followed by "0101" (for example '20240101'), and only rows whose month and year
       /// match are kept.
       /// </summary>
       [System.Web.Services.WebMethod]
        public static string GetAllDay(string year,string month)
        {
            DataSet ds;
               using (FcSql.Function func = new FcSql.Function())
                {
                    //Get Data
                    string str = string.Empty;
                    str = string.Format(@" select Day(listday) as listnumday,convert(varchar,listday,120) as listday,listdayname from dbo.listdate_of_year('{0}')	Where month(listday)={1} and year(listday)={2}", SqlText(year + "0101"), SqlNumber(month), SqlNumber(year));
                      
                    ds = func.SQL_DataSet(str.ToString());
                    
                    func.closeconnection();
                }
               return ds.GetXml();
        }

        /// <summary>
        /// Returns the month's stored day-offs for the equipment. When none are stored, it reads
        /// the month's weekend dates from listweekend_of_year, inserts each one as a day-off row,
        /// and returns those weekend rows. So the first request for an empty month saves its
        /// weekends as the default day-offs.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetDayOff(string year,string month,string lineid,string partnumber,string user)
        {
            DataSet ds;
            string equid  = string.Empty;
            
            using (FcSql.Function func = new FcSql.Function())
            {
                string stgEqu = string.Format("select equid from EquipmentList Where linegroupid='{0}' and partnumber='{1}'", SqlText(lineid), SqlText(partnumber));
                DataTable dtEqu = func.SQL_DataTable(stgEqu);
                if (dtEqu.Rows.Count > 0)
                {
                    equid = dtEqu.Rows[0]["equid"].ToString();
                }
                string sqlstatement = string.Empty;

                //Get Data
                string sql = @" select  Datename(dw,dayoff)+''+convert(varchar(3),Day(dayoff)) as listnumday, dayoff from CalendarPlan where check_type=3 and month(dayoff)={0} and year(dayoff)={1} and equid='{3}' ";
                // The query uses {0}, {1} and {3}. The third argument, year+"0101", fills no
                // placeholder, and the fourth argument puts equid into {3}. listnumday joins the
                // weekday name and the day number with nothing between them.
                sqlstatement = string.Format(sql, SqlNumber(month), SqlNumber(year), SqlText(year + "0101"), equid);
               
                ds = func.SQL_DataSet(sqlstatement.ToString());

                // Seeding runs only when the result is empty. A month with even one stored day-off
                // is returned as it is, even if some weekends are not stored.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sqlstatement = string.Format("select Datename(dw,listday)+''+convert(varchar(3),Day(listday)) as listnumday,listday as dayoff from dbo.listweekend_of_year('{2}')	Where month(listday)={0} and year(listday)={1} ", SqlNumber(month), SqlNumber(year), SqlText(year + "0101"));

                    ds = func.SQL_DataSet(sqlstatement.ToString());
                    // calenid is read again for every weekend row because each insert raises the
                    // maximum. Three weekend dates over a maximum of 10 get ids 11, 12 and 13.
                    foreach (DataRow src in ds.Tables[0].Rows)
                    {
                        string maxId = string.Empty;
                        StringBuilder str = new StringBuilder();
                        str.AppendFormat(" select max(convert(real,calenid)) as id from CalendarPlan ");
                        DataTable dt = func.SQL_DataTable(str.ToString());
                        if (dt.Rows.Count == 0)
                        { //Default
                            maxId = "1";
                        }
                        else
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (dr[0].ToString() == "")
                                {
                                    maxId = "1";
                                }
                                else
                                {
                                    maxId = (int.Parse(dr[0].ToString()) + 1).ToString();
                                }

                            }
                        }
                        // dayoff is parsed back from the function's value and reformatted as
                        // yyyy-MM-dd in en-US. The insert's result is stored in result and not
                        // checked.
                        string strDayOff = string.Format("insert into CalendarPlan (calenid, monthno, yearno, check_type, equid, dayoff, flagdel, create_user, create_datetime) values ('{0}',{1},{2},{3},'{4}','{5}',0,'{6}','{7}')", maxId, SqlNumber(month), SqlNumber(year), "3", equid, DateTime.Parse(src["dayoff"].ToString()).ToString("yyyy-MM-dd", new CultureInfo("en-US")), SqlText(user), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US")));
                        string result = func.ExecSQLStatement(strDayOff);

                        
                    }
                 
                }

                //DataSet -> xml
                func.closeconnection();
            }
            // After seeding, ds holds the weekend query. It has the same two columns, listnumday
            // and dayoff, so callers get the same XML shape in both paths.
            return ds.GetXml();
        }
        

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filling the lists only on the first load keeps the user's selections across
            // postbacks and avoids adding the items twice.
            if (!IsPostBack)
            {
                // Only last year and the current year are offered. Index 1 selects the current
                // year.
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
                // Items added as plain strings have Value equal to Text, so the current month
                // number selects its item; in March, "3" selects the third item.
                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
              
            }
        }

        protected void btncreatenextmonth_Click(object sender, EventArgs e)
        {

        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("Jig_inspection_result");
            
        }
    }
}
