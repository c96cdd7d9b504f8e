using System;
using System.Collections.Generic;
using System.ServiceModel;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.ServiceModel;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages
{
    /// <summary>
    /// The archive as its service offers it to remote clients (the Outlook add-in).
    /// </summary>
    [ServiceContract]
    public interface IStorageHelper : ITestChannel
    {
        /// <summary>
        /// The archived mails that meet every condition of pSearch, the newest first, pMaxResults at most.
        /// </summary>
        [OperationContract]
        List<MailSearchResult> Search(SearchObjectList pSearch, int pMaxResults);

        /// <summary>
        /// The whole archived mail with this Message-ID and received time, or null.
        /// </summary>
        [OperationContract]
        byte[] GetMail(string pMessageId, DateTime pReceivedTime);
    }
}
