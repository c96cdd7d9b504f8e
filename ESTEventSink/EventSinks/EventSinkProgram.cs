/*
 * Command-line tool that installs, uninstalls, enables, disables or lists the transport event sink
 * registered for the OnArrival event under the name "ExchangeServerToolbox". Main runs one action,
 * picked by the first matching switch in the order install, uninstall, enable, disable, list, and
 * prints usage when none matches. Each action works through a new RegEventSink and prints a
 * localized success or failure text. Install and uninstall restart the IIS admin service only
 * after they succeed. The install, uninstall, enable and disable actions catch and print their
 * failures instead of throwing them.
 */
using System;
using System.IO;
using System.Text;
using System.ServiceProcess;
using Cysaren.ExchangeServerToolbox.EventSinks;
using Cysaren.IO;
using Cysaren.ServiceProcess;
using Cysaren.Utils;
using Microsoft.Exchange.Transport.EventInterop;
using Microsoft.Win32;
using System.Reflection;
using System.Globalization;
using CRLF = Cysaren.Text.Characters;
using Environment = System.Environment;
using Path = Cysaren.IO.Path;
using Clipboard = System.Windows.Forms.Clipboard;

namespace Cysaren.ExchangeServerToolbox.EventSinks
{
  public static class EventSinkProgram
  {

    /// <summary>
    /// Every registration call here pairs this event name with the sink name
    /// "ExchangeServerToolbox", so the two together identify the sink that is installed, enabled or
    /// removed.
    /// </summary>
    public const string CEventName = "OnArrival";

    #region Methods

    /// <summary>
    /// ESTExchange2003EventSink.exe /install
    /// ESTExchange2003EventSink.exe /uninstall
    /// ESTExchange2003EventSink.exe /enable
    /// ESTExchange2003EventSink.exe /disable
    /// ESTExchange2003EventSink.exe /list
    /// </summary>
    [STAThread]
    public static void Main()
    {
      // The utilities are initialized before any command-line parsing or output below.
      ESTCommonUtils.InitializeCysarenUtilsCore();

      // Unless /silent is given, a console is created before any action writes to Console.
      if (!CommandLineParser.ContainsParam("/silent"))
      {
        Installation.CreateConsoleForWindowsApplication();
      }

      // The else-if chain runs only the first switch that matches, so "/enable /disable" enables
      // the sink and ignores /disable.
      if (CommandLineParser.IsInstallParam)
      {
        InstallExchange2003EventSink();
      }
      else if (CommandLineParser.IsUninstallParam)
      {
        UninstallExchange2003EventSink();
      }
      else if (CommandLineParser.ContainsParam("/enable"))
      {
        EnableExchange2003EventSink();
      }
      else if (CommandLineParser.ContainsParam("/disable"))
      {
        DisableExchange2003EventSink();
      }
      else if (CommandLineParser.ContainsParam("/list"))
      {
        ListExchange2003EventSinks();
      }
      else
      {
        PrintUsage();
      }
    }

    /// <summary>
    /// Prints the program's command line paramters.
    /// </summary>
    private static void PrintUsage()
    {
      // Location is the full path of the executable, and only its file name is shown in the usage
      // text.
      var assemblyPath = Assembly.GetExecutingAssembly().Location;
      var sb = new StringBuilder();
      sb.AppendLine(" Usage:");
      sb.AppendLine(" The following options are available:");
      sb.AppendLine(" \"" + System.IO.Path.GetFileName(assemblyPath) + "\" [option]");
      sb.AppendLine();
      sb.AppendLine("  options:");
      sb.AppendLine();
      // The tab runs differ per option so the descriptions line up in one column for options of
      // different lengths.
      sb.AppendLine("   " + "/install" + "\t\t\t" + "install/register the EST event sink (may restart your IIS service)");
      sb.AppendLine("   " + "/uninstall" + "\t\t" + "uninstall/deregister the EST event sink (may restart your IIS service)");
      sb.AppendLine("   " + "/enable" + "\t\t\t" + "enable the EST event sink");
      sb.AppendLine("   " + "/disable" + "\t\t" + "disable the EST event sink");
      sb.AppendLine("   " + "/list" + "\t\t\t\t" + "lists all installed event sinks");
      sb.AppendLine();
      sb.AppendLine();
      sb.AppendLine("Example:");
      sb.AppendLine();
      sb.AppendLine(" \"" + System.IO.Path.GetFileName(assemblyPath) + "\" " + "/disable");

      Console.Write(sb.ToString());
      Installation.ConsoleAskForOption();
    }

