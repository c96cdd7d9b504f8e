/*
 * Declares an empty ping result type whose instances carry no data.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinPingResult
	{
	}
}
