/*
 * Records one player's turn: its rounds, the bit-combined negative modifiers played, and a time
 * kept as invariant-culture text for serialisation. GetRound finds a round by number,
 * AttackModifiersPlayed splits the combined value through ModifierHelper, and ModifiersPlayed
 * merges both sources into one list of counts.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Webservices.Currency;
using Storm.Jacks.Common.Modifiers;

namespace Storm.Jacks.Common.Entities.Webservices.Game
{
	public class WebTurn
	{
		public WebTurn()
		{
		}

		public int PlayerId { get; set; }
		public short CurrentRound { get; set; }
		public List<WebRound> Rounds { get; set; }
		public int NegativeModsPlayed { get; set; }
		
		//Sometimes the client can communicate when we made this turn from offline
		//Used solely for time tracking for emails.
		[Newtonsoft.Json.JsonIgnore]
		private DateTimeOffset timePlayed;
		
		[Newtonsoft.Json.JsonIgnore]
		public DateTimeOffset TimePlayed { get { return timePlayed; } set { timePlayed = value; } }
		
		//We aren't allowed to serialize a DateTimeOffset from WebGameStatus unfortunately
		public string GameCreateString { get { return timePlayed.ToString(CultureInfo.InvariantCulture); } set { timePlayed = DateTimeOffset.Parse(value, CultureInfo.InvariantCulture); } }
		
		
		/// <summary>
		/// Returns the first round whose RoundNumber matches, or null when none does; a null Rounds
		/// makes the Count read throw.
		/// </summary>
		public WebRound GetRound(int roundNumber)
		{
			for(int i = 0; i < Rounds.Count; i++)
			{
				if(Rounds[i].RoundNumber == roundNumber)
				{
					return Rounds[i];
				}
			}
			
			return null;
		}
		
		[Newtonsoft.Json.JsonIgnore]
		public List<ModifierType> AttackModifiersPlayed
		{
			get
			{
				return ModifierHelper.GetModifierListFromInt(NegativeModsPlayed);
			}
		}
		
		/// <summary>
		/// Keeps one entry per type: adding freeze twice yields one freeze entry with Balance 2.
		/// </summary>
		private void AddOrUpdateItemInList(ref List<WebModifierBalance> modifierList, ModifierType type, int count)
		{
		    for(int i = 0; i < modifierList.Count; i++)
		    {
		        WebModifierBalance modifierBalance = modifierList[i];
		        if(modifierBalance.ModType == type)
		        {
		            modifierBalance.Balance += count;
		            return;
		        }
		    }
		    
		    //We didn't find an item that matched already
		    modifierList.Add
		    (
		        new WebModifierBalance() { Balance = count, ModifierEnumValue = (int)type, ModType = type }
            );
		}
		
		[Newtonsoft.Json.JsonIgnore]
		public List<WebModifierBalance> ModifiersPlayed
		{
			get
			{
				var r = new List<WebModifierBalance>();
				
				if(Rounds != null)
				{
					for(int i = 0; i < Rounds.Count; i++)
					{
						var round = Rounds[i];
						// Only big_jacks, free_catch and freeze from the rounds are counted; Count
						// is read without a null check on ModifiersInvolved.
						for(int j = 0; j < round.ModifiersInvolved.Count; j++)
						{
							var modifier = (ModifierType)round.ModifiersInvolved[j];
							if(modifier == ModifierType.big_jacks || 
							   modifier == ModifierType.free_catch || 
							   modifier == ModifierType.freeze)
							{
							    AddOrUpdateItemInList( ref r, modifier, 1);
							}
						}
					}
				}
				
				// Attack modifiers are appended one entry each without merging, so freeze used
				// twice in rounds and also set in NegativeModsPlayed gives a Balance 2 entry and a
				// separate Balance 1 entry.
				var negativeAttacks = AttackModifiersPlayed;
				for(int i = 0; i < negativeAttacks.Count; i++)
				{
				    r.Add(
				        new WebModifierBalance() { Balance = 1, ModType = negativeAttacks[i], ModifierEnumValue = (int)negativeAttacks[i] }
                        );
				}
				
				return r;
			}
		}
	}
}
