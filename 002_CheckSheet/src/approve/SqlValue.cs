using System;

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
            return value.Replace("'", "''");
        }

        public static string Number(string value)
        {
            int number;
            if (int.TryParse(value, out number))
            {
                return number.ToString();
            }
            return "NULL";
        }
    }
}
