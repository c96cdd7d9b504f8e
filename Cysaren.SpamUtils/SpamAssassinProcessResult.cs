/*
 * Extends SpamAssassinCheckResult with one extra public string field, ProcessedMessage.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinProcessResult : SpamAssassinCheckResult
	{
		public string ProcessedMessage;
	}
}
