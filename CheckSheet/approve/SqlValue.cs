/*
 * Builds SQL text for the approve pages: Text and Number render a value as literal text, and
 * Filter decodes the list filter into an and-condition with its values as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace CheckSheet.approve
{
    internal static class SqlValue
    {
        public static string Text(string value)
        {
            if (value == null)
            {
                return value;
            }
            // Doubling each quote keeps the value inside a quoted SQL literal; null passes through
            // unchanged.
            return value.Replace("'", "''");
        }

        public static string Number(string value)
        {
            int number;
            // Null, empty, non-numeric or out-of-range input yields the bare text NULL; " 42"
            // becomes "42".
            if (int.TryParse(value, out number))
            {
                return number.ToString();
            }
            return "NULL";
        }

        // The condition of the confirm and approval lists' filter (parahd: Base64 of "partnumber|linegroupid|machineid|month|year",
        // an empty field filters nothing) on EquipmentList as b, its values in parameters. joined: the query joins
        // EquipmentList as b; else the condition picks the records' equid.
        public static string Filter(string parahd, bool joined, out SqlParameter[] parameters)
        {
            // Input that is not Base64 throws FormatException here.
            string[] para = Encoding.UTF8.GetString(Convert.FromBase64String(parahd)).Split('|');
            string[] columns = { "partnumber", "linegroupid", "machineid" };
            List<SqlParameter> values = new List<SqlParameter>();
            string where = string.Empty;
            // Missing trailing fields just filter less; "P1||M2|5|2024" adds partnumber and
            // machineid conditions, then month 5 of 2024.
            for (int i = 0; i < columns.Length && i < para.Length; i++)
            {
                if (para[i].Length > 0)
                {
                    where += string.Format(" and b.{0}=@{0}", columns[i]);
                    values.Add(new SqlParameter("@" + columns[i], para[i]));
                }
            }
            if (where.Length > 0 && !joined)
            {
                where = " and equid in (select equid from EquipmentList as b where flagdel=0" + where + ")";
            }
            // The month filter needs at least five fields; an empty or non-numeric year then
            // throws in int.Parse.
            if (para.Length > 4 && para[3].Length > 0)
            {
                where += " and month(inspectiondate)=@month and year(inspectiondate)=@year";
                values.Add(new SqlParameter("@month", int.Parse(para[3])));
                values.Add(new SqlParameter("@year", int.Parse(para[4])));
            }
            parameters = values.ToArray();
            return where;
        }
    }
}
