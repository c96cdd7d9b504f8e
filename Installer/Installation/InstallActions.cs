/*
 * Carries out the installer's steps for Exchange Server Toolbox: it reports progress through a
 * shared status label, upgrades stored settings and the database from older versions, and installs
 * or removes the Exchange 2003 event sink, the Exchange 2007 agents, the service, the MMC snap-in
 * and registry data. All state lives in static members, so StatusLabel must be assigned before any
 * method that calls SetStatus runs. UpgradeSettings runs the settings path in a fixed order:
 * rule-file migration, SpamAssassin config, version-specific changes, database upgrade, version
 * stamp, then default rules.
 */
using System;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.Utils;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.SpamUtils;
using System.Diagnostics;
using Cysaren.ExchangeServerToolbox.Install.Properties;
using System.IO;
using Cysaren.ExchangeServerToolbox.EventSinks;
using System.DirectoryServices;
using Cysaren.ActiveDirectory;
using Cysaren.ComponentModel;
using Cysaren.IO;
using Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary;
using Cysaren.ServiceModel;
using Cysaren.ExtensionMethods;

namespace Installation
{
    internal static class InstallActions
    {
        internal const string AgentExeName = "ESTAgent.exe";
        internal const string ServiceExeName = "ESTService.exe";
        internal const string EventSinkExeName = "ESTEventSink.exe";
        internal const string MmcExeName = "ESTMMC.exe";
        internal const string ToolboxDllName = "ExchangeServerToolbox.dll";
        /// <summary>
        /// IsInstalled opens this same path as a literal, and RemoveEncryptedSerial opens it for
        /// writing.
        /// </summary>
        internal static readonly String RegistryKeyPath = "Software\\CYSAREN Software\\ExchangeServerToolbox";

        /// <summary>
        /// Every status update goes through this field, which stays null until the caller assigns
        /// StatusLabel.
        /// </summary>
        static Label installProcessLabel;
        internal static Label StatusLabel
        {
            get
            {
                return installProcessLabel;
            }
            set
            {
                installProcessLabel = value;
            }
        }

        /// <summary>
        /// Writes the text to the label, then pumps pending window messages so the label repaints
        /// while a long install step still blocks the UI thread.
        /// </summary>
        internal static void SetStatus(String text)
        {
            StatusLabel.SetTextToControl(text);
            Application.DoEvents();
        }


        /// <summary>
        /// Copies rule files kept next to the assembly to the paths the current settings save to,
        /// overwriting any file already there. The old file is then moved under a new name, so
        /// File.Exists fails on a later run and the step is not repeated. Incoming and outgoing
        /// files are handled independently, so either one may be present alone.
        /// </summary>
        internal static void MigrateRulesConfigs()
        {
            String oldRulesConfigFile = Path.Combine(ESTCommonUtils.AssemblyFolder, "IncomingRules.config");
            bool migrated = false;
            if (File.Exists(oldRulesConfigFile))
            {
                migrated = true;
                SetStatus(InstallResources.UpgradingRulesSettings);
                File.Copy(oldRulesConfigFile, Settings.Default.IncomingRules.SavePath, true);
                File.Move(oldRulesConfigFile, Files.GetFileNameIfFileExists(oldRulesConfigFile + ".old"));
            }
            oldRulesConfigFile = Path.Combine(ESTCommonUtils.AssemblyFolder, "OutgoingRules.config");
            if (File.Exists(oldRulesConfigFile))
            {
                migrated = true;
                SetStatus(InstallResources.UpgradingRulesSettings);
                File.Copy(oldRulesConfigFile, Settings.Default.OutgoingRules.SavePath, true);
                File.Move(oldRulesConfigFile, Files.GetFileNameIfFileExists(oldRulesConfigFile + ".old"));
            }
            // Reads the settings again, so that the copied rule files are loaded on the next read;
            // the other settings keep their stored values.
            if (migrated)
                Settings.Default.Reload();
        }


        /// <summary>
        /// Set by UpgradeSettings; it is true when no version had been stored in the settings.
        /// </summary>
        static Boolean isFreshInstall;
        internal static bool IsFreshInstall
        {
            get
            {
                return isFreshInstall;
            }
            set
            {
                isFreshInstall = value;
            }
        }

