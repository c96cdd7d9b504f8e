using System;
using System.Collections.Generic;
using Cysaren.ActiveDirectory;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages
{
    /// <summary>
    /// Where the archive keeps its mails: a folder or the database.
    /// </summary>
    public abstract class Storage
    {
        /// <summary>
        /// The mail's received time matches an archived one within this much.
        /// </summary>
        protected static readonly TimeSpan cDateTolerance = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Archives pMsg and gives where it is kept (its backup path).
        /// </summary>
        public abstract string Store(IESTMailMessage pMsg);

        /// <summary>
        /// Whether the mail with this Message-ID, received at this time, is archived.
        /// </summary>
        public abstract bool IsMailinStore(string pMessageId, DateTime pReceivedTime);

        /// <summary>
        /// The archived mails that meet every condition of pSearch, the newest first, pMaxResults at most.
        /// </summary>
        public abstract List<MailSearchResult> Search(SearchObjectList pSearch, int pMaxResults);

        /// <summary>
        /// The whole archived mail with this Message-ID and received time, or null.
        /// </summary>
        public abstract byte[] GetMail(string pMessageId, DateTime pReceivedTime);

        /// <summary>
        /// The mail addresses of the Windows user pUserName in the domain's directory (as
        /// Recipient conditions), or null, meaning all mails, for a user the directory lacks.
        /// </summary>
        public static SearchObjectList GetAddressesForUser(string pUserName)
        {
            var addresses = ADUtils.MailAddressesOf(pUserName);
            if (addresses == null)
                return null;
            SearchObjectList list = new SearchObjectList();
            foreach (string address in addresses)
                list.Add(new SearchObject(SearchField.Recipient, address));
            return list;
        }
    }
}
