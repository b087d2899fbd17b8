/*
 * Page methods for the XR check-item screen, all working on non-deleted InspectionItem rows with
 * inspection type '2' for one part number and machine. totalitem returns the item count and
 * getItem returns one ten-row page with a display colour per item. sendrequest marks the current
 * period's inputs as waiting and notifies an approver. Inputs are matched to a shift-day running
 * from 08:00 to 07:59:59 the next day, found by shifting the current time back eight hours.
 * Results return to the browser as DataSet XML.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Globalization;
using System.Web.Services;
using System.Data.OleDb;
using System.Net.Mail;

namespace CheckSheet.checkinput
{
    public partial class XR_check_item : System.Web.UI.Page
    {
        /// <summary>
        /// Counts the type '2' items joined through EquipmentList and MachineMaster for this part
        /// and machine; the count comes back as one row with a column named totalitem, in XML.
        /// </summary>
        [WebMethod]
        public static string totalitem(string partnumber, string machineid)
        {
            DataSet ds = new DataSet();

            using (FcSql.Function fc = new FcSql.Function())
            {
                string strsql = string.Format("select count(itemno) as totalitem from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where 1=1 and inspection_type='2' and a.partnumber='{0}' and a.machineid='{1}' and c.FlagDel=0 ",
                                              CenterFunction.sql_text(partnumber), CenterFunction.sql_text(machineid));

                ds = fc.SQL_DataSet(strsql.ToString());

                fc.closeconnection();
            }

            return ds.GetXml();

        }

        /// <summary>
        /// Sets insp_status to 'W' on the part's type '2' inputs within the current shift-day, then
        /// looks up approver addresses and sends a notification email; the returned value is only
        /// the update's outcome.
        /// </summary>
        [WebMethod]
        public static string sendrequest(string partnumber)
        {
            string getresult = string.Empty;

            using (FcSql.Function fc = new FcSql.Function())
            {

                // Example: at 03:00, eight hours earlier falls on the previous date, so the window
                // runs from that date at 08:00 to today at 07:59:59; at 09:00 it runs from today
                // at 08:00 to tomorrow at 07:59:59.
                string strsql = string.Format("update InspectionInput SET insp_status='W' Where inspectiontype='2' and partnumber=@partnumber and inspectiondate between '{0} 08:00:00' and '{1} 07:59:59' ",
                                               DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));

                getresult = fc.ExecSQLStatement(strsql, new SqlParameter("@partnumber", partnumber));
                fc.closeconnection();

                // Any exception from the approver lookup or from sending the email is swallowed,
                // so the caller still gets the update result.
                try
                {
                    string approveEmail = clsControlUI.getuserapprove("1", "2", partnumber);
                    clsControlUI.sendemail("1", "Check sheet document waiting for approval.", approveEmail, "2");
                }
                catch
                {
                }

            }



            return getresult;

        }

        /// <summary>
        /// Collects the run of upcoming days off, reads one ten-row page of items, then colours
        /// each row from its shift-day inputs and its frequency settings.
        /// </summary>
        [WebMethod]
        public static string getItem(string currentpage, string filterstring, string partnumber, string machineid)
        {
            int pagesize = 10;
            string strday = string.Empty;
            DataSet ds = new DataSet();

            using (FcSql.Function fc = new FcSql.Function())
            {
                // Builds strday as a quoted, comma-separated list of consecutive days off,
                // including check_type '1' calendar plans, checking at most eleven days. Day 0
                // being a working day does not stop the scan; from day 1 on, the first working day
                // ends it. Example: if today is a working day, the next two are off and the third
                // is working, strday holds those two dates.
                for (int i = 0; i <= 10; i++)
                {
                    string strquery = string.Format("select dayoff from (select dayoff from dayoff  where flagdel=0 union  select * from dbo.listweekend_of_year('{0}') union  select dayoff from CalendarPlan Where FlagDel=0 and check_type='1') as temp Where dayoff = '{1}'",
                                            DateTime.Now.ToString("yyyy0101", new CultureInfo("en-US")),
                                            DateTime.Now.AddDays(i).ToString("yyyy-MM-dd", new CultureInfo("en-US")));

                    DataTable dtdayoff = fc.SQL_DataTable(strquery);
                    if (dtdayoff.Rows.Count > 0)
                    {
                        if (strday.Length == 0)
                        {
                            strday = string.Format("'{0}'", DateTime.Parse((dtdayoff.Rows[0]["dayoff"].ToString())).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                        }
                        else
                        {
                            strday = string.Format("{0},'{1}'", strday, DateTime.Parse((dtdayoff.Rows[0]["dayoff"].ToString())).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                        }
                    }
                    else
                    {
                        if (i > 0 && dtdayoff.Rows.Count == 0)
                        {
                            break;
                        }
                    }
                }

                if (partnumber.Length == 0)
                {
                    partnumber = "ALL";
                }

                int page;
                // A non-numeric page leaves page at 0, which asks for RowNum -9 to 0 and returns
                // no rows.
                int.TryParse(currentpage, out page);

                string cmd = string.Empty;

                string strsql = string.Empty;
                // Rows are numbered by inspectid converted to real, so 10 sorts after 9; page 2
                // keeps RowNum 11 to 20.
                cmd = string.Format("select * from (Select  ROW_NUMBER() OVER (order by convert(real,inspectid))  as RowNum,  itemno, itemname,input_type,a.equid,inspectid,'' as item_color from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where 1=1 and inspection_type='2' and a.partnumber='{3}' and a.machineid='{4}' and c.FlagDel=0  ) as temp WHERE RowNum BETWEEN ({1} - 1) * {2} + 1 AND {1} * {2}     ",
                                    filterstring, page, pagesize, CenterFunction.sql_text(partnumber), CenterFunction.sql_text(machineid));

                ds = fc.SQL_DataSet(cmd.ToString());

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    strsql = string.Format("select itemno,itemname,resultstatus,resultvalue from InspectionInput Where inspectiondate between '{0} 08:00:00' and '{1} 07:59:59' and  inspectid='{2}' and inspectiontype='2' and equid='{3}' ",
                                            DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")),
                                            DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")),
                                            dr["inspectid"].ToString(),
                                            dr["equid"].ToString());

                    DataTable dt = fc.SQL_DataTable(strsql);

                    if (dt.Rows.Count > 0)
                    {

                        // Only the first input row is examined: blue when its status is OK or it
                        // has any result value, red when it is NG with no value; any other status
                        // leaves the colour empty.
                        if (dt.Rows[0]["resultstatus"].ToString().ToLower() == "ok" || dt.Rows[0]["resultvalue"].ToString().ToLower() != "")
                        {
                            dr["item_color"] = "#77A9F9"; //blue
                        }
                        else if (dt.Rows[0]["resultstatus"].ToString().ToLower() == "ng")
                        {
                            dr["item_color"] = "#F8183D"; //red
                        }

                    }
                    else
                    {

                        // The today test uses the plain calendar date, not the shifted one, so
                        // between midnight and 08:00 inputs come from the previous shift-day. When
                        // today is not a day off, an item with no input is yellow if its frequency
                        // type is '1'.
                        if (strday.IndexOf(DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"))) == -1)
                        {
                            string strnoncycle = string.Format("select a.inspectid,a.equid,a.itemno,a.itemname from InspectionItem as a inner join mst_Frequency as b on a.freqid=b.freqid   Where a.inspection_type='2' and b.freqtype='1' and a.inspectid='{0}' and a.equid='{1}' ",
                                                                 dr["inspectid"].ToString(),
                                                                 dr["equid"].ToString());

                            DataTable dtnoncycle = fc.SQL_DataTable(strnoncycle);
                            if (dtnoncycle.Rows.Count > 0)
                            {
                                dr["item_color"] = "#E3BC08"; //yellow
                            }
                        }
                        else
                        {
                            // When today is a day off, the item is yellow if its type '2'
                            // frequency (matched by day name in listdate_of_year) or its type '3'
                            // frequency (a numeric day of the month) falls on a collected day-off
                            // date no earlier than the database's current time. strday contains
                            // today on this branch, so the IN list is never empty.
                            string strinsp = "select a.inspectid,a.equid,a.itemno,a.itemname,b.*,c.listday from InspectionItem as a inner join mst_Frequency as b on a.freqid=b.freqid inner join dbo.listdate_of_year('{0}') as c on b.freqdate=c.listdayname   Where a.flagdel=0 and  a.inspection_type='2' and a.inspectid='{2}' " +
                                              "and a.equid='{3}' and b.freqtype='2' and c.listday>=getdate() and c.listday in ({1})  " +
                                              "union  " +
                                              "select a.inspectid,a.equid,a.itemno,a.itemname,b.*,c.listday from InspectionItem as a inner join mst_Frequency as b on a.freqid=b.freqid inner join dbo.listdate_of_year('{0}') as c on convert(int,b.freqvalue) = day(c.listday)   Where  a.flagdel=0 and  a.inspection_type='2' and a.inspectid='{2}' and a.equid='{3}' and b.freqtype='3' and c.listday>=getdate() and c.listday in ({1}) ";


                            string cmdsqlinsp = string.Format(strinsp, DateTime.Now.ToString("yyyy0101", new CultureInfo("en-US")),
                                                                    strday,
                                                                    dr["inspectid"].ToString(),
                                                                    dr["equid"].ToString());

                            DataTable dtinsp = fc.SQL_DataTable(cmdsqlinsp);
                            if (dtinsp.Rows.Count > 0)
                            {
                                dr["item_color"] = "#E3BC08"; //yellow
                            }
                        }

                    }

                }


                fc.closeconnection();

            }

            return ds.GetXml();

        }

        protected void Page_Load(object sender, EventArgs e)
        {



        }


        /// <summary>
        /// Returns to the selection page with para forwarded; a missing para throws when ToString
        /// is called.
        /// </summary>
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("../CheckItemSelect?para=" + Request["para"].ToString());
        }
    }
}
