/*
 * Backs a page that records measured readings for an equipment check item and builds X-bar and R
 * control chart data from them, through static web methods called from the page's client script.
 * Readings go through SaveReadings into XR_Value as one subgroup per call. calxrchart then turns
 * this month's subgroup averages and ranges into control limits stored as a new XR_Chart row, and
 * get_xrchart_value reads those rows back as comma-joined series for drawing. Inspection results
 * are read and written through getdata, save and getinspectiondetail, which take Base64
 * pipe-separated text or return XML. Every query is built as a string, so text values pass through
 * SqlText and numeric ones through SqlNumber, and new keys come from NextId as the current maximum
 * plus one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Web.Services;
using System.Web.UI;

namespace CheckSheet
{
    public partial class XR_chart_input_check_number : Page
    {
        /// <summary>
        /// Formats dates with a fixed culture so the yyyy-MM-dd and HH:mm:ss strings sent to SQL
        /// use the Gregorian calendar whatever culture the request thread runs under.
        /// </summary>
        private static readonly CultureInfo UsCulture = new CultureInfo("en-US");

        /// <summary>
        /// Returns "captions|ucl|values|lcl|header|point". The first four parts are comma-joined
        /// series with one entry per XR_Chart row of the current month for this equipment, chart
        /// type and n. Type "x" selects the X-bar columns and any other value selects the R
        /// columns. The limits come from the previous month's chart or from the fallbacks below,
        /// and every point carries the same limits.
        /// </summary>
        [WebMethod]
        public static string get_xrchart_value(string equid, string point, string nvalue, string type)
        {
            // Each series starts empty so the first appended value gets no leading comma.
            string captions = string.Empty;
            string uclValues = string.Empty;
            string values = string.Empty;
            string lclValues = string.Empty;
            string header = string.Empty;

            using (FcSql.Function db = new FcSql.Function())
            {
                // Limits stay "0" when none of the three lookups below finds a value.
                string uclX = "0";
                string lclX = "0";
                string uclR = "0";
                string lclR = "0";

                // Resolves the equipment's line group and machine names for the header.
                string sql = string.Format("select c.lamp, c.model, c.partnumber,linename,machinename from \tEquipmentList as a inner join MachineMaster as b on a.MachineID=b.MachineID inner join LineGroupMaster as c on a.linegroupid=c.linegroupid\t\tWhere equid='{0}'", SqlText(equid));
                DataTable equipment = db.SQL_DataTable(sql);
                if (equipment.Rows.Count > 0)
                {
                    // Uses the first matching row; the header stays empty when the equipment is
                    // not found.
                    header = string.Concat(
                        "Lamp : ", equipment.Rows[0]["lamp"].ToString(),
                        " Line : ", equipment.Rows[0]["linename"].ToString(),
                        " Model : ", equipment.Rows[0]["model"].ToString(),
                        " Machine : ", equipment.Rows[0]["machinename"].ToString());
                }

                // Takes the limits from the latest XR_Chart row dated in the previous calendar
                // month: the inner query finds that maximum date and the join returns its row.
                // Month and year are both derived from DATEADD, so in January the previous month
                // is December of the prior year. Charts saved on the same day share a date, and
                // then the first row of the tie is used.
                sql = string.Format("select a.ucl_value_x,a.lcl_value_x,ucl_value_r,lcl_value_r   from XR_Chart as a inner join (select max(chart_date_time) as chart_date_time,chart_type,equid,n_value from \t XR_Chart  where  month(chart_date_time)  =  month(DATEADD(month,-1,GETDATE())) and  year(chart_date_time)  =  year(DATEADD(month,-1,GETDATE())) and chart_type='{1}' and equid='{0}'  and n_value='{2}'  group by chart_type,equid,n_value) as b on a.chart_date_time=b.chart_date_time and a.chart_type=b.chart_type and a.equid=b.equid and a.n_value=b.n_value", SqlText(equid), SqlText(point), SqlText(nvalue));
                DataTable limits = db.SQL_DataTable(sql);
                if (limits.Rows.Count > 0)
                {
                    uclX = limits.Rows[0]["ucl_value_x"].ToString();
                    lclX = limits.Rows[0]["lcl_value_x"].ToString();
                    uclR = limits.Rows[0]["ucl_value_r"].ToString();
                    lclR = limits.Rows[0]["lcl_value_r"].ToString();
                }
                else
                {
                    // First fallback: limits from any XR_Chart row for this chart type and n
                    // stored under the equid value "all", used when no previous-month chart
                    // exists.
                    sql = string.Format("select ucl_value_x,lcl_value_x,ucl_value_r,lcl_value_r   from XR_Chart Where chart_type='{1}' and equid='{0}'  and n_value='{2}' ", "all", SqlText(point), SqlText(nvalue));
                    limits = db.SQL_DataTable(sql);
                    if (limits.Rows.Count > 0)
                    {
                        uclX = limits.Rows[0]["ucl_value_x"].ToString();
                        lclX = limits.Rows[0]["lcl_value_x"].ToString();
                        uclR = limits.Rows[0]["ucl_value_r"].ToString();
                        lclR = limits.Rows[0]["lcl_value_r"].ToString();
                    }
                    else
                    {
                        // Last fallback reads the engineering spec text, using only the first row
                        // returned. Only the part before the first comma counts, and only when it
                        // contains '+'. For a spec "10 + 0.5,..." uclX becomes "10" (spaces
                        // removed) and uclR becomes "0.5" (trimmed), with both lower limits set to
                        // 0.
                        sql = string.Format("select distinct engineering_spec from  InspectionItem Where report_type=4  and equid={0} ", SqlNumber(equid));
                        limits = db.SQL_DataTable(sql);
                        if (limits.Rows.Count > 0)
                        {
                            string spec = limits.Rows[0][0].ToString();
                            if (spec.IndexOf(',') != -1)
                            {
                                string[] specParts = spec.Split(',');
                                if (specParts[0].IndexOf('+') != -1)
                                {
                                    try
                                    {
                                        uclX = specParts[0].Substring(0, specParts[0].IndexOf('+')).Replace(" ", "");
                                        lclX = "0";
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        string[] tolerance = specParts[0].Split('+');
                                        uclR = tolerance[1].Trim();
                                        lclR = "0";
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                // The four limit strings are written into the select list as literal columns, so
                // every returned row carries the same limits as its data point. They are inserted
                // unquoted, so they must already be valid SQL numbers.
                sql = string.Format("select convert(varchar(5),month(chart_date_time)) as caption, x_value,r_value,{3} as xucl_value,{4} as xlcl_value,{5} as rucl_value,{6} as rlcl_value  from XR_Chart\t where  month(chart_date_time)  =  month(GETDATE()) and  year(chart_date_time)  =  year(GETDATE()) and chart_type='{1}' and equid='{0}' and n_value='{2}'", SqlText(equid), SqlText(point), SqlText(nvalue), uclX, lclX, uclR, lclR);
                DataTable chart = db.SQL_DataTable(sql);
                // Captions are the row's month plus a running 1-based number, e.g. "3-1", "3-2",
                // so points within one month stay distinct.
                int index = 1;
                foreach (DataRow row in chart.Rows)
                {
                    string caption = row["caption"].ToString() + "-" + index.ToString();
                    captions = captions.Length == 0 ? caption : captions + "," + caption;
                    index++;

                    // Any type other than "x" picks the R columns here and in the two lookups
                    // below.
                    string ucl = type == "x" ? row["xucl_value"].ToString() : row["rucl_value"].ToString();
                    uclValues = uclValues.Length == 0 ? ucl : uclValues + "," + ucl;

                    string value = type == "x" ? row["x_value"].ToString() : row["r_value"].ToString();
                    values = values.Length == 0 ? value : values + "," + value;

                    string lcl = type == "x" ? row["xlcl_value"].ToString() : row["rlcl_value"].ToString();
                    lclValues = lclValues.Length == 0 ? lcl : lclValues + "," + lcl;
                }
            }

            // With no chart rows the first four parts are empty, giving "||||header|point".
            return string.Concat(captions, "|", uclValues, "|", values, "|", lclValues, "|", header, "|", point);
        }

        /// <summary>
        /// Stores the submitted readings, then recomputes this month's X-bar and R limits for the
        /// equipment and chart type and inserts them as a new XR_Chart row dated today. Returns ""
        /// on success; any failure propagates to the caller.
        /// </summary>
        [WebMethod]
        public static string calxrchart(string point, string nvalue, string xvalue, string readtime, string rvalue, string valuepern, string pubequid)
        {
            try
            {
                // Runs first so the subgroup just submitted is included in the monthly totals
                // below.
                SaveReadings(point, nvalue, valuepern, pubequid);

                using (FcSql.Function db = new FcSql.Function())
                {
                    double count = 0d;
                    // Joining each id with its highest n_readseq keeps one row per subgroup. The
                    // sums therefore add each subgroup's stored average (x_sum) and range (r_sum)
                    // once, and counttime counts subgroups. An aggregate without GROUP BY returns
                    // one row even when nothing matches, with empty sums that are set to "0"
                    // below. The xvalue and rvalue parameters are therefore replaced by these
                    // sums.
                    string sql = string.Format("select sum(x_sum) as x_sum_total,sum(r_sum) as r_sum_total,count(a.id) as counttime from XR_VAlue as a inner join (select max(n_readseq) as n_readseq,id from XR_VAlue group by id) as b on a.id=b.id and a.n_readseq=b.n_readseq\t Where   month(xr_date)=month(GETDATE()) and year(xr_date)=year(GETDATE()) and equid='{0}' and chart_type='{1}'", SqlText(pubequid), SqlText(point));
                    DataTable totals = db.SQL_DataTable(sql);
                    if (totals.Rows.Count > 0)
                    {
                        xvalue = totals.Rows[0]["x_sum_total"].ToString();
                        rvalue = totals.Rows[0]["r_sum_total"].ToString();
                        count = double.Parse(totals.Rows[0]["counttime"].ToString());
                        if (xvalue.Length == 0)
                        {
                            xvalue = "0";
                        }
                        if (rvalue.Length == 0)
                        {
                            rvalue = "0";
                        }
                    }

                    // Commas are stripped as thousands separators before parsing.
                    double xTotal = double.Parse(xvalue.Replace(",", ""));
                    double rTotal = double.Parse(rvalue.Replace(",", ""));
                    double rUcl = 0d;
                    double rLcl = 0d;
                    double a2Range = 0d;
                    double roundedRUcl = 0d;
                    double roundedR = 0d;
                    double roundedRLcl = 0d;
                    double xUcl = 0d;
                    double xCenter = 0d;
                    double xLcl = 0d;
                    // X double-bar and R-bar are the means of the subgroup averages and ranges.
                    // With no subgroups, 0/0 gives NaN, which is reset to 0.
                    double xBar = xTotal / count;
                    double rBar = rTotal / count;
                    if (double.IsNaN(xBar))
                    {
                        xBar = 0d;
                    }
                    if (double.IsNaN(rBar))
                    {
                        rBar = 0d;
                    }

                    // Loads the chart factors for subgroup size n. With no row for this n, nothing
                    // is inserted and the method still returns "".
                    sql = string.Format("select n_value,a_2,d_3,d_4 from XR_Table_value\tWhere n_value={0}", SqlNumber(nvalue));
                    DataTable factors = db.SQL_DataTable(sql);
                    if (factors.Rows.Count > 0)
                    {
                        try
                        {
                            // R chart limits are UCL = D4 × R-bar and LCL = D3 × R-bar; a factor
                            // that fails to parse leaves both at 0.
                            rUcl = double.Parse(factors.Rows[0]["d_4"].ToString()) * rBar;
                            rLcl = double.Parse(factors.Rows[0]["d_3"].ToString()) * rBar;
                        }
                        catch
                        {
                        }
                        roundedRUcl = Math.Round(rUcl, 1);
                        roundedR = Math.Round(rBar, 1);
                        roundedRLcl = Math.Round(rLcl, 1);
                        try
                        {
                            // X-bar limits are X double-bar ± A2 × R-bar, rounded to one decimal.
                            // For example, X double-bar 10, R-bar 2 and A2 0.5 give 11, 10 and 9.
                            a2Range = double.Parse(factors.Rows[0]["a_2"].ToString()) * rBar;
                            xUcl = Math.Round(xBar + a2Range, 1);
                            xCenter = Math.Round(xBar, 1);
                            xLcl = Math.Round(xBar - a2Range, 1);
                        }
                        catch
                        {
                        }

                        // The new chart id is one more than the largest existing id, read as a
                        // number.
                        string id = NextId(db, " select max(convert(real,id)) as id from XR_Chart ");
                        // The date is written without a time of day, so all charts saved on the
                        // same day share one chart_date_time.
                        sql = string.Format("insert into XR_Chart (id, chart_type, n_value, chart_date_time, ucl_value_x, x_value, lcl_value_x, ucl_value_r, r_value, lcl_value_r,equid) values ('{0}','{1}',{2},'{3}',{4},{5},{6},{7},{8},{9},'{10}')",
                            id,
                            SqlText(point),
                            SqlNumber(nvalue),
                            DateTime.Now.ToString("yyyy-MM-dd", UsCulture),
                            xUcl.ToString(),
                            xCenter.ToString(),
                            xLcl.ToString(),
                            roundedRUcl.ToString(),
                            roundedR.ToString(),
                            roundedRLcl.ToString(),
                            SqlText(pubequid));
                        // The returned text is treated as an error message when non-empty and
                        // turned into an exception.
                        string error = db.ExecSQLStatement(sql);
                        if (error.Length > 0) throw new Exception(error);
                    }
                }
            }
            catch
            {
                // Rethrows with the original stack, so the web method call reports the failure.
                throw;
            }
            return "";
        }

        /// <summary>
        /// Stores the readings like calxrchart, then returns "Y" when this month's totals for the
        /// equipment parse as numbers and a factor row exists for n, and "" otherwise. No chart row
        /// is written.
        /// </summary>
        [WebMethod]
        public static string checkvalue_xrchart(string point, string nvalue, string xvalue, string readtime, string rvalue, string valuepern, string pubequid)
        {
            string result = string.Empty;
            try
            {
                SaveReadings(point, nvalue, valuepern, pubequid);

                using (FcSql.Function db = new FcSql.Function())
                {
                    string sql = string.Format("select sum(x_sum) as x_sum_total,sum(r_sum) as r_sum_total,count(a.id) as counttime from XR_VAlue as a inner join (select max(n_readseq) as n_readseq,id from XR_VAlue group by id) as b on a.id=b.id and a.n_readseq=b.n_readseq\t Where   month(xr_date)=month(GETDATE()) and year(xr_date)=year(GETDATE()) and equid='{0}'", SqlText(pubequid));
                    DataTable totals = db.SQL_DataTable(sql);
                    if (totals.Rows.Count > 0)
                    {
                        // With no readings this month the sums are empty, Parse throws
                        // FormatException, and the result stays empty.
                        xvalue = totals.Rows[0]["x_sum_total"].ToString();
                        rvalue = totals.Rows[0]["r_sum_total"].ToString();
                    }

                    // The monthly totals must be numeric before the check is confirmed.
                    double.Parse(xvalue.Replace(",", ""));
                    double.Parse(rvalue.Replace(",", ""));

                    sql = string.Format("select n_value,a_2,d_3,d_4 from XR_Table_value\tWhere n_value={0}", SqlNumber(nvalue));
                    DataTable factors = db.SQL_DataTable(sql);
                    if (factors.Rows.Count > 0)
                    {
                        result = "Y";
                    }
                }
            }
            catch (FormatException) // totals or n not numeric: not confirmed; a failed save of the readings reaches the caller
            {
            }
            return result;
        }

        /// <summary>
        /// Decodes parahd as Base64 UTF-8 text split on '|', with the equipment id first and the
        /// inspection id second. Returns as XML the inspection results stored for them in the
        /// current inspection day. Invalid Base64 throws before the try block; other failures
        /// return the XML of an empty DataSet.
        /// </summary>
        [WebMethod]
        public static string getdata(string parahd)
        {
            DataSet data = new DataSet();
            using (FcSql.Function db = new FcSql.Function())
            {
                string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(parahd)).Split('|');
                try
                {
                    string equid = parts[0];
                    string inspectId = parts[1];
                    // The inspection day runs from 08:00 to 07:59:59 the next day, and shifting
                    // now back 8 hours picks its start date. For example, at 03:00 on the 5th the
                    // window is the 4th 08:00 to the 5th 07:59:59.
                    string sql = string.Format("select inspidid,resultstatus,resultvalue, insp_piz,notice from InspectionInput Where equid='{0}' and inspectid='{1}' and inspectiontype='2'  and inspectiondate between '{2} 08:00:00' and '{3} 07:59:59' ", SqlText(equid), SqlText(inspectId), DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", UsCulture), DateTime.Now.AddHours(-8).AddDays(1d).ToString("yyyy-MM-dd", UsCulture));
                    data = db.SQL_DataSet(sql);
                    db.closeconnection();
                }
                catch
                {
                }
            }
            return data.GetXml();
        }

        /// <summary>
        /// Saves one inspection result from a Base64, '|'-separated parahd whose fields 1, 2, 3, 5,
        /// 6, 7 and 8 are equipment id, inspection id, item name, result value, notice, user and
        /// picture. Returns the text of the last statement run, which is empty on success.
        /// </summary>
        [WebMethod]
        public static string save(string parahd)
        {
            string result = string.Empty;
            string inspectionInputId = string.Empty;
            // Held for the whole save, so the max-plus-one id read and the insert of concurrent
            // saves in this process do not interleave.
            lock (InspectionInputId.Lock)
            using (FcSql.Function db = new FcSql.Function())
            {
                string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(parahd)).Split('|');
                try
                {
                    string equid = parts[1];
                    string inspectId = parts[2];
                    string itemName = parts[3];

                    // Reuses the id of a row already saved for this item in the current inspection
                    // day (the same 08:00 window as getdata), so a repeated save becomes an
                    // update.
                    string sql = string.Format("select inspidid from InspectionInput Where equid='{0}' and inspectid='{1}' and itemname='{2}' and inspectiontype='2'  and inspectiondate between '{3} 08:00:00' and '{4} 07:59:59' ",
                        SqlText(equid),
                        SqlText(inspectId),
                        SqlText(itemName),
                        DateTime.Now.AddHours(-8).ToString("yyyy-MM-dd", UsCulture),
                        DateTime.Now.AddHours(-8).AddDays(1d).ToString("yyyy-MM-dd", UsCulture));
                    DataTable existing = db.SQL_DataTable(sql);
                    if (existing.Rows.Count > 0)
                    {
                        inspectionInputId = existing.Rows[0]["inspidid"].ToString();
                    }
                    if (inspectionInputId.Length == 0)
                    {
                        inspectionInputId = NextId(db, " select max(convert(real,inspidid)) as id from InspectionInput ");
                    }

                    string itemNo = string.Empty;
                    string partNumber = string.Empty;
                    // Item number and part number come from the item joined with its equipment and
                    // stay empty when no row matches.
                    sql = string.Format("select itemno,partnumber from InspectionItem as a inner join  EquipmentList  as b on a.equid=b.equid Where a.itemname='{0}' and a.equid=@equid", SqlText(itemName));
                    DataTable item = db.SQL_DataTable(sql, new SqlParameter("@equid", equid));
                    if (item.Rows.Count > 0)
                    {
                        itemNo = item.Rows[0]["itemno"].ToString();
                        partNumber = item.Rows[0]["partnumber"].ToString();
                    }

                    string resultValue = parts[5];
                    string notice = parts[6];
                    string user = parts[7];
                    string picture = parts[8];

                    // Several readings joined with '*' are replaced by their mean, and empty
                    // pieces are skipped. So "4*6*" gives 5 and "*" gives "0".
                    if (resultValue.IndexOf("*") != -1)
                    {
                        string[] readings = resultValue.Split('*');
                        double sum = 0d;
                        double count = 0d;
                        foreach (string reading in readings)
                        {
                            if (reading.Length > 0)
                            {
                                sum += double.Parse(reading.Replace(",", ""));
                                count++;
                            }
                        }
                        resultValue = count > 0 ? (sum / count).ToString() : "0";
                    }

                    string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", UsCulture);
                    string shiftId = string.Empty;
                    string shiftName = string.Empty;
                    // Picks the shift whose start and end bracket the current time of day for the
                    // equipment's line group. Shift "1", "Day" is used when none matches.
                    sql = string.Format("select  shift_id,shift_name from Work_shift as a inner join EquipmentList as b on a.linegroupid=b.linegroupid  Where b.equid='{0}'\tand '{1}' between shift_timestart and shift_timeend", SqlText(equid), DateTime.Now.ToString("HH:mm:ss", UsCulture));
                    DataTable shift = db.SQL_DataTable(sql);
                    if (shift.Rows.Count > 0)
                    {
                        shiftId = shift.Rows[0]["shift_id"].ToString();
                        shiftName = shift.Rows[0]["shift_name"].ToString();
                    }
                    if (shiftId.Length == 0)
                    {
                        shiftId = "1";
                        shiftName = "Day";
                    }

                    // With no new picture, the latest picture saved for this equipment and
                    // inspection is carried over.
                    if (picture.Length == 0)
                    {
                        sql = string.Format("select top 1 insp_piz from InspectionInput Where inspectiontype='2' and equid='{0}' and inspectid='{1}' order by create_datetime desc", SqlText(equid), SqlText(inspectId));
                        DataTable lastPicture = db.SQL_DataTable(sql);
                        if (lastPicture.Rows.Count > 0)
                        {
                            picture = lastPicture.Rows[0][0].ToString();
                        }
                    }

                    string inspectionDate;
                    int hour = DateTime.Now.Hour;
                    if (hour >= 0 && hour < 8)
                    {
                        inspectionDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", UsCulture);
                    }
                    else
                    {
                        inspectionDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", UsCulture);
                    }

                    string insertSql = string.Format(" insert into InspectionInput (inspidid, equid,inspectid, itemno,itemname, inspectiondate, inspectiontype, resultvalue, notice, flagdel, create_user, create_datetime,insp_piz,partnumber,shift_id,shift_name,insp_status) VALUES ('{0}','{1}','{2}','{3}','{4}','{5}','2',{6},'{7}',0,'{8}','{9}','{10}','{11}',{12},'{13}','W')",
                        SqlText(inspectionInputId),
                        SqlText(equid),
                        SqlText(inspectId),
                        SqlText(itemNo),
                        SqlText(itemName),
                        inspectionDate,
                        SqlNumber(resultValue),
                        SqlText(notice),
                        SqlText(user),
                        now,
                        SqlText(picture),
                        SqlText(partNumber),
                        SqlNumber(shiftId),
                        SqlText(shiftName));

                    string updateSql = string.Format(" update InspectionInput SET equid= '{0}',inspectid='{1}', itemno= '{2}', itemname= '{3}',inspectiondate= '{4}',inspectiontype= '2',resultvalue= {5},notice= '{6}',flagdel=0,Update_user= '{7}',Update_Datetime= '{8}',insp_piz='{9}',partnumber='{10}',shift_id={11},shift_name='{12}' Where inspidid= '{13}' ",
                        SqlText(equid),
                        SqlText(inspectId),
                        SqlText(itemNo),
                        SqlText(itemName),
                        inspectionDate,
                        SqlNumber(resultValue),
                        SqlText(notice),
                        SqlText(user),
                        now,
                        SqlText(picture),
                        SqlText(partNumber),
                        SqlNumber(shiftId),
                        SqlText(shiftName),
                        SqlText(inspectionInputId));

                    // Tries the insert first. When the error text mentions "duplicate" in any
                    // letter case, the row already exists and the update with the same values runs
                    // instead.
                    result = db.ExecSQLStatement(insertSql);
                    if (result.ToLower().IndexOf("duplicate") != -1)
                    {
                        result = db.ExecSQLStatement(updateSql);
                    }
                    db.closeconnection();
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Returns as XML all InspectionItem columns for this inspection on this equipment. The
        /// inner join with MachineMaster means equipment without a machine row returns nothing.
        /// </summary>
        [WebMethod]
        public static string getinspectiondetail(string equid, string inspectionid)
        {
            DataSet data;
            using (FcSql.Function db = new FcSql.Function())
            {
                string sql = string.Format("select c.* from EquipmentList as a inner join MachineMaster as b on a.machineid=b.machineid inner join InspectionItem as c on a.equid=c.equid Where a.equid='{0}' and c.inspectid='{1}'", SqlText(equid), SqlText(inspectionid));
                data = db.SQL_DataSet(sql);
                db.closeconnection();
            }
            return data.GetXml();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sends the browser to the check item page.
        /// </summary>
        protected void btnrequestapprove_Click(object sender, EventArgs e)
        {
            Response.Redirect("XR_check_item");
        }

        /// <summary>
        /// Stores one subgroup of readings: every value in the '|'-separated valuepern becomes an
        /// XR_Value row under one new id, with n_readseq 1, 2 and so on. Input with no '|' stores
        /// nothing. A failed insert or update throws to the caller.
        /// </summary>
        private static void SaveReadings(string point, string nvalue, string valuepern, string pubequid)
        {
            if (valuepern.IndexOf("|") == -1)
            {
                return;
            }

            string[] readings = valuepern.Split('|');
            double total = 0d;
            // Only the first ten values are summed; a missing index or an unparsable value is
            // skipped by the catch.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    total += double.Parse(readings[i]);
                }
                catch
                {
                }
            }
            // The mean divides by n, not by the number of values, so "5|7" with n 2 gives total 12
            // and average 6.
            double average = total / double.Parse(nvalue);

            using (FcSql.Function db = new FcSql.Function())
            {
                string id = NextId(db, " select max(convert(float,id)) as id from XR_Value ");

                int sequence = 1;
                foreach (string reading in readings)
                {
                    // Each row gets the same average in x_sum and the same total in total_sum.
                    // r_sum starts at 0 and is set to the range below.
                    string sql = string.Format("insert into XR_Value (id,xr_date, chart_type, n_value, n_readseq, result, x_sum, r_sum,total_sum,equid) values ({0},'{1}','{2}',{3},{4},{5},{6},{7},{8},'{9}') ",
                        id,
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", UsCulture),
                        SqlText(point),
                        SqlNumber(nvalue),
                        sequence.ToString(),
                        SqlNumber(reading.Replace(",", "")),
                        average.ToString(),
                        0,
                        total.ToString(), SqlText(pubequid));
                    string error = db.ExecSQLStatement(sql);
                    if (error.Length > 0) throw new Exception(error);
                    sequence++;
                }

                double min = 0d;
                double max = 0d;
                // The subgroup's range is the max minus the min of its stored results and is
                // written to all its rows, so for 5 and 7 r_sum becomes 2. A value that fails to
                // parse counts as 0.
                string rangeSql = string.Format("select min(result) as v_min,max(result) as v_max from XR_Value Where id={0}", id);
                DataTable range = db.SQL_DataTable(rangeSql);
                if (range.Rows.Count > 0)
                {
                    try
                    {
                        min = double.Parse(range.Rows[0]["v_min"].ToString());
                        max = double.Parse(range.Rows[0]["v_max"].ToString());
                    }
                    catch
                    {
                    }
                    double rangeValue = max - min;
                    string error = db.ExecSQLStatement(string.Format("update XR_Value  set r_sum={0} Where id={1}", rangeValue.ToString(), id));
                    if (error.Length > 0) throw new Exception(error);
                }
                db.closeconnection();
            }
        }

        /// <summary>
        /// Runs the given max query and returns its value plus one as text, or "1" when there are
        /// no rows or the max is empty. For example, a maximum of 41 gives "42".
        /// </summary>
        private static string NextId(FcSql.Function db, string sql)
        {
            string id = string.Empty;
            DataTable table = db.SQL_DataTable(sql);
            if (table.Rows.Count == 0)
            {
                id = "1";
            }
            else
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row[0].ToString() == "")
                    {
                        id = "1";
                    }
                    else
                    {
                        id = (int.Parse(row[0].ToString()) + 1).ToString();
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s. Null stays null, and string.Format renders it as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns unchanged, for use as a bare SQL number, any value that is null, empty or parses
        /// as an invariant-culture number; anything else becomes a quoted text literal. "12.5"
        /// stays 12.5, while "1,000" is rejected by NumberStyles.Float and becomes '1,000'.
        /// </summary>
        private static string SqlNumber(string value)
        {
            double number;
            if (string.IsNullOrEmpty(value) || double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return "'" + SqlText(value) + "'";
        }
    }
}
