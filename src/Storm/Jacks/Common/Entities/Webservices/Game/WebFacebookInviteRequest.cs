/*
 * Lists Facebook ids to invite, with the request id and game limits, as public fields.
 */
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class WebFacebookInviteRequest
	{
		public List<string> InvitedFacebookIds;
		public string FacebookRequestId;
		public int MaxRounds;
		public int MaxPlayers;
	}
}
