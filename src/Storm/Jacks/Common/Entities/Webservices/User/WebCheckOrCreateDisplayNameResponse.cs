/*
 * A result holder that reports whether the name exists, a default-password flag, the name, the
 * player id and the status.
 */
using Storm.Jacks.Common.Entities.Webservice.Status;

namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebCheckOrCreateDisplayNameResponse
    {
        public bool DisplayNameExists { get; set; }

        public bool DefaultPassword { get; set; }

        public string DisplayName { get; set; }

        public int PlayerId { get; set; }

        public WebPlayerStatus PlayerStatus { get; set; }
    }
}
