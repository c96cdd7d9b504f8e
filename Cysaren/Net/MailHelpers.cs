using System;
using System.Text;
using System.Text.RegularExpressions;
using Cysaren.Utils;

namespace Cysaren.Net
{
    /// <summary>
    /// Helpers over raw RFC 822 mail text.
    /// </summary>
    public static class MailHelpers
    {
        static readonly Regex EmailAddress = new Regex(@"[^\s<>""(),;:@\[\]]+@[^\s<>""(),;:@\[\]]+");
        static readonly Regex EncodedWord = new Regex(@"=\?([^?]+)\?([BbQq])\?([^?]*)\?=(\s+(?==\?))?");

        /// <summary>
        /// The header block of a mail: everything before the first empty line.
        /// </summary>
        public static string GetMailHeader(string pMail)
        {
            Match end = Regex.Match(pMail, @"\r?\n\r?\n");
            return end.Success ? pMail.Substring(0, end.Index) : pMail;
        }

        /// <summary>
        /// The raw values (folding kept) of every field named pField ("Name" or "Name:") in the
        /// header; an empty collection when there is none.
        /// </summary>
        public static StringCollectionEx GetHeaderFieldValues(string pHeader, string pField)
        {
            StringCollectionEx values = new StringCollectionEx();
            string name = Regex.Escape(pField.TrimEnd(':'));
            foreach (Match m in Regex.Matches(pHeader, @"^" + name + @"[ \t]*:(.*(?:\r?\n[ \t].*)*)", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                values.Add(m.Groups[1].Value.TrimEnd('\r').Trim(' '));
            }
            return values;
        }

        /// <summary>
        /// The first e-mail address (local@domain) in pText, e.g. of "Name &lt;a@b.c&gt;, d@e.f" a@b.c;
        /// empty when there is none.
        /// </summary>
        public static string ExtractFristEmailAddress(string pText)
        {
            return string.IsNullOrEmpty(pText) ? string.Empty : EmailAddress.Match(pText).Value;
        }

        public static string DecodeHeaderValue(string pValue)
        {
            return DecodeHeaderValue(pValue, true);
        }

        /// <summary>
        /// Decodes RFC 2047 encoded words; pUnfold also joins folded lines.
        /// </summary>
        public static string DecodeHeaderValue(string pValue, bool pUnfold)
        {
            if (string.IsNullOrEmpty(pValue))
                return string.Empty;
            if (pUnfold)
                pValue = Regex.Replace(pValue, @"\r?\n(?=[ \t])", string.Empty);
            return EncodedWord.Replace(pValue, m =>
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(m.Groups[1].Value.Split('*')[0]);
                }
                catch (ArgumentException)
                {
                    return m.Value;
                }
                string text = m.Groups[3].Value;
                if (char.ToUpperInvariant(m.Groups[2].Value[0]) == 'B')
                    return encoding.GetString(Convert.FromBase64String(text));
                byte[] bytes = new byte[text.Length];
                int count = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '_')
                        bytes[count++] = (byte)' ';
                    else if (text[i] == '=' && i + 2 < text.Length)
                    {
                        bytes[count++] = Convert.ToByte(text.Substring(i + 1, 2), 16);
                        i += 2;
                    }
                    else
                        bytes[count++] = (byte)text[i];
                }
                return encoding.GetString(bytes, 0, count);
            });
        }
    }
}
