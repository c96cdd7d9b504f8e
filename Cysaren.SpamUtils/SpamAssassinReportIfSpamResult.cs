/*
 * Extends SpamAssassinCheckResult with one extra public string field, ReportText.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinReportIfSpamResult : SpamAssassinCheckResult
	{
		public string ReportText;
	}
}
