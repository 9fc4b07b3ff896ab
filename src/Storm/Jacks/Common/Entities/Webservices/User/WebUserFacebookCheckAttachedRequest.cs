/*
 * Holds one settable Facebook access token string, which is null until assigned.
 */
namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUserFacebookCheckAttachedRequest
    {
        public string FacebookAccessToken { get; set; }
    }
}
