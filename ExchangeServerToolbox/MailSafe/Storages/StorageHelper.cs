using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.ServiceModel;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.ServiceModel;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages
{
    /// <summary>
    /// The archive service over this machine's storage, and, through its statics, a client's way
    /// to the archive: the local storage, or for a remote client a channel to the service.
    /// </summary>
    public class StorageHelper : IStorageHelper
    {
        private static WCFServiceHosts m_HostInstance;
        private static ServiceHost m_ServiceHost;

        /// <summary>
        /// Where the archive service is served; a remote client sets Server to the archive's machine.
        /// </summary>
        public static WCFServiceHosts HostInstance
        {
            get
            {
                if (m_HostInstance == null)
                {
                    m_HostInstance = new WCFServiceHosts();
                    m_HostInstance.ProductName = "MailSafe";
                    m_HostInstance.Port = WCFServiceHosts.cDefaultPort + 3;
                }
                return m_HostInstance;
            }
        }

        /// <summary>
        /// Whether Instance goes to the archive service at HostInstance rather than to this
        /// machine's storage.
        /// </summary>
        public static bool IsRemoteClient { get; set; }

        /// <summary>
        /// The archive: a new channel to the service for a remote client, else this machine's.
        /// A service that cannot be reached gives EndpointNotFoundException.
        /// </summary>
        public static IStorageHelper Instance
        {
            get
            {
                if (!IsRemoteClient)
                    return new StorageHelper();
                try
                {
                    return HostInstance.CreateChannel<IStorageHelper>();
                }
                catch (SocketException ex)
                {
                    throw new EndpointNotFoundException(HostInstance.GetAddress(typeof(IStorageHelper)) + ": " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// pCall on a new Instance, whose channel is closed afterwards.
        /// </summary>
        public static T Call<T>(Func<IStorageHelper, T> pCall)
        {
            IStorageHelper storage = Instance;
            try
            {
                return pCall(storage);
            }
            finally
            {
                ICommunicationObject channel = storage as ICommunicationObject;
                if (channel != null)
                    channel.Abort();
            }
        }

        /// <summary>
        /// Starts serving the archive at HostInstance (called by ESTService when it starts).
        /// </summary>
        public static void StartServiceHost()
        {
            m_ServiceHost = HostInstance.CreateServiceHost(typeof(StorageHelper), typeof(IStorageHelper));
            m_ServiceHost.Open();
        }

        /// <summary>
        /// Stops serving the archive (called by ESTService when it stops).
        /// </summary>
        public static void StopServiceHost()
        {
            if (m_ServiceHost != null)
            {
                m_ServiceHost.Close();
                m_ServiceHost = null;
            }
        }

        public void TestChannel()
        {
        }

        public List<MailSearchResult> Search(SearchObjectList pSearch, int pMaxResults)
        {
            return MailSafeEngine.Instance.Storage.Search(pSearch, pMaxResults);
        }

        public byte[] GetMail(string pMessageId, DateTime pReceivedTime)
        {
            return MailSafeEngine.Instance.Storage.GetMail(pMessageId, pReceivedTime);
        }
    }
}
