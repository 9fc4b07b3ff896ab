/*
 * Returns the display name, player id, default-password flag and player status as settable
 * properties.
 */
using Storm.Jacks.Common.Entities.Webservice.Status;

namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUUIDLoginResponse
    {
        public string DisplayName { get; set; }
        public int PlayerId { get; set; }
        public bool DefaultPassword { get; set; }
        public WebPlayerStatus PlayerStatus { get; set; }
    }
}
