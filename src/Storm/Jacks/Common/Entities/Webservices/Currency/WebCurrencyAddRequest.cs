/*
 * Pairs a request carrying balances to add with a response that reports only whether the addition
 * succeeded.
 */
using Storm.Jacks.Common.Entities.Webservice.Currency;
using Storm.Jacks.Common.Modifiers;

namespace Storm.Jacks.Common.Entities.Webservices.Currency
{
    public class WebCurrencyAddRequest
    {
        public WebCurrencyAddRequest()
        {
        }

        public WebBalance BalancesToAdd { get; set; }
    }

    public class WebCurrencyAddResponse
    {
        public WebCurrencyAddResponse()
        {
        }

        public bool Success { get; set; }
    }

}
