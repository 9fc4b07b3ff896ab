/*
 * Carries only a Facebook access token as a settable string.
 */
namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUserFacebookConnectRequest
    {
        public string FacebookAccessToken { get; set; }
    }
}
