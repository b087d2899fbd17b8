/*
 * Serves a report filter page. On first load it fills the year list with the current year and the
 * two before it, fills the month list with 1 to 12, and preselects the current month. The getweek
 * page method returns the week numbers of a chosen month as XML for the week list.
 */
using System;
using System.Web.Services;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace CheckSheet
{
    public partial class rptReport_filter : System.Web.UI.Page
    {
        [WebMethod]
        public static string getweek(string year, string month)
        {        
             
            string RetValue = string.Empty;
            DataSet ds = new DataSet();
            int yearValue;
            int monthValue;
            // TryParse leaves the value at 0 when the text is not a number, so a bad year or month
            // gives a query that matches no days and an empty result.
            int.TryParse(year, out yearValue);
            int.TryParse(month, out monthValue);
            using (FcSql.Function fc = new FcSql.Function())
            {
                // The distinct week numbers of the month are renumbered from 1 by Row_Number, so
                // weektext is the week's position in the month and weekid is the underlying week
                // number. For example, if a month spans weeks 9 to 13, they come back with texts 1
                // to 5.
                string sqlCmd = string.Format(@"select Row_Number() over (order by weekno) as weektext,weekno as weekid from (select distinct weekno from listdate_of_year('{1}-01-01') Where month(listday)={0} and year(listday)={1}) as temp", monthValue, yearValue);
                ds = fc.SQL_DataSet(sqlCmd);
                fc.closeconnection();

            }
            return ds.GetXml();
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txt_checkyear.Items.Add(DateTime.Now.Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-1).Year.ToString());
                txt_checkyear.Items.Add(DateTime.Now.AddYears(-2).Year.ToString());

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
                // Selecting by value works because the month items were added as the same unpadded
                // strings that Month.ToString produces, such as "3" and not "03".
                txt_checkmonth.SelectedValue = DateTime.Now.Month.ToString();
                // This rewrites the text of the selected item, which is the first one added (the
                // current year), rather than changing which item is selected.
                txt_checkyear.SelectedItem.Text = DateTime.Now.Year.ToString();
               
            }
        }
    }
}
