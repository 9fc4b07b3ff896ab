/*
 * Carries a Facebook auth token alongside the display name, password and email, all settable
 * strings.
 */
namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUserFacebookRegisterRequest
    {
        public string FacebookAuthToken { get; set; }

        public string DisplayName { get; set; }

        public string Password { get; set; }

        public string Email { get; set; }
    }
}
