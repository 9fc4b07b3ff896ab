/*
 * Plain data holder for players, scores, current player and round.
 */
using Storm.Jacks.Common.Entities.Webservice.Player;

public class Game
{

	public Player[] players;
	public int[] scores;
	public int currentPlayerId;
	public int roundNumber;

	public Game ()
	{

	}
}
