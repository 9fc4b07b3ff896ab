// A stand-in for the game's server, not the real server: the account routes (Facebook sign-in and
// linking, account and password changes) of src/WebServices.cs's User category.
using System;
using System.Linq;
using Storm.Jacks.Common.Entities.Webservice.User;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.User;
using Storm.Jacks.Common.Utilities;
using Texts = Storm.Jacks.Common.Entities.ConstantText;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        partial void AddAccountRoutes()
        {
            routes["User.CheckFacebookAttached"] = (false, CheckFacebookAttached);
            routes["User.RegisterFacebook"] = (false, RegisterFacebook);
            routes["User.ConnectFacebook"] = (true, ConnectFacebook);
            routes["User.DisconnectFacebook"] = (true, DisconnectFacebook);
            routes["User.UpdateAccount"] = (true, UpdateAccount);
            routes["User.UpdatePassword"] = (true, UpdatePassword);
        }

        private const string FacebookRefused = "Facebook did not accept this sign-in.";

        /// <summary>
        /// The Facebook user a token belongs to, which the server would ask Facebook for: the
        /// sign-in stand-in's user (FB.StandInUserId) for its token; null for any other token.
        /// </summary>
        private static string FacebookUserOf(string token)
        {
            return !string.IsNullOrEmpty(token) && token == FB.StandInAccessToken ? FB.StandInUserId : null;
        }

        private Account FacebookAccount(string facebookId)
        {
            return state.Accounts.FirstOrDefault(a => a.FacebookId == facebookId);
        }

        /// <summary>
        /// Ties the Facebook user and the token the client now sends as facebook_auth to the account.
        /// </summary>
        private static void AttachFacebook(Account account, string facebookId, string token)
        {
            account.FacebookId = facebookId;
            account.FacebookToken = token;
        }

        /// <summary>
        /// Body {FacebookAccessToken}. Whether the token's Facebook user has an account; if so the
        /// account takes this token, so the client's facebook_auth header names it.
        /// </summary>
        private object CheckFacebookAttached(Call call)
        {
            string token = call.Read<WebUserFacebookCheckAttachedRequest>()?.FacebookAccessToken;
            string facebookId = FacebookUserOf(token);
            if (facebookId == null)
            {
                return Fail(400, FacebookRefused);
            }

            Account account = FacebookAccount(facebookId);
            if (account != null)
            {
                AttachFacebook(account, facebookId, token);
            }

            return Ok(new WebUserFacebookCheckAttachedResponse { FacebookAlreadyConnectedToAccount = account != null });
        }

        /// <summary>
        /// Body WebUserFacebookRegisterRequest (the client sends only FacebookAuthToken). A new
        /// Facebook-only account (no password) named "PlayerNNNN"; an attached user gets its own
        /// account. Reply: the status.
        /// </summary>
        private object RegisterFacebook(Call call)
        {
            string token = call.Read<WebUserFacebookRegisterRequest>()?.FacebookAuthToken;
            string facebookId = FacebookUserOf(token);
            if (facebookId == null)
            {
                return Fail(400, FacebookRefused);
            }

            Account account = FacebookAccount(facebookId) ?? CreateAccount(NewDisplayName(), null, null, null);
            AttachFacebook(account, facebookId, token);
            return Ok(BuildStatus(account));
        }

        /// <summary>
        /// Body {FacebookAccessToken}. Links the token's Facebook user to the signed-in player,
        /// unless another account has it. Reply: the player id.
        /// </summary>
        private object ConnectFacebook(Call call)
        {
            string token = call.Read<WebUserFacebookConnectRequest>()?.FacebookAccessToken;
            string facebookId = FacebookUserOf(token);
            if (facebookId == null)
            {
                return Fail(400, FacebookRefused);
            }

            Account other = FacebookAccount(facebookId);
            if (other != null && other != call.Player)
            {
                return Fail(409, "This Facebook account is connected to another player.");
            }

            AttachFacebook(call.Player, facebookId, token);
            return Ok(call.Player.PlayerId);
        }

        /// <summary>
        /// Body {FacebookAccessToken}. Unlinks Facebook; refused while the account has no password,
        /// as it could not sign in again. Reply: the player id.
        /// </summary>
        private object DisconnectFacebook(Call call)
        {
            if (call.Player.Password == null)
            {
                return Fail(400, ConstantText.DIALOG_ERROR_FACEBOOK_LOGOUT_PASSWORD_NOT_SET);
            }

            AttachFacebook(call.Player, null, null);
            return Ok(call.Player.PlayerId);
        }

        /// <summary>
        /// Body WebUserUpdateAccountRequest. A valid name not held by another player, and an e-mail
        /// (may be empty) not held by another player. Reply: Success.
        /// </summary>
        private object UpdateAccount(Call call)
        {
            WebUserUpdateAccountRequest request = call.Read<WebUserUpdateAccountRequest>() ?? new WebUserUpdateAccountRequest();
            string message;
            if (!UsernameValidator.IsUserNameValid(request.DisplayName, out message))
            {
                return Fail(400, message);
            }

            Account named = FindByName(request.DisplayName);
            if (named != null && named != call.Player)
            {
                return Fail(409, Texts.DIALOG_ERROR_DISPLAY_NAME_TAKEN);
            }

            string email = string.IsNullOrEmpty(request.Email) ? null : request.Email;
            if (email != null)
            {
                if (!email.Contains('@'))
                {
                    return Fail(400, Texts.DIALOG_ERROR_INVALID_EMAIL);
                }

                if (state.Accounts.Any(a => a != call.Player && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
                {
                    return Fail(409, Texts.DIALOG_ERROR_EMAIL_TAKEN);
                }
            }

            call.Player.DisplayName = request.DisplayName;
            call.Player.Email = email;
            return Ok(new WebUserUpdateAccountResponse { Success = true });
        }

        /// <summary>
        /// Body WebUserUpdatePasswordRequest. The account's password from now on (no longer the
        /// device's default one). Reply: Success.
        /// </summary>
        private object UpdatePassword(Call call)
        {
            string password = call.Read<WebUserUpdatePasswordRequest>()?.NewPassword;
            if (string.IsNullOrEmpty(password))
            {
                return Fail(400, "Password cannot be empty.");
            }

            call.Player.Password = password;
            call.Player.DefaultPassword = false;
            return Ok(new WebSuccessFailure(true));
        }
    }
}
