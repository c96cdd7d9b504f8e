namespace Cysaren.SpamUtils
{
	/// <summary>
	/// The mail to hand to spamd.
	/// </summary>
	public class SpamAssassinCheckArgs
	{
		public string TextToCheck;
	}
}