        internal static void UpgradeSettings()
        {
            // A stored version of 0 marks settings that no earlier install has written.
            IsFreshInstall = Settings.Default.CYSARENVersion == 0;
            SetStatus(InstallResources.ConfiguringUpgradingExchangeServerToolboxSettings);
            // Rule files are migrated before the version checks because MigrateRulesConfigs reads
            // the settings again afterwards.
            MigrateRulesConfigs();
            SpamAssassinSettingsProvider.UpgradeSpamAssassinConfig();
            // For example, a stored 3.5 takes this branch, while 4.0 or later skips it.
            if (Settings.Default.CYSARENVersion < 4.0M)
            {
                // The question is asked only when the event log holds entries, because && stops
                // before MessageBox.Show on an empty log; only a Yes answer clears the log.
                if (ESTMailMessage.WindowsEventLog.Entries.Count > 0 && MessageBox.Show(Cysaren.ExchangeServerToolbox.Install.Properties.Resources.TheNewVersionV4OfTheExchangeServerToolboxIsNotAbleTo, Cysaren.ExchangeServerToolbox.Install.Properties.Resources.ClearOldLog, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ESTMailMessage.WindowsEventLog.Clear();
                }
                Settings.SeperateAppAndSASettings();
            }
            // A fresh install has no earlier database to upgrade.
            if (!IsFreshInstall)
            {
                UpgradeDatabase();
            }
            SetStatus(InstallResources.SavingNewSettings);
            // Placed after every CYSARENVersion comparison in this method and in UpgradeDatabase,
            // all of which read the version as stored before this point.
            Settings.SetCurrentVersionToSettingsVer();
            UpgradeCommonSettings();
        }

        /// <summary>
        /// Adds the MailObject mapping and its indices for databases older than 4.03; for example,
        /// a stored 4.02 runs it, while 4.03 skips it. Failures are written to the event log twice,
        /// a short message as Error and the full exception text as FailureAudit, and are not
        /// rethrown, so the upgrade continues.
        /// </summary>
        private static void UpgradeDatabase()
        {
            if (Settings.Default.CYSARENVersion < 4.03M)
            {
                try
                {
                    DatabaseMapper.AddMappingObject(new MailObject(), true);
                    DatabaseMapper.CreateIndices("MailObject");
                }
                catch (Exception ex)
                {
                    ESTMailMessage.WriteSimpleEventLogEntry(Cysaren.ExchangeServerToolbox.Install.Properties.Resources.SetupErrorDuringUpgradingDatabaseToV4030.FormatString(
                        ex.Message), EventLogEntryType.Error);
                    ESTMailMessage.WriteSimpleEventLogEntry(ex.ToString(), EventLogEntryType.FailureAudit, true);
                }
            }
        }

        /// <summary>
        /// Recreates the default antivirus rule and the default spam rules when the user has not
        /// deleted them and no matching condition exists in the incoming rules; settings are saved
        /// only if at least one of them was created.
        /// </summary>
        private static void UpgradeCommonSettings()
        {
            Boolean settingsChanged = false;
            if (!Settings.Default.CYSARENUserDeletedDefaultVirusRule)
            {
                if (Settings.Default.IncomingRules.FirstAntivirusCondition == null)
                {
                    SetStatus(InstallResources.CreatingDefaultAntivirusRule);
                    Settings.Default.IncomingRules.CreateDefaultAntivirusRule(Settings.Default);
                    settingsChanged = true;
                }
            }
            if (!Settings.Default.CYSARENUserDeletedDefaultSpamRules)
            {
                if (Settings.Default.IncomingRules.FirstSpamCondition == null)
                {
                    SetStatus(InstallResources.CreatingDefaultSpamRules);
                    Settings.Default.IncomingRules.CreateDefaultSpamRules(Settings.Default);
                    settingsChanged = true;
                }
            }
            if (settingsChanged)
            {
                Settings.Default.Save(false, true);
            }
        }

        /// <summary>
        /// Deletes the agent executable used by the Exchange 2007 path before registering the event
        /// sink executable and installing the sink; InstallExchange2007 deletes the event sink
        /// executable instead.
        /// </summary>
        internal static void InstallExchange2003()
        {
            SetStatus(InstallResources.installExchange2003);
            DeleteAgentExecutable();
            Cysaren.Utils.Installation.RegisterAssembly(System.IO.Path.Combine(Cysaren.ExchangeServerToolbox.ESTCommonUtils.AssemblyFolder, EventSinkExeName), true);
            EventSinkProgram.InstallExchange2003EventSink();
        }

        internal static void UninstallExchange2003()
        {
            SetStatus(InstallResources.UninstallInstallation);
            EventSinkProgram.UninstallExchange2003EventSink();
        }

        internal static void InstallExchange2007()
        {
            SetStatus(InstallResources.installExchange2007);
            DeleteEventSinkExecutable();

            try
            {
                // Raises a value of 10 or below to 25, so 8 becomes 25 while 12 is kept; any
                // exception while reading or writing it is ignored and the install goes on.
                if (SpamD.MaxChildenValue <= 10)
                {
                    SpamD.MaxChildenValue = 25;
                }
            }
            catch { }

            // Check for MAPI
            SetStatus(InstallResources.checkForMAPI);
            ESTUtils.AddMAPINoPFKey();

            SetStatus(InstallResources.checkExchangeServerSettings);

            SetStatus(InstallResources.installAgents);
            // Starts the agent executable with install switches, and it performs its own
            // registration.
            Files.Exec(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, AgentExeName), "/install /silent");

        }

