/*
 * Exposes the event sink program's texts from its embedded resource through one static
 * ResourceManager. Each property looks up its key on every read, so it follows the current UI
 * culture and returns null when the key is absent.
 */
using System.Resources;

namespace Cysaren.ExchangeServerToolbox.EventSinks.Properties
{
  /// <summary>
  /// The texts of the event sink program (EventSinkResource.resx).
  /// </summary>
  internal static class EventSinkResource
  {
    /// <summary>
    /// The base name must equal the namespace-qualified name of the embedded resources; otherwise
    /// the first GetString throws MissingManifestResourceException.
    /// </summary>
    private static readonly ResourceManager s_ResourceManager = new ResourceManager("Cysaren.ExchangeServerToolbox.EventSinks.Properties.EventSinkResource", typeof(EventSinkResource).Assembly);

    /// <summary>
    /// Property names equal the resource keys, so renaming a key in the .resx file means renaming
    /// its string here too.
    /// </summary>
    internal static string CopiedOutputToClipboardToo { get { return s_ResourceManager.GetString("CopiedOutputToClipboardToo"); } }
    internal static string FailedToDisableESTEventsink0 { get { return s_ResourceManager.GetString("FailedToDisableESTEventsink0"); } }
    internal static string FailedToEnableESTEventsink0 { get { return s_ResourceManager.GetString("FailedToEnableESTEventsink0"); } }
    internal static string FailedToInstallESTEventsink0 { get { return s_ResourceManager.GetString("FailedToInstallESTEventsink0"); } }
    internal static string FailedToRestartIISService0 { get { return s_ResourceManager.GetString("FailedToRestartIISService0"); } }
    internal static string FailedToUninstallESTEventsink0 { get { return s_ResourceManager.GetString("FailedToUninstallESTEventsink0"); } }
    internal static string OK { get { return s_ResourceManager.GetString("OK"); } }
    internal static string RestartIIS { get { return s_ResourceManager.GetString("RestartIIS"); } }
    internal static string SuccessfullDisabled { get { return s_ResourceManager.GetString("SuccessfullDisabled"); } }
    internal static string SuccessfullEnabled { get { return s_ResourceManager.GetString("SuccessfullEnabled"); } }
    internal static string SuccessfullInstalled { get { return s_ResourceManager.GetString("SuccessfullInstalled"); } }
    internal static string SuccessfullUninstalled { get { return s_ResourceManager.GetString("SuccessfullUninstalled"); } }
  }
}
