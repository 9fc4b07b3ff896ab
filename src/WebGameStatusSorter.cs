/*
 * Orders game statuses newest first. Compare weighs right against left on LastTurnTime, so a game
 * whose last turn is at 9 sorts before one at 5. A null on either side throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;

public class WebGameStatusSorter : IComparer<WebGameStatus>
{
    int IComparer<WebGameStatus>.Compare(WebGameStatus left, WebGameStatus right)
    {
        if (left == null || right == null)
        {
            throw new ArgumentException("Argument is not WebGameStatus");
        }
        return right.LastTurnTime.CompareTo(left.LastTurnTime);
    }
}
