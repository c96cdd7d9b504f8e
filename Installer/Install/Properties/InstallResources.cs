/*
 * Exposes the setup's status and error texts as string properties. Each property asks one shared
 * ResourceManager for the entry whose key equals the property's name. Nothing is cached here:
 * every read performs a fresh lookup under the current UI culture, so a text follows a culture
 * change made between reads.
 */
using System.Resources;

namespace Cysaren.ExchangeServerToolbox.Install.Properties
{
    /// <summary>
    /// The status texts of the setup (InstallResources.resx).
    /// </summary>
    internal static class InstallResources
    {
        /// <summary>
        /// The base name must match the full name of the embedded resource in this assembly. If no
        /// resource set for it can be found at all, the first GetString call throws
        /// MissingManifestResourceException instead of returning a text. The manager is created
        /// once, when the class is first used.
        /// </summary>
        private static readonly ResourceManager s_ResourceManager = new ResourceManager("Cysaren.ExchangeServerToolbox.Install.Properties.InstallResources", typeof(InstallResources).Assembly);

        /// <summary>
        /// No culture is passed, so the lookup uses CultureInfo.CurrentUICulture and falls back
        /// through its parent cultures to the neutral resources. A key that is absent from all of
        /// them yields null rather than an exception.
        /// </summary>
        internal static string BuildingADMailAddressesCache { get { return s_ResourceManager.GetString("BuildingADMailAddressesCache"); } }
        internal static string checkExchangeServerSettings { get { return s_ResourceManager.GetString("checkExchangeServerSettings"); } }
        internal static string checkForMAPI { get { return s_ResourceManager.GetString("checkForMAPI"); } }
        internal static string ConfiguringUpgradingExchangeServerToolboxSettings { get { return s_ResourceManager.GetString("ConfiguringUpgradingExchangeServerToolboxSettings"); } }
        internal static string CreatingDefaultAntivirusRule { get { return s_ResourceManager.GetString("CreatingDefaultAntivirusRule"); } }
        internal static string CreatingDefaultSpamRules { get { return s_ResourceManager.GetString("CreatingDefaultSpamRules"); } }
        internal static string CreatingEMailArchiveAccessUserGroup { get { return s_ResourceManager.GetString("CreatingEMailArchiveAccessUserGroup"); } }
        internal static string DeRegisteringAssemblies { get { return s_ResourceManager.GetString("DeRegisteringAssemblies"); } }
        /// <summary>
        /// Keys are matched case-sensitively, so the lowercase names here, such as error, must keep
        /// exactly the same spelling as their entries in the resource file.
        /// </summary>
        internal static string error { get { return s_ResourceManager.GetString("error"); } }
        internal static string installAgents { get { return s_ResourceManager.GetString("installAgents"); } }
        internal static string Installationerror { get { return s_ResourceManager.GetString("Installationerror"); } }
        internal static string installDemoFailed { get { return s_ResourceManager.GetString("installDemoFailed"); } }
        internal static string installExchange2003 { get { return s_ResourceManager.GetString("installExchange2003"); } }
        internal static string installExchange2007 { get { return s_ResourceManager.GetString("installExchange2007"); } }
        internal static string installService { get { return s_ResourceManager.GetString("installService"); } }
        internal static string noExchangeInstall { get { return s_ResourceManager.GetString("noExchangeInstall"); } }
        internal static string SavingNewSettings { get { return s_ResourceManager.GetString("SavingNewSettings"); } }
        internal static string SavingSettings { get { return s_ResourceManager.GetString("SavingSettings"); } }
        internal static string statusRegisterAssm { get { return s_ResourceManager.GetString("statusRegisterAssm"); } }
        internal static string uninstallAgents { get { return s_ResourceManager.GetString("uninstallAgents"); } }
        internal static string UninstallingMMCSnapIn { get { return s_ResourceManager.GetString("UninstallingMMCSnapIn"); } }
        internal static string UninstallInstallation { get { return s_ResourceManager.GetString("UninstallInstallation"); } }
        internal static string uninstallService { get { return s_ResourceManager.GetString("uninstallService"); } }
        internal static string UpgradingRulesSettings { get { return s_ResourceManager.GetString("UpgradingRulesSettings"); } }
        internal static string ValidatingOldSettings { get { return s_ResourceManager.GetString("ValidatingOldSettings"); } }
    }
}
