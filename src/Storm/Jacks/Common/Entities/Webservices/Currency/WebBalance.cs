/*
 * Groups a coin balance with per-modifier balances; WebCurrencyAddRequest reuses it for the
 * amounts to add.
 */
using Storm.Jacks.Common.Entities.Webservice.Currency;
using System.Collections.Generic;
using Storm.Jacks.Common.Modifiers;

namespace Storm.Jacks.Common.Entities.Webservices.Currency
{
	public class WebBalance
	{
		public WebBalance()
		{
		}
		
		public WebCurrencyBalance CurrencyBalance{ get; set; }
		public List<WebModifierBalance> ModifierBalance { get; set; }
	}
}
