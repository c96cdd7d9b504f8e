// Stand-in for System.Management.Automation.RuntimeException and PSSnapInException (PowerShell): the
// errors a pipeline or a snap-in load throws.
namespace System.Management.Automation
{
	/// <summary>A command failed: unknown cmdlet, missing parameter, unknown identity.</summary>
	public class RuntimeException : Exception
	{
		public RuntimeException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}

	/// <summary>A snap-in could not be loaded.</summary>
	public class PSSnapInException : RuntimeException
	{
		public PSSnapInException(string message) : base(message)
		{
		}
	}
}
