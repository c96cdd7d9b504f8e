using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;
using System.Threading;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages;

namespace Cysaren.ExchangeServerToolbox.Service
{
    /// <summary>
    /// The product's service: while it runs, its object exposing thread exposes the mail processing
    /// (ESTClientCannel) to the agents, the event sink and the snap-in of this machine.
    /// </summary>
    public class ESTService : ServiceBase
    {
        private readonly ManualResetEvent m_Stop = new ManualResetEvent(false);
        private Thread m_ObjectExposingThread;

        public ESTService()
        {
            ServiceName = ESTClientCannel.cServiceName;
        }

        protected override void OnStart(string[] args)
        {
            StartObjectExposingTread();
        }

        protected override void OnStop()
        {
            StopObjectExposingTread();
        }

        /// <summary>
        /// Starts the thread that exposes the service's objects until StopObjectExposingTread.
        /// </summary>
        public void StartObjectExposingTread()
        {
            m_Stop.Reset();
            m_ObjectExposingThread = new Thread(ExposeObjects);
            m_ObjectExposingThread.Name = "ObjectExposingThread";
            m_ObjectExposingThread.Start();
        }

        public void StopObjectExposingTread()
        {
            if (m_ObjectExposingThread == null)
                return;
            m_Stop.Set();
            m_ObjectExposingThread.Join();
            m_ObjectExposingThread = null;
        }

        /// <summary>
        /// Exposes ESTClientCannel at CYSARENServicePort of this machine, and the MailSafe archive to
        /// remote clients (StorageHelper), until stopped.
        /// </summary>
        private void ExposeObjects()
        {
            TcpChannel channel = ESTClientCannel.CreateChannel(Settings.Default.CYSARENServicePort);
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(ESTClientCannel), ESTClientCannel.cObjectUri, WellKnownObjectMode.Singleton);
            ESTMailMessage.WriteSimpleEventLogEntry("Mail processing exposed at " + channel.GetUrlsForUri(ESTClientCannel.cObjectUri)[0]);
            StorageHelper.StartServiceHost();
            m_Stop.WaitOne();
            StorageHelper.StopServiceHost();
            ChannelServices.UnregisterChannel(channel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopObjectExposingTread();
                m_Stop.Close();
            }
            base.Dispose(disposing);
        }
    }
}
