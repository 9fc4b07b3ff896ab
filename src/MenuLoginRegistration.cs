/*
 * Runs the login and registration screen, preset by static fields that Start and Update read. A
 * known email or display name is filled in and locked, and an existing account hides the password
 * confirmation. Registering first sets local credentials through CredentialsManager, then sends a
 * register request built from the inputs. A successful reply becomes the current player and
 * returns to the first scene.
 */
using UnityEngine;
using System;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Status;
using User = Storm.Jacks.Common.Entities.Webservice.User;
using CustomLogger = Storm.Jacks.Logging.LoggingUtils;

public class MenuLoginRegistration : Menu
{

    public static string DisplayName;
    public static string Email = null;

    public static bool AccountExists;
    public static bool ShowPasswordNeededMessage;

    [SerializeField]
    private UIInput DisplayNameInput;

    [SerializeField]
    private UIInput EmailInput;

    [SerializeField]
    private UIInput PasswordInput;

    [SerializeField]
    private UIInput ConfirmPasswordInput;

    protected override void Start()
    {
        base.Start();

        CustomLogger.Log("Display name is: " + DisplayName);

        if (Email != null)
        {
            EmailInput.value = Email;
            EmailInput.collider.enabled = false;
            EmailInput.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            EmailInput.value = string.Empty;
            EmailInput.collider.enabled = true;
        }

        if (DisplayName != null)
        {
            DisplayNameInput.collider.enabled = false;
            DisplayNameInput.value = DisplayName;
            DisplayNameInput.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            DisplayNameInput.collider.enabled = true;
            ConfirmPasswordInput.gameObject.SetActive(true);
        }

        // Runs after the display-name check, so it decides the confirmation field's visibility in
        // every case.
        if (AccountExists)
        {
            ConfirmPasswordInput.gameObject.SetActive(false);
        }
        else
        {
            ConfirmPasswordInput.gameObject.SetActive(true);
        }

    }

    protected override void Update()
    {
        // The flag is cleared as the message is shown, so the message appears once each time the
        // flag is set.
        if (ShowPasswordNeededMessage)
        {
            ShowPasswordNeededMessage = false;
            DialogError.Instance.ShowMessageWithOK("Your device is tied to an account with a password. Please enter your password or create a new account.", null);
        }

        base.Update();
    }


    public void RegisterClick()
    {
        // Only new accounts must confirm the password.
        if (!AccountExists && !ConfirmPasswordInput.value.Equals(PasswordInput.value))
        {
            DialogError.Instance.ShowMessageWithOK("Passwords do not match", null);

            return;
        }

        CredentialsManager.TrySetCredentials(
            DisplayNameInput.value,
            PasswordInput.value,
            SetCredentialsCallback
            );
    }

    private void SetCredentialsCallback(bool success, CredentialsManager.LoginType loginType)
    {
        if (success)
        {
            // Built from the input values as they are when the callback runs, not when the button
            // was clicked.
            var request = new User.WebRegisterRequest
            {
                DisplayName = DisplayNameInput.value,
                Email = EmailInput.value,
                Password = PasswordInput.value
            };

            StartCoroutine(WebServices.User.Register(request, RegisterCallback));
        }
        else
        {
            CustomLogger.Log("Unable to set credentials");
        }
    }

    private void RegisterCallback(WebWrapper<WebPlayerStatus> response, object requestObject, Exception ex)
    {
        CustomLogger.Log("Received response from server.");

        string error;
        if (WebErrorHandler.ResponseHasError(response, ex, out error))
        {
			// Because && binds tighter than ||, either an exception message containing 401 or a
			// response error code of 401 counts as a wrong password. The server's error text is
			// preferred over the fallback message.
			if (ex != null && ex.Message != null && ex.Message.Contains("401") ||
                response != null && response.Error != null && response.Error.ErrorCode == 401)
            {
                DialogError.Instance.ShowMessageWithOK(error ?? "Are you sure? Password incorrect.", null);
            }
            else
            {
                // Retry runs RegisterClick again, so the password check and the credential step
                // both repeat.
                DialogError.Instance.ShowMessageWithCancelRetry(error ?? ConstantText.DIALOG_ERROR_NETWORK, RegisterClick);
            }

            return;
        }

        Player.CurrentPlayer = response.ResponseObject;

        PushHelper.SetPlayerId(Player.CurrentPlayer.CurrentPlayer.PlayerId);

        SceneStack.PopToFirst();

    }
}
