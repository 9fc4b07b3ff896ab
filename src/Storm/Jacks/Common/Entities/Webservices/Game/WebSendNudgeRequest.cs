/*
 * Asks for a nudge to be sent in the given game.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Game
{
    public class WebSendNudgeRequest
    {
        public WebSendNudgeRequest()
        {
        }

        public int GameId { get; set; }
    }
}
