using Cysaren.Data;
using Cysaren.ServiceProcess;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
namespace Cysaren.SpamUtils;

/// <summary>
/// Keeps the settings that are SpamAssassin configuration in the configuration spamd reads, local.cf in
/// SpamD.SiteRulesFolder: a setting is named after a directive ("use_bayes", "whitelist_from") or a
/// directive and a rule joined by "__" ("score__CYSAREN__X" is the line "score CYSAREN__X ...").
/// Also keeps the auto-whitelist (CYSARENAutoWL.cf) and the unwhitelist (CYSARENUnWhiteList.cf).
/// </summary>
public class SpamAssassinSettingsProvider : SettingsProvider
{
    /// <summary>
    /// Addresses that are never auto-whitelisted; loaded once, stored with the settings.
    /// </summary>
    private static TextBindingList unWhiteList;

    public override string ApplicationName { get; set; }

    public override void Initialize(string name, NameValueCollection config)
    {
        base.Initialize(name ?? typeof(SpamAssassinSettingsProvider).Name, config);
    }

    /// <summary>
    /// The configuration file that holds the settings.
    /// </summary>
    public string UsedConfig
    {
        get { return GetSettingsFile(SpamAssassinConstants.LocalCFFilename); }
    }

    /// <summary>
    /// Full path of a file of the configuration spamd reads.
    /// </summary>
    public static string GetSettingsFile(string pFileName)
    {
        return Path.Combine(SpamD.SiteRulesFolder, pFileName);
    }

    /// <summary>
    /// Addresses that are kept out of the auto-whitelist (unwhitelist_from lines of CYSARENUnWhiteList.cf).
    /// </summary>
    public static TextBindingList UnWhiteList
    {
        get
        {
            if (unWhiteList == null)
            {
                TextBindingList list = new TextBindingList();
                foreach (string address in Addresses(ReadLines(SpamAssassinConstants.CYSARENUnWhiteList), "unwhitelist_from"))
                    list.Add(address);
                unWhiteList = list;
            }
            return unWhiteList;
        }
    }

    /// <summary>
    /// Merges the addresses the service added (CYSARENAutoWL.partial, one a line) into the
    /// auto-whitelist CYSARENAutoWL.cf, leaves out those of the unwhitelist, and gives the result.
    /// spamd is restarted when the auto-whitelist changed.
    /// </summary>
    public static TextBindingList ReloadAutoWhitelistMerged()
    {
        List<string> addresses = Addresses(ReadLines(SpamAssassinConstants.CYSARENAutoWLFile), SpamAssassinConstants.Whitelist_FromValueName);
        addresses.AddRange(Addresses(ReadLines(SpamAssassinConstants.CYSARENAutoWLPartialFile), SpamAssassinConstants.Whitelist_FromValueName));
        TextBindingList merged = new TextBindingList();
        foreach (string address in addresses.Distinct(StringComparer.OrdinalIgnoreCase).Except(UnWhiteList, StringComparer.OrdinalIgnoreCase).OrderBy(a => a, StringComparer.OrdinalIgnoreCase))
            merged.Add(address);
        bool changed = WriteLines(SpamAssassinConstants.CYSARENAutoWLFile, merged.Select(a => SpamAssassinConstants.Whitelist_FromValueName + " " + a));
        File.Delete(GetSettingsFile(SpamAssassinConstants.CYSARENAutoWLPartialFile));
        if (changed)
            RestartSpamd();
        return merged;
    }

    /// <summary>
    /// Adds addresses to the auto-whitelist: to CYSARENAutoWL.partial, which ReloadAutoWhitelistMerged merges.
    /// </summary>
    public static void AddToAutoWhitelist(IEnumerable<string> pAddresses)
    {
        lock (typeof(SpamAssassinSettingsProvider))
        {
            Directory.CreateDirectory(SpamD.SiteRulesFolder);
            File.AppendAllLines(GetSettingsFile(SpamAssassinConstants.CYSARENAutoWLPartialFile), pAddresses);
        }
    }

    /// <summary>
    /// Brings the configuration of an earlier version up to this one: the folder spamd reads, and
    /// the auto-whitelist merged.
    /// </summary>
    public static void UpgradeSpamAssassinConfig()
    {
        Directory.CreateDirectory(SpamD.SiteRulesFolder);
        ReloadAutoWhitelistMerged();
    }

    public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
    {
        List<string> lines = ReadLines(SpamAssassinConstants.LocalCFFilename);
        SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
        foreach (SettingsProperty property in collection)
        {
            SettingsPropertyValue value = new SettingsPropertyValue(property);
            List<string> found = lines.Select(l => ValueOf(property.Name, l)).Where(v => v != null).ToList();
            if (found.Count > 0)
            {
                value.SerializedValue = ToSetting(property, found);
                value.IsDirty = false;
            }
            values.Add(value);
        }
        return values;
    }

