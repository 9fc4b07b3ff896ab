/*
 * Holds the summary of one game for transport: ids, round and player limits, level and winner. Its
 * creation time lives in a DateTimeOffset that Json.NET skips; GameCreateString exposes the same
 * value as invariant-culture text so it survives serialisation, and setting that string reparses
 * the field.
 */
using System;
using System.Globalization;
using Storm.Jacks.Common.Entities.Achievements;

namespace Storm.Jacks.Common.Entities.Webservice.Game
{
    public class WebGame
    {
        public WebGame()
        {
        }

        public int GameId { get; set; }
        public bool Finished { get; set; }
        public short MaxRounds { get; set; }
        public short MaxPlayers { get; set; }
        public LevelEnum LevelId { get; set; }
        public string LevelName { get; set; }
        public int? SceneId { get; set; }
        public int? WinningPlayerId { get; set; }
        public int CreatingPlayerId { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        private DateTimeOffset gameCreatedTimestamp;

        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset GameCreateTimestamp { get { return gameCreatedTimestamp; } set { gameCreatedTimestamp = value; } }

        /// <summary>
        /// Round trip in the invariant culture; a string that will not parse throws during
        /// deserialisation.
        /// </summary>
        public string GameCreateString { get { return gameCreatedTimestamp.ToString(CultureInfo.InvariantCulture); } set { gameCreatedTimestamp = DateTimeOffset.Parse(value, CultureInfo.InvariantCulture); } }
    }
}
