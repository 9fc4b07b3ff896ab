/*
 * Chooses and applies the web service credentials for the current user, either a basic username
 * and password or a Facebook access token. The choice is kept in PlayerPrefs so it can be restored
 * at startup; the login type is stored as an int and read back as a LoginType, and basic
 * credentials are stored as plain strings. Every path reports its outcome through an Action<bool,
 * LoginType> callback. The Facebook paths keep that callback in a static field until FacebookUtil
 * returns a token, and each path clears the other kind of web credentials.
 */
using LanvoDor.Simplex;
using Storm.Jacks.Logging;
using System;
using UnityEngine;

/// <summary>
///  Used to save and manage the credentials of the authenticated user - particularly if the user is currently using
///  their Facebook credentials or not
/// </summary>
public class CredentialsManager
{
    private const string PLAYER_PREFS_LOGIN_TYPE = "credentials_login_type";
    private const string PLAYER_PREFS_KEY_USERNAME = "credentials_basic_username";
    private const string PLAYER_PREFS_KEY_PASSWORD = "credentials_basic_password";

    /// <summary>
    /// Holds the caller's callback while an access token is being fetched. Only one fetch can be
    /// pending, since a later call replaces the callback, and each token callback clears it after
    /// invoking it.
    /// </summary>
    private static Action<bool, LoginType> sCredentialsSetCallback;

    public enum LoginType
    {
        NONE, BASIC, FACEBOOK
    }

    /// <summary>
    ///  Sets credentials, including asking Facebook for an access token if they exist
    /// </summary>
    public static void TryUseSavedCredentials(Action<bool, LoginType> credentialsSet)
    {
        LoginType type = GetSavedLoginType();
        switch (type)
        {
            case LoginType.NONE:
                {
                    credentialsSet.Invoke(false, type);
                    break;
                }
            case LoginType.BASIC:
                {
                    string username = PlayerPrefs.GetString(PLAYER_PREFS_KEY_USERNAME, null);
                    string password = PlayerPrefs.GetString(PLAYER_PREFS_KEY_PASSWORD, null);

                    // Either value missing counts as failure, and the web credentials are left
                    // untouched.
                    if (username == null || password == null)
                    {
                        credentialsSet.Invoke(false, type);
                    }
                    else
                    {
                        // Facebook is cleared first, so only the basic credentials are in effect.
                        WebCredentialsManager.SetFacebook(null);
                        WebCredentialsManager.SetCredentials(username, password);
                        credentialsSet.Invoke(true, type);
                    }
                    break;
                }
            case LoginType.FACEBOOK:
                {
                    sCredentialsSetCallback = credentialsSet;
                    FacebookUtil.GetAccessToken(TryUseSavedCredentialsAccessTokenCallback);

                    break;
                }
        }
    }

    public static LoginType GetSavedLoginType()
    {
        // With no saved value, the default NONE is returned.
        return (LoginType)PlayerPrefs.GetInt(PLAYER_PREFS_LOGIN_TYPE, (int)LoginType.NONE);
    }

    public static void SetSavedLoginType(LoginType loginType)
    {
        PlayerPrefs.SetInt(PLAYER_PREFS_LOGIN_TYPE, (int)loginType);
        PlayerPrefs.Save();
    }

    private static void TryUseSavedCredentialsAccessTokenCallback(string accessToken)
    {
        // A null or empty token reports failure. Both branches clear the basic credentials and
        // pass the token through to SetFacebook.
        if (!string.IsNullOrEmpty(accessToken))
        {
            LoggingUtils.Log("Setting facebook web credentials");
            WebCredentialsManager.SetCredentials(null, null);
            WebCredentialsManager.SetFacebook(accessToken);
            sCredentialsSetCallback(true, LoginType.FACEBOOK);
            sCredentialsSetCallback = null;
        }
        else
        {
            LoggingUtils.Log("Failed setting facebook web credentials");
            WebCredentialsManager.SetCredentials(null, null);
            WebCredentialsManager.SetFacebook(accessToken);
            sCredentialsSetCallback(false, LoginType.FACEBOOK);
            sCredentialsSetCallback = null;
        }
    }

