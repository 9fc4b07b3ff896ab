/*
 * A single flag saying whether Facebook is already connected, false by default.
 */
namespace Storm.Jacks.Common.Entities.Webservices.User
{
    public class WebUserFacebookCheckAttachedResponse
    {
        public bool FacebookAlreadyConnectedToAccount { get; set; }
    }
}
