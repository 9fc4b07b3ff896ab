/*
 * These tests drive the game in-process through GameHarness: scripted "press" and "set" commands
 * act on the menus, UntilShown and Until wait for a result, and Show gives the screen text the
 * assertions read. The server's view is checked separately by Post, which sends a request with an
 * explicit auth header, the way another client would. PlayerPrefs, WebCredentialsManager and the
 * Facebook sign-in values are static and shared. A fresh GameHarness, Launch or ResetStatics
 * therefore comes before each check, and tests that change the credentials themselves clear them
 * again at the end.
 */
using System;
using System.Net.Http;
using System.Text;
using LanvoDor.Simplex;
using Newtonsoft.Json;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservice.User;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Player;
using Storm.Jacks.Common.Utilities;
using UnityEngine;
using Xunit;

/// <summary>
/// The account jobs, run as the host runs them, and the rules they rest on: the name validator,
/// the auth header, the saved login types and the reply check.
/// </summary>
public class AccountJobTests
{
    /// <summary>
    /// A fresh harness with no saved login shows the login choice, and Skip signs in. Calling
    /// Launch again on the same harness then goes straight to the game list, so the saved login
    /// outlives a relaunch but not a new harness.
    /// </summary>
    [Fact]
    public void J1_SavedLoginSignsInAtLaunchAndNoLoginShowsTheLoginChoice()
    {
        GameHarness game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));

        game.Run("press MenuLoginChoice.SkipPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Contains("scene: GAME_LIST", game.Show());

        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.DoesNotContain("LOGIN_CHOICE", game.Show());

        // A saved Facebook login that fails at launch offers Retry, and Cancel goes to the login choice.
        game = new GameHarness().Launch();
        // The Facebook user is set after Launch, because a Launch resets it, and before the login
        // choice is pressed.
        FacebookUser(NewName("1"));
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press MenuLoginChoice.FacebookLoginPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        game.Launch();
        // With StandInAccessToken blanked after the relaunch, the saved Facebook login fails and
        // shows the network error dialog. Its negative action leads back to the login choice
        // rather than retrying.
        FB.StandInAccessToken = "";
        Assert.True(game.UntilShown("dialog DialogError: " + ConstantText.DIALOG_ERROR_NETWORK), game.Show());
        game.Run("press DialogError.NegativeActionPressed");
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"), game.Show());
    }

    /// <summary>
    /// This counter makes names unique within one run, even when two calls fall on the same clock
    /// tick.
    /// </summary>
    private static int sNames;

    /// <summary>
    /// A name no other test or run has used.
    /// </summary>
    private static string NewName(string prefix)
    {
        // The ticks term keeps at most 8 digits, which separates runs; the counter separates
        // calls. For example, "Cho" with ticks ending in 12345678 on the third call gives
        // "Cho12345678x3". That stays well under the 50-character limit and uses only letters and
        // digits, which the validator accepts.
        return prefix + (DateTime.UtcNow.Ticks % 100000000) + "x" + (++sNames);
    }

    /// <summary>
    /// The Facebook user the sign-in stand-in signs in from now on (a Launch resets it).
    /// </summary>
    private static void FacebookUser(string id)
    {
        FB.StandInUserId = id;
        FB.StandInAccessToken = "stand-in-token-" + id;
    }

    /// <summary>
    /// Another client's call to the server stand-in, with the given auth header.
    /// </summary>
    private static WebWrapper<T> Post<T>(string route, object body, string header, string value)
    {
        // A new client is made per call, and the synchronous Send is used. The body is serialized
        // to JSON in Latin-1. TryAddWithoutValidation lets a non-standard header such as
        // "facebook_auth" through. The reply is deserialized whatever its status, so a refused
        // call comes back as a wrapper whose Error is set rather than as an exception, as in the
        // 401 checks.
        using (HttpClient client = new HttpClient())
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Constants.SERVER_URL + "/" + route);
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.Latin1, "application/json");
            request.Headers.TryAddWithoutValidation(header, value);
            return JsonConvert.DeserializeObject<WebWrapper<T>>(client.Send(request).Content.ReadAsStringAsync().Result);
        }
    }

    private static string Basic(string name, string password)
    {
        // This builds the same header the game is expected to send. For example, Basic("abc",
        // "pw") gives "Basic YWJjOnB3", which is the Base64 of the Latin-1 bytes of "abc:pw". J8
        // compares this value directly with the game's header.
        return "Basic " + Convert.ToBase64String(Encoding.Latin1.GetBytes(name + ":" + password));
    }

    /// <summary>
    /// This asks the server which player, if any, the given credentials sign in as. The tests use
    /// it to prove which name and password pair the server now accepts.
    /// </summary>
    private static WebWrapper<WebPlayerStatus> Status(string header, string value)
    {
        return Post<WebPlayerStatus>("Player/GetPlayerStatus", new WebPlayerStatusRequest(), header, value);
    }

    /// <summary>
    /// Skip saves a BASIC login whose password is the device id. Setting a password on the server
    /// through those same credentials then ties the name to a password, which the rest of the test
    /// depends on.
    /// </summary>
    [Fact]
    public void J2_SkipSignsInThisDeviceAndADeviceTiedToAPasswordAsksForIt()
    {
        GameHarness game = new GameHarness().SignIn();
        string name = Player.CurrentPlayer.CurrentPlayer.DisplayName;
        Assert.Equal(CredentialsManager.LoginType.BASIC, CredentialsManager.GetSavedLoginType());
        Assert.Equal(EngineHost.DeviceId, PlayerPrefs.GetString("credentials_basic_password"));
        Assert.True(Post<WebSuccessFailure>("User/UpdatePassword", new WebUserUpdatePasswordRequest { NewPassword = "secret1" },
            "Authorization", Basic(name, EngineHost.DeviceId)).ResponseObject.Success);

        // The same device with the game installed again.
        string device = EngineHost.DeviceId;
        game = new GameHarness();
        // The new harness starts without saved prefs. Setting DeviceId back to the old value
        // before Launch plays the game reinstalled on the same device. Skip then finds an account
        // that the device id alone no longer unlocks, and opens registration with the name filled
        // in.
        EngineHost.DeviceId = device;
        game.Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press MenuLoginChoice.SkipPressed");
        Assert.True(game.UntilShown("tied to an account with a password"), game.Show());
        Assert.Contains("scene: LOGIN_REGISTRATION", game.Show());
        Assert.Contains("DisplayNameInput: " + name, game.Show());

        // The dialog must be dismissed first. Entering the password set above and registering then
        // signs in as the same player.
        game.Run("press DialogError.PositiveActionPressed", "set MenuLoginRegistration.PasswordInput secret1", "press MenuLoginRegistration.RegisterClick");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Equal(name, Player.CurrentPlayer.CurrentPlayer.DisplayName);
    }

    [Fact]
    public void J3_ChosenNameMakesTheAccountAndAPasswordAccountsNameAsksForThePassword()
    {
        GameHarness game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        // An empty name and a two-character name are refused locally. No showActivityIndicator
        // call is recorded, so no request was started. The dialog is dismissed so that the next
        // attempt starts from the plain login choice.
        foreach (string bad in new[] { "", "ab" })
        {
            game.Run("set MenuLoginChoice.DisplayNameLabel " + bad, "press MenuLoginChoice.NormalLoginPressed");
            Assert.Contains(bad == "" ? "Username cannot be empty." : "Username is too short.", game.Show());
            Assert.DoesNotContain(EngineHost.AndroidCalls, c => c.Contains("showActivityIndicator"));
            game.Run("press DialogError.PositiveActionPressed");
        }

        string name = NewName("Cho");
        game.Run("set MenuLoginChoice.DisplayNameLabel " + name, "press MenuLoginChoice.NormalLoginPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        // A chosen name makes an account whose password is the device id, which the server
        // confirms.
        Assert.Equal(name, Status("Authorization", Basic(name, EngineHost.DeviceId)).ResponseObject.CurrentPlayer.DisplayName);

        string owned = NewName("Pwd");
        // This account is made directly on the server with its own password. When the game then
        // picks that name on a new install, it must ask for the password on the registration
        // screen instead of signing in.
        Post<WebPlayerStatus>("User/Register", new WebRegisterRequest { DisplayName = owned, Password = "pw1" }, "Authorization", Basic(owned, "pw1"));
        game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("set MenuLoginChoice.DisplayNameLabel " + owned, "press MenuLoginChoice.NormalLoginPressed");
        Assert.True(game.UntilShown("scene: LOGIN_REGISTRATION"), game.Show());
        Assert.Contains("DisplayNameInput: " + owned, game.Show());
    }

    /// <summary>
    /// The registration screen creates an account with name, email and password; the server's
    /// record proves the email was stored. A second install using the same name with a wrong
    /// password gets an error dialog and stays on registration.
    /// </summary>
    [Fact]
    public void J4_RegisterMakesThePasswordAccountAndAWrongPasswordIsRefused()
    {
        GameHarness game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        string name = NewName("Reg");
        game.Run("press ButtonRegister/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: LOGIN_REGISTRATION"));
        game.Run("set MenuLoginRegistration.DisplayNameInput " + name, "set MenuLoginRegistration.EmailInput " + name + "@mail.example",
            "set MenuLoginRegistration.PasswordInput pw-" + name, "set MenuLoginRegistration.ConfirmPasswordInput pw-" + name,
            "press MenuLoginRegistration.RegisterClick");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Equal(name + "@mail.example", Status("Authorization", Basic(name, "pw-" + name)).ResponseObject.CurrentPlayer.Email);

        game = new GameHarness().Launch();
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press ButtonRegister/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: LOGIN_REGISTRATION"));
        game.Run("set MenuLoginRegistration.DisplayNameInput " + name, "set MenuLoginRegistration.PasswordInput wrong",
            "set MenuLoginRegistration.ConfirmPasswordInput wrong", "press MenuLoginRegistration.RegisterClick");
        Assert.True(game.UntilShown("dialog DialogError: Are you sure? Password incorrect."), game.Show());
        Assert.Contains("scene: LOGIN_REGISTRATION", game.Show());
    }

    /// <summary>
    /// Two separate installs sign in with the same Facebook id and must reach the same PlayerId.
    /// That shows the first login registered the account and the second found it, rather than
    /// making another account.
    /// </summary>
    [Fact]
    public void J5_FacebookLoginRegistersOnceAndFindsTheAttachedAccountAfter()
    {
        string facebookId = NewName("7");
        GameHarness game = new GameHarness().Launch();
        FacebookUser(facebookId);
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press MenuLoginChoice.FacebookLoginPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        int playerId = Player.CurrentPlayer.CurrentPlayer.PlayerId;
        Assert.Equal(CredentialsManager.LoginType.FACEBOOK, CredentialsManager.GetSavedLoginType());
        Assert.True(Player.CurrentPlayer.FacebookStatus.IsConnected);
        Assert.Equal("facebook_auth", WebCredentialsManager.GetCredentialsHeader().First);

        game = new GameHarness().Launch();
        FacebookUser(facebookId);
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press MenuLoginChoice.FacebookLoginPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Equal(playerId, Player.CurrentPlayer.CurrentPlayer.PlayerId);
    }

    [Fact]
    public void J6_SettingsDisconnectsFacebookOnlyWithAPasswordAndConnectsIt()
    {
        GameHarness game = new GameHarness().Launch();
        string facebookId = NewName("8");
        FacebookUser(facebookId);
        Assert.True(game.UntilShown("scene: LOGIN_CHOICE"));
        game.Run("press MenuLoginChoice.FacebookLoginPressed");
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        // Only the logout object is active while Facebook is connected, so Active is how the test
        // reads the connection state.
        Assert.True(game.Active("FacebookLogoutObject") && !game.Active("FacebookLoginObject"));

        // A Facebook-only account cannot disconnect until it has a password. The dialog comes
        // first, and a saved password makes the next press go through.
        game.Run("press MenuSettings.FacebookConnectDisconnect");
        Assert.Contains("dialog DialogError: Before logging out of Facebook, please set a password.", game.Show());
        game.Run("press DialogError.PositiveActionPressed", "set MenuSettings.PasswordNewPassword pw2", "set MenuSettings.PasswordConfirmNewPassword pw2",
            "press MenuSettings.PasswordButtonSave");
        Assert.True(game.UntilShown("You did it!"), game.Show());

        game.Run("press MenuSettings.FacebookConnectDisconnect");
        Assert.True(game.Until(() => game.Active("FacebookLoginObject")), game.Show());
        Assert.False(game.Active("FacebookLogoutObject"));
        Assert.Equal(CredentialsManager.LoginType.BASIC, CredentialsManager.GetSavedLoginType());
        // After the disconnect, the saved login is BASIC and the server refuses the same Facebook
        // token with 401, so the link was removed on the server as well.
        Assert.Equal(401, Status("facebook_auth", FB.StandInAccessToken).Error.ErrorCode);

        game.Run("press MenuSettings.FacebookConnectDisconnect");
        Assert.True(game.Until(() => game.Active("FacebookLogoutObject")), game.Show());
        Assert.Equal(facebookId, Player.CurrentPlayer.FacebookStatus.ConnectedFacebookId);
        Assert.Equal(Player.CurrentPlayer.CurrentPlayer.PlayerId, Status("facebook_auth", FB.StandInAccessToken).ResponseObject.CurrentPlayer.PlayerId);
        // Reconnecting ties the Facebook id to this player on the server but keeps BASIC as the
        // saved login type.
        Assert.Equal(CredentialsManager.LoginType.BASIC, CredentialsManager.GetSavedLoginType());

        // Another player connecting the same Facebook user is told the server's reason.
        game = new GameHarness().SignIn();
        FacebookUser(facebookId);
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        game.Run("press MenuSettings.FacebookConnectDisconnect");
        Assert.True(game.UntilShown("dialog DialogError: This Facebook account is connected to another player."), game.Show());
    }

    [Fact]
    public void J7_AccountSaveRenamesOnTheServerAndInTheSavedLogin()
    {
        GameHarness game = new GameHarness().SignIn();
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        // The space in "no way" is rejected by the local check before anything is sent.
        game.Run("set MenuSettings.AccountUsername no way", "press MenuSettings.AccountButtonSave");
        Assert.Contains("dialog DialogError: Username contains invalid characters.", game.Show());

        string name = NewName("Ren");
        game.Run("press DialogError.PositiveActionPressed", "set MenuSettings.AccountUsername " + name,
            "set MenuSettings.AccountEmail " + name + "@mail.example", "press MenuSettings.AccountButtonSave");
        Assert.True(game.UntilShown("You did it!"), game.Show());
        // A rename must reach both the saved BASIC username and the server record. The server is
        // queried with the new name and the device id, so the password is left unchanged.
        Assert.Equal(name, PlayerPrefs.GetString("credentials_basic_username"));
        WebPlayer player = Status("Authorization", Basic(name, EngineHost.DeviceId)).ResponseObject.CurrentPlayer;
        Assert.Equal(name, player.DisplayName);
        Assert.Equal(name + "@mail.example", player.Email);
    }

    [Fact]
    public void J8_PasswordSaveIsTheSavedLoginAndTheNextStartSignsInWithIt()
    {
        GameHarness game = new GameHarness().SignIn();
        string name = Player.CurrentPlayer.CurrentPlayer.DisplayName;
        game.Run("press ButtonSettings/SceneLoader.LoadForward");
        Assert.True(game.UntilShown("scene: SETTINGS"));
        game.Run("set MenuSettings.PasswordNewPassword pw3", "set MenuSettings.PasswordConfirmNewPassword pw3", "press MenuSettings.PasswordButtonSave");
        Assert.True(game.UntilShown("You did it!"), game.Show());
        Assert.Equal("pw3", PlayerPrefs.GetString("credentials_basic_password"));
        Assert.Equal(Basic(name, "pw3"), WebCredentialsManager.GetCredentialsHeader().Second);
        // The old device-id password must now be refused with 401. The following relaunch signs in
        // only because the saved password was replaced.
        Assert.Equal(401, Status("Authorization", Basic(name, EngineHost.DeviceId)).Error.ErrorCode);

        game.Launch();
        Assert.True(game.UntilShown("Their Turn"), game.Show());
        Assert.Equal(name, Player.CurrentPlayer.CurrentPlayer.DisplayName);
    }

    [Fact]
    public void UsernameValidatorChecksEmptinessLengthAndCharactersInThatOrder()
    {
        GameHarness.ResetStatics();
        string message;
        // The messages show the order of the checks. Null is reported as empty. "a!" is both short
        // and holds an invalid character, yet it gets the length message, so length is checked
        // before characters. 51 characters fail and the 50-character case below passes, which
        // fixes the upper limit.
        Assert.False(UsernameValidator.IsUserNameValid(null, out message));
        Assert.Equal("Username cannot be empty.", message);
        Assert.False(UsernameValidator.IsUserNameValid("a!", out message));
        Assert.Equal("Username is too short.", message);
        Assert.False(UsernameValidator.IsUserNameValid(new string('a', 51), out message));
        Assert.Equal("Username is too long.", message);
        // The rejected inputs include a leading underscore, a space, a trailing hyphen, two
        // separators in a row and a non-ASCII letter. The accepted ones show that separators may
        // sit between letters and that a name may start with a digit.
        foreach (string bad in new[] { "_abc", "ab c", "abc-", "ab-_", "ab._", "abé" })
        {
            Assert.False(UsernameValidator.IsUserNameValid(bad, out message), bad);
            Assert.Equal("Username contains invalid characters.", message);
        }
        foreach (string good in new[] { "abc", "ab_", "a.b-c_d", "9lives", new string('a', 50) })
        {
            Assert.True(UsernameValidator.IsUserNameValid(good, out message), good);
        }
    }

    [Fact]
    public void WebCredentialsPreferBasicClearOnNullAndEncodeLatin1()
    {
        // The credentials are static, so both kinds are cleared at the start and again at the end.
        // A null pair with no Facebook token gives a null header.
        WebCredentialsManager.SetCredentials(null, null);
        WebCredentialsManager.SetFacebook(null);
        Assert.Null(WebCredentialsManager.GetCredentialsHeader());

        // An empty Facebook token still yields the facebook_auth header. Once a name and password
        // are set, Basic wins over Facebook.
        WebCredentialsManager.SetFacebook("");
        Assert.Equal("facebook_auth", WebCredentialsManager.GetCredentialsHeader().First);
        WebCredentialsManager.SetCredentials("a", "b");
        Assert.Equal("Authorization", WebCredentialsManager.GetCredentialsHeader().First);
        Assert.Equal("Basic YTpi", WebCredentialsManager.GetCredentialsHeader().Second);
        // An empty password makes the Basic pair count as unset, so the Facebook header is used
        // again.
        WebCredentialsManager.SetCredentials("é", "");
        Assert.Equal("facebook_auth", WebCredentialsManager.GetCredentialsHeader().First);
        // The expected value pins the Latin-1 encoding that the test name states for the non-ASCII
        // name.
        WebCredentialsManager.SetCredentials("é", "x");
        Assert.Equal("Basic 6Tp4", WebCredentialsManager.GetCredentialsHeader().Second);
        WebCredentialsManager.SetCredentials(null, null);
        WebCredentialsManager.SetFacebook(null);
    }

    [Fact]
    public void SavedLoginTypeDecidesHowCredentialsAreSetAtStart()
    {
        EngineHost.Reset();
        GameHarness.ResetStatics();
        FB.Logout();
        // ok and got start as true and BASIC. The first assertion therefore passes only if the
        // callback actually ran and reported failure with NONE.
        CredentialsManager.LoginType got = CredentialsManager.LoginType.BASIC;
        bool ok = true;
        Action<bool, CredentialsManager.LoginType> result = (s, t) => { ok = s; got = t; };

        CredentialsManager.TryUseSavedCredentials(result);
        Assert.Equal((false, CredentialsManager.LoginType.NONE), (ok, got));

        CredentialsManager.SetSavedLoginType(CredentialsManager.LoginType.BASIC);
        CredentialsManager.TryUseSavedCredentials(result);
        Assert.Equal((false, CredentialsManager.LoginType.BASIC), (ok, got));

        // TrySetCredentials saves the name and password. Clearing the live header then proves that
        // TryUseSavedCredentials rebuilds it from the saved values.
        CredentialsManager.TrySetCredentials("abc", "pw", result);
        WebCredentialsManager.SetCredentials(null, null);
        CredentialsManager.TryUseSavedCredentials(result);
        Assert.Equal((true, CredentialsManager.LoginType.BASIC), (ok, got));
        Assert.Equal(Basic("abc", "pw"), WebCredentialsManager.GetCredentialsHeader().Second);

        CredentialsManager.SetSavedLoginType(CredentialsManager.LoginType.FACEBOOK);
        CredentialsManager.TryUseSavedCredentials(result);
        // The Facebook path reports its result only after a frame runs, so the assertion must come
        // after EngineHost.Frame.
        EngineHost.Frame();
        Assert.Equal((true, CredentialsManager.LoginType.FACEBOOK), (ok, got));
        Assert.Equal("facebook_auth", WebCredentialsManager.GetCredentialsHeader().First);
        Assert.Equal(FB.StandInAccessToken, WebCredentialsManager.GetCredentialsHeader().Second);

        // A new name under a Facebook login is saved but does not become the Basic header.
        CredentialsManager.TrySetUsername("other", result);
        Assert.Equal("other", PlayerPrefs.GetString("credentials_basic_username"));
        Assert.Equal("facebook_auth", WebCredentialsManager.GetCredentialsHeader().First);
        WebCredentialsManager.SetFacebook(null);
    }

    [Fact]
    public void ResponseHasErrorForAnExceptionANullReplyOrAnErrorInTheWrapper()
    {
        string message;
        // With no exception and a value present there is no error and no message. An exception
        // counts as an error but leaves the message null. A null wrapper gets the network error
        // text, and an error inside the wrapper passes on the server's own message.
        Assert.False(new WebWrapper<int>(3).ResponseHasError(null, out message));
        Assert.Null(message);
        Assert.True(new WebWrapper<int>(3).ResponseHasError(new Exception("401 Unauthorized"), out message));
        Assert.Null(message);
        Assert.True(WebErrorHandler.ResponseHasError<int>(null, null, out message));
        Assert.Equal(ConstantText.DIALOG_ERROR_NETWORK, message);
        Assert.True(new WebWrapper<int>(new WebError(409, "taken"), 0).ResponseHasError(null, out message));
        Assert.Equal("taken", message);
    }
}