    /// <summary>
    /// Lists the event sinks and the ESTs event sinks status.
    /// </summary>
    private static void ListExchange2003EventSinks()
    {
      // DisplaySinks returns the whole listing as one string, which is both copied to the
      // clipboard and printed.
      var regEventSink = new RegEventSink();
      var sinkList = regEventSink.DisplaySinks();
      // The Windows Forms clipboard needs a single-threaded apartment, which the [STAThread]
      // attribute on Main provides.
      Clipboard.SetText(sinkList);

      Console.WriteLine(sinkList);
      Console.WriteLine(Properties.EventSinkResource.CopiedOutputToClipboardToo);
      // Waits for Enter so the listing stays readable before the program ends.
      Console.ReadLine();
    }
    /// <summary>
    /// installs the program to the Exchange Server.
    /// </summary>
    public static void InstallExchange2003EventSink()
    {
      try
      {
        var regEventSink = new RegEventSink();
        // Any registration under the same event and name is removed before registering again, so a
        // repeated /install starts from a single fresh registration.
        regEventSink.UnregisterSink(CEventName, "ExchangeServerToolbox");
        // The last argument is passed to the registration as the sink's rule string.
        regEventSink.RegisterSink(CEventName, "ExchangeServerToolbox",
          "Cysaren.ExchangeServerToolbox.EventSink",
          "RCPT TO=*");
      }
      catch (Exception ex)
      {
        Console.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                   Properties.EventSinkResource.FailedToInstallESTEventsink0,
                                   ex.ToString()));
        return;
      }
      // A failure is printed instead of the success message, and IIS is not restarted.
      Console.WriteLine(Properties.EventSinkResource.SuccessfullInstalled);
      // RestartIIS prints its own failure message, so "OK" below is printed even when the restart
      // fails.
      RestartIIS();     
      Console.WriteLine(Properties.EventSinkResource.OK);
    }

    /// <summary>
    /// Enables the event sink.
    /// </summary>
    public static void EnableExchange2003EventSink()
    {
      try
      {
        var regEventSink = new RegEventSink();      
        // Only the enabled flag of the existing registration changes; nothing is registered or
        // restarted.
        regEventSink.SetSinkEnabled(CEventName, "ExchangeServerToolbox", true);
      }
      catch (Exception ex)
      {
        Console.WriteLine(string.Format(CultureInfo.CurrentCulture,
                            Properties.EventSinkResource.FailedToEnableESTEventsink0,
                            ex.ToString()));
        return;
      }
      Console.WriteLine(Properties.EventSinkResource.SuccessfullEnabled);
    }

    /// <summary>
    /// Disables the event sink.
    /// </summary>
    public static void DisableExchange2003EventSink()
    {
      try
      {
        var regEventSink = new RegEventSink();      
        // Same call as in enabling, with the flag set to false.
        regEventSink.SetSinkEnabled(CEventName, "ExchangeServerToolbox", false);
      }
      catch (Exception ex)
      {
        Console.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                    Properties.EventSinkResource.FailedToDisableESTEventsink0,
                                    ex.ToString()));
        return;
      }
      Console.WriteLine(Properties.EventSinkResource.SuccessfullDisabled);
    }

    /// <summary>
    /// uninstalls the program to the Exchange Server (and disables the event sink).
    /// </summary>
    public static void UninstallExchange2003EventSink()
    {
      try
      {
        var regEventSink = new RegEventSink();
        // Disabling catches and prints its own failures, so a failed disable does not stop the
        // unregister call on the next line. Its success text is printed before the uninstall
        // result.
        DisableExchange2003EventSink();
        regEventSink.UnregisterSink(CEventName, "ExchangeServerToolbox");
      }
      catch (Exception ex)
      {
        Console.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                    Properties.EventSinkResource.FailedToUninstallESTEventsink0,
                                    ex.ToString()));
        return;
      }
      Console.WriteLine(Properties.EventSinkResource.SuccessfullUninstalled);
      // IIS is restarted only after the unregister call has succeeded.
      RestartIIS();
      Console.WriteLine(Properties.EventSinkResource.OK);
    }

    /// <summary>
    /// Restarts the IIS service. 
    /// </summary>
    public static void RestartIIS()
    {
      try
      {
        Console.WriteLine(Properties.EventSinkResource.RestartIIS);

        // Each returned entry pairs a service key with its status, and any service still in
        // StartPending gets an explicit start request.
        var restartedServices = Service.RestartServices("IISADMIN");

        if (restartedServices.Count > 0)
        {
          foreach (var restartedService in restartedServices)
          {
            if (restartedService.Value == ServiceControllerStatus.StartPending)
            {
              Service.StartService(restartedService.Key);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The failure is printed, not thrown, so the install and uninstall callers go on to print
        // their final message.
        Console.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                   Properties.EventSinkResource.FailedToRestartIISService0,
                                   ex.ToString()));
      }
    }
    #endregion
  }
}
