/*
 * Returns the outcome of a submitted turn: the winner id if any, whether the game ended or this
 * was the first turn, and refreshed player and game state.
 */
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservice.Player;

namespace Storm.Jacks.Common.Entities.Webservice.Game
{
	public class WebPerformTurnResponse
	{
		public WebPerformTurnResponse()
		{
		}

		public int? ResponseGameWinner { get; set; }
		public bool ResponseGameOver { get; set; }
		public bool FirstTurn { get; set; }
		public WebPlayer UpdatedPlayerInfo { get; set; }
		public WebGameStatus UpdatedGameStatus { get; set; }
	}
}
