using System;
using System.Collections.Specialized;

namespace Cysaren.Utils
{
    /// <summary>
    /// A StringCollection that can be filled from an array or by splitting a text, and joined back.
    /// </summary>
    [Serializable]
    public class StringCollectionEx : StringCollection
    {
        public StringCollectionEx()
        {
        }

        public StringCollectionEx(string[] pValues)
        {
            AddRange(pValues);
        }

        /// <summary>
        /// Splits pText at each separator; empty parts are left out.
        /// </summary>
        public StringCollectionEx(string pText, string[] pSeparators)
            : this(pText.Split(pSeparators, StringSplitOptions.RemoveEmptyEntries))
        {
        }

        /// <summary>
        /// The entries, one per line.
        /// </summary>
        public string Text
        {
            get { return ToString(Environment.NewLine); }
        }

        public string[] ToArray()
        {
            string[] values = new string[Count];
            CopyTo(values, 0);
            return values;
        }

        /// <summary>
        /// The entries one a line, as Text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        public string ToString(string pSeparator)
        {
            return string.Join(pSeparator, ToArray());
        }
    }
}
