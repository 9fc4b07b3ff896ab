/*
 * Extends a game summary with live state: players, chat, turns and whose turn it is. MyTurns
 * filters the turns for one player, and LastTurnTime falls back to the creation time while no turn
 * time is set, using DateTimeOffset.MinValue as the unset marker.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservice.Game
{
    public class WebGameStatus : WebGame
    {
        public WebGameStatus()
        {
        }

        public List<WebPlayerGameScore> Players { get; set; }
        public List<Webservices.Game.WebChat> ChatMessages { get; set; }
        public int NegativeModifiers { get; set; }
        public int PlayerTurn { get; set; }
        public bool CanSendNudge { get; set; }
        public bool GameOverStatusRead { get; set; }
        public Storm.Jacks.Common.Entities.Game.GameCreateMethod CreateMethod { get; set; }
        public List<Webservices.Game.WebTurn> Turns { get; set; }

        public List<Webservices.Game.WebTurn> MyTurns(int playerId)
        {
            // Works on a copy so Turns itself is left unchanged; a null Turns makes this
            // constructor throw.
            var r = new List<Webservices.Game.WebTurn>(Turns);

            for(int i = 0; i < r.Count; i++)
            {
                if(r[i].PlayerId != playerId)
                {
                    r.RemoveAt(i);
                    // Steps back after RemoveAt so the element that shifted into slot i is also
                    // checked.
                    i--;
                }
            }

            return r;
        }

        [Newtonsoft.Json.JsonIgnore]
        DateTimeOffset lastTurnTime { get; set; }

        //Bubbling this back up from a turn, needed to calculate time differences for email reminders.
        [Newtonsoft.Json.JsonIgnore]
        public DateTimeOffset LastTurnTime
        {
            get
            {
                // MinValue is the default of an unset DateTimeOffset, so a game without a recorded
                // turn reports its creation time.
                if (lastTurnTime == DateTimeOffset.MinValue)
                {
                    //Create Game time
                    return GameCreateTimestamp;
                }
                else
                {
                    //We're safe to return our turn time
                    return lastTurnTime;
                }
            }
            set
            {
                lastTurnTime = value;
            }
        }

        /// <summary>
        /// Serialises the raw field, not the getter, so an unset turn time travels as MinValue's
        /// text rather than the creation time.
        /// </summary>
        public string LastTurnTimeString { get { return lastTurnTime.ToString(CultureInfo.InvariantCulture); } set { lastTurnTime = DateTimeOffset.Parse(value, CultureInfo.InvariantCulture); } }
    }
}
