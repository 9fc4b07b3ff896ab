namespace Storm.Jacks.Common.Entities.Invitations
{
	/// <summary>
	/// A player's answer to the invitation of a game; INVITOR is the player who created it.
	/// </summary>
	public enum InvitationStatusEnum
	{
		PENDING,
		ACCEPTED,
		DECLINED,
		INVITOR
	}
}
