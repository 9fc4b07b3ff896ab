/*
 * Keeps the current player's web status in a static property.
 */
using Storm.Jacks.Common.Entities.Webservice.Status;


public class Player
{

    public static WebPlayerStatus CurrentPlayer { get; set; }


	public Player () 
	{
	
}

	
}