    /// <summary>
    /// Writes the settings into local.cf in place of their earlier lines, and the unwhitelist;
    /// spamd is restarted when the configuration changed.
    /// </summary>
    public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
    {
        List<string> lines = ReadLines(SpamAssassinConstants.LocalCFFilename);
        foreach (SettingsPropertyValue value in collection)
        {
            lines.RemoveAll(l => ValueOf(value.Name, l) != null);
            lines.AddRange(ToConfig(value.Name, value.PropertyValue));
        }
        bool changed = WriteLines(SpamAssassinConstants.LocalCFFilename, lines);
        changed |= WriteLines(SpamAssassinConstants.CYSARENUnWhiteList, UnWhiteList.Select(a => "unwhitelist_from " + a));
        if (changed)
            RestartSpamd();
    }

    /// <summary>
    /// The directive of a setting and the rule it is for (null for a plain directive).
    /// </summary>
    private static string[] DirectiveOf(string pSettingName)
    {
        int rule = pSettingName.IndexOf("__", StringComparison.Ordinal);
        return rule > 0 ? new[] { pSettingName.Substring(0, rule), pSettingName.Substring(rule + 2) } : new[] { pSettingName, null };
    }

    /// <summary>
    /// The value of a configuration line that holds the setting; null for any other line.
    /// </summary>
    private static string ValueOf(string pSettingName, string pLine)
    {
        string[] directive = DirectiveOf(pSettingName);
        Match line = Regex.Match(pLine, @"^\s*(\S+)\s+(\S+)(?:\s+(.*?))?\s*$");
        if (!line.Success || line.Groups[1].Value != directive[0])
            return null;
        if (directive[1] == null)
            return (line.Groups[2].Value + " " + line.Groups[3].Value).Trim();
        return line.Groups[2].Value == directive[1] ? line.Groups[3].Value : null;
    }

    /// <summary>
    /// The serialized setting of the values found: a flag from 1/0, the words of a rule's pattern
    /// or the entries of a list one a line, else the value as it is.
    /// </summary>
    private static string ToSetting(SettingsProperty pProperty, List<string> pValues)
    {
        if (pProperty.PropertyType == typeof(bool))
            return (pValues.Last() != "0").ToString();
        if (pProperty.PropertyType != typeof(string))
            return pValues.Last();
        if (DirectiveOf(pProperty.Name)[1] != null)
            return string.Join(Environment.NewLine, Regex.Split(Regex.Match(pValues.Last(), "^/(.*)/i$").Groups[1].Value, @"(?<!\\)\|").Select(w => Regex.Replace(w, @"\\(.)", "$1")));
        return string.Join(Environment.NewLine, pValues.SelectMany(v => v.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
    }

    /// <summary>
    /// The configuration lines of a setting: a flag as 1/0, the lines of a rule's text as one
    /// case-insensitive pattern of the words (their signs escaped), a list as one line an entry,
    /// else the value.
    /// </summary>
    private static IEnumerable<string> ToConfig(string pSettingName, object pValue)
    {
        string[] directive = DirectiveOf(pSettingName);
        string head = directive[1] == null ? directive[0] : directive[0] + " " + directive[1];
        if (pValue is bool)
            return new[] { head + ((bool)pValue ? " 1" : " 0") };
        string text = pValue as string;
        if (text == null)
            return new[] { head + " " + Convert.ToString(pValue, CultureInfo.InvariantCulture) };
        if (directive[1] == null)
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(e => head + " " + e);
        string[] words = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()).Where(e => e.Length > 0).ToArray();
        return words.Length == 0 ? new string[0] : new[] { head + " /" + string.Join("|", words.Select(e => Regex.Replace(e, @"[^\w\s]", @"\$&"))) + "/i" };
    }

    /// <summary>
    /// The addresses of the directive's lines, and of lines that hold addresses only.
    /// </summary>
    private static List<string> Addresses(List<string> pLines, string pDirective)
    {
        return pLines.Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            .Where(t => t.Length > 0 && !t[0].StartsWith("#", StringComparison.Ordinal))
            .SelectMany(t => t[0] == pDirective ? t.Skip(1) : t).ToList();
    }

    private static List<string> ReadLines(string pFileName)
    {
        string file = GetSettingsFile(pFileName);
        return File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
    }

    /// <summary>
    /// Writes the file when its lines differ; true when it did.
    /// </summary>
    private static bool WriteLines(string pFileName, IEnumerable<string> pLines)
    {
        List<string> lines = pLines.ToList();
        if (File.Exists(GetSettingsFile(pFileName)) && ReadLines(pFileName).SequenceEqual(lines))
            return false;
        Directory.CreateDirectory(SpamD.SiteRulesFolder);
        File.WriteAllLines(GetSettingsFile(pFileName), lines);
        return true;
    }

    /// <summary>
    /// Restarts spamd, where it runs, so that it reads the changed configuration.
    /// </summary>
    private static void RestartSpamd()
    {
        try
        {
            if (Service.GetServiceStatus(SpamD.cSpamDServiceName) != ServiceControllerStatus.Running)
                return;
        }
        catch (InvalidOperationException)
        {
            return;
        }
        SpamD.StoppService();
        SpamD.StartService();
    }
}
