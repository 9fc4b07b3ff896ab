/*
 * Drives a native Android activity indicator and rate dialog through Unity's Java bridge. Each
 * call fetches the current activity and invokes a static method on a Java helper class. Count acts
 * as a show counter: only the first Show made while the app is in front calls native code, and any
 * Stop hides the indicator and resets Count to zero. AppInBackground ties the two together. It
 * hides a showing indicator on backgrounding and shows it again on return if it was hidden that
 * way.
 */
using UnityEngine;

public class UIUtils
{
    private static bool AppBackgrounded = false;

    private static bool ForceHidActivityIndicator = false;
    private static int Count = 0;
    public static bool Showing
    {
        get
        {
            return Count > 0;
        }
    }
    public static bool AppInBackground {
        get {
            return AppBackgrounded;
        }
        set {
            AppBackgrounded = value;
            Storm.Jacks.Logging.LoggingUtils.Log( "Setting background to: " + AppBackgrounded );
            if( AppInBackground && Showing ) {
                UIUtils.StopActivityIndicator( true );
            } else if ( !AppInBackground && UIUtils.ForceHidActivityIndicator ) {
                UIUtils.ShowActivityIndicator();
            }
        }
    }

    public static void ShowActivityIndicator()
    {
        // Post-increment means the call that finds Count at 0 shows the indicator and leaves Count
        // at 1; later calls only raise Count. While backgrounded the count still rises, for
        // example from 0 to 1, with no native call.
        if ( Count++ > 0 || AppInBackground ) {
            Storm.Jacks.Logging.LoggingUtils.Log( "Not showing activity indicator with count: " + Count );
            return;
        }
        using ( AndroidJavaClass cls = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) {
            using ( AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
                using ( AndroidJavaClass helper = new AndroidJavaClass( "com.caldaro.jacks.ui.UIHelper" ) ) {
                    helper.CallStatic( "showActivityIndicator", obj );
                }
            }
        }
    }

    public static void StopActivityIndicator( bool forcedByBackgrounding = false ) {

        // The flag records whether this hide came from backgrounding. Both non-forced branches
        // clear it, so only a backgrounding stop makes the AppInBackground setter show the
        // indicator again.
        if ( forcedByBackgrounding ) {
            ForceHidActivityIndicator = true;
        } else if ( AppInBackground ) {
            ForceHidActivityIndicator = false;
        } else {
            ForceHidActivityIndicator = false;
        }
        Storm.Jacks.Logging.LoggingUtils.Log( "Attempting to stop the activity indicator in unity" );
        using ( AndroidJavaClass cls = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) {
            using ( AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
                using ( AndroidJavaClass helper = new AndroidJavaClass( "com.caldaro.jacks.ui.UIHelper" ) ) {
                    helper.CallStatic( "stopActivityIndicator", obj );
                }
            }
        }
        // Reset no matter how many Show calls came first, so one Stop undoes them all.
        // Backgrounding with Count 2 resets it to 0, and the show on return goes from 0 to 1 and
        // calls native code.
        Count = 0;
    }

    public static void ShowRateAppDialog() {
        using ( AndroidJavaClass cls = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) {
            using ( AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
                using ( AndroidJavaClass helper = new AndroidJavaClass( "com.caldaro.jacks.ui.UIHelper" ) ) {
                    using ( AndroidJavaObject title = new AndroidJavaObject( "java.lang.String", "Rate Jacks 3D" ),
						message = new AndroidJavaObject( "java.lang.String", ConstantText.RATE_GAME_MESSAGE ),
						never = new AndroidJavaObject( "java.lang.String", ConstantText.RATE_GAME_BUTTON_NEVER ),
						later = new AndroidJavaObject( "java.lang.String", ConstantText.RATE_GAME_BUTTON_LATER ),
						now = new AndroidJavaObject( "java.lang.String", ConstantText.RATE_GAME_BUTTON_NOW ) ) {
                        // The five Java strings are passed in order as the dialog title, the
                        // message and the three button labels.
                        helper.CallStatic( "showRateDialog", obj, title, message, never, later, now );
                    }
                }
            }
        }
    }
}
