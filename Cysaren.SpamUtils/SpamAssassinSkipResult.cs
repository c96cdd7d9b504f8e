/*
 * Declares an empty skip result type with no fields or methods.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinSkipResult
	{
	}
}
