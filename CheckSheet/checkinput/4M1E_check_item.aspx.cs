/*
 * Lists one page of type-4 inspection tasks for a model on a single day, and its buttons carry the
 * para query value on to the neighbouring pages.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FcSql;

namespace CheckSheet.checkinput
{
    public partial class _4M1E_check_item : System.Web.UI.Page
    {

        [System.Web.Services.WebMethod]
        public static string getdata_task(string machine,string model,string date,string currentpage,string userid)
        {
            DataSet ds = new DataSet();

            int countrow = 10;
            string queryString = string.Empty;
            string con_amont = string.Empty;
            string con_day = string.Empty;
            string con_itemno = string.Empty;

            using (Function fn = new Function())
            {
                try
                {
                    try
                    {
                        // Turns a "dd-MM-yyyy ..." value into "yyyy-MM-dd" by reversing the three
                        // dash parts of the first space-separated token; if that fails, the inner
                        // catch keeps date unchanged.
                        string[] arrdate = date.Split(' ');
                        string[] arr = arrdate[0].Split('-');
                        date = arr[2] + "-" + arr[1] + "-" + arr[0];
                    }
                    catch { }
                    // Groups inspection input by lamp, model, line, machine, idrefno, main item
                    // and result value, keeping the latest inspectiondate of each group within the
                    // day, then pages ten groups ordered by that time and machine name. Only
                    // type-4 rows with flagdel=0 count.
                    queryString = string.Format("select * from (Select  ROW_NUMBER() OVER (order by inspectiondate,machinename)  as RowNum,* from (select distinct lamp,model,linename,m.machineid,m.machinename,idrefno,max(inspectiondate) as inspectiondate,i.item_main_no,i.item_main_name,'' as date,'' as time,resultvalue from InspectionInput as a inner join EquipmentList as b on a.equid=b.equid inner join  LineGroupMaster as c on b.partnumber=c.partnumber inner join MachineMaster as m on b.machineid=m.machineid inner join (select item_main_no,item_main_name,itemno,equid from InspectionItem Where inspection_type=4) as i on a.itemno=i.itemno and a.equid=i.equid Where  model='{2}' and inspectiondate between '{4} 00:00:00' and '{4} 23:59:59' and  inspectiontype=4 and a.flagdel=0 group by lamp,model,linename,m.machineid,m.machinename,idrefno,i.item_main_no,i.item_main_name,resultvalue) as temp) as tmp WHERE RowNum BETWEEN ({0} - 1) * {1} + 1 AND {0} * {1} ", SqlValue.Number(currentpage), countrow, SqlValue.Text(model), machine, SqlValue.Text(date));
                    ds = fn.SQL_DataSet(queryString.ToString());
                    // Splits each group's latest inspection time into the blank date (dd/MM/yyyy)
                    // and time (HH:mm:ss) columns.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        row["date"] = (DateTime.Parse(row["inspectiondate"].ToString())).ToString("dd/MM/yyyy", new CultureInfo("en-US"));
                        row["time"] = (DateTime.Parse(row["inspectiondate"].ToString())).ToString("HH:mm:ss", new CultureInfo("en-US"));
                    }

                    fn.closeconnection();
                }
                catch { }
            }
            // Errors in the outer try leave whatever ds held, returned as XML.
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnback_Click(object sender, EventArgs e)
        {
            // Expects para in the request and forwards it unchanged; both buttons follow this
            // pattern.
            Response.Redirect("../CheckItemSelect?para=" + Request["para"].ToString());
        }

        protected void btninspection_Click(object sender, EventArgs e)
        {
            Response.Redirect("4M1E_input_check?para=" + Request["para"].ToString());
        }

              
    }
}
