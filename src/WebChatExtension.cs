/*
 * Counts a chat message as new only when it is unread and was not sent by the current player.
 */
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;

public static class WebChatExtension
{
    public static bool IsNewMessage(this WebChat chat)
    {
        return !chat.MessageRead && !(Player.CurrentPlayer.CurrentPlayer.PlayerId == chat.PlayerId);
    }
}
