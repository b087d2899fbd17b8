/*
 * Serves the machine check list (inspectiontype 1) for a part through static page methods.
 * totalitem counts the distinct machines that have active inspection items of the given report
 * type. getItem returns a page of those machines, each tagged with a colour showing whether it
 * already has a result on the current production day, 08:00 to 07:59:59 next morning. sendrequest
 * marks the part's inspections for that day with insp_status 'W' and emails the approvers.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;

namespace CheckSheet.checkinput
{
    public partial class Machine_check_item : System.Web.UI.Page
    {



        [System.Web.Services.WebMethod()]
        public static string totalitem(string partnumber, string machineid, string grouptype)
        {
            DataSet ds = new DataSet();

            using (FcSql.Function sql = new FcSql.Function())
            {
               
                string sqlstatement = string.Empty;

              

                // A null partnumber or grouptype becomes an empty string before its quotes are
                // doubled. The count is returned as DataSet XML.
                sqlstatement = string.Format("select count(distinct b.machineid) as totalitem from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where 1=1 and inspection_type='1' and a.partnumber='{0}' and c.FlagDel=0 and c.report_type='{2}' ", (partnumber ?? "").Replace("'", "''"), machineid, (grouptype ?? "").Replace("'", "''"));

                ds = sql.SQL_DataSet(sqlstatement.ToString());


                sql.closeconnection();

            }
            return  ds.GetXml();
        }



        [System.Web.Services.WebMethod()]
        public static string sendrequest(string partnumber)
        {
            string strsqlresult = string.Empty;
            using (FcSql.Function sql = new FcSql.Function())
            {

                // partnumber is bound as a parameter, while the day window is formatted into {0}
                // and {1}. At 07:00 the window starts at 08:00 the previous day.
                string sqlstatementnd = @"update InspectionInput SET insp_status='W' Where inspectiontype='1' and partnumber=@partnumber and inspectiondate between '{0} 08:00:00' and '{1} 07:59:59' ";


                string resultnd = string.Format(sqlstatementnd, System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")));
                strsqlresult = sql.ExecSQLStatement(resultnd, new SqlParameter("@partnumber", partnumber));

               
                sql.closeconnection();


                // The mail is sent after the update, and any failure is swallowed. The caller
                // still receives the update result text.
                try
                {
                    string gettouserlist = clsControlUI.getuserapprove("1", "1",partnumber);
                    clsControlUI.sendemail("1", "Check sheet document waiting for approval.", gettouserlist, "1");

                }
                catch
                {
                }
            }

            return strsqlresult;
        }

        [System.Web.Services.WebMethod()]
        public static string getItem(string currentpage, string filterstring, string partnumber, string machineid, string grouptype)
        {
            int showitem = 10;
            DataSet ds = new DataSet();
            using (FcSql.Function sql = new FcSql.Function())
            {



                string sqlstatement = string.Empty;

                int page;
                int.TryParse(currentpage, out page);

                // Distinct machine and equid pairs are numbered by equid read as a number. Ten
                // rows are shown per page, so page 3 covers rows 21 to 30.
                sqlstatement = string.Format("select * from (Select  ROW_NUMBER() OVER (order by convert(real,equid))  as RowNum,* from ( select distinct  b.machineid as itemno, machinename as itemname,a.equid,'' as item_color from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where 1=1 and a.partnumber='{3}' and c.FlagDel=0 and c.report_type='{5}' ) as tm  ) as temp WHERE RowNum BETWEEN ({1} - 1) * {2} + 1 AND {1} * {2}  ", filterstring, page, showitem, (partnumber ?? "").Replace("'", "''"), machineid, (grouptype ?? "").Replace("'", "''"));

                ds = sql.SQL_DataSet(sqlstatement.ToString());

                foreach (DataRow rs in ds.Tables[0].Rows)
                {
                    // Each listed equipment is checked for today's inputs with a separate query.
                    // Only the first returned row decides the colour: blue (#77A9F9) if it has a
                    // resultvalue or resultstatus, yellow (#E3BC08) if both are empty or no row
                    // exists.
                    string sqlitemstatement = string.Format(@"select itemno,itemname,resultstatus,resultvalue from InspectionInput Where inspectiondate between '{0} 08:00:00' and '{1} 07:59:59' and equid='{2}' ", System.DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", new CultureInfo("en-US")), System.DateTime.Now.AddHours(-8).AddDays(1).ToString("yyyy-MM-dd", new CultureInfo("en-US")), rs["equid"].ToString());
                    DataTable dtitem = sql.SQL_DataTable(sqlitemstatement);
                    if (dtitem.Rows.Count > 0)
                    {
                        if ((dtitem.Rows[0]["resultvalue"].ToString() + dtitem.Rows[0]["resultstatus"]).ToLower() != "")
                        { rs["item_color"] = "#77A9F9"; }
                        else { rs["item_color"] = "#E3BC08"; }
                    }
                    else { rs["item_color"] = "#E3BC08"; }
                }

                sql.closeconnection();

            }
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Goes back to the condition check page and passes the same para value.
            Response.Redirect("Condition_check?para=" + Request["para"].ToString());
        }


    }
}
