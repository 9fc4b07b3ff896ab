using Storm.Jacks.Common.Entities.Webservice.Player;

namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	/// <summary>
	/// Player from recent games.
	/// </summary>
	public class RecentWebPlayer : WebPlayer
	{
		public int GameId; //Used as a deep link for invite texts
	}
}
