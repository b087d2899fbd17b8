/*
 * Saves and loads inspection items for a machine. save decodes a Base64 UTF-8 string of
 * pipe-separated fields and finds the equipment row for the machine, line group and part number.
 * It then resolves or creates a matching mst_Frequency row, assigns a new inspectid and item
 * number when the item is new, and inserts the InspectionItem row, falling back to an update when
 * the insert reports a duplicate. getdata returns one item as XML, joined with its frequency's
 * day-of-week and day-of-month values, so the page can fill its form. Both page methods open their
 * own FcSql.Function.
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
using System.Data.OleDb;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Globalization;
using AjaxControlToolkit;
using System.Text;

namespace CheckSheet.setting
{
    public partial class Machine_inspection_item_edit : System.Web.UI.Page
    {
        [WebMethod(EnableSession = true)]
        public static string save(string parahd)
        {
            string RetValue = string.Empty;
            using (FcSql.Function fc = new FcSql.Function())
            {
                // The decoded field list must have at least 21 entries because index 20 is read. A
                // shorter list throws IndexOutOfRangeException, which the catch rethrows.
                byte[] data = Convert.FromBase64String(parahd);
                string val = Encoding.UTF8.GetString(data);

                string[] para = val.Split(new char[] { '|' });

                try
                {

                    string inspectid = string.Empty;
                    string equid = string.Empty;
                    string itemno = string.Empty;

                    // Fields are positional and not read in order: 0 is the line group id, 1 the
                    // machine id, 14 the maximum and 15 the minimum. Index 16 is not read.
                    string machineid = para[1].ToString().Replace("'", "''");
                    string linegroupid = para[0].ToString().Replace("'", "''");
                    string partnumber = para[2].ToString().Replace("'", "''"); 
                    string itemname = para[3].ToString().Replace("'", "''");
                    string whoid = para[4].ToString().Replace("'", "''");
                    string whochecklist = para[5].ToString().Replace("'", "''");
                    string freqid = para[6].ToString().Replace("'", "''");
                    string frequency = para[7].ToString().Replace("'", "''");
                    string howcheck = para[8].ToString().Replace("'", "''");
                    string criteriatext = string.Empty;
                    string unitid = para[11].ToString().Replace("'", "''");
                    string unit = para[12].ToString().Replace("'", "''");
                    string CriteriaMin = para[15].ToString().Replace("'", "''");
                    string CriteriaMax = para[14].ToString().Replace("'", "''");
                    string input_method = para[10].ToString().Replace("'", "''");
                    string input_x = para[13].ToString().Replace("'", "''");
                    string user = Convert.ToString(HttpContext.Current.Session["userid"]).Replace("'", "''");
                    inspectid = para[17].ToString().Replace("'", "''");
                    string input_type = para[9].ToString().Replace("'", "''");
                    string freqdate = para[18].ToString().Replace("'", "''");
                    string freqvalue = para[19].ToString().Replace("'", "''");
                    string report_type = para[20].ToString().Replace("'", "''");

                    // Blank limits become "0" so the criteriamin and criteriamax columns always
                    // get a value.
                    if (CriteriaMin.Length == 0)
                    {
                        CriteriaMin = "0";
                    }
                    if (CriteriaMax.Length == 0)
                    {
                        CriteriaMax = "0";
                    }

                    // Only input type "1" gets a fixed criteria text; for other types criteriatext
                    // stays empty.
                    if (input_type == "1")
                    {
                        criteriatext = "OK or Not Good";
                    }

                    // find matching equid
                    string sqlCmd = string.Format(@"select equid,linegroupid,partnumber from EquipmentList   Where machineid='{0}' and linegroupid='{1}' and partnumber='{2}' ",machineid,linegroupid,partnumber);
                    DataTable ds3 = fc.SQL_DataTable(sqlCmd.ToString());
                    // When no equipment row matches, equid stays empty and the item is stored with
                    // an empty equid.
                    if (ds3.Rows.Count > 0)
                    {
                        equid = ds3.Rows[0]["equid"].ToString();

                        sqlCmd = string.Format(@"select inspectid,itemno from InspectionItem  Where equid='{0}' and inspectid='{1}' ", equid, inspectid);
                        DataTable ds4 = fc.SQL_DataTable(sqlCmd.ToString());
                        // When the submitted inspectid already exists under this equipment, it is
                        // kept. Because inspectid is then not empty, the numbering block below is
                        // skipped.
                        if (ds4.Rows.Count > 0)
                        {
                            inspectid = ds4.Rows[0]["inspectid"].ToString();
                            
                            itemno = inspectid;

                            
                        }
                    }

                    // A frequency with a day of week is matched on freqdate, otherwise on
                    // freqvalue. The submitted freqid is compared to both freqtype and freqid, so
                    // either kind of value finds the row.
                    if (freqdate.Length > 0)
                    {
                        sqlCmd = string.Format(@"select freqid from mst_Frequency Where (freqtype='{0}' or freqid='{0}') and freqdate='{1}'", freqid, freqdate, freqvalue);
                    }
                    else
                    {
                        sqlCmd = string.Format(@"select freqid from mst_Frequency Where (freqtype='{0}' or freqid='{0}') and freqvalue='{2}' ", freqid, freqdate, freqvalue);
                    }
                    DataTable ds5 = fc.SQL_DataTable(sqlCmd);
                    // When no frequency matches, a new one is created and numbered as the highest
                    // freqid plus one. An empty table gives NULL, so numbering starts at 1.
                    if (ds5.Rows.Count == 0 )
                    {
                        string newfreqid = string.Empty;
                        // generate running number
                        sqlCmd = string.Format(@" select max(convert(real,freqid)) as id from mst_Frequency ");
                        DataTable dt = fc.SQL_DataTable(sqlCmd.ToString());
                        if (dt.Rows.Count == 0)
                        {
                            newfreqid = "1";
                        }
                        else
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                if (row[0].ToString() == "")
                                {
                                    newfreqid = "1";
                                }
                                else
                                {
                                    newfreqid = (int.Parse(row[0].ToString()) + 1).ToString();
                                }
                            }
                        }

                        string frequencytype = string.Empty;
                        // The frequency text picks the type: text containing 1/W gives type 2,
                        // text containing 1/M gives 3, and anything else gives 1. 1/W is checked
                        // first, so text holding both gives 2.
                        if (frequency.IndexOf("1/W") != -1)
                        {
                            frequencytype = "2";
                        }
                        else if (frequency.IndexOf("1/M") != -1)
                        {
                            frequencytype = "3";
                        }
                        else
                        {
                            frequencytype = "1";
                        }


                        string sqlInsertFreq = string.Format(@"insert into mst_Frequency  (freqid, freqname, freqtype, freqdate, freqvalue, flagdel) values ('{0}','{1}','{2}','{3}','{4}',0) ",newfreqid,frequency,frequencytype,freqdate,freqvalue);

                        // insert mst_Frequency
                        string RetValue2 = fc.ExecSQLStatement(sqlInsertFreq);
                        // An empty result text is taken as success. If the insert fails, freqid
                        // keeps the submitted value.
                        if (RetValue2.Length == 0)
                        {
                            freqid = newfreqid;
                        }

                    }
                    else
                    {
                        freqid = ds5.Rows[0]["freqid"].ToString().Replace("'", "''");
                    }

                    // Either two NUL characters or an empty string marks a new item and starts
                    // fresh numbering. Any other submitted value is kept as the item's id.
                    if (inspectid == "\0\0" || inspectid == "")
                    {
                        string newinspectid = string.Empty;
                        // generate running number
                        string sqlCmd3 = string.Format(@" select max(convert(real,inspectid)) as id from InspectionItem ");
                        DataTable dt = fc.SQL_DataTable(sqlCmd3.ToString());
                        if (dt.Rows.Count == 0)
                        {
                            newinspectid = "1";
                        }
                        else
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                if (row[0].ToString() == "")
                                {
                                    newinspectid = "1";
                                }
                                else
                                {
                                    newinspectid = (int.Parse(row[0].ToString()) + 1).ToString();
                                }
                            }
                        }

                        inspectid = newinspectid;
                        itemno = inspectid;

                        // subitem running number with .        
                        string Cmd4 = string.Format(@"select max(convert(float,itemno))+1 as itemno from InspectionItem where inspection_type='1' and charindex('.',itemno)>0");
                        DataTable ds4 = fc.SQL_DataTable(Cmd4.ToString());

                        // When no dotted item exists, max is NULL, the DBNull check fails, and
                        // itemno keeps the new inspectid.
                        if (ds4.Rows.Count > 0 && ds4.Rows[0]["itemno"] != DBNull.Value)
                        {
                            itemno = ds4.Rows[0]["itemno"].ToString();
                        }
                    }

                    // The en-US culture keeps a Gregorian year in the timestamp regardless of the
                    // server culture.
                    string sysdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    // inspection_type is always written as '1' on insert. Commas are stripped from
                    // the limits, so 1,200 is stored as 1200.
                    string sqlInsert = " insert into InspectionItem (" +
                                        " inspectid, equid, itemno," +
                                        "itemname,whoid, whochecklist, freqid, frequency, howcheck," +
                                        " criteriatext, criteriamin, criteriamax," +
                                        "unitid, unit, flagdel, create_user, create_datetime, input_method, input_x, input_type,inspection_type,report_type) VALUES ('" 
                            + inspectid + "','" + equid + "','" + itemno + "','" + itemname + "','" + whoid + "','" + whochecklist + "','" + freqid + "','"
                        + frequency + "','" + howcheck + "','" + criteriatext + "','" + CriteriaMin.Replace(",", "") + "','" + CriteriaMax.Replace(",", "")
                            + "','" + unitid + "','" + unit + "',0,'" + user + "','" + sysdatetime + "','" + input_method + "','" + input_x + "','" + input_type + "','1','" + report_type + "')";
                    sqlInsert = string.Format(sqlInsert);

                    // The update leaves equid and itemno unchanged and clears flagdel to 0, so
                    // saving an existing id rewrites its details in place.
                    string sqlUpadte = " update InspectionItem SET itemname= '" + itemname
                         + "',whoid='" + whoid + "',whochecklist='" + whochecklist + "',freqid='" + freqid + "',frequency='" + frequency
                         + "',howcheck='" + howcheck + "',criteriatext='" + criteriatext
                         + "',criteriamin='" + CriteriaMin.Replace(",", "") + "', criteriamax='" + CriteriaMax.Replace(",", "")
                         + "',unitid='" + unitid + "', unit='" + unit + "',input_method='" + input_method + "', input_x='" + input_x + "', input_type='" + input_type + "', flagdel=0,   update_user='" + user + "', update_datetime= '" + sysdatetime + "',report_type='" + report_type
                         + "'  Where inspectid= '" + inspectid + "' ";
                    sqlUpadte = string.Format(sqlUpadte);

                    // The insert is always tried first. A result text containing "duplicate" means
                    // the inspectid already exists, and the update then rewrites that row.
                    RetValue = fc.ExecSQLStatement(sqlInsert.ToString());
                    if (RetValue.ToLower().IndexOf("duplicate") != -1)
                    {
                        RetValue = fc.ExecSQLStatement(sqlUpadte.ToString());
                    }

                    fc.closeconnection();
                    
                }
                catch 
                {
                    throw;
                }

            }

            return RetValue;
        }

        [WebMethod]
        public static string getdata(string value)
        {
            DataSet ds = new DataSet();
            if (value != null)
            {
                value = value.Replace("'", "''");
            }
            using (FcSql.Function fc = new FcSql.Function())
            {
                // Any failure is caught and ignored, so the caller then receives the XML of an
                // empty DataSet instead of an error.
                try
                {
                    // The left outer join keeps an item whose freqid has no frequency row; dayweek
                    // and datemonth are then null.
                    string sqlCmd = string.Format(@"SELECT inspectid, equid, itemno, itemname, whoid, whochecklist, a.freqid, a.frequency, howcheck, criteriatext, criteriamin, criteriamax, unitid, unit, a.flagdel, input_method, input_x, input_type,b.freqdate as dayweek,b.freqvalue as datemonth,report_type FROM  InspectionItem as a left outer join mst_Frequency as b on a.freqid=b.freqid Where inspectid='{0}' ", value);
                    ds = fc.SQL_DataSet(sqlCmd.ToString());
                    fc.closeconnection();
                }
                catch 
                {

                   
                }
            }

            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnback_Click(object sender, EventArgs e)
        {
            Response.Redirect("RegisterEquipment_inspection_item");
        }
    }
}