        internal static void UninstallAgents()
        {
            SetStatus(InstallResources.uninstallAgents);

            Files.Exec(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, AgentExeName), "/uninstall /silent");
        }

        /// <summary>
        /// File.Delete does not treat a missing file as an error, and any other failure is
        /// swallowed, so the install continues.
        /// </summary>
        internal static void DeleteEventSinkExecutable()
        {
            try
            {
                File.Delete(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, EventSinkExeName));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the agent executable the same way DeleteEventSinkExecutable handles the event
        /// sink executable.
        /// </summary>
        internal static void DeleteAgentExecutable()
        {
            try
            {
                File.Delete(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, AgentExeName));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Removes the service first, then the MMC snap-in, and unregisters the toolbox DLL last.
        /// In a 64-bit process the snap-in is also removed through the 32-bit host: the host is
        /// started, EstMMCProgram.Uninstall is invoked inside ESTMMC.exe over WCF, and the host is
        /// shut down again.
        /// </summary>
        internal static void UninstallServices()
        {
            UninstallService();
            SetStatus(InstallResources.UninstallingMMCSnapIn);
            EstMMCProgram.Uninstall();
            if (Processes.Is64BitProcess)
            {
                Cysaren.ExchangeServerToolbox.ESTUtils.StartEST32BitHost();
                ApplicationControl.InstanceWCF.InvokeMethod(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, MmcExeName), typeof(EstMMCProgram).FullName, "Uninstall");
                ApplicationControl.InstanceWCF.ShutdownApplication();
            }
            SetStatus(InstallResources.DeRegisteringAssemblies);
            Cysaren.Utils.Installation.UnRegisterAssembly(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, ToolboxDllName));
        }

        internal static void UninstallService()
        {
            SetStatus(InstallResources.uninstallService);
            Files.Exec(System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, ServiceExeName), "/uninstall /silent", Int32.MaxValue);
        }

        /// <summary>
        /// Creates the ESTMailArchive domain group under the given container and adds the account
        /// running the installer to it. Directory errors are ignored silently, and a permission
        /// failure only shows a message before the step is skipped.
        /// </summary>
        internal static void CreateArchiveGroup(String container)
        {
            try
            {
                ADObjectInfo archiveGroup = ADUser.CreateDomainGroup(container, "ESTMailArchive");
                ADObjectInfo currentUser = ADUser.Find(Environment.UserName);
                ADUser.AddToGroup(currentUser.LdapPath, archiveGroup.LdapPath);
            }
            catch (DirectoryServicesCOMException)
            {
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(Cysaren.ExchangeServerToolbox.Install.Properties.Resources.YouDonTHaveThePermissionsToCreateAnADUserGroupSkipping.FormatString("ESTMailArchive"), Cysaren.ExchangeServerToolbox.Install.Properties.Resources.AccessDenied, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true only when the key exists and its Installed value is 1; a missing value
        /// falls back to 0 and gives false.
        /// </summary>
        static bool IsInstalled()
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CYSAREN Software\\ExchangeServerToolbox"))
            {
                return rk != null && (int)rk.GetValue("Installed", 0) == 1;
            }
        }

        /// <summary>
        /// Opens the key writable to delete EncSerial. Every exception is swallowed, so a missing
        /// key, for which OpenSubKey returns null, or a missing value leaves nothing to do.
        /// </summary>
        internal static void RemoveEncryptedSerial()
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryKeyPath, true).DeleteValue("EncSerial");
            }
            catch
            { }
        }
    }
}
