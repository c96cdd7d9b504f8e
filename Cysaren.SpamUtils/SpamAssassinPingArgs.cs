/*
 * Declares an empty ping argument type with no members to set.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinPingArgs
	{
	}
}
