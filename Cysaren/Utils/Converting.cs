using System.Text;

namespace Cysaren.Utils
{
    public static class Converting
    {
        /// <summary>
        /// The characters of the HTML that TxtToHTML returns.
        /// </summary>
        public enum HTMLReturnType
        {
            /// <summary>The text's own characters.</summary>
            Default,
            /// <summary>Only ASCII: every other character as a numeric character reference.</summary>
            ASCII,
            /// <summary>As Default.</summary>
            UserDefined
        }

        /// <summary>
        /// Plain text as an HTML fragment: markup characters escaped, each line break a &lt;br&gt;.
        /// </summary>
        public static string TxtToHTML(string pText, HTMLReturnType pReturnType)
        {
            if (pText == null)
                return string.Empty;
            StringBuilder html = new StringBuilder(pText.Length + pText.Length / 8);
            for (int i = 0; i < pText.Length; i++)
            {
                char c = pText[i];
                switch (c)
                {
                    case '&': html.Append("&amp;"); break;
                    case '<': html.Append("&lt;"); break;
                    case '>': html.Append("&gt;"); break;
                    case '"': html.Append("&quot;"); break;
                    case '\r': break;
                    case '\n': html.Append("<br>\r\n"); break;
                    default:
                        if (c > 127 && pReturnType == HTMLReturnType.ASCII)
                        {
                            int codePoint = char.IsSurrogatePair(pText, i) ? char.ConvertToUtf32(c, pText[++i]) : c;
                            html.Append("&#").Append(codePoint).Append(';');
                        }
                        else
                            html.Append(c);
                        break;
                }
            }
            return html.ToString();
        }
    }
}
