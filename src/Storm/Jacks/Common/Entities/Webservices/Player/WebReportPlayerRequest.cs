/*
 * Reports a player in a given game with free-text details.
 */
namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	public class WebReportPlayerRequest
	{
		public WebReportPlayerRequest()
		{
		}
		
		public string Details { get; set; }
		public int GameId { get; set; }
	}
}
