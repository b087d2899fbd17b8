/*
 * Saves and loads inspection items of inspection_type '2' through two page methods called from
 * client script. save_xr_chart decodes a Base64, pipe-separated payload and looks up the equipment
 * row by machine, line group and part number. It then finds or creates a frequency row in
 * mst_Frequency, picks or generates the item ids, and inserts into InspectionItem, falling back to
 * an update when the insert reports a duplicate. getdata_xr_chart returns one item joined with its
 * frequency as DataSet XML. Every SQL statement is built as text, with values passed through
 * SqlText.
 */
using FcSql;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CheckSheet.setting
{
    public class XR_inspection_item_edit : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblPageName;
        protected System.Web.UI.WebControls.Label lblsubhd;
        protected System.Web.UI.WebControls.Label lbl_checkitem;
        protected System.Web.UI.WebControls.TextBox txt_checkitem;
        protected System.Web.UI.WebControls.Label lbl_who;
        protected System.Web.UI.WebControls.TextBox txt_whoId;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txt_WhoName;
        protected System.Web.UI.WebControls.Button btnfil_who;
        protected System.Web.UI.WebControls.Label lbl_frequency;
        protected System.Web.UI.WebControls.TextBox txt_frequencyId;
        protected System.Web.UI.WebControls.Label lbl_dayweek;
        protected System.Web.UI.WebControls.DropDownList ddl_dayweek;
        protected System.Web.UI.WebControls.Label lbl_Date;
        protected System.Web.UI.WebControls.TextBox txt_Date;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txt_frequencyName;
        protected System.Web.UI.WebControls.Button btnfil_frequency;
        protected System.Web.UI.WebControls.Label lbl_how;
        protected System.Web.UI.WebControls.TextBox txt_how;
        protected System.Web.UI.WebControls.Label lbl_inputmethod;
        protected System.Web.UI.WebControls.TextBox txt_inputmethodId;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox txt_inputmethodName;
        protected System.Web.UI.WebControls.Button btnfil_inputmethod;
        protected System.Web.UI.WebControls.Label lbl_unit;
        protected System.Web.UI.WebControls.TextBox txt_unitId;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox txt_unitName;
        protected System.Web.UI.WebControls.Button btnfil_unit;
        protected System.Web.UI.WebControls.Label lbl_x;
        protected System.Web.UI.WebControls.TextBox txt_x;
        protected System.Web.UI.WebControls.Label lbl_upperlimit;
        protected System.Web.UI.WebControls.TextBox txt_upperlimit;
        protected System.Web.UI.WebControls.Label lbl_lowerlimit;
        protected System.Web.UI.WebControls.TextBox txt_lowerlimit;
        protected System.Web.UI.WebControls.Button btnsave;
        protected System.Web.UI.WebControls.Button btnback;

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; null passes through unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Session is enabled because the saving user's id is read from Session["userid"] rather
        /// than from the payload. The return value is the text from the last executed statement,
        /// which the code treats as success when empty.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string save_xr_chart(string parahd)
        {
            string status = string.Empty;
            string eqid = string.Empty;
            string freqid = string.Empty;
            string criteriatext = string.Empty;
            using (FcSql.Function csSql = new FcSql.Function())
            {
                // parahd is Base64 of UTF-8 text whose fields are separated by '|'. A string that
                // is not valid Base64 makes FromBase64String throw before any database work.
                byte[] data = System.Convert.FromBase64String(parahd);
                string decodedString = System.Text.Encoding.UTF8.GetString(data);
                string[] arrayHd = decodedString.Split('|');

                try
                {
                    string itemno = string.Empty;
                    string inspectid = string.Empty;
                    string sqlselect = string.Empty;

                    // Fields are read by fixed position 0 to 19, and position 16 is not read. A
                    // payload with fewer than 20 parts therefore throws IndexOutOfRangeException.
                    string linegroupid = arrayHd[0].ToString();
                    string machineid = arrayHd[1].ToString();
                    string partnumber = arrayHd[2].ToString();
                    string itemname = arrayHd[3].ToString();
                    string whoid = arrayHd[4].ToString();
                    string whochecklist = arrayHd[5].ToString();
                    string frequency_type = arrayHd[6].ToString();
                    string frequency = arrayHd[7].ToString();
                    string howcheck = arrayHd[8].ToString();
                    string inputtype = arrayHd[9].ToString();
                    string inputmethod = arrayHd[10].ToString();
                    string unitid = arrayHd[11].ToString();
                    string unit = arrayHd[12].ToString();
                    string inputx = arrayHd[13].ToString();
                    string criteriamax = arrayHd[14].ToString();
                    string criteriamin = arrayHd[15].ToString();
                    string username = Convert.ToString(System.Web.HttpContext.Current.Session["userid"]);
                    inspectid = arrayHd[17].ToString();
                    string dayweek = arrayHd[18].ToString();
                    string datemonth = arrayHd[19].ToString();

                    // Empty limits are stored as "0" rather than as an empty string.
                    if (criteriamax.Length == 0)
                    {
                        criteriamax = "0";
                    }

                    if (criteriamin.Length == 0)
                    {
                        criteriamin = "0";
                    }

                    // Input type "1" gets a fixed criteria text; any other type leaves
                    // criteriatext empty.
                    if (inputtype == "1")
                    {
                        criteriatext = "OK or Not Good";
                    }

                    sqlselect = string.Format("select equid,linegroupid,partnumber from EquipmentList   Where machineid='{0}' and linegroupid='{1}' and partnumber='{2}' ", SqlText(machineid), SqlText(linegroupid), SqlText(partnumber));
                    DataTable dtEq = csSql.SQL_DataTable(sqlselect.ToString());
                    // When no equipment matches, eqid stays empty and the item is still written
                    // later with an empty equid.
                    if (dtEq.Rows.Count > 0)
                    {
                        eqid = dtEq.Rows[0]["equid"].ToString();

                        sqlselect = string.Format("select inspectid,itemno from InspectionItem  Where equid='{0}' and inspectid='{1}' ", SqlText(eqid), SqlText(inspectid));
                        DataTable dtInsp = csSql.SQL_DataTable(sqlselect.ToString());
                        // If the posted inspectid exists for this equipment, itemno is set to that
                        // id rather than to the stored itemno. Otherwise inspectid keeps the
                        // posted value and itemno stays empty unless the new-id branch below fills
                        // it.
                        if (dtInsp.Rows.Count > 0)
                        {
                            inspectid = dtInsp.Rows[0]["inspectid"].ToString();
                            itemno = inspectid;
                        }
                    }

                    string strfreqid = string.Empty;

                    // With a day of week, the lookup matches freqdate and ignores datemonth;
                    // without one, it matches freqvalue against datemonth. In both cases {0}
                    // compares frequency_type with either freqtype or freqid, so the client may
                    // send either one.
                    if (dayweek.Length > 0)
                    {
                        strfreqid = string.Format("select freqid from mst_Frequency Where (freqtype='{0}' or freqid='{0}') and freqdate='{1}'", SqlText(frequency_type), SqlText(dayweek), SqlText(datemonth));
                    }
                    else
                    {
                        strfreqid = string.Format("select freqid from mst_Frequency Where (freqtype='{0}' or freqid='{0}') and freqvalue='{2}' ", SqlText(frequency_type), SqlText(dayweek), SqlText(datemonth));
                    }

                    DataTable dtf = csSql.SQL_DataTable(strfreqid);
                    // When no frequency matches, one is created with the next numeric id. For
                    // example, if the highest freqid is 7, id becomes "8"; an empty table makes
                    // MAX return NULL, which reads as "" and gives "1".
                    if (dtf.Rows.Count == 0)
                    {
                        string id = string.Empty;
                        sqlselect = string.Format(" select max(convert(real,freqid)) as id from mst_Frequency ");
                        DataTable DtMax = csSql.SQL_DataTable(sqlselect.ToString());
                        if (DtMax.Rows.Count == 0)
                        {
                            id = "1";
                        }
                        else
                        {
                            foreach (DataRow rows in DtMax.Rows)
                            {
                                if (rows[0].ToString() == "")
                                {
                                    id = "1";
                                }
                                else
                                {
                                    id = (int.Parse(rows[0].ToString()) + 1).ToString();
                                }
                            }
                        }

                        string freqtype = string.Empty;
                        // freqtype is derived from the frequency label: text containing "1/W"
                        // gives 2, text containing "1/M" gives 3, and anything else gives 1. "1/W"
                        // is tested first.
                        if (frequency.IndexOf("1/W") != -1)
                        {
                            freqtype = "2";
                        }
                        else if (frequency.IndexOf("1/M") != -1)
                        {
                            freqtype = "3";
                        }
                        else
                        {
                            freqtype = "1";
                        }

                        string sql_fr = string.Format("insert into mst_Frequency  (freqid, freqname, freqtype, freqdate, freqvalue, flagdel) values ('{0}','{1}','{2}','{3}','{4}',0) ", id, SqlText(frequency), freqtype, SqlText(dayweek), SqlText(datemonth));
                        string status_freq = csSql.ExecSQLStatement(sql_fr);
                        // frequency_type is switched to the new id only when the insert returns
                        // empty text; otherwise the posted value is what gets stored as freqid
                        // below.
                        if(status_freq.Length == 0)
                        {
                            frequency_type = id;
                        }
                    }
                    else
                    {
                        // An existing frequency row replaces the posted value with its own freqid.
                        frequency_type = dtf.Rows[0]["freqid"].ToString();
                    }

                    // An empty id, or one containing two NUL characters, is treated as a new item
                    // and given max(inspectid)+1. For example, a maximum of 41 gives "42".
                    if (inspectid.IndexOf("\0\0") != -1 || inspectid == "")
                    {
                        string id = string.Empty;
                        string id_no = string.Empty;
                        sqlselect = string.Format(" select max(convert(real,inspectid)) as id from InspectionItem ");
                        DataTable DtMax = csSql.SQL_DataTable(sqlselect.ToString());
                        if (DtMax.Rows.Count == 0)
                        {
                            id_no = "1";
                        }
                        else
                        {
                            foreach (DataRow rows in DtMax.Rows)
                            {
                                if (rows[0].ToString() == "")
                                {
                                    id_no = "1";
                                }
                                else
                                {
                                    id_no = (int.Parse(rows[0].ToString()) + 1).ToString();
                                }
                            }
                        }
                        inspectid = id_no;

                        // itemno defaults to the new inspectid. It is then replaced by one more
                        // than the largest dotted itemno among type '2' items, e.g. 3.5 gives 4.5.
                        // If no dotted itemno exists, MAX is NULL and the default stays.
                        itemno = inspectid;
                        string sql_item = string.Format("select max(convert(float,itemno))+1 as itemno from InspectionItem where inspection_type='2' and charindex('.',itemno)>0");
                        DataTable DtItem = csSql.SQL_DataTable(sql_item.ToString());
                        if (DtItem.Rows.Count > 0 && DtItem.Rows[0]["itemno"] != DBNull.Value)
                        {
                            itemno = DtItem.Rows[0]["itemno"].ToString();
                        }
                    }

                    // The timestamp uses a fixed culture and pattern, so its text does not depend
                    // on the server's regional settings.
                    string datenow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    // Both the insert and the update are built up front from the same values.
                    // Commas are stripped from the limits, so "1,000" is stored as 1000.
                    string sql_insert = " insert into InspectionItem ( inspectid, equid, itemno,itemname,whoid, whochecklist, freqid, frequency, howcheck, criteriatext, criteriamin, criteriamax,unitid, unit, flagdel, create_user, create_datetime, input_method, input_x, input_type,inspection_type) VALUES ('"
                            + SqlText(inspectid) + "','" + SqlText(eqid) + "','" + SqlText(itemno) + "','" + SqlText(itemname) + "','" + SqlText(whoid) + "','" + SqlText(whochecklist) + "','"
                            + SqlText(frequency_type) + "','" + SqlText(frequency) + "','" + SqlText(howcheck) + "','" + criteriatext + "','"
                            + SqlText(criteriamin.Replace(",", "")) + "','" + SqlText(criteriamax.Replace(",", "")) + "','" + SqlText(unitid) + "','" + SqlText(unit) + "',0,'"
                            + SqlText(username) + "','" + datenow + "','" + SqlText(inputmethod) + "','" + SqlText(inputx) + "','" + SqlText(inputtype) + "','2')";

                    string sql_edit = " update InspectionItem SET itemname= '" + SqlText(itemname) + "',whoid='" + SqlText(whoid) + "',whochecklist='" + SqlText(whochecklist) + "',freqid='" + SqlText(frequency_type) + "',frequency='" + SqlText(frequency) + "',howcheck='" + SqlText(howcheck)
                          + "',criteriatext='" + criteriatext + "',criteriamin='" + SqlText(criteriamin.Replace(",", "")) + "', criteriamax='"
                            + SqlText(criteriamax.Replace(",", "")) + "',unitid='" + SqlText(unitid) + "', unit='" + SqlText(unit) + "',input_method='" + SqlText(inputmethod) + "', input_x='" + SqlText(inputx) + "', input_type='" + SqlText(inputtype) + "', flagdel=0,   update_user='"
                            + SqlText(username) + "', update_datetime= '" + datenow + "' Where inspectid= '" + SqlText(inspectid) + "' ";

                    // The insert runs first. If the returned text contains "duplicate" in any
                    // letter case, the row with this inspectid is updated with the same values,
                    // which also resets flagdel to 0 and sets the update user and time. Any other
                    // returned text goes back to the caller unchanged.
                    status = csSql.ExecSQLStatement(sql_insert.ToString());
                    if (status.ToLower().IndexOf("duplicate") != -1)
                    {
                        status = csSql.ExecSQLStatement(sql_edit.ToString());
                    }

                    csSql.closeconnection();
                }
                catch
                {
                    throw;
                }
            }
            return status;
        }


        /// <summary>
        /// Loads one item by inspectid, left-joined to mst_Frequency so that dayweek and datemonth
        /// come back null when freqid has no frequency row. A failed query is swallowed, and the
        /// empty DataSet created below is serialized instead, so the caller gets an empty result
        /// rather than an error.
        /// </summary>
        [WebMethod]
        public static string getdata_xr_chart(string value)
        {
            System.Data.DataSet ds = new System.Data.DataSet();

            using (FcSql.Function csSql = new FcSql.Function())
            {
                try
                {
                    string strSql = string.Format(
                        "SELECT inspectid, equid, itemno, itemname, whoid, whochecklist, a.freqid, a.frequency, howcheck, criteriatext, " +
                        "criteriamin, criteriamax, unitid, unit, a.flagdel, input_method, input_x, input_type,b.freqdate as dayweek,b.freqvalue as datemonth,report_type " +
                        "FROM  InspectionItem as a left outer join mst_Frequency as b on a.freqid=b.freqid Where inspectid='{0}' ", SqlText(value));

                    ds = csSql.SQL_DataSet(strSql.ToString());

                    csSql.closeconnection();
                }
                catch
                {
                }
            }
            return ds.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e) { }
        protected void btnback_Click(object sender, EventArgs e)
        {
            // The path is relative, so it resolves against the current page's folder.
            Response.Redirect("RegisterEquipment_inspection_item");
        }
    }
}
