/*
 * Lets install tools run the MMC snap-in installer, then opens the snap-in's machine registry key
 * for writing and closes it.
 */
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.ManagementConsole;
using Microsoft.Win32;

namespace Cysaren.ExchangeServerToolbox.MMC3
{
	[RunInstaller(true)]
	public class MMCSnapInInstaller : SnapInInstaller
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MMCSnapInInstaller()
		{
			AfterInstall += delegate
			{
				RegistryKey regKey = Registry.LocalMachine;
				// The key name joins the FX: prefix with the snap-in GUID constant.
				regKey = regKey.OpenSubKey(@"SOFTWARE\Microsoft\MMC\SnapIns\FX:" + MMCConstants.cSnapInGUID, true);
				regKey.Close();
			};
		}
	}
}
