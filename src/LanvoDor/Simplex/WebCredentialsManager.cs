/*
 * Keeps at most one Basic credential header and one Facebook token in static fields, which last
 * for the whole app, and turns them into the single name/value header pair for outgoing requests.
 * Null or empty input clears the matching value.
 */
namespace LanvoDor.Simplex
{
    using System;
    using System.Text;
    using Storm.Jacks.Logging;
    using UnityEngine;

    /// <summary>
    /// Used to managed the web credentials used.  Future the user will log into the system via this service.
    /// </summary>
    public static class WebCredentialsManager
    {
        private static string BasicAuthCredentialsHeader;
        private static string FacebookAuthCredentialsHeader;

        public static void SetFacebook(string accessToken)
        {
            if (accessToken == null)
            {
                // Only null clears the token here, while an empty string is stored.
                FacebookAuthCredentialsHeader = null;
                return;
            }

            LoggingUtils.Log("Setting facebook credentials.");
            FacebookAuthCredentialsHeader = accessToken;
        }

        public static void SetCredentials(string username, string password)
        {
            // If either part is empty, the Basic header is cleared instead of being built from
            // partial credentials.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                BasicAuthCredentialsHeader = null;
                return;
            }

            LoggingUtils.Log("Setting credentials: " + username);
            // For example, "a" and "b" become "Basic YTpi", which is the Base64 of "a:b".
            BasicAuthCredentialsHeader = "Basic " + CalculateBase64(username + ":" + password);
        }

        public static global::Tuple<string, string> GetCredentialsHeader()
        {
            // Basic credentials take priority, so the Facebook token is sent only when no Basic
            // header is set.
            if (BasicAuthCredentialsHeader != null)
            {
                return new global::Tuple<string, string>("Authorization", BasicAuthCredentialsHeader);
            }

            if (FacebookAuthCredentialsHeader != null)
            {
                return new global::Tuple<string, string>("facebook_auth", FacebookAuthCredentialsHeader);
            }

            // Null means the caller adds no auth header.
            return null;
        }

        private static string CalculateBase64(string input)
        {
            return Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(input));
        }
    }
}
