// The stand-in for the sign-in scenes (LOGIN_CHOICE, LOGIN_REGISTRATION): what the code relies on
// and does not make itself.
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void RegisterAccountScenes()
        {
            Scene(Constants.SceneIdentifier.LOGIN_CHOICE, () =>
            {
                Add<MenuLoginChoice>();
                // The way to the registration screen for a new account.
                Loader("ButtonRegister", Constants.SceneIdentifier.LOGIN_REGISTRATION);
            });
            Scene(Constants.SceneIdentifier.LOGIN_REGISTRATION, () =>
            {
                MenuLoginRegistration menu = Add<MenuLoginRegistration>();
                Carry(menu, "DisplayNameInput", typeof(UIInput), typeof(UISprite), typeof(BoxCollider));
                Carry(menu, "EmailInput", typeof(UIInput), typeof(UISprite), typeof(BoxCollider));
                Loader("ButtonBack", Constants.SceneIdentifier.LOGIN_CHOICE);
            });
        }
    }
}
