/*
 * Supplies user-facing dialog and notification texts. Error dialogs and the invite text are fixed
 * constants, while the nudge, chat, turn and inactivity properties build a fresh array on each
 * read and return one phrasing picked by a shared Random. Each notification text holds a {0}
 * placeholder to be filled with string.Format.
 */
using System;

namespace Storm.Jacks.Common.Entities
{
	public class ConstantText
	{
		public const string DIALOG_ERROR_NETWORK = "Sorry we dropped the ball! Try again.";
		public const string DIALOG_ERROR_WRONG_PASSWORD = "Are you sure? Password incorrect.";
		public const string DIALOG_ERROR_INVALID_EMAIL = "Are you sure? Email invalid.";
		public const string DIALOG_ERROR_INVALID_DISPLAY_NAME = "Are you sure? Username invalid.";
		public const string DIALOG_ERROR_EMAIL_TAKEN = "Email already jacked. Get Creative.";
		public const string DIALOG_ERROR_DISPLAY_NAME_TAKEN = "Username already jacked. Get Creative.";
		public const string DIALOG_ERROR_FACEBOOK_DISABLED = "Facebook is temporarily disabled. Sorry for the inconvenience. You can still login by pressing skip.";
		public const string DIALOG_ERROR_CANNOT_START_GAME_WITH_SELF = "You can't start a game with yourself. Please enter someone else's username or choose practice mode.";
        public const string NOTIFICATION_GAME_INVITE = "{0} has you invited you to play a game with them.";
        /// <summary>
        /// One Random instance shared by all the randomised properties below.
        /// </summary>
        private static Random sRandom = new Random();
        /// <summary>
        /// Two reads can return different texts, so a caller wanting one consistent message should
        /// read it once and keep the result.
        /// </summary>
        public static string NOTIFICATION_NUDGE { get{ return RandomString (new string[]{"Don't drop the ball! {0} is waiting.",
                                                                                          "Yawn. {0} is waiting.",
                                                                                          "Quit jacking around. {0} is waiting!"});}}

        public static string NOTIFICATION_CHAT_MESSAGE { get { return RandomString(new string[]{"Find out what {0} said.",
                                                                                                "{0} is bragging again...",
                                                                                                "You Got JackMail from {0}" }); } }

		public static string NOTIFICATION_PERFORM_TURN_TEXT { get { return RandomString(new string[]{"Your turn to show off against {0}",
		                                                                                             "Yo - your turn against {0}",
		                                                                                             "Take care of business against {0}",
		                                                                                             "You're it! Game on with {0}"}); } }

		public static string NOTIFICATION_INACTIVE_REMINDER { get { return RandomString(new string[]
		{"Let's play Jacks with {0}.",
		 "Did you chicken out? Let's Play with {0}!",
		 "Where'd you go? {0} is waiting!",
		 "Can't Hang? {0} is waiting!"});} }

        /// <summary>
        /// Next(n) returns 0 to n-1, so a four-element array yields index 0 to 3, each equally
        /// likely. An empty array would make Next(0) return 0 and the index then throw.
        /// </summary>
        private static string RandomString(string[] choices)
        {
            return choices[sRandom.Next(choices.Length)];
        }
	}
}
