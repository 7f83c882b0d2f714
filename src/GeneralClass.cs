using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
namespace GeneralClass
{
    /// <summary>
    /// Reads database values and the date strings that the program builds. DBNull and empty
    /// text give the type's empty value.
    /// </summary>
    public static class BrironexConvert
    {
        private static readonly string[] DateFormats = { "dd/MM/yyyy", "dd-MMM-yyyy", "yyyy/MM/dd" };

        public static DateTime ToDateTime(object value)
        {
            if (value is DateTime)
                return (DateTime)value;
            string text = ToString(value).Trim();
            return text == "" ? DateTime.MinValue : DateTime.ParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
        public static decimal ToDecimal(object value)
        {
            return ToString(value).Trim() == "" ? 0 : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }
        public static bool ToBoolean(object value)
        {
            return ToString(value).Trim() == "" ? false : Convert.ToBoolean(value);
        }
        public static string ToString(object value)
        {
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value);
        }
    }

    /// <summary>
    /// The program's globals, set by the host at start.
    /// </summary>
    public static class General
    {
        public static string gblstrExecutableDir = Application.StartupPath;

        public static bool IsDigit(string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');
        }
    }
}
