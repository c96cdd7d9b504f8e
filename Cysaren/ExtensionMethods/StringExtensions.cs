using System.Globalization;
using System.Text;

namespace Cysaren.ExtensionMethods
{
    public static class StringExtensions
    {
        public static string FormatString(this string pFormat, params object[] pArgs)
        {
            return string.Format(CultureInfo.CurrentCulture, pFormat, pArgs);
        }

        /// <summary>
        /// The text in 7-bit ASCII, as pEncoding's bytes converted to ASCII ('?' for what it lacks).
        /// </summary>
        public static string ToASCII(this string pText, Encoding pEncoding)
        {
            return Encoding.ASCII.GetString(Encoding.Convert(pEncoding, Encoding.ASCII, pEncoding.GetBytes(pText)));
        }
    }
}
