/*
 * A plain data holder with settable display name, email and password strings.
 */
namespace Storm.Jacks.Common.Entities.Webservice.User
{
    public class WebRegisterRequest
    {
        public string DisplayName { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }
    }
}
