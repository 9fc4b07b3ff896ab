/*
 * Carries just a Facebook access token string, which is null until set.
 */
namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUserFacebookDisconnectRequest
    {
        public string FacebookAccessToken { get; set; }
    }
}
