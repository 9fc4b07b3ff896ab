/*
 * Holds one settable NewPassword string, which is null until a caller assigns it.
 */
namespace Storm.Jacks.Common.Entities.Webservice.User
{
    public class WebUserUpdatePasswordRequest
    {
    	public string NewPassword {
    		get;
    		set;
    	}
    }
}
