/*
 * Its only data are two public flags, DidSet and DidRemove.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinTellResult
	{
		public bool DidSet;
		public bool DidRemove;
	}
}
