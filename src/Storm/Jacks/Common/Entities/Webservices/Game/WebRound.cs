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
            ModifiersInvolved = new List<int>();
        }

        public int RoundNumber { get; set; }
        public bool Finished { get; set; }
        public int JacksCollected { get; set; }
        public int FailReason { get; set; } //DropType value
        //Modifiers players used that did not result in a score.
        //Big jacks, and other useful modifier types go here.
        /// <summary>
        /// Made empty by the constructor, because WebTurn.ModifiersPlayed reads its Count without a
        /// null check.
        /// </summary>
        public List<int> ModifiersInvolved;
    }
}
