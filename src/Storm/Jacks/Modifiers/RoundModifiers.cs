/*
 * Holds the modifiers chosen for a round. AddModifier and ToggleModifier keep at most one instance
 * per ModifierType. Lookups scan the list by ModType. GetTotalCost and GetCombinedEnum summarise
 * the selection as a price and as one flag value.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Storm.Jacks.Common.Modifiers;

namespace Storm.Jacks.Modifiers
{
    public class RoundModifiers : IEnumerable
    {
        private List<Modifier> roundMods;

        //constructors
        public RoundModifiers()
        {
            roundMods = new List<Modifier>();
        }

        public RoundModifiers(params Modifier[] modifiers)
        {
            // Copies the given modifiers as they are, without the one-per-type check that
            // AddModifier applies.
            roundMods = new List<Modifier>(modifiers);
        }

        #region IList
        public IList<Modifier> RoundMods { get { return roundMods; } }

        public IEnumerator GetEnumerator()
        {
            return roundMods.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Returns whether the type is selected afterwards. A matching entry is removed and false
        /// is returned; otherwise a new instance from Modifier.Create is appended and true is
        /// returned.
        /// </summary>
        public bool ToggleModifier(ModifierType modType)
        {
            for (var i = 0; i < roundMods.Count; ++i)
            {
                if (roundMods[i].ModType == modType)
                {
                    roundMods.RemoveAt(i);
                    return false;
                }
            }

            roundMods.Add(Modifier.Create(modType));
            return true;
        }

        public void RemoveModifier(ModifierType modType)
        {
            for (var i = 0; i < roundMods.Count; ++i)
            {
                if (roundMods[i].ModType == modType)
                {
                    roundMods.RemoveAt(i);
                    return;
                }
            }
        }

        public void AddModifier(ModifierType modType)
        {
            for (var i = 0; i < roundMods.Count; ++i)
            {
                if (roundMods[i].ModType == modType)
                {
                    return;
                }
            }

            roundMods.Add(Modifier.Create(modType));
        }
        public void Clear()
        {
            roundMods.Clear();
        }

        /// <summary>
        /// List.Contains uses Modifier's IEquatable implementation, so any instance of the same
        /// subclass counts as a match, not only this exact object.
        /// </summary>
        public bool ContainsModifier(Modifier mod)
        {
            return roundMods.Contains(mod);
        }

        public bool ContainsModifierType(ModifierType modType)
        {
            for (var i = 0; i < roundMods.Count; ++i)
            {
                var mod = roundMods[i];
                if (mod.ModType == modType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums each Cost into a short; for example, Bomb 70 plus Freeze 50 gives 120.
        /// </summary>
        public short GetTotalCost()
        {
            short toReturn = 0;

            for (var i = 0; i < roundMods.Count; ++i)
            {
                toReturn += roundMods[i].Cost;
            }

            return toReturn;
        }

        /// <summary>
        /// ORs each ModType into one int, the reverse of Modifier.CreateModifiers; an empty list
        /// gives 0.
        /// </summary>
        public int GetCombinedEnum()
        {
            var returnEnum = 0;
            for (var i = 0; i < roundMods.Count; ++i)
            {
                var mod = roundMods[i];
                returnEnum |= (int)mod.ModType;
            }
            return returnEnum;
        }
    }
}
