/*
 * Prepares raw strings for splicing into SQL text: Text doubles each single quote so the value
 * stays inside a quoted literal, and Number keeps only ASCII digits.
 */
using System.Text;

namespace CheckSheet
{
    internal static class SqlValue
    {
        public static string Text(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static string Number(string value)
        {
            if (value == null)
            {
                return null;
            }
            StringBuilder digits = new StringBuilder();
            foreach (char c in value)
            {
                // Every other character is dropped, so "-12.5" yields "125", and input with no
                // digits yields an empty string.
                if (c >= '0' && c <= '9')
                {
                    digits.Append(c);
                }
            }
            return digits.ToString();
        }
    }
}