    /// <summary>
    ///  Saves unencrypted credentials, which can then be re-used on startup
    /// </summary>
    public static void TrySetCredentials(string username, string password, Action<bool, LoginType> credentialsSet)
    {
        try
        {
            // The login type and both values are written before any web credentials change; if
            // saving throws, the callback reports failure.
            PlayerPrefs.SetInt(PLAYER_PREFS_LOGIN_TYPE, (int)LoginType.BASIC);
            PlayerPrefs.SetString(PLAYER_PREFS_KEY_USERNAME, username);
            PlayerPrefs.SetString(PLAYER_PREFS_KEY_PASSWORD, password);
            PlayerPrefs.Save();

            WebCredentialsManager.SetFacebook(null);
            WebCredentialsManager.SetCredentials(username, password);

            credentialsSet(true, LoginType.BASIC);
        }
        catch (Exception)
        {
            credentialsSet(false, LoginType.BASIC);
        }
    }

    /// <summary>
    ///  Saves the username, and updates the web credentials when using a basic login with a saved password
    /// </summary>
    public static void TrySetUsername(string username, Action<bool, LoginType> credentialsSet)
    {
        // Read before the try, so the catch can report the same login type.
        LoginType loginType = (LoginType)PlayerPrefs.GetInt(PLAYER_PREFS_LOGIN_TYPE, (int)LoginType.NONE);
        try
        {
            PlayerPrefs.SetString(PLAYER_PREFS_KEY_USERNAME, username);
            PlayerPrefs.Save();

            // The username is always saved, but the web credentials change only for a basic login
            // that already has a saved password. In every other case the callback still reports
            // true.
            if (loginType == LoginType.BASIC)
            {
                string password = PlayerPrefs.GetString(PLAYER_PREFS_KEY_PASSWORD, null);
                if (password != null)
                {
                    WebCredentialsManager.SetCredentials(username, password);
                }
            }

            credentialsSet(true, loginType);
        }
        catch (Exception)
        {
            credentialsSet(false, loginType);
        }
    }

    /// <summary>
    ///  Saves the password, and updates the web credentials when using a basic login with a saved username
    /// </summary>
    public static void TrySetPassword(string password, Action<bool, LoginType> credentialsSet)
    {
        LoginType loginType = (LoginType)PlayerPrefs.GetInt(PLAYER_PREFS_LOGIN_TYPE, (int)LoginType.NONE);
        try
        {
            PlayerPrefs.SetString(PLAYER_PREFS_KEY_PASSWORD, password);
            PlayerPrefs.Save();

            if (loginType == LoginType.BASIC)
            {
                // Mirrors TrySetUsername, with the roles of username and password swapped.
                string username = PlayerPrefs.GetString(PLAYER_PREFS_KEY_USERNAME, null);
                if (username != null)
                {
                    WebCredentialsManager.SetCredentials(username, password);
                }
            }

            credentialsSet(true, loginType);
        }
        catch (Exception)
        {
            credentialsSet(false, loginType);
        }
    }

    /// <summary>
    ///  Gets an access token from Facebook to save (if not already logged in to facebook), and uses that as
    ///  set credentials
    /// </summary>
    public static void TrySetCredentialsFacebook(Action<bool, LoginType> credentialsSet, bool shouldSaveImmediately = true)
    {
        // NOTE: This SHOULD immediately save as "Facebook" type before asking for the Access Token - so if the user
        //  partially logs-in, then shuts down the game, then the next run should be using their Facebook access
        //  token (which will be auto retrieved by the TryUseSavedCredentials method next time)
        if (shouldSaveImmediately)
        {
            PlayerPrefs.SetInt(PLAYER_PREFS_LOGIN_TYPE, (int)LoginType.FACEBOOK);
            PlayerPrefs.Save();
        }

        if (shouldSaveImmediately)
        {
            sCredentialsSetCallback = credentialsSet;
            FacebookUtil.GetAccessToken(TrySetCredentialsFacebookGetAccessTokenCallback);
        }
        else
        {
            // If not saving right now we just return true, assuming the caller goes on
            //  with the given credentials.
            credentialsSet(true, LoginType.FACEBOOK);
        }
    }

    private static void TrySetCredentialsFacebookGetAccessTokenCallback(string accessToken)
    {
        // Replaces any basic credentials with the returned token, then hands the result to the
        // stored callback.
        LoggingUtils.Log("Setting facebook web credentials");
        WebCredentialsManager.SetCredentials(null, null);
        WebCredentialsManager.SetFacebook(accessToken);
        sCredentialsSetCallback(true, LoginType.FACEBOOK);
        sCredentialsSetCallback = null;
    }
}
