/*
 * Converts between a ModifierType bit combination and a list of single flags.
 * GetModifierListFromInt tests six named flags in a fixed order and lists each one whose bits are
 * all present; GetIntFromModifierList ORs a list back together starting from none.
 */
using System.Collections.Generic;

namespace Storm.Jacks.Common.Modifiers
{
	public static class ModifierHelper
	{
		public static List<ModifierType> GetModifierListFromInt(int type)
		{
			return GetModifierListFromInt((ModifierType)type);
		}

		public static List<ModifierType> GetModifierListFromInt(ModifierType type)
		{
			List<ModifierType> r = new List<ModifierType>();
			
			if((type & ModifierType.big_jacks) == ModifierType.big_jacks)
				r.Add(ModifierType.big_jacks);
			if((type & ModifierType.bomb) == ModifierType.bomb)
				r.Add(ModifierType.bomb);
			if((type & ModifierType.earthquake) == ModifierType.earthquake)
				r.Add(ModifierType.earthquake);
			if((type & ModifierType.free_catch) == ModifierType.free_catch)
				r.Add(ModifierType.free_catch);
			if((type & ModifierType.freeze) == ModifierType.freeze)
				r.Add(ModifierType.freeze);
			if((type & ModifierType.wacky_ball) == ModifierType.wacky_ball)
				r.Add(ModifierType.wacky_ball);
			
			return r;
		}
		
		public static ModifierType GetIntFromModifierList(List<ModifierType> allMods)
		{
			// An empty list returns none, and duplicates change nothing because OR-ing a flag
			// twice gives the same result.
			ModifierType r = ModifierType.none;
			for(int i = 0; i < allMods.Count; i++)
			{
				r |= allMods[i];
			}
			return r;
		}
	}
}
