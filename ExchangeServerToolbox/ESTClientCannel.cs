using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Cysaren.ExchangeServerToolbox.Interfaces;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// How a mail is processed.
    /// </summary>
    [Flags]
    [Serializable]
    public enum ProcessMode
    {
        /// <summary>Not at all.</summary>
        None = 0,

        /// <summary>Encrypted and signed (the service has no step for it).</summary>
        EncryptSign = 1,

        /// <summary>Classified: the rules of its direction, spam and virus checks.</summary>
        Classify = 2,

        /// <summary>Classified for a client (a test mail of the admin dialog), and logged whatever the
        /// log level.</summary>
        ClientLog = 4
    }

    /// <summary>
    /// The channel to the service, which processes the mails on this machine: ProcessMessage hands
    /// a mail over .NET Remoting (TCP on this machine, port CYSARENServicePort) to the service's
    /// instance, and as the IExchangeMessage is a MarshalByRefObject the service reads it and writes
    /// its results back into it.
    /// </summary>
    public class ESTClientCannel : MarshalByRefObject
    {
        public const string cServiceName = "ExchangeServerToolboxService";

        /// <summary>
        /// The name under which the service exposes its instance.
        /// </summary>
        public const string cObjectUri = "ESTClientCannel";

        private static ESTClientCannel m_Server;

        /// <summary>
        /// Processes pMessage in the service; an ExchangeMessageException tells why that failed.
        /// </summary>
        public static void ProcessMessage(IExchangeMessage pMessage, ProcessMode pMode)
        {
            Server.Process(pMessage, pMode);
        }

        private static ESTClientCannel Server
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                if (m_Server == null)
                {
                    ChannelServices.RegisterChannel(CreateChannel(0), false);
                    m_Server = (ESTClientCannel)Activator.GetObject(typeof(ESTClientCannel), "tcp://localhost:" + Settings.Default.CYSARENServicePort + "/" + cObjectUri);
                }
                return m_Server;
            }
        }

        /// <summary>
        /// A TCP channel that takes calls from this machine only, at pPort (0: a free port, for the
        /// calls back into the objects handed to the service).
        /// </summary>
        public static TcpChannel CreateChannel(int pPort)
        {
            IDictionary properties = new Hashtable();
            properties["name"] = cObjectUri + pPort;
            properties["port"] = pPort;
            properties["rejectRemoteRequests"] = true;
            properties["machineName"] = "localhost";
            BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
            serverSink.TypeFilterLevel = TypeFilterLevel.Full;
            return new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink);
        }

        /// <summary>
        /// Processes pMessage; runs in the service.
        /// </summary>
        public void Process(IExchangeMessage pMessage, ProcessMode pMode)
        {
            new ESTMailMessage(pMessage, pMode).Process();
        }

        /// <summary>
        /// The service's instance lives as long as the service.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
