/*
 * Carries a tell request's message class and which locations to set or remove. SetAction fills all
 * three from a single TellAction, so callers can pick an action instead of combining the fields by
 * hand.
 */
namespace Cysaren.SpamUtils
{
	public class SpamAssassinTellArgs : SpamAssassinCheckArgs
	{

		public Locations SetLocation;
		public Locations RemoveLocation;
		public MessageClass MessageClass;

		/// <summary>
		/// Overwrites all three fields for each listed action; a value no case matches leaves them
		/// unchanged, since there is no default branch.
		/// </summary>
		public void SetAction(TellAction pAction)
		{
			switch (pAction)
			{
				case TellAction.LearnMessageAsSpam:
					MessageClass = MessageClass.spam;
					SetLocation = Locations.Local;
					RemoveLocation = Locations.None;
					break;
				case TellAction.LearnMessageAsHam:
					MessageClass = MessageClass.ham;
					SetLocation = Locations.Local;
					RemoveLocation = Locations.None;
					break;
				// Forgetting sets no location and removes from Local, but MessageClass is still
				// set to spam.
				case TellAction.ForgetLearnedMessage:
					MessageClass = MessageClass.spam;
					SetLocation = Locations.None;
					RemoveLocation = Locations.Local;
					break;
				case TellAction.ReportSpamMessage:
					MessageClass = MessageClass.spam;
					SetLocation = Locations.Both;
					RemoveLocation = Locations.None;
					break;
				case TellAction.RevokeHamMessage:
					MessageClass = MessageClass.ham;
					SetLocation = Locations.Local;
					RemoveLocation = Locations.Remote;
					break;
				// Matches ReportSpamMessage except that SetLocation is Remote rather than Both.
				case TellAction.ReportSpamMessageWithoutBayes:
					MessageClass = MessageClass.spam;
					SetLocation = Locations.Remote;
					RemoveLocation = Locations.None;
					break;
				// Matches RevokeHamMessage except that SetLocation is None rather than Local,
				// which leaves only the Remote removal.
				case TellAction.RevokeHamMessageWithoutBayes:
					MessageClass = MessageClass.ham;
					SetLocation = Locations.None;
					RemoveLocation = Locations.Remote;
					break;
			}
		}
	}
}
