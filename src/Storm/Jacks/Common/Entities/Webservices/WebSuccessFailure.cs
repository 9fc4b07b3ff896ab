/*
 * Holds a success flag; the parameterless constructor leaves Success false, and the other
 * constructor sets it.
 */
namespace Storm.Jacks.Common.Entities.Webservices
{
    public class WebSuccessFailure
    {
        public WebSuccessFailure()
        {
        }

        public WebSuccessFailure(bool success)
        {
            Success = success;
        }

        public bool Success
        {
            get;
            set;
        }
    }
}
