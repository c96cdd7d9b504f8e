using System.ServiceModel;

namespace Cysaren.WcfSpamd
{
	public static class Program
	{
		/// <summary>
		/// Serves ICysarenSpamdHelper until a client calls ShutdownApplication.
		/// </summary>
		public static int Main()
		{
			using (ServiceHost host = CysarenSpamdHelper.HostInstance.CreateServiceHost(typeof(CysarenSpamdHelper), typeof(ICysarenSpamdHelper)))
			{
				host.Open();
				CysarenSpamdHelper.ShutdownRequested.WaitOne();
				host.Close();
			}
			return 0;
		}
	}
}
