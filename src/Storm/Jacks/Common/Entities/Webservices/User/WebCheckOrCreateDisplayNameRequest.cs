/*
 * Pairs device information with a display name as two settable properties.
 */
using Storm.Jacks.Common.Entities.Webservices.Player;

namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebCheckOrCreateDisplayNameRequest
    {
        public WebDeviceInfo DeviceInfo { get; set; }

        public string DisplayName { get; set; }
    }
}
