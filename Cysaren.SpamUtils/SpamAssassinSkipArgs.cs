/*
 * Declares an empty skip argument type that carries no data.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinSkipArgs
	{
	}
}
