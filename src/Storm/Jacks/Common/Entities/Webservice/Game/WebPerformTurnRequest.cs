/*
 * Carries one completed turn for a game and round, plus any achievement progress changes made
 * during it.
 */
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservices.Game;

namespace Storm.Jacks.Common.Entities.Webservice.Game
{
	public class WebPerformTurnRequest
	{
		public WebPerformTurnRequest()
		{
		}

		public short CurrentRound { get; set; }
		public int GameId { get; set; }
       	public AchievementProgressChange[] AchievementChanges { get; set; }
       	public WebTurn Turn { get; set; }
	}	
}
