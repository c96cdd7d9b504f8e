using System;

namespace Cysaren.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// One entry a line: pText split at white space, commas and semicolons, empty parts left out.
        /// </summary>
        public static string Reformat(string pText)
        {
            string[] entries = (pText ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(Environment.NewLine, entries);
        }
    }
}
