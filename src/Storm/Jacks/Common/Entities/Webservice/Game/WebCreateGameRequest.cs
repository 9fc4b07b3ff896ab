/*
 * Describes a request to start a game: how it was created, which players are invited, how many
 * rounds to play and which level scene to use.
 */
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservice.Player;

namespace Storm.Jacks.Common.Entities.Webservice.Game
{
    public class WebCreateGameRequest
    {
        public WebCreateGameRequest()
        {
        }

        public Storm.Jacks.Common.Entities.Game.GameCreateMethod CreateMethod { get; set; }
        public IList<WebPlayer> InvitedPlayers { get; set; }
        public short MaxRounds { get; set; }
        public LevelEnum SelectedScene { get; set; }
    }
}
