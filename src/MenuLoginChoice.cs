/*
 * Starts one of three sign-in paths and chains web and credential callbacks to finish it. Skip
 * checks the device id, a typed display name is validated and then checked or created, and
 * Facebook sets credentials, checks whether the account is linked, registers it if not, and
 * fetches the player status. An account with a default password signs in with its display name and
 * the device id. Any other account pushes the registration scene with MenuLoginRegistration's
 * static fields preset.
 */
using System;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.User;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Utilities;
using Storm.Jacks.Logging;
using UnityEngine;
using System.Collections.Generic;

public class MenuLoginChoice : Menu
{
    [SerializeField]
    private UIInput DisplayNameLabel;

    /// <summary>
    /// Escape on this screen quits the app, and returning true reports the key as handled.
    /// </summary>
    protected override bool HandleEscape()
    {
        Application.Quit();
        return true;
    }

    /**
     * Called when the user presses the Skip button.  Will automatically create/login as 
     * a new ID/Password based anonymous account.
     **/
    public void SkipPressed()
    {
        DoSkip();
    }

    /**
     * Checks if a local device has already logged in once, and if not creates an account
     * for them automatically.
     **/
    private void DoSkip()
    {
        StartCoroutine(WebServices.User.CheckUUIDLogin(DeviceInfoHelper.GetDeviceInfo(),
            UUIDCallback));
    }

