/*
 * Wraps an ordinary create-game request with the Facebook access token and request id for a game
 * started from a Facebook invite.
 */
using Storm.Jacks.Common.Entities.Webservice.Game;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
    public class WebCreateGameFacebookInviteRequest
    {
        public WebCreateGameFacebookInviteRequest()
        {
        }

        public WebCreateGameRequest CreateGameRequest { get; set; }
        public string FacebookAccessToken { get; set; }
        public string RequestId { get; set; }
    }
}
