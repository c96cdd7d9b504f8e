using Cysaren.ExtensionMethods;
using Cysaren.IO;
using Cysaren.ServiceProcess;
using Cysaren.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
namespace Cysaren.SpamUtils;

/// <summary>
/// Constants and helper methods for spamd service.
/// </summary>
public static class SpamD
{
    /// <summary>
    /// Default spamd port.
    /// </summary>
    public const int DefaultPort = 783;

    /// <summary>
    /// Default client imeout in milliseconds
    /// </summary>
    public const int cSpamCTimeOut = 50000;

    /// <summary>
    /// Wow6432Node registry part
    /// </summary>
    public const string cWow6432NodeRegitryPart = @"Wow6432Node\";

    /// <summary>
    /// Service name.
    /// </summary>
    public const string cSpamDServiceName = "SpamdServiceControl";

    /// <summary>
    /// Registry Settings path.
    /// </summary>
    public const string cSpamDRegistrySettingsPath =
        @"SOFTWARE\{0}IxbeBex\spamdservice";

    /// <summary>
    /// spamassassin folder that has main setting files
    /// </summary>
    public const string cSpamDSiteRulesFolder =
        @"\SpamAssassin\etc\spamassassin";

    /// <summary>
    /// Path to spamd.exe
    /// </summary>
    public const string cSpamDEXEFile = @"\SpamAssassin\spamd.exe";

    /// <summary>
    /// User_prefs parent folder key name.
    /// </summary>
    public const string cSpamDUserProfilePathKeyName =
        "UserProfilePath";

    /// <summary>
    /// User_prefs real parent folder key name.
    /// </summary>
    public const string cSpamDUserProfilePathRealKeyName =
        "UserProfilePathReal";

    /// <summary>
    /// If set to true, the service should forcly restart.
    /// Service sets this to false once started. This value is changed to true
    /// by the updater when restart is issued. The service has an event watcher
    /// and checks this value to see whether restart is issued.
    /// </summary>
    public const string cSpamDForceRestartNowKeyName = "ForceRestartNow";

    /// <summary>
    /// The intervals after which the UserPRefs folder is checked for changes.
    /// </summary>
    public const string cSpamDUserPrefsCheckIntervalKeyName =
        "LocalServiceUserPrefsCheckInterval";

    /// <summary>
    /// parameters to spamassassin.exe.
    /// </summary>
    public const string cSpamDParametersKeyName = "spamdParameters";

    /// <summary>
    /// spamd listing port.
    /// </summary>
    public const string cSpamDListeningPortKeyName = "ListeningPort";

    /// <summary>
    /// extracts spare value
    /// </summary>
    public const string cSpamDMaxSpareValueRegEx = @"--max-spare=(\d+)";

    /// <summary>
    /// extracts children value
    /// </summary>
    public const string cSpamDMaxChildrenValueRegEx = @"--max-children=(\d+)";

    /// <summary>
    /// Default value of cSpamDParametersKeyName.
    /// </summary>
    public const string cSpamDParametersKeyDefaultValue =
        @"--allow-tell --syslog=""spamdLog.txt"" --max-spare=3 --max-children=12";

    /// <summary>
    /// spamd registry key
    /// </summary>
    static RegistryKey spamdRegkey;

    /// <summary>
    /// spamd setting key.
    /// </summary>
    static RegistryKey spamDSettingsKey;

