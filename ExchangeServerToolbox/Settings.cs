using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.ServiceProcess;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.RulesEngine;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The product's settings, shared by the service, the snap-in, the agents and the installer:
    /// the typed keys (Settings.Keys.cs and the files of other parts) in SettingsFile, and the rule
    /// collections, each in its own file beside it.
    /// </summary>
    [SettingsProvider(typeof(ESTSettingsProvider))]
    public sealed partial class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        private bool m_SaveUndoEnable;
        private RulesCollection m_IncomingRules;
        private RulesCollection m_OutgoingRules;
        private RulesCollection m_InternalRules;

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The folder of the settings and rule files, beside the programs.
        /// </summary>
        public static string SettingsFolder
        {
            get { return Path.Combine(ESTCommonUtils.AssemblyFolder, "Settings"); }
        }

        public static string SettingsFile
        {
            get { return Path.Combine(SettingsFolder, "ExchangeServerToolbox.config"); }
        }

        /// <summary>
        /// True while a page fills its controls from the settings: changes then are not edits.
        /// </summary>
        public bool Loading { get; set; }

        /// <summary>
        /// True when there are changes that Save stores and Reload discards.
        /// </summary>
        public bool SaveUndoEnable
        {
            get { return m_SaveUndoEnable; }
            set
            {
                if (m_SaveUndoEnable == value)
                    return;
                m_SaveUndoEnable = value;
                if (SaveUndoEnableChanged != null)
                    SaveUndoEnableChanged(this, new BoolEventArgs(value));
            }
        }

        /// <summary>
        /// Raised when SaveUndoEnable changes (the console's save and discard actions follow it).
        /// </summary>
        public event EventHandler<BoolEventArgs> SaveUndoEnableChanged;

        public RulesCollection IncomingRules
        {
            get { return m_IncomingRules ?? (m_IncomingRules = RulesCollection.Load(Path.Combine(SettingsFolder, "IncomingRules.config"))); }
            set { m_IncomingRules = value; }
        }

        public RulesCollection OutgoingRules
        {
            get { return m_OutgoingRules ?? (m_OutgoingRules = RulesCollection.Load(Path.Combine(SettingsFolder, "OutgoingRules.config"))); }
            set { m_OutgoingRules = value; }
        }

        public RulesCollection InternalRules
        {
            get { return m_InternalRules ?? (m_InternalRules = RulesCollection.Load(Path.Combine(SettingsFolder, "InternalRules.config"))); }
            set { m_InternalRules = value; }
        }

        /// <summary>
        /// A setting; storing the value it already has is no change (a bound control writes back
        /// what it has just read).
        /// </summary>
        public override object this[string propertyName]
        {
            get { return base[propertyName]; }
            set
            {
                if (!Equals(base[propertyName], value))
                    base[propertyName] = value;
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            Changed(sender, null);
        }

        /// <summary>
        /// Tells that pSender changed a setting, as e says: an edit, unless Loading.
        /// </summary>
        public void Changed(object pSender, ObjectEventArgs e)
        {
            if (!Loading)
                SaveUndoEnable = true;
        }

        public void Save(bool pRestartService)
        {
            Save(pRestartService, true);
        }

        /// <summary>
        /// Stores the settings, and with pSaveRules the rule collections; with pRestartService the
        /// running service is restarted, so that it works with them.
        /// </summary>
        public void Save(bool pRestartService, bool pSaveRules)
        {
            Save();
            if (pSaveRules)
            {
                IncomingRules.Save();
                OutgoingRules.Save();
                InternalRules.Save();
            }
            SaveUndoEnable = false;
            if (!pRestartService)
                return;
            try
            {
                if (Cysaren.ServiceProcess.Service.GetServiceStatus(ESTClientCannel.cServiceName) == ServiceControllerStatus.Running)
                    Cysaren.ServiceProcess.Service.RestartServices(ESTClientCannel.cServiceName);
            }
            catch (InvalidOperationException)
            {
                // The service is not installed.
            }
        }

        /// <summary>
        /// Reads the stored settings and rules again, discarding the changes.
        /// </summary>
        public new void Reload()
        {
            Loading = true;
            try
            {
                m_IncomingRules = m_OutgoingRules = m_InternalRules = null;
                base.Reload();
            }
            finally
            {
                Loading = false;
            }
            SaveUndoEnable = false;
        }

        /// <summary>
        /// Exports the stored settings and rule files into the zip file pFile, compressed as
        /// CYSARENSettingsBackupCompression (0-9) says; gives the files that failed with their error.
        /// </summary>
        public Dictionary<string, Exception> DoBackup(string pFile)
        {
            Dictionary<string, Exception> failures = new Dictionary<string, Exception>();
            CompressionLevel level = CYSARENSettingsBackupCompression == 0 ? CompressionLevel.NoCompression : CYSARENSettingsBackupCompression < 6 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            using (ZipArchive zip = new ZipArchive(File.Create(pFile), ZipArchiveMode.Create))
            {
                foreach (string file in Directory.GetFiles(SettingsFolder))
                {
                    try
                    {
                        using (Stream source = File.OpenRead(file), target = zip.CreateEntry(Path.GetFileName(file), level).Open())
                            source.CopyTo(target);
                    }
                    catch (Exception ex)
                    {
                        failures.Add(file, ex);
                    }
                }
            }
            return failures;
        }

        /// <summary>
        /// Imports the settings and rule files of an export made by DoBackup and reads them.
        /// </summary>
        public void RestoreSettingsBackup(string pFile)
        {
            using (ZipArchive zip = new ZipArchive(File.OpenRead(pFile), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (Stream source = entry.Open(), target = File.Create(Path.Combine(SettingsFolder, Path.GetFileName(entry.FullName))))
                        source.CopyTo(target);
                }
            }
            Reload();
        }

        /// <summary>
        /// Moves the values of the settings that another provider keeps (the SpamAssassin settings)
        /// out of the product's settings file, where versions before 4.0 kept them, into that provider.
        /// </summary>
        public static void SeperateAppAndSASettings()
        {
            foreach (System.Xml.Linq.XElement element in ESTSettingsProvider.Read().Elements("Setting"))
            {
                SettingsProperty property = Default.Properties[(string)element.Attribute("name")];
                if (property != null && !(property.Provider is ESTSettingsProvider))
                    Default[property.Name] = new SettingsPropertyValue(property) { SerializedValue = element.Value }.PropertyValue;
            }
            Default.Save();
        }

        /// <summary>
        /// Stores this program's version (e.g. 4.03 for 4.0.3) as the version of the settings.
        /// </summary>
        public static void SetCurrentVersionToSettingsVer()
        {
            Version version = new Version(ESTAssembly.Version);
            Default.CYSARENVersion = version.Major + version.Minor / 10m + version.Build / 100m;
            Default.Save();
        }
    }
}
