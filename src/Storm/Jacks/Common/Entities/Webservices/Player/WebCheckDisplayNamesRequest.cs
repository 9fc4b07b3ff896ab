/*
 * Carries a batch of display names to check in one request.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	public class WebCheckDisplayNamesRequest
	{
		public WebCheckDisplayNamesRequest()
		{
		
		}
		
		public string[] DisplayNames { get; set; }
	}
}
