// Stand-in for MMC 3.0: the installer that registers the snap-ins of its assembly for the console.
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using Microsoft.Win32;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Writes HKLM\SOFTWARE\Microsoft\MMC\SnapIns\FX:{GUID} for each SnapIn class with SnapInSettings
    /// in the assembly of the derived installer: NameString, AssemblyPath and Type.
    /// </summary>
    public class SnapInInstaller : Installer
    {
        internal const string cSnapInsKey = @"SOFTWARE\Microsoft\MMC\SnapIns\FX:";

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            Assembly assembly = GetType().Assembly;
            foreach (Type type in assembly.GetTypes())
            {
                SnapInSettingsAttribute settings = Settings(type);
                if (settings == null)
                    continue;
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(cSnapInsKey + settings.Guid))
                {
                    key.SetValue("NameString", settings.DisplayName ?? type.Name);
                    key.SetValue("AssemblyPath", assembly.Location);
                    key.SetValue("Type", type.FullName);
                }
            }
            // Mono's Installer.Install raises no events.
            OnAfterInstall(stateSaver);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            foreach (Type type in GetType().Assembly.GetTypes())
            {
                SnapInSettingsAttribute settings = Settings(type);
                if (settings != null)
                    Registry.LocalMachine.DeleteSubKeyTree(cSnapInsKey + settings.Guid, false);
            }
        }

        private static SnapInSettingsAttribute Settings(Type type)
        {
            if (!typeof(SnapIn).IsAssignableFrom(type))
                return null;
            return (SnapInSettingsAttribute)Attribute.GetCustomAttribute(type, typeof(SnapInSettingsAttribute));
        }
    }
}
