using System.Resources;

namespace Cysaren.ExchangeServerToolbox.Service.Properties
{
	/// <summary>
	/// The texts of the service program (Resources.resx).
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager s_ResourceManager = new ResourceManager("Cysaren.ExchangeServerToolbox.Service.Properties.Resources", typeof(Resources).Assembly);

		internal static string CloseToStopESTService { get { return s_ResourceManager.GetString("CloseToStopESTService"); } }
		internal static string Done { get { return s_ResourceManager.GetString("Done"); } }
		internal static string ESTServiceStarted { get { return s_ResourceManager.GetString("ESTServiceStarted"); } }
	}
}
