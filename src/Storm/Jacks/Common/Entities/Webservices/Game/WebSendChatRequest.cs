/*
 * Sends one chat message to a game, as public fields.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class WebSendChatRequest
	{
        public WebSendChatRequest()
		{
		}

        public int GameId;
        public string Message;
	}
}
