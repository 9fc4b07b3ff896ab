/*
 * Changes the level scene of an existing game, given as public fields.
 */
using Storm.Jacks.Common.Entities.Achievements;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class WebUpdateLevelForGameRequest
	{
		public WebUpdateLevelForGameRequest()
		{
		}
		
		public int GameId;
		public LevelEnum SelectedScene;
	}
}
