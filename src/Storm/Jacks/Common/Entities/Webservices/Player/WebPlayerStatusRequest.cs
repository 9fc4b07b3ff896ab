/*
 * Asks for the player's status, sending device info and pending achievement progress changes in
 * the same call.
 */
using Storm.Jacks.Common.Entities.Achievements;
using System.Collections.Generic;

namespace Storm.Jacks.Common.Entities.Webservices.Player
{
	public class WebPlayerStatusRequest
	{
		public WebPlayerStatusRequest()
		{
		}

		public WebDeviceInfo DeviceInfo { get; set; }

		public List<AchievementProgressChange> AchievementProgress { get; set; }
	}
}
