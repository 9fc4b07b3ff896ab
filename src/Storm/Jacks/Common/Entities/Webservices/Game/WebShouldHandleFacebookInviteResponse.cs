/*
 * Names the inviting player and the Facebook request id of an invite.
 */
using Storm.Jacks.Common.Entities.Webservice.Player;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class WebShouldHandleFacebookInviteResponse
	{
		public WebPlayer InvitingPlayer;
		public string RequestId;
	}
}
