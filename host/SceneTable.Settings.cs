// The stand-in for the settings and help scenes (SETTINGS, HELP) and for the buttons that move
// between screens (SceneLoader objects): what the code relies on and does not make itself.
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void RegisterSettingsScenes()
        {
            Scene(Constants.SceneIdentifier.SETTINGS, () =>
            {
                Add<MenuSettings>();
                Loader("ButtonBack", Constants.SceneIdentifier.GAME_LIST);
            });
            Scene(Constants.SceneIdentifier.HELP, () =>
            {
                // The help screen's top object is the one the in-game help destroys when it closes.
                MenuHelp menu = Add<MenuHelp>();
                Set(menu, "TopLevel", menu.gameObject);
            });
        }

        /// <summary>
        /// The game list's buttons to the other screens.
        /// </summary>
        private static void AddGameListButtons()
        {
            Loader("ButtonStartGame", Constants.SceneIdentifier.START_GAME);
            Loader("ButtonStore", Constants.SceneIdentifier.STORE);
            Loader("ButtonAchievements", Constants.SceneIdentifier.ACHIEVEMENTS);
            Loader("ButtonSettings", Constants.SceneIdentifier.SETTINGS);
            Loader("ButtonHelp", Constants.SceneIdentifier.HELP);
        }

        /// <summary>
        /// A button that loads a scene (LoadForward) or goes back (LoadPrevious):
        /// press Name/SceneLoader.LoadForward.
        /// </summary>
        public static SceneLoader Loader(string name, Constants.SceneIdentifier scene)
        {
            SceneLoader loader = new GameObject(name).AddComponent<SceneLoader>();
            loader.SceneToLoad = scene;
            // A tap also clicks and is counted: press Name/UISoundTrigger.OnClick, Name/EventTriggerAnalytics.OnClick.
            loader.gameObject.AddComponent<UISoundTrigger>();
            loader.gameObject.AddComponent<EventTriggerAnalytics>();
            return loader;
        }
    }
}
