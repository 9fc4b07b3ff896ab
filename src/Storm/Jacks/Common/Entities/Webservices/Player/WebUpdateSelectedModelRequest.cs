/*
 * Changes the selected model by id and carries achievement progress changes in the same request.
 */
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Achievements;

namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	public class WebUpdateSelectedModelRequest
	{
		public WebUpdateSelectedModelRequest()
		{
		}
		
		public int SelectedModelId { get; set; }
		public List<AchievementProgressChange> AchievementChanges{ get; set; }
	}
}
