namespace Cysaren.SpamUtils
{
	/// <summary>
	/// The score spamd gave the mail.
	/// </summary>
	public class SpamAssassinCheckResult
	{
		public double Score;
	}
}
