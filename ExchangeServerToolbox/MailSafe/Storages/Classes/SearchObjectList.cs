using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes
{
    /// <summary>
    /// The conditions of an archive search; a mail is found when it meets all of them.
    /// </summary>
    [CollectionDataContract]
    public class SearchObjectList : List<SearchObject>
    {
    }
}
