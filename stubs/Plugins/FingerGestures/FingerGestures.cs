// Stand-in for FingerGestures (touch gesture plug-in): a small replacement written for this
// project, not the real library. There is no touch screen: the host raises swipes.
using System;
using UnityEngine;

public static class FingerGestures
{
    public enum SwipeDirection
    {
        None = 0,
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8,
    }
}

public class SwipeGesture
{
    public FingerGestures.SwipeDirection Direction;
    /// <summary>When the swipe began (Time.realtimeSinceStartup), above zero and distinct for each swipe.</summary>
    public float StartTime;
}

public class SwipeRecognizer : MonoBehaviour
{
    public event Action<SwipeGesture> OnGesture;
    private static float sLastStartTime;

    /// <summary>Host side: a swipe in the given direction, sent to the OnGesture listeners.</summary>
    public SwipeGesture Raise(FingerGestures.SwipeDirection direction)
    {
        // Kept above zero and above the previous swipe's time, so each swipe counts as a new one.
        sLastStartTime = Math.Max(Time.realtimeSinceStartup, sLastStartTime + 0.001f);
        SwipeGesture gesture = new SwipeGesture { Direction = direction, StartTime = sLastStartTime };
        Action<SwipeGesture> handlers = OnGesture;
        if (handlers != null) handlers(gesture);
        return gesture;
    }
}
