/*
 * Adds nothing to SpamAssassinCheckArgs, so all its members come from that base.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinProcessArgs : SpamAssassinCheckArgs
	{
	}
}
