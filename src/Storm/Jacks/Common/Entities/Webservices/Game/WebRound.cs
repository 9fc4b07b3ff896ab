using Storm.Jacks.Common.Modifiers;
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
    /// <summary>
    /// Result of one round inside a turn.
    /// </summary>
    public class WebRound
    {
        public WebRound()
        {
        }

        public int RoundNumber { get; set; }
        public bool Finished { get; set; }
        public int JacksCollected { get; set; }
        /// <summary>
        /// Must be non-null, because WebTurn.ModifiersPlayed reads its Count without a null check.
        /// </summary>
        public int FailReason { get; set; } //DropType value
        //Modifiers players used that did not result in a score.
        //Big jacks, and other useful modifier types go here.
        public List<int> ModifiersInvolved;
    }
}
