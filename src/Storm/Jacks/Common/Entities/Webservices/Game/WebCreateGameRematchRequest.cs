/*
 * Requests a rematch of a finished game on a chosen scene; GameId and RematchButton are public
 * fields, not properties.
 */
using Storm.Jacks.Common.Entities.Achievements;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
    public class WebCreateGameRematchRequest
    {
        public WebCreateGameRematchRequest()
        {
        }

        public int GameId; //The game that we just finished.
        public LevelEnum SelectedScene { get; set; }
        public bool RematchButton;
    }
}
