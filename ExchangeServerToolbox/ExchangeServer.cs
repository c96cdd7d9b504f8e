/*
 * Finds which Exchange Server generation is installed by probing for named Windows services,
 * caching the result for later reads. It also converts message class strings such as "IPM.Note"
 * into the matching enum value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using ServiceController = Cysaren.ServiceProcess.ServiceController;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox
{
	/// <summary>
	/// version of Exchange server
	/// </summary>
	public static class ExchangeServer
	{
		private static ExchangeServerVersion m_Version;

		/// <summary>
		/// Installed version of Exchange server, detected on first access
		/// </summary>
		public static ExchangeServerVersion Version
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// NotDetected also means not yet detected, so a NotDetected result is detected
				// again on every access.
				if (m_Version == ExchangeServerVersion.NotDetected)
				{
					m_Version = DetectVersion();
				}
				return m_Version;
			}
		}

		/// <summary>
		/// Reading Status forces a lookup of the service, which throws when the service does not
		/// exist. The Transport probe runs second, so when both services exist the result is
		/// Exchange2007_2010.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static ExchangeServerVersion DetectVersion()
		{
			ExchangeServerVersion returnValue = ExchangeServerVersion.NotDetected;
			if (m_Version != ExchangeServerVersion.NotDetected)
			{
				return m_Version;
			}
			try
			{
				using (ServiceController service = new ServiceController("MSExchangeIS"))
				{
					ServiceControllerStatus status = service.Status;
				}
				returnValue = ExchangeServerVersion.Exchange2003;
			}
			catch (Exception)
			{
			}
			try
			{
				using (ServiceController service = new ServiceController("MSExchangeTransport"))
				{
					ServiceControllerStatus status = service.Status;
				}
				returnValue = ExchangeServerVersion.Exchange2007_2010;
			}
			catch (Exception)
			{
			}
			return returnValue;
		}

		/// <summary>
		/// Dots become underscores to match the enum's member names, so "IPM.Note" becomes
		/// IPM_Note. A name with no match defaults to IPM_Note, and a null argument throws from
		/// Replace without being caught.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static ExchangeMessageClass ParseExchangeMessageClass(string alignedMessageClass)
		{
			ExchangeMessageClass returnValue = ExchangeMessageClass.IPM_Note;
			try
			{
				returnValue = (ExchangeMessageClass)Enum.Parse(typeof(ExchangeMessageClass), alignedMessageClass.Replace('.', '_'));
			}
			catch (ArgumentException)
			{
			}
			return returnValue;
		}
	}
}