    /// <summary>
    /// Retry after an error reruns the whole skip check.
    /// </summary>
    private void UUIDCallback(WebWrapper<WebUUIDLoginResponse> response,
        object requestObject, Exception ex)
    {
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg) == true)
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errMsg ?? ConstantText.DIALOG_ERROR_NETWORK,
                SkipPressed);
            return;
        }
        else if(response.ResponseObject.DefaultPassword == true)
        {
            // With DefaultPassword set, the server's status becomes the current player and the
            // credentials become the display name plus the device id. UUIDCredentialsCallback then
            // finishes sign-in.
            Player.CurrentPlayer = response.ResponseObject.PlayerStatus;
            CredentialsManager.TrySetCredentials(response.ResponseObject.DisplayName, 
                DeviceInfoHelper.GetDeviceInfo().DeviceId, UUIDCredentialsCallback);
        }
        else
        {
            // Otherwise the registration scene opens with the name filled in and the
            // password-needed notice on. The display-name path sets the same fields but leaves
            // that notice as it is.
            DisplayNameLabel.value = response.ResponseObject.DisplayName;
            MenuLoginRegistration.ShowPasswordNeededMessage = true;
            MenuLoginRegistration.AccountExists = true;
            MenuLoginRegistration.DisplayName = response.ResponseObject.DisplayName;
            SceneStack.PushScene(Constants.SceneIdentifier.LOGIN_REGISTRATION);
        }
    }

    /// <summary>
    /// Shared by the skip and display-name paths. Both assign Player.CurrentPlayer before calling
    /// it, so the id passed to PushHelper is the server's.
    /// </summary>
    private void UUIDCredentialsCallback(bool success, CredentialsManager.LoginType loginType)
    {
        if (success)
        {
            PushHelper.SetPlayerId(Player.CurrentPlayer.CurrentPlayer.PlayerId);
            SceneStack.PopToFirst();
        }
        else
        {
            DialogError.Instance.ShowMessageWithOK(ConstantText.DIALOG_ERROR_NETWORK, null);
        }
    }

    public void NormalLoginPressed()
    {
        DoNormalLogin();
    }

    private void DoNormalLogin()
    {
        string errorMsg = null;
        // Invalid names never reach the server; the validator's message is shown instead.
        if (UsernameValidator.IsUserNameValid(DisplayNameLabel.value, out errorMsg))
        {
            WebCheckOrCreateDisplayNameRequest req = new WebCheckOrCreateDisplayNameRequest
            {
                DeviceInfo = DeviceInfoHelper.GetDeviceInfo(),
                DisplayName = DisplayNameLabel.value
            };
            StartCoroutine(WebServices.User.CheckOrCreateDisplayName(req, DisplayNameCallback));
        }
        else
        {
            DialogError.Instance.ShowMessageWithOK(errorMsg, null);
        }
    }

    private void DisplayNameCallback(WebWrapper<WebCheckOrCreateDisplayNameResponse> response,
        object requestObject, Exception ex)
    {
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg) == true)
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errMsg ?? ConstantText.DIALOG_ERROR_NETWORK,
                NormalLoginPressed);
            return;
        }
        else if (response.ResponseObject.DefaultPassword == true)
        {
            // Same default-password handling as the skip path, reusing UUIDCredentialsCallback.
            Player.CurrentPlayer = response.ResponseObject.PlayerStatus;
            CredentialsManager.TrySetCredentials(response.ResponseObject.DisplayName,
                DeviceInfoHelper.GetDeviceInfo().DeviceId, UUIDCredentialsCallback);
        }
        else
        {
            DisplayNameLabel.value = response.ResponseObject.DisplayName;
            MenuLoginRegistration.AccountExists = true;
            MenuLoginRegistration.DisplayName = response.ResponseObject.DisplayName;
            SceneStack.PushScene(Constants.SceneIdentifier.LOGIN_REGISTRATION);
        }
    }

    /**
     * Called when the user presses the facebook login button.
     **/
    public void FacebookLoginPressed()
    {
        DoFacebookLogin();
    }

    private void DoFacebookLogin()
    {
        LoggingUtils.Log("Facebook pressed.  Starting process.");
        CredentialsManager.TrySetCredentialsFacebook(FirstSetCallback);
    }

    private void FirstSetCallback(bool success, CredentialsManager.LoginType loginType)
    {
        LoggingUtils.Log("First Set Callback");
        if (success)
        {
            // A token is fetched only after the first credential call succeeds.
            FacebookUtil.GetAccessToken(FirstSetAccessTokenCallback);
        }
        else
        {
            LoggingUtils.Log("Error getting facebook");
            DialogError.Instance.ShowMessageWithOK("There was a problem logging in with facebook.", null);
        }
    }

    private void FirstSetAccessTokenCallback(string accessToken)
    {
        // A null or empty token ends the chain with an OK dialog and no retry.
        if (String.IsNullOrEmpty(accessToken))
        {
            DialogError.Instance.ShowMessageWithOK("There was a problem logging in with facebook.  Please try again later.", null);
            return;
        }
        LoggingUtils.Log("Checking with webservice to see if facebook user already exists.");
        WebUserFacebookCheckAttachedRequest req = new WebUserFacebookCheckAttachedRequest
        {
            FacebookAccessToken = accessToken,
        };
        StartCoroutine(WebServices.User.CheckFacebookAttachedToAccountAlready(req, CheckFacebookAttached));
    }

    /// <summary>
    /// A failure here is only logged, and no dialog is shown.
    /// </summary>
    private void FacebookSetCallback(bool succes, CredentialsManager.LoginType loginType)
    {
        LoggingUtils.Log("Got facebook credentials set: " + succes);
        if (succes)
        {
            // The status request carries an empty achievement progress list.
            StartCoroutine(WebServices.Player.GetPlayerStatus(new WebPlayerStatusRequest
            {
                DeviceInfo = DeviceInfoHelper.GetDeviceInfo(),
                AchievementProgress = new List<AchievementProgressChange>()
            }, PlayerStatusResponse));
        }
        else
        {
            LoggingUtils.Log("Error setting facebook.");
        }
    }

    /// <summary>
    /// Errors here, in RegisterCallback and in PlayerStatusResponse retry from
    /// FacebookLoginPressed, which restarts the whole chain.
    /// </summary>
    private void CheckFacebookAttached(WebWrapper<WebUserFacebookCheckAttachedResponse> response, object requestObject, Exception ex)
    {
        LoggingUtils.Log("Server check responded.");
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errMsg ?? ConstantText.DIALOG_ERROR_NETWORK, FacebookLoginPressed);
            return;
        }
        LoggingUtils.Log("Already connected? " + response.ResponseObject.FacebookAlreadyConnectedToAccount);
        // A linked account goes straight to setting Facebook credentials; otherwise a fresh token
        // is fetched to register a new account.
        if (response.ResponseObject.FacebookAlreadyConnectedToAccount)
        {
            CredentialsManager.TrySetCredentialsFacebook(FacebookSetCallback, true);
        }
        else
        {
            FacebookUtil.GetAccessToken(CheckFacebookAttachedAccessTokenCallback);
        }
    }

    private void CheckFacebookAttachedAccessTokenCallback(string accessToken)
    {
        // Only the token is sent; name, password and email are all null.
        WebUserFacebookRegisterRequest req = new WebUserFacebookRegisterRequest
        {
            DisplayName = null,
            FacebookAuthToken = accessToken,
            Password = null,
            Email = null
        };
        StartCoroutine(WebServices.User.RegisterViaFacebook(req, RegisterCallback));
    }

    private void RegisterCallback(WebWrapper<WebPlayerStatus> response, object requestObject, Exception ex)
    {
        LoggingUtils.Log("Register callback retrieved");
        string errMsg;
        if (response.ResponseHasError(ex, out errMsg))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errMsg ?? ConstantText.DIALOG_ERROR_NETWORK, FacebookLoginPressed);
            return;
        }
        // After registering, the same credential step as for a linked account follows, so both
        // branches end in PlayerStatusResponse.
        CredentialsManager.TrySetCredentialsFacebook(FacebookSetCallback, true);
    }

    private void PlayerStatusResponse(WebWrapper<WebPlayerStatus> response, object requestObject, Exception ex)
    {
        LoggingUtils.Log("Player status retrieved.");
        string errorHandlingMessage;
        if (response.ResponseHasError(ex, out errorHandlingMessage))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(errorHandlingMessage ?? ConstantText.DIALOG_ERROR_NETWORK, FacebookLoginPressed);
            return;
        }
        // The fetched status becomes the current player before its id goes to PushHelper and the
        // scene stack pops to the first scene.
        Player.CurrentPlayer = response.ResponseObject;
        PushHelper.SetPlayerId(response.ResponseObject.CurrentPlayer.PlayerId);
        SceneStack.PopToFirst();
    }
}
