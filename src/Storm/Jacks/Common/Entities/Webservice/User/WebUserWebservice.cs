/*
 * Defines a display-name check pair: the request carries a name plus device information, and the
 * response returns taken and validity flags, an email and two more booleans.
 */
using Storm.Jacks.Common.Entities.Webservices.Player;

namespace Storm.Jacks.Common.Entities.Webservice.User
{
    public class WebDisplayNameCheckRequest
    {
        public string DisplayName { get; set; }

        public WebDeviceInfo DeviceInfo { get; set; }
    }

    public class WebDisplayNameCheckResponse
    {
        public bool DisplayNameTaken { get; set; }

        public bool ValidDisplayName { get; set; }

        public string Email { get; set; }

        public bool FacebookOnly { get; set; }

        public bool DefaultLoginForUUID { get; set; }
    }
}
