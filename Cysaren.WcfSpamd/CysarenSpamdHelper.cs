using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Cysaren.ExtensionMethods;
using Cysaren.ServiceModel;
using Cysaren.SpamUtils;

namespace Cysaren.WcfSpamd
{
	/// <summary>
	/// The spamd helper service over SpamDTest, and, through its statics, the client's way to it.
	/// </summary>
	public class CysarenSpamdHelper : ICysarenSpamdHelper
	{
		static WCFServiceHosts m_HostInstance;

		/// <summary>
		/// Set by ShutdownApplication; the program ends once it is set.
		/// </summary>
		public static readonly ManualResetEvent ShutdownRequested = new ManualResetEvent(false);

		/// <summary>
		/// Where the service is served; a client sets Server to the machine it runs on.
		/// </summary>
		public static WCFServiceHosts HostInstance
		{
			get
			{
				if (m_HostInstance == null)
				{
					m_HostInstance = new WCFServiceHosts();
					m_HostInstance.ProductName = "CysarenWcfSpamd";
					m_HostInstance.Port = WCFServiceHosts.cDefaultPort + 1;
				}
				return m_HostInstance;
			}
		}

		/// <summary>
		/// A new channel to the service at HostInstance.
		/// </summary>
		public static ICysarenSpamdHelper Instance
		{
			get { return HostInstance.CreateChannel<ICysarenSpamdHelper>(); }
		}

		public void TestChannel()
		{
		}

		public void ShutdownApplication()
		{
			ShutdownRequested.Set();
		}

		public bool TrainBayes(byte[] pMail, bool pIsSpam, bool pForgetBeforeTelling)
		{
			return new SpamDTest().Learn(StreamExtensions.MailEncoding.GetString(pMail), pIsSpam, pForgetBeforeTelling) ?? false;
		}

		public SpamTestResults SpamTest(byte[] pMail)
		{
			return Scan(new MemoryStream(pMail));
		}

		public SpamTestResults Scan(Stream pMail)
		{
			return new SpamDTest().Scan(pMail);
		}
	}
}
