using Cysaren.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Standard version.
/// </summary>
public static class ESTAssembly
{
	#region Fields

	/// <summary>
	/// Version of the assembly.
	/// </summary>
	public const string Version = "4.0.3.497";

	/// <summary>
	/// Product version.
	/// </summary>
	public const string ProductVersion = "4.0";

	/// <summary>
	/// Contact with this mail address in case you have further questions.
	/// </summary>
	public static readonly string EMailAddress;

	#endregion

	#region Constructors

	[MethodImpl(MethodImplOptions.NoInlining)]
	static ESTAssembly()
	{
		// Set once when the type is first touched; the domain part comes from the shared constant
		// so it is kept in one place.
		EMailAddress = "john.doe" + Cysaren.Utils.Constants.EMailAppendix;
	}

	#endregion
}
