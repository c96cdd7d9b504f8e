using System;
using System.Runtime.Serialization;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes
{
    /// <summary>
    /// What an archive search looks at.
    /// </summary>
    public enum SearchField
    {
        /// <summary>The sender's address contains the text.</summary>
        Sender,
        /// <summary>A recipient's address contains the text.</summary>
        Recipient,
        /// <summary>The subject contains the text.</summary>
        Subject,
        /// <summary>Received at or after the date.</summary>
        ReceivedFrom,
        /// <summary>Received before the date.</summary>
        ReceivedTo
    }

    /// <summary>
    /// One condition of an archive search: a field and the value it is matched against.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DateTime))]
    public class SearchObject
    {
        public SearchObject(SearchField pField, object pSearchValue)
        {
            Field = pField;
            SearchValue = pSearchValue;
        }

        [DataMember]
        public SearchField Field { get; set; }

        [DataMember]
        public object SearchValue { get; set; }

        /// <summary>
        /// Whether pText contains the text of this condition, case ignored.
        /// </summary>
        public bool IsIn(string pText)
        {
            return pText != null && pText.IndexOf(SearchValue.ToString(), StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
