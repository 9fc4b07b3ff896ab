/*
 * Holds a single settable Success flag, which is false unless explicitly assigned.
 */
namespace Storm.Jacks.Common.Entities.Webservice.User
{
    public class WebUserUpdatePasswordResponse
    {
    	public bool Success {
    		get;
    		set;
    	}
    }
}
