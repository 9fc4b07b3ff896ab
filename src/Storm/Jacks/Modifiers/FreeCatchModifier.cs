/*
 * Saves the first missed catch and then switches itself off, so later misses fall back to the base
 * default of false.
 */
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Modifiers;

using UnityEngine;

namespace Storm.Jacks.Modifiers
{
    public class FreeCatchModifier : Modifier
    {
        public override short Cost
        {
            get { return 30; }
        }

        public override string Name
        {
            get { return "Free Catch"; }
        }

        public override ModifierType ModType
        {
            get { return ModifierType.free_catch; }
        }

        public override bool ShouldSaveMissedCatch(MonoBehaviour behaviour)
        {
            if (Enabled)
            {
                // Cleared before returning, so the save happens once per instance.
                Enabled = false;
                return true;
            }
            else
            {
                return base.ShouldSaveMissedCatch(behaviour);
            }
        }
    }
}
