/*
 * Pairs device information with a display name, both plain settable properties.
 */
using Storm.Jacks.Common.Entities.Webservices.Player;

namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUUIDLoginRequest
    {
        public WebDeviceInfo DeviceInfo { get; set; }
        public string DisplayName { get; set; }
    }
}
