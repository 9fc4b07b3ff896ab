using Storm.Jacks.Common.Entities.Webservice.Game;
using UnityEngine;

/// <summary>
/// Web pending facebook game status.
/// </summary>
public class WebPendingFacebookGameStatus : WebGameStatus
{
    /// <summary>
    /// GameId -1 marks a game not yet created on the server.
    /// </summary>
    public string RequestId;
    public WebPendingFacebookGameStatus()
	{
		GameId = -1;
	}
}
