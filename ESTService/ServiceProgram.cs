/*
 * Entry point of the service executable: it sets the event log names, opens a console unless
 * /silent is given, then either runs the service inside this process until a message box is closed
 * (/noservice) or passes the command line to HandleServiceExeParams and, for results other than
 * failure or uninstall, hands an ESTService to the Service Control Manager.
 */
using Cysaren.ComponentModel;
using Cysaren.ServiceProcess;
using Cysaren.Utils;
using System;
using System.Runtime.CompilerServices;
namespace Cysaren.ExchangeServerToolbox.Service
{
	public static class ServiceProgram
	{
		/// <returns> -1 means failure install, 0 - otherwise </returns>
		[STAThread]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Main()
		{
			ESTCommonUtils.InitializeCysarenUtilsCore();
			LogObjectBaseWindowsEventLog<ESTMailMessage>.WindowsEventLogName = "ExchangeServerToolbox";
			LogObjectBaseWindowsEventLog<ESTMailMessage>.AlternativeWindowEventLogName = "ExchSvrToolbox";
			LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry("Creating service....");
			if (!CommandLineParser.ContainsParam("/silent"))
			{
				Installation.CreateConsoleForWindowsApplication();
			}
			if (CommandLineParser.ContainsParam("/noservice"))
			{
				LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry("Running with /noservice parameter");
				using (ESTService service = new ESTService())
				{
					// The modal message box blocks this thread while the exposing thread runs;
					// closing it stops that thread before the using block disposes the service.
					service.StartObjectExposingTread();
					System.Windows.Forms.MessageBox.Show(Cysaren.ExchangeServerToolbox.Service.Properties.Resources.CloseToStopESTService, Cysaren.ExchangeServerToolbox.Service.Properties.Resources.ESTServiceStarted);
					service.StopObjectExposingTread();
				}
				return 0;
			}
			else
			{
				ServiceInstallResult serviceInstallResult = Cysaren.ServiceProcess.Service.HandleServiceExeParams();
				LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry("ServiceInstallResult: " + serviceInstallResult.ToString());
				switch (serviceInstallResult)
				{
					// A failed or rolled-back install both yield -1, as the return contract
					// states.
					case ServiceInstallResult.InstallFailure:
					case ServiceInstallResult.InstallRollback:
						return -1;
					case ServiceInstallResult.UnInstallSuccess:
						Console.Write(Cysaren.ExchangeServerToolbox.Service.Properties.Resources.Done);
						return 0;
					default:
						// Any other result runs the service; ServiceBase.Run blocks until it
						// stops.
						System.ServiceProcess.ServiceBase[] ServicesToRun;
						ServicesToRun = new System.ServiceProcess.ServiceBase[]
						{
							new ESTService()
						};
						System.ServiceProcess.ServiceBase.Run(ServicesToRun);
						return 0;
				}
			}
		}
	}
}
