/*
 * Base player record, extended by game scores and recent players, holding identity, display name
 * and texture.
 */
namespace Storm.Jacks.Common.Entities.Webservice.Player
{
	public class WebPlayer
	{
		public WebPlayer ()
		{
		}
		
		public string DisplayName { get; set; }
		public string Email{ get; set; }
		public int PlayerId{ get; set; }
		public string SelectedJackTexture{ get; set; }
        public int FamePercentile{ get; set; }
	}
}
