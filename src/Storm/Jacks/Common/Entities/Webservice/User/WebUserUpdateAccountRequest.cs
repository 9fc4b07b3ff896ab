/*
 * A plain data holder with settable display name and email strings.
 */
namespace Storm.Jacks.Common.Entities.Webservice.User
{
    public class WebUserUpdateAccountRequest
    {
        public string DisplayName { get; set; }

        public string Email { get; set; }
    }
}
