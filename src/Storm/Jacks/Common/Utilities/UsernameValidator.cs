/*
 * Checks a username first for emptiness, then for a length from 3 to 50, then against a pattern,
 * returning false with a message at the first failure.
 */
using System.Text.RegularExpressions;

namespace Storm.Jacks.Common.Utilities
{
    public static class UsernameValidator
    {
        /// <summary>
        /// Must start with an ASCII letter or digit and end with one, or with an underscore not
        /// right after '-' or '.'. Thus "ab_" passes but "a-_" fails.
        /// </summary>
        private static Regex sValidUserNameRegex = new Regex(
            "^(?=[a-zA-Z\\d])[-\\w.]{0,50}([a-zA-Z\\d]|(?<![-.])_)$");

        public static bool IsUserNameValid(string username, out string message)
        {
            if (string.IsNullOrEmpty(username))
            {
                message = "Username cannot be empty.";
                return false;
            }

            if (username.Length < 3)
            {
                message = "Username is too short.";
                return false;
            }
            if (username.Length > 50)
            {
                message = "Username is too long.";
                return false;
            }

            // Set before the match because an out parameter must be assigned; on success it still
            // holds this text, so it is meaningful only when false is returned.
            message = "Username contains invalid characters.";

            return sValidUserNameRegex.IsMatch(username);
        }
    }
}
