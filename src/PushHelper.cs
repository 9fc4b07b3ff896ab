using UnityEngine;

/// <summary>
/// Tells the device's push service (the Java side) which channels this device listens to: the
/// player's own channel "p" + id, which server pushes address, and the notification tags.
/// </summary>
public static class PushHelper
{
    private const string PUSH_CLASS = "com.caldaro.jacks.push.PushHelper";

    /// <summary>
    /// Called after each sign-in.
    /// </summary>
    public static void SetPlayerId(int playerId)
    {
        SetTagSubscribed("p" + playerId, true);
    }

    internal static void SetTagSubscribed(string channel, bool subscribed)
    {
        using (AndroidJavaClass helper = new AndroidJavaClass(PUSH_CLASS))
        {
            helper.CallStatic(subscribed ? "subscribe" : "unsubscribe", new AndroidJavaObject("java.lang.String", channel));
        }
    }
}
