// Stand-in for EurekaLogSystem.ExceptionHandler (EurekaLog exception reporting): no report is built or
// sent; the exception is written to the standard error and the trace listeners.
using System;
using System.Diagnostics;

namespace EurekaLogSystem
{
	public static class ExceptionHandler
	{
		/// <summary>Logs the exception with its stack trace.</summary>
		public static void HandleException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
			Trace.TraceError(exception.ToString());
		}
	}
}
