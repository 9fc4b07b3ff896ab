/*
 * Returns the ids of games created from a Facebook invite.
 */
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class WebFacebookInviteResponse
	{
		public List<int> GamesCreated;
	}
}
