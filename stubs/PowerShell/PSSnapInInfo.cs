// Stand-in for System.Management.Automation.PSSnapInInfo (PowerShell): a snap-in added to a runspace.
namespace System.Management.Automation
{
	public sealed class PSSnapInInfo
	{
		internal PSSnapInInfo(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
