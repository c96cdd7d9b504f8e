using System.Globalization;

namespace Cysaren.ExtensionMethods
{
    public static class StringExtensions
    {
        public static string FormatString(this string pFormat, params object[] pArgs)
        {
            return string.Format(CultureInfo.CurrentCulture, pFormat, pArgs);
        }
    }
}
