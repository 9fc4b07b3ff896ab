/*
 * Adds per-game progress and invitation status to a player record.
 */
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Invitations;

namespace Storm.Jacks.Common.Entities.Webservice.Game
{
	public class WebPlayerGameScore : WebPlayer
	{
		public WebPlayerGameScore()
		{
			// Progress starts at 1 unless a serialiser or caller overwrites it.
			PlayerProgress = 1;
		}

		public int PlayerProgress{ get; set; }
		public InvitationStatusEnum InvitationStatus{ get; set; }
	}
}
