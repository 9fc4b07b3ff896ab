/*
 * Extension queries on a game status, all measured from the current player's id. They count unread
 * chat messages from others, find this player's and another player's score entry, and count the
 * turns taken by a given player. The score lookups return null for a null status or player list,
 * or when no entry matches.
 */
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;

public static class WebGameStatusExtensions
{
    public static int GetNewMessageCount(this WebGameStatus gameStatus)
    {
        int count = 0;
        for(int i = 0; i < gameStatus.ChatMessages.Count; i++)
        {
            // Each message is tested with IsNewMessage, so messages sent by the current player
            // never count, even when unread.
            if(gameStatus.ChatMessages[i].IsNewMessage())
            {
                count++;
            }
        }
        return count;
    }

    public static WebPlayerGameScore GetMyScore(this WebGameStatus gameStatus)
    {
        if(gameStatus == null || gameStatus.Players == null)
        {
            return null;
        }
        for(int i = 0; i < gameStatus.Players.Count; i++)
        {
            WebPlayerGameScore score = gameStatus.Players[i];
            if(score.PlayerId == Player.CurrentPlayer.CurrentPlayer.PlayerId)
            {
                return score;
            }
        }
        return null;
    }

    public static WebPlayerGameScore GetOpponentScore(this WebGameStatus gameStatus)
    {
        if(gameStatus == null || gameStatus.Players == null)
        {
            return null;
        }
        for(int i = 0; i < gameStatus.Players.Count; i++)
        {
            WebPlayerGameScore score = gameStatus.Players[i];
            // Returns the first entry whose id differs from the current player's, which in a
            // two-player game is the opponent.
            if(score.PlayerId != Player.CurrentPlayer.CurrentPlayer.PlayerId)
            {
                return score;
            }
        }
        return null;
    }

    public static int TurnCountForPlayer(this WebGameStatus gameStatus, int playerId)
    {
        if(gameStatus == null || gameStatus.Turns == null)
        {
            // A missing status or turn list yields int.MaxValue, while a present list with no
            // matching turns yields 0.
            return int.MaxValue;
        }
        int count = 0;
        for(int i = 0; i < gameStatus.Turns.Count; i++)
        {
            WebTurn turn = gameStatus.Turns[i];
            if(turn.PlayerId == playerId)
            {
                count++;
            }
        }
        return count;
    }
}
