/*
 * Holds the identifier of the player who sent a game invitation.
 */
using Storm.Jacks.Common.Entities.Webservice.Player;

public class FacebookGameInvitation
{

	public int InvitingPlayerId { get; set; }

	public FacebookGameInvitation ()
	{
	}
	
}
