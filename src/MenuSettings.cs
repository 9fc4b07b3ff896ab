/*
 * Settings screen that edits the current player's account, password, Facebook link, notification
 * and sound flags, and ad removal. Awake fills every control from Player.CurrentPlayer and
 * SettingsHelper. Start registers this object with InAppUtils for purchase and restore callbacks,
 * and OnDestroy removes it. Save buttons check input locally and send a web request, and only on
 * success write new values back to Player.CurrentPlayer and CredentialsManager. Failures show a
 * cancel/retry dialog whose retry reruns the same save, while toggles write straight through to
 * SettingsHelper.
 */
using System;
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Entities.Webservices.User;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservice.User;

public class MenuSettings : Menu, InAppUtils.IItemPurchaseListener, InAppUtils.IItemRestoreListener
{
    [SerializeField]
    private GameObject FacebookLoginObject;
    [SerializeField]
    private GameObject FacebookLogoutObject;
    [SerializeField]
    private UIInput AccountUsername;
    [SerializeField]
    private UIInput AccountEmail;
    [SerializeField]
    private UIInput PasswordNewPassword;
    [SerializeField]
    private UIInput PasswordConfirmNewPassword;
    [SerializeField]
    private UIToggle NotificationsGameplay;
    [SerializeField]
    private UIToggle NotificationsAds;
    [SerializeField]
    private UIToggle Sounds;
    [SerializeField]
    private UIToggle Vibrations;
    [SerializeField]
    private GameObject RemoveAdsButton;

    protected override void Start()
    {
        base.Start();
        // Removed again in OnDestroy so store callbacks stop reaching this screen once it is
        // destroyed.
        InAppUtils.AddRestoreListener(this);
        InAppUtils.AddPurchaseListener(this);
    }

    protected void OnDestroy()
    {
        InAppUtils.RemoveRestoreListener(this);
        InAppUtils.RemovePurchaseListener(this);
    }

    private void Awake()
    {
        // Filled in Awake, which Unity runs before Start, so the controls show stored values from
        // the first frame.
        SetAllInfoToDefaults();
    }

    public void FacebookConnectDisconnect()
    {
        // One button toggles the link: when connected it disconnects, otherwise it connects. Both
        // paths first fetch a Facebook access token and continue in the matching callback.
        if (Player.CurrentPlayer.FacebookStatus.IsConnected)
        {
            // Disconnect needs PasswordSet. After a disconnect, DisconnectFacebookCallback
            // switches the saved login type to BASIC.
            if (!Player.CurrentPlayer.FacebookStatus.PasswordSet)
            {
                DialogError.Instance.ShowMessageWithOK("Before logging out of Facebook, please set a password.", null);
                return;
            }

            FacebookUtil.GetAccessToken(DisconnectGetAccessTokenCallback);
        }
        else
        {
            FacebookUtil.GetAccessToken(ConnectGetAccessTokenCallback);
        }
    }

    private void DisconnectGetAccessTokenCallback(string accessToken)
    {
        // A null or empty token ends the flow with no request and no dialog.
        if (string.IsNullOrEmpty(accessToken))
        {
            return;
        }

        WebUserFacebookDisconnectRequest request = new WebUserFacebookDisconnectRequest();
        request.FacebookAccessToken = accessToken;
        StartCoroutine(WebServices.User.DisconnectFacebook(request, DisconnectFacebookCallback));
    }

    private void ConnectGetAccessTokenCallback(string accessToken)
    {
        if (string.IsNullOrEmpty(accessToken))
        {
            return;
        }

        WebUserFacebookConnectRequest request = new WebUserFacebookConnectRequest();
        request.FacebookAccessToken = accessToken;
        StartCoroutine(WebServices.User.ConnectFacebook(request, ConnectFacebookCallback));
    }

    public void LaunchTermsOfService()
    {
        Application.OpenURL("http://terms.example/");
    }

