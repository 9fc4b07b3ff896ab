/*
 * Shared constants for push tags, request headers and push extras, plus enums for platform and
 * push actions; nothing here has behaviour, so other code only reads these values.
 */
using System;
using Storm.Jacks.Common.Entities;

namespace Common.Entities
{
	public class CommonConstants
	{
		public const string PUSH_TAG_NOTIFICATIONS_ADS = "tag_notifications_ads";
		public const string PUSH_TAG_NOTIFICATIONS_GAMEPLAY = "tag_notifications_gameplay";

		public enum PlatformType
		{
			UNITY_ANDROID,
			UNITY_IOS,
		}

		public enum PushExtraActions
		{
			USER_GAME_STATUS_UPDATE = 0,
			GAME_UPDATE_AVAILABLE = 1,
			SALE_AVAILABLE = 2,
            USER_GAME_NUDGE = 3,
            USER_GAME_CHAT_MESSAGE = 4
		}

		/// <summary>
		/// Caps WebPlayerStatus.PlayerActiveRepeatables at three entries.
		/// </summary>
		public const int ACTIVE_CONTINUOUS_ACHIEVEMENT_COUNT = 3;
		public const string WEB_FACEBOOK_AUTH_HEADER = "facebook_auth";
		public const string PUSH_EXTRAS_KEY_ACTION = "jack_action";
		public const string HEADER_KEY_PLATFORM_INFO = "Client-Platform";
		public const string HEADER_KEY_VERSION_INFO = "Client-Version";
	}
}
