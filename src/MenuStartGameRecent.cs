/*
 * Screen that lists recent opponents. Start sets the status to retrieving and asks the server for
 * the list. On success each opponent becomes one CellRecent row. On failure the status records the
 * problem and a cancel/retry dialog asks again. CurrentStatus is only assigned and logged in this
 * code.
 */
using System.Collections;
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservice.Player;
using System.Collections.Generic;
using Storm.Jacks.Logging;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservices;
using System;

public class MenuStartGameRecent : Menu
{
	private Status CurrentStatus;
	
	[SerializeField] private GameObject ListGridRoot;
    [SerializeField] private UIScrollView ListScrollRoot;
	[SerializeField] private GameObject ListItemPrefab;
	
	protected override void Start ()
	{   
		base.Start();
		
		CurrentStatus = Status.RETRIEVING_RECENT_PLAYERS;
		GetRecentPlayers();
	}
	
	private void GetRecentPlayers()
	{
		StartCoroutine(WebServices.Player.GetRecentOpponenets(RecentOpponentsResponse));
	}
	
	void RecentOpponentsResponse(WebWrapper<List<RecentWebPlayer>> response, object requestObject, Exception ex)
	{
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
			CurrentStatus = Status.PROBLEM_RETRIEVING_RECENT_PLAYERS;
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, GetRecentPlayers);
            return;
        }
		
		LoggingUtils.Log ("Got recent opponents. Last status was: " + CurrentStatus);
        
		CurrentStatus = Status.NORMAL;
		
		StartCoroutine(LoadRecentOpponentsIntoList(response.ResponseObject));
	}
	
	private IEnumerator LoadRecentOpponentsIntoList( List<RecentWebPlayer> players )
	{
		for (int i = 0; i < players.Count; i++)
		{
			RecentWebPlayer player = players[i];
			
			// Row names are zero-padded to four digits, so index 7 gives 1_0007. This keeps
			// alphabetical order the same as list order for the first 10000 rows.
			string name_cell = string.Format( "1_{0:0000}", i );
			
			CellRecent.AttachToGrid(ListGridRoot, ListScrollRoot, ListItemPrefab, name_cell, player);
		}
		
		// Waiting for the end of the frame lets the new children be in place before
		// UIGrid.Reposition lays them out. The second wait lets that layout settle before the
		// coroutine ends.
		yield return new WaitForEndOfFrame();
		ListGridRoot.GetComponent<UIGrid>().Reposition();
		yield return new WaitForEndOfFrame();
	}
	
	enum Status
	{
		NORMAL,
		RETRIEVING_RECENT_PLAYERS,
		PROBLEM_RETRIEVING_RECENT_PLAYERS
	}
}
