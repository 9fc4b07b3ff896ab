/*
 * Stores a modifier count and cost, keeping the modifier kind as a plain int while ModType reads
 * and writes that same int as a ModifierType.
 */
using Storm.Jacks.Common.Modifiers;

namespace Storm.Jacks.Common.Entities.Webservices.Currency
{
	public class WebModifierBalance
	{
		public WebModifierBalance()
		{
		}

		public int Balance { get; set; }
		public int ModifierEnumValue { get; set; }

	    public ModifierType ModType
	    {
	        get { return (ModifierType) ModifierEnumValue; }
            set { ModifierEnumValue = (int) value; }
	    }

	    public int ModifierCost { get; set; }

	}
}
