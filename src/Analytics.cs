/*
 * Forwards game analytics to an Android-side helper class through Unity's Java bridge. Each public
 * method looks up the current Unity activity, wraps its arguments as Java String, Long or Integer
 * objects, and calls a static method on the helper. RoundFinished first pushes five custom
 * dimension values and then reports the round through RegisterEvent, so the dimensions are set
 * before the event call. Every method catches and logs any exception, so a failing bridge call
 * never reaches game code.
 */
using UnityEngine;

using Storm.Jacks.Logging;

public class Analytics
{
	/// <summary>
	/// The action type - for game action events.
	/// </summary>
    public enum ActionType
    {
        /// <summary>
        /// RegisterEvent sends the member name itself as the action string through ToString, so
        /// renaming a member changes the reported value.
        /// </summary>
        BUTTON_PRESS, // For UI
        SWIPE, // For UI
        PHYSICAL_BACK_BUTTON, // For UI

        JACK, // For game action
        BALL, // For game action
        BUNDLE, // For game action
        COIN, // For game action
        ROUND_FINISHED, // For game action
        ACTIVE_GAMES, // For game action

		//Achievements 
		ACHIEVEMENT_COMPLETED, // For achievements
		ACHIEVEMENT_SKIPPED, // For achievements

    }

	/// <summary>
	/// Answers the part of the question "What is the user looking at?"
	/// </summary>
    public enum CategoryType
    {
        /// <summary>
        /// These names are also reported verbatim through ToString; for example, UI_ACTION is sent
        /// as the string "UI_ACTION".
        /// </summary>
        UI_ACTION, // Anything related to a UI
        WEBSERVICE_ACTION, // Anything related to communicating with the webservice
        GAME_ACTION, // Anything related to raw game action (i.e. in while playing the game)
        STORE_INQUERY, // Anything about looking at the store, store items
        STORE_PURCHASE, // Anything about purchasing items from the store
        STORE_SELECTION, // Anything about selecting a cosmetic item

        USER_STATUS_INFO, // Display status info to user
        ACHIEVEMENTS, // Anything about achievement screens
    }

	/// <summary>
	/// Register scene load events.
	/// </summary>
    public static void RegisterSceneLoad()
    {
        try
        {
		    using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		    {
		        // The activity is passed as the last argument of every helper call.
		        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // Application.loadedLevelName gives the name of the scene that is currently
                // loaded, and it becomes the scene argument.
                AndroidJavaObject sceneName = new AndroidJavaObject("java.lang.String", Application.loadedLevelName);

                using (AndroidJavaClass analyticsHelper = new AndroidJavaClass("com.caldaro.jacks.analytics.AnalyticsHelper"))
                {
                    analyticsHelper.CallStatic("RegisterSceneLoad", sceneName, activity);
                }
		    }
        }
        catch (System.Exception ex)
        {
            // Failures are only logged, so the caller gets no signal that the scene load was not
            // registered.
            LoggingUtils.LogException(ex);
        }
    }

	/// <summary>
	/// Register scene unload events.
	/// </summary>
    public static void RegisterSceneUnload()
    {
    }

	/// <summary>
	/// Register an event about any general user event
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="action">Action.</param>
	/// <param name="target">The target of the action.</param>
	/// <param name="value">The value (if any - defaults to none) for the event.</param>
    public static void RegisterEvent(CategoryType category, ActionType action, string target, long value = 0)
    {
        try
        {
		    // Here the activity is disposed along with the other wrappers when the nested using
		    // blocks end.
		    using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		    using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		    {
                using (AndroidJavaClass analyticsHelper = new AndroidJavaClass("com.caldaro.jacks.analytics.AnalyticsHelper"))
                using (AndroidJavaObject categoryType = new AndroidJavaObject("java.lang.String", category.ToString()),
                    actionType = new AndroidJavaObject("java.lang.String", action.ToString()),
                    unityTargetString = new AndroidJavaObject("java.lang.String", target),
                    unityLongValue = new AndroidJavaObject("java.lang.Long", value))
                {
                    // The argument order must match the helper's static method: category, action,
                    // target, value, then activity.
                    analyticsHelper.CallStatic("RegisterEvent", categoryType, actionType, unityTargetString, unityLongValue, activity);
                }
		    }
        }
        catch (System.Exception ex)
        {
            // The exception is logged and swallowed, so callers such as RoundFinished and
            // EventTriggerAnalytics.OnClick carry on normally.
            LoggingUtils.LogException(ex);
        }
    }

