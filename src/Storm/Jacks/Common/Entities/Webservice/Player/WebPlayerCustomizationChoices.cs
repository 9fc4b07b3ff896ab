/*
 * Pairs the player's selected ball and jack customizations, each a store id with display and
 * texture names.
 */
using Storm.Jacks.Common.Entities.Webservices.Player;

namespace Storm.Jacks.Common.Entities.Webservice.Player
{
	public class WebPlayerCustomizationChoices
	{
		public WebPlayerCustomizationChoices()
		{
		}

		public WebPlayerCustomization SelectedBall { get; set; }

		public WebPlayerCustomization SelectedJack { get; set; }
	}
}
