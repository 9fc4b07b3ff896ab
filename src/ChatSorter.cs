using System;
using System.Collections.Generic;
using Storm.Jacks.Common.Entities.Webservices.Game;

/// <summary>
/// Orders chat messages oldest first, so the newest line is the last in the chat.
/// </summary>
public class ChatSorter : IComparer<WebChat>
{
    int IComparer<WebChat>.Compare(WebChat left, WebChat right)
    {
        if (left == null || right == null)
        {
            throw new ArgumentException("Argument is not WebChat");
        }
        return left.Timestamp.CompareTo(right.Timestamp);
    }
}
