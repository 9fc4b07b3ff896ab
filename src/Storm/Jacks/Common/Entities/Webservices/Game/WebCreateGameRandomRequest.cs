/*
 * Asks for a random-opponent game with chosen player and round limits and a level scene.
 */
using Storm.Jacks.Common.Entities.Achievements;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class  WebCreateGameRandomRequest
	{
		public WebCreateGameRandomRequest()
		{
		}
		
		public short MaxPlayers{ get; set; }
		public short MaxRounds{ get; set; }
		public LevelEnum SelectedScene { get; set; }
	}
}
