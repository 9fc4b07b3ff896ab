/*
 * A store update result that combines customization choices, a balance and a change flag, with the
 * jack and ball ids read through from the customization.
 */
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservices.Currency;

namespace Storm.Jacks.Common.Entities.Webservices.Store
{
    public class WebStoreUpdateResponse
    {
        public WebPlayerCustomizationChoices PlayerCustomization { get; set; }
        public WebBalance PlayerBalance { get; set; }
        public bool ItemsChanged { get; set; }

        public int SelectedJackId
        {
            get
            {
                // When PlayerCustomization is null, the id reads as 0.
                return PlayerCustomization != null ? PlayerCustomization.SelectedJack.ItemStoreId : 0;
            }
            // The setter ignores assigned values, so the getter alone decides the id.
            set
            {
            }
        }

        public int SelectedBallId
        {
            get
            {
                return PlayerCustomization != null ? PlayerCustomization.SelectedBall.ItemStoreId : 0;
            }
            set
            {
            }
        }
    }
}
