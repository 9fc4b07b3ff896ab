/*
 * Splits a player's active games into pending invitations and accepted games, keeping their
 * original order. Both methods look up the current player's score in each game. A game with no
 * such entry, or with a PENDING invitation, goes to the pending list, and every other game goes to
 * the accepted list, so each active game lands in exactly one of the two.
 */
using Storm.Jacks.Common.Entities.Invitations;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservice.Game;
using System.Collections.Generic;

public static class WebPlayerStatusExensions
{
    public static List<WebGameStatus> GetPendingInviteGames(this WebPlayerStatus playerStatus) {
        var ret = new List<WebGameStatus>();
        for(int i = 0; i < playerStatus.ActiveGames.Count; ++i) {
            WebPlayerGameScore score = playerStatus.ActiveGames[i].GetMyScore();
            if ( score == null || score.InvitationStatus == InvitationStatusEnum.PENDING ) {
                ret.Add( playerStatus.ActiveGames[i] );
            }
        }
        return ret;
    }

    public static List<WebGameStatus> GetActiveAcceptedGames( this WebPlayerStatus playerStatus ) {
        var ret = new List<WebGameStatus>();
        for ( int i = 0; i < playerStatus.ActiveGames.Count; ++i ) {
            WebPlayerGameScore score = playerStatus.ActiveGames[i].GetMyScore();
            if ( score != null && score.InvitationStatus != InvitationStatusEnum.PENDING ) {
                ret.Add( playerStatus.ActiveGames[i] );
            }
        }
        return ret;
    }
}
