/*
 * Reports whether a random game was joined and that game's state.
 */
namespace Storm.Jacks.Common.Entities.Webservice.Game
{
	public class WebRandomGameResponse
	{
		public WebRandomGameResponse()
		{
		}
		
		public bool GameJoined { get; set; }
		public WebGameStatus GameStatus{ get; set; }
	}
}