    /// <summary>
    /// Retry reruns FacebookConnectDisconnect, which checks IsConnected again. Local state is
    /// cleared only after the server confirms, so a retry still takes the disconnect branch.
    /// </summary>
    private void DisconnectFacebookCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<int> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, FacebookConnectDisconnect);
            return;
        }

        // After server confirmation, local Facebook state, the Facebook session and the saved
        // login type are reset, then the login/logout buttons are refreshed.
        Player.CurrentPlayer.FacebookStatus.ConnectedFacebookId = null;
        Player.CurrentPlayer.FacebookStatus.IsConnected = false;

        FacebookUtil.Logout();
        CredentialsManager.SetSavedLoginType(CredentialsManager.LoginType.BASIC);

        Storm.Jacks.Logging.LoggingUtils.Log("Disconnected facebook");
        SetFacebookToDefaults();
    }

    private void ConnectFacebookCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<int> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message))
        {
            Storm.Jacks.Logging.LoggingUtils.Log("Error :(");
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, FacebookConnectDisconnect);
            return;
        }

        // Achievement login and the user-id lookup run only after the server accepts the link.
        // IsConnected is set later, in FacebookConnectedGetUserIdCallback, so the buttons switch
        // only once the id is known.
        Storm.Jacks.Achievement.AchievementManagerClient.Instance().LoginWithFacebook();

        FacebookUtil.GetUserId(FacebookConnectedGetUserIdCallback);
        Storm.Jacks.Logging.LoggingUtils.Log("Success!");
    }

    private void FacebookConnectedGetUserIdCallback(string userId)
    {
        Player.CurrentPlayer.FacebookStatus.ConnectedFacebookId = userId;
        Player.CurrentPlayer.FacebookStatus.IsConnected = true;
        SetFacebookToDefaults();
    }

    public void RestorePurchasesPressed()
    {
        InAppUtils.RestorePurchases();
    }

    /// <summary>
    /// A successful restore reruns SetAdsToDefaults, which hides the remove-ads button if
    /// Player.CurrentPlayer.AdsEnabled is now false.
    /// </summary>
    public void RestoreComplete()
    {
        DialogSuccess.Instance.ShowMessageWithOK("You did it!", null, true);
        SetAdsToDefaults();
    }

    public void RestoreFailed()
    {
        DialogSuccess.Instance.ShowMessageWithOK("Nothing purchases to restore.", null, true);
    }

    /// <summary>
    /// Builds a store option for the ad-removal item, marked as not unlockable with coins. The
    /// outcome comes back through the registered purchase listener methods.
    /// </summary>
    public void RemoveAdsPressed()
    {
        WebStoreOption webStoreOption = new WebStoreAdsOption();
        webStoreOption.StringId = "com.caldaro.jacks.remove_ads";
        webStoreOption.UnlockableViaCoins = false;

        InAppUtils.PurchaseItem(webStoreOption);
    }

    public void PurchaseComplete(Storm.Jacks.Common.Entities.Webservices.Store.WebStoreUpdateResponse response, Storm.Jacks.Common.Entities.Webservices.Player.WebPlayerStoreUnlockRequest requestObject)
    {
        SetAdsToDefaults();
    }

    public void PurchaseFailed(string message, Exception ex)
    {

    }

    public void AccountButtonCancel()
    {
        SetAccountInfoToDefaults();
    }

    public void AccountButtonSave()
    {
        string errorMessage;
        // Only the username is checked locally; the e-mail goes to the server as typed. The
        // validator's errorMessage is shown unchanged.
        if (Storm.Jacks.Common.Utilities.UsernameValidator.IsUserNameValid(AccountUsername.value, out errorMessage))
        {
            WebUserUpdateAccountRequest request = new WebUserUpdateAccountRequest();
            request.Email = AccountEmail.value;
            request.DisplayName = AccountUsername.value;
            StartCoroutine(WebServices.User.UpdateAccount(request, UpdateAccountCallback));
        }
        else
        {
            DialogError.Instance.ShowMessageWithOK(errorMessage, null);
        }
    }

    public void PasswordButtonCancel()
    {
        SetPasswordInfoToDefaults();
    }

    public void PasswordButtonSave()
    {
        // The mismatch check runs before the empty check, so two empty fields pass the first check
        // and are then rejected by the second.
        if (!PasswordNewPassword.value.Equals(PasswordConfirmNewPassword.value))
        {
            DialogError.Instance.ShowMessageWithOK("Passwords do not match", null);
            return;
        }

        if (string.IsNullOrEmpty(PasswordNewPassword.value))
        {
            DialogError.Instance.ShowMessageWithOK("Password cannot be empty.", null);
            return;
        }

        WebUserUpdatePasswordRequest request = new WebUserUpdatePasswordRequest();
        request.NewPassword = PasswordNewPassword.value;
        StartCoroutine(WebServices.User.UpdatePassword(request, UpdatePasswordCallback));
    }

    private void SetAllInfoToDefaults()
    {
        SetFacebookToDefaults();
        SetAccountInfoToDefaults();
        SetPasswordInfoToDefaults();
        SetMiscToDefaults();
        SetAdsToDefaults();
    }

    private void SetFacebookToDefaults()
    {
        if (Player.CurrentPlayer.FacebookStatus.IsConnected)
        {
            FacebookLoginObject.SetActive(false);
            FacebookLogoutObject.SetActive(true);
        }
        else
        {
            FacebookLoginObject.SetActive(true);
            FacebookLogoutObject.SetActive(false);
        }
    }

    private void SetAdsToDefaults()
    {
        // This only ever hides the button; nothing here shows it again.
        if (!Player.CurrentPlayer.AdsEnabled)
        {
            RemoveAdsButton.SetActive(false);
        }
    }

    private void SetAccountInfoToDefaults()
    {
        // Cancel reloads these from Player.CurrentPlayer, discarding unsaved edits. A successful
        // account save updates the display name there first.
        AccountUsername.value = Player.CurrentPlayer.CurrentPlayer.DisplayName;
        AccountEmail.value = Player.CurrentPlayer.CurrentPlayer.Email;
    }

    private void SetPasswordInfoToDefaults()
    {
        // Cleared rather than loaded, because no stored password is shown.
        PasswordNewPassword.value = string.Empty;
        PasswordConfirmNewPassword.value = string.Empty;
    }

    private void SetMiscToDefaults()
    {
        Storm.Jacks.Logging.LoggingUtils.Log("Sound set to: " + SettingsHelper.BackgroundMusic);

        NotificationsGameplay.value = SettingsHelper.NotificationsGameplay;
        NotificationsAds.value = SettingsHelper.NotificationsAds;
        // The Sounds toggle is bound to BackgroundMusic and the Vibrations toggle to SFXSounds;
        // the matching handlers below write back to the same settings.
        Sounds.value = SettingsHelper.BackgroundMusic;
        Vibrations.value = SettingsHelper.SFXSounds;
    }

    public void NotificationGameplayToggle()
    {
        // Each toggle handler copies its control's current value into SettingsHelper at once;
        // there is no separate save step.
        SettingsHelper.NotificationsGameplay = NotificationsGameplay.value;
    }

    public void NotificaitonsAdsToggle()
    {
        SettingsHelper.NotificationsAds = NotificationsAds.value;
    }

    public void SoundsToggle()
    {
        Storm.Jacks.Logging.LoggingUtils.Log("Toggling sound: " + Sounds.value);
        SettingsHelper.BackgroundMusic = Sounds.value;

        Storm.Jacks.Logging.LoggingUtils.Log("Sound now set to: " + SettingsHelper.BackgroundMusic);
    }

    public void VibrationsToggle()
    {
        SettingsHelper.SFXSounds = Vibrations.value;
    }

    /// <summary>
    /// Shared completion for CredentialsManager updates. Failure is ignored and only success is
    /// logged.
    /// </summary>
    private void UpdateCredentialsCallback(bool success, CredentialsManager.LoginType loginType)
    {
        if (success)
        {
            Storm.Jacks.Logging.LoggingUtils.Log("Success.");
        }
    }

    private void UpdateAccountCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<WebUserUpdateAccountResponse> response, object requestObject, Exception ex)
    {
        string message;
        // A response with Success false is handled like an error. The dialog falls back to the
        // generic network text when message is null.
        if (WebErrorHandler.ResponseHasError(response, ex, out message) || !response.ResponseObject.Success)
        {
            // Retry resubmits the current field values, and Cancel resets the account fields to
            // the stored ones.
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, AccountButtonSave, AccountButtonCancel);
            return;
        }

        Player.CurrentPlayer.CurrentPlayer.DisplayName = AccountUsername.value;
        // The saved username in CredentialsManager is updated to match the new display name.
        CredentialsManager.TrySetUsername(AccountUsername.value, UpdateCredentialsCallback);

        DialogSuccess.Instance.ShowMessageWithOK("You did it!", null, true);
    }

    private void UpdatePasswordCallback(Storm.Jacks.Common.Entities.Webservice.WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex)
    {
        string message;
        if (WebErrorHandler.ResponseHasError(response, ex, out message) || !response.ResponseObject.Success)
        {
            DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, PasswordButtonSave, PasswordButtonCancel);
            return;
        }

        // Saved credentials pair the current display name with the new password, and the login
        // type becomes BASIC. Setting PasswordSet then allows a later Facebook disconnect.
        CredentialsManager.TrySetCredentials(Player.CurrentPlayer.CurrentPlayer.DisplayName, PasswordNewPassword.value, UpdateCredentialsCallback);
        CredentialsManager.SetSavedLoginType(CredentialsManager.LoginType.BASIC);
        Player.CurrentPlayer.FacebookStatus.PasswordSet = true;

        DialogSuccess.Instance.ShowMessageWithOK("You did it!", null, true);
    }
}
