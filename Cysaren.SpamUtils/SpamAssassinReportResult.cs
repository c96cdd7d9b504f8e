/*
 * Has the same shape as SpamAssassinReportIfSpamResult: the check result plus a ReportText string.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinReportResult : SpamAssassinCheckResult
	{
		public string ReportText;
	}
}