    /// <summary>
    /// Registers the event when the user finishes a round (i.e. won or lost).
    /// </summary>
    /// <param name="elapsedTime">Elapsed time.</param>
    /// <param name="modifiersUsed">Modifiers used.</param>
    /// <param name="jacksCollected">Jacks collected.</param>
    /// <param name="RoundsCompletedThisTurn">Rounds completed this turn.</param>
    /// <param name="failReason">Reason if any that the round failed.</param>
    /// <param name="currentRound">Current round.</param>
    public static void RoundFinished(float elapsedTime, System.Collections.Generic.List<int> modifiersUsed, int jacksCollected, int RoundsCompletedThisTurn, Level.FailReason failReason, int currentRound)
    {
        try
        {
            // Joins the modifier ids with commas and no spaces; for example, [3, 7, 9] becomes
            // "3,7,9" and an empty list gives an empty string. A null list throws on Count and is
            // caught below, so nothing is sent.
            string modifiersUsedDesc = string.Empty;
            for (int i = 0; i < modifiersUsed.Count; i++)
            {
                if (i != 0)
                {
                    modifiersUsedDesc += ",";
                }
                modifiersUsedDesc += modifiersUsed[i].ToString();
            }

		    using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		    {
		        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                using (AndroidJavaClass analyticsHelper = new AndroidJavaClass("com.caldaro.jacks.analytics.AnalyticsHelper"))
                {
                    // Each value is sent as a string made by the default ToString, so elapsedTime
                    // is formatted with the current culture's float format.
                    AndroidJavaObject elapsedTimeStr = new AndroidJavaObject("java.lang.String", elapsedTime.ToString());
                    AndroidJavaObject modifiersUsedStr = new AndroidJavaObject("java.lang.String", modifiersUsedDesc);
                    AndroidJavaObject jacksCollectedStr = new AndroidJavaObject("java.lang.String", jacksCollected.ToString());
                    AndroidJavaObject RoundsCompletedThisTurnStr = new AndroidJavaObject("java.lang.String", RoundsCompletedThisTurn.ToString());
                    AndroidJavaObject failReasonStr = new AndroidJavaObject("java.lang.String", failReason.ToString());

                    // Dimension slots 1 to 5 hold, in order, the elapsed time, the modifiers, the
                    // jacks collected, the rounds completed this turn and the fail reason. All
                    // five are set before the RegisterEvent call below.
                    analyticsHelper.CallStatic("SetCustomDimension", new AndroidJavaObject("java.lang.Integer", 1), elapsedTimeStr, activity);
                    analyticsHelper.CallStatic("SetCustomDimension", new AndroidJavaObject("java.lang.Integer", 2), modifiersUsedStr, activity);
                    analyticsHelper.CallStatic("SetCustomDimension", new AndroidJavaObject("java.lang.Integer", 3), jacksCollectedStr, activity);
                    analyticsHelper.CallStatic("SetCustomDimension", new AndroidJavaObject("java.lang.Integer", 4), RoundsCompletedThisTurnStr, activity);
                    analyticsHelper.CallStatic("SetCustomDimension", new AndroidJavaObject("java.lang.Integer", 5), failReasonStr, activity);
                }
		    }

            // The round number becomes the target, and the elapsed time is truncated toward zero
            // for the value; for example, 12.8 seconds becomes 12.
            RegisterEvent(CategoryType.GAME_ACTION, ActionType.ROUND_FINISHED, currentRound.ToString(), (long)elapsedTime);
        }
        catch (System.Exception ex)
        {
            LoggingUtils.LogException(ex);
        }
    }
}
