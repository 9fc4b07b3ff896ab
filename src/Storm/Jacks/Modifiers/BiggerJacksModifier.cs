/*
 * Multiplies the scale of each jack passed to ModifyJack by 1.4 while the modifier is enabled. It
 * also reports that objects should be spawned for as long as it stays enabled.
 */
using UnityEngine;

using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Modifiers;

namespace Storm.Jacks.Modifiers
{
    public class BiggerJacksModifier : Modifier
    {
        private const float SIZE_MULTIPLIER = 1.4f;

        public override string Name
        {
            get { return "Bigger Jacks"; }
        }

        public override short Cost
        {
            get { return 20; }
        }

        public override ModifierType ModType
        {
            get { return ModifierType.big_jacks; }
        }

        public override void ModifyJack(MonoBehaviour behaviour, Transform transform)
        {
            if (Enabled)
            {
                // Multiplies the current scale, so (1, 1, 1) becomes (1.4, 1.4, 1.4).
                transform.localScale *= SIZE_MULTIPLIER;
            }
        }

        public override bool ShouldModifierSpawnObjects()
        {
            return Enabled;
        }
    }
}
