using System;
namespace Cysaren.SpamUtils;

/// <summary>
/// Constains names of all additional SpamAssassin files that are part of Scan Configuration.
/// Constants defined in this class should be UNIQUE. So we dont need to worry that file
/// named "rules" will made rules directory and "local.cf" will interfere with "LOCal.CF" (case-insensitive file system)
/// </summary>
public static class SpamAssassinConstants
{
    /// <summary>
    /// Name of local.cf file. This file can not be in custom rules pattern.
    /// </summary>
    public const string LocalCFFilename = "local.cf";

    /// <summary>
    /// Name of CYSARENUnWhiteList.cf file.
    /// </summary>
    public const string CYSARENUnWhiteList = "CYSARENUnWhiteList.cf";
    /// <summary>
    /// Name of CYSARENAutoWL.cf file.
    /// </summary>
    public const string CYSARENAutoWLFile = "CYSARENAutoWL.cf";
    /// <summary>
    /// Name of CYSARENAutoWL.partial file.
    /// </summary>
    public const string CYSARENAutoWLPartialFile = "CYSARENAutoWL.partial";

    /// <summary>
    /// Custom rules files must begin with the letter 'X'
    /// </summary>
    public const string CustomRulesFilePattern = "X*.cf";

    /// <summary>
    /// Name of rules folder. All custom rules files (i.e. that starts with X) are moved to this folder.
    /// </summary>
    public const string RulesDirName = "rules";

    /// <summary>
    /// Name of user_prefs files. This file can not be in custom rules pattern.
    /// </summary>
    public const string UserPrefsName = "user_prefs";

    /// <summary>
    /// Prefix of bayes files. Prefix of this file can not be in custom rules pattern, local.cf or user_prefs filenames.
    /// </summary>
    public const string BayesPrefix = "bayes";

    /// <summary>
    /// Prefix of Bayes rule names in reports.
    /// </summary>
    public const string BayesRuleReportPrefix = "BAYES_";
    /// <summary>
    /// Name of internal rule that indicates that sender is white listed.
    /// </summary>
    public const string WhiteListRuleReport = "USER_IN_WHITELIST";

    /// <summary>
    /// Name of bayes toks file. This file is never saved in user profile.
    /// We gen it through sa-learn --dump toks.
    /// </summary>
    public const string BayesToksFileName = "bayes_toks";
    /// <summary>
    /// name of auto-white list file. This file is not stored in user profile.
    /// We gen it in jump when there is need for TestWhiteListEmail
    /// </summary>
    public const string AutoWhitelistFileName = "auto-whitelist";
    /// <summary>
    /// Name of the whitelist_from setting.
    /// </summary>
    public const string Whitelist_FromValueName = "whitelist_from";
}

/// <summary>
/// Thrown by SpamDTest.ExecuteProcessEx once both wait windows have passed with spamd still
/// refusing the connection. It derives from TimeoutException, so callers that already catch
/// TimeoutException also catch this one. The inner exception is the last SocketException seen,
/// which keeps the real network cause for logging.
/// </summary>
public class SpamdTimeoutException : TimeoutException
{
    /// <summary>
    /// pInnerException is the last socket error, not the first. Every retry overwrites it, so after a
    /// restart the cause may differ from the one that started the retries.
    /// </summary>
    public SpamdTimeoutException(string pMessage, Exception pInnerException)
        : base(pMessage, pInnerException)
    {
    }
}
