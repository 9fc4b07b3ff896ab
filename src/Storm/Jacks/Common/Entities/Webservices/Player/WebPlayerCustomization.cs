/*
 * Describes one customization item by store id, display name and texture name.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	public class WebPlayerCustomization
	{
		public WebPlayerCustomization()
		{
		}
		
		public int ItemStoreId { get; set; }
		public string DisplayName { get; set; }
		public string TextureName { get; set; }
	}
}
