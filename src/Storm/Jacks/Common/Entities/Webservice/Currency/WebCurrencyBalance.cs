/*
 * Wraps a single integer coin balance, nested in WebBalance beside modifier balances.
 */
namespace Storm.Jacks.Common.Entities.Webservice.Currency
{
	public class WebCurrencyBalance
	{
		public WebCurrencyBalance ()
		{
		}
		public int CurrencyBalance { get; set; }
	}
}
