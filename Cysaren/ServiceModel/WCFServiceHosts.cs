using System;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml;

namespace Cysaren.ServiceModel
{
    /// <summary>
    /// Where a product's WCF services live: each contract is served at
    /// net.tcp://Server:Port/ProductName/ContractName.
    /// </summary>
    public class WCFServiceHosts
    {
        public const int cDefaultPort = 8072;
        /// <summary>
        /// Mail-sized messages travel as byte arrays.
        /// </summary>
        public const int cMaxMessageSize = int.MaxValue;

        public WCFServiceHosts()
        {
            Server = "localhost";
            ProductName = "Cysaren";
            Port = cDefaultPort;
        }

        public string Server { get; set; }

        public string ProductName { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The program that serves these contracts when it is not this one.
        /// </summary>
        public string RemoteEndPointExe { get; set; }

        public Uri GetAddress(Type pContract)
        {
            return new Uri(string.Format("net.tcp://{0}:{1}/{2}/{3}", Server, Port, ProductName, pContract.Name));
        }

        public static NetTcpBinding CreateBinding()
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = cMaxMessageSize;
            binding.MaxBufferSize = cMaxMessageSize;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            binding.SendTimeout = binding.ReceiveTimeout = TimeSpan.FromMinutes(10);
            return binding;
        }

        /// <summary>
        /// A host serving pServiceType for each of pContracts at this place.
        /// </summary>
        public ServiceHost CreateServiceHost(Type pServiceType, params Type[] pContracts)
        {
            ServiceHost host = new ServiceHost(pServiceType);
            foreach (Type contract in pContracts)
                host.AddServiceEndpoint(contract, CreateBinding(), GetAddress(contract));
            return host;
        }

        /// <summary>
        /// A channel to the contract T here; a service that cannot be reached gives EndpointNotFoundException
        /// (Mono connects at once, so the socket's refusal comes here, not at the first call).
        /// </summary>
        public T CreateChannel<T>()
        {
            try
            {
                return ChannelFactory<T>.CreateChannel(CreateBinding(), new EndpointAddress(GetAddress(typeof(T))));
            }
            catch (SocketException ex)
            {
                throw new EndpointNotFoundException(GetAddress(typeof(T)) + ": " + ex.Message, ex);
            }
        }
    }
}