    /// <summary>
    /// spamd port.
    /// </summary>
    public static int ListeningPort
    {
        get
        {
            int spamdPort = -1;
            try
            {
                // A missing value falls back to DefaultPort. A non-numeric value throws
                // FormatException, which is caught below.
                spamdPort = int.Parse(spamdRegkey.
                    GetValue(
                        SpamD.cSpamDListeningPortKeyName,
                        DefaultPort.ToString(CultureInfo.InvariantCulture)).
                    ToString(),
                    CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                spamdPort = -1;
            }

            // A stored -1 is treated the same as unparseable text, and both give 783.
            if (spamdPort == -1)
                return DefaultPort;
            else
                return spamdPort;
        }
    }

    /// <summary>
    /// Static constructor.
    /// </summary>
    static SpamD()
    {
        // A 64-bit process inserts Wow6432Node so that it reads the same 32-bit view of the key
        // that the service uses. In a 32-bit process the placeholder is replaced with an empty
        // string.
        var regPath = Processes.Is64BitProcess
                          ? String.Format(cSpamDRegistrySettingsPath, cWow6432NodeRegitryPart)
                          : String.Format(cSpamDRegistrySettingsPath, String.Empty);

        // CreateSubKey opens the key writable and creates it if it is missing. This is why
        // Parameters can be set even before the service has ever written its settings.
        spamDSettingsKey = Registry.LocalMachine.CreateSubKey(regPath);
        // Opened read-only. Every getter reads through this key and every setter writes through
        // spamDSettingsKey above. Both point at the same path, so a value that is set can be read
        // back at once.
        spamdRegkey = Registry.LocalMachine.OpenSubKey(regPath);
    }

    /// <summary>
    /// This is the UserProfilePath value that is written by the spamd service.
    /// If this value is NULL then the service has not started yet or there was some other error finding the 
    /// user_prefs files. We dont throw since in UI we have some status label that is updates from a timer and this 
    /// is one of the values retrieved every time UIrefreshes
    /// </summary>
    public static string UserPrefsPath
    {
        get
        {
            if (spamdRegkey != null)
            {
                // A 64-bit process reads UserProfilePathReal instead of UserProfilePath. A missing
                // value gives an empty string, never null.
                if(Processes.Is64BitProcess)
                    return spamdRegkey.GetValue(cSpamDUserProfilePathRealKeyName,
                                                string.Empty).ToString();

                return spamdRegkey.GetValue(cSpamDUserProfilePathKeyName,
                                            string.Empty).ToString();
            }
            // An empty string means the key is absent. The UI timer polls this property, so it
            // returns instead of throwing.
            return String.Empty;
        }
    }

    /// <summary>
    /// spamd full path.
    /// </summary>
    public static string EXEFileLocation
    {
        get
        {
            string programFilesFolder =
                Paths.GetFolderPath(Paths.SpecialFolder.ProgramFiles);

            return Path.Combine(programFilesFolder,
                                @"IxbeBex\SpamAssassin\spamd.exe");
        }
    }

    /// <summary>
    /// spamassassin files directory. {Program Files}/IxbeBex/SpamAssassin/etc/spamassassin.
    /// </summary>
    public static string SiteRulesFolder
    {
        get
        {
            string programFilesFolder =
                Paths.GetFolderPath(Paths.SpecialFolder.ProgramFiles);

            return Path.Combine(programFilesFolder,
                                @"IxbeBex\SpamAssassin\etc\spamassassin");
        }
    }

    /// <summary>
    /// Gets the spamassassin custom configuration.
    /// </summary>
    public static StringCollection CustomSettingsFiles
    {
        get
        {
            // Only top-level files matching X*.cf are returned. Files under the rules subfolder
            // are not included.
            return new StringCollectionEx(
                Directory.GetFiles(SiteRulesFolder,
                                   SpamAssassinConstants.CustomRulesFilePattern,
                                   SearchOption.TopDirectoryOnly)
            );
        }
    }

    /// <summary>
    /// Parameters to use in spamd.
    /// </summary>
    public static int MaxChildenValue
    {
        get
        {
            // The match must exist. Without it Groups[1].Value is empty and int.Parse throws
            // FormatException. The default parameters give 12.
            Match m = Regex.Match(Parameters, cSpamDMaxChildrenValueRegEx);
            string maxMatch = m.Groups[1].Value;
            return int.Parse(maxMatch, CultureInfo.InvariantCulture);
        }
        set
        {
            // If the flag is absent from Parameters, Replace changes nothing and the new value is
            // silently not stored.
            Parameters = Regex.Replace(Parameters,
                                       cSpamDMaxChildrenValueRegEx,
                                       "--max-children=" + value.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Parameters to use in spamd.
    /// </summary>
    public static int MaxSpareValue
    {
        get
        {
            // With the default parameters this returns 3. Without the flag int.Parse throws.
            Match m = Regex.Match(Parameters, cSpamDMaxSpareValueRegEx);
            string maxMatch = m.Groups[1].Value;
            return int.Parse(maxMatch, CultureInfo.InvariantCulture);
        }
        set
        {
            // This rewrites only the digits of an existing --max-spare flag and never adds the
            // flag if it is missing.
            Parameters = Regex.Replace(Parameters,
                                       cSpamDMaxSpareValueRegEx,
                                       "--max-spare=" + value.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Parameters to use in spamd.
    /// </summary>
    public static string Parameters
    {
        get
        {
            return
                spamdRegkey
                    .
                    GetValue(cSpamDParametersKeyName,
                             cSpamDParametersKeyDefaultValue).
                    ToString();
        }
        set
        {
            spamDSettingsKey.SetValue(cSpamDParametersKeyName, value);
        }
    }

    /// <summary>
    /// Helper method to start the service.
    /// </summary>
    public static void StartService()
    {
        // Start failures are not reported. If the start fails and the service is disabled, it is
        // switched to Manual and started once more, and the result of that second start is
        // ignored.
        // The settings are written out first, since the service reads them at its start.
        spamDSettingsKey.Flush();
        if (!Service.SimpleStartService(cSpamDServiceName))
        {
            if (Service.IsServiceDisabled(cSpamDServiceName))
            {
                Service.SetServiceStartMode(
                    cSpamDServiceName, System.ServiceProcess.ServiceStartMode.Manual);
                Service.SimpleStartService(cSpamDServiceName);
            }
        }
    }

    /// <summary>
    /// Helper method to stop the service.
    /// </summary>
    public static void StoppService()
    {
        Service.SimpleStopService(cSpamDServiceName);
    }
}
