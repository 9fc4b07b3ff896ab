// The stand-in for the scenes that start a game and show one (START_GAME, START_GAME_USERNAME,
// START_GAME_RECENT, SCENE_SELECTION, GAME_SUMMARY): what the code relies on and does not make
// itself.
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void RegisterGameScenes()
        {
            Scene(Constants.SceneIdentifier.START_GAME, () =>
            {
                Add<MenuStartGame>();
                Loader("ButtonUsername", Constants.SceneIdentifier.START_GAME_USERNAME);
                Loader("ButtonRecent", Constants.SceneIdentifier.START_GAME_RECENT);
            });
            Scene(Constants.SceneIdentifier.START_GAME_USERNAME, () => Add<MenuStartGameUsername>());
            Scene(Constants.SceneIdentifier.START_GAME_RECENT, () =>
            {
                MenuStartGameRecent menu = Add<MenuStartGameRecent>();
                Carry(menu, "ListGridRoot", typeof(UIGrid));
                Set(menu, "ListItemPrefab", Row("ListItemRecent", typeof(CellRecent)));
            });
            Scene(Constants.SceneIdentifier.SCENE_SELECTION, () => Add<MenuSceneSelection>());
            Scene(Constants.SceneIdentifier.GAME_SUMMARY, () =>
            {
                MenuGameSummary menu = Add<MenuGameSummary>();
                Carry(menu, "Table", typeof(UITable));
                Carry(menu, "MyWinnerSprite").SetActive(false);
                Carry(menu, "OtherWinnerSprite").SetActive(false);
                Carry(menu, "MyPlayerIcon", typeof(MeshRenderer));
                Carry(menu, "OtherPlayerIcon", typeof(MeshRenderer));
                Set(menu, "listCellSelfPrefab", Prefab("ChatSelf", typeof(UIWidget), typeof(CellChat)));
                Set(menu, "listCellOpponentPrefab", Prefab("ChatOpponent", typeof(UIWidget), typeof(CellChat)));
            });
        }

        /// <summary>
        /// The game list's row of a game: its round counters are labels (the code reads them with
        /// GetComponent).
        /// </summary>
        private static GameObject ActiveGameRow()
        {
            GameObject row = Row("ListItemActive", typeof(CellGameActive));
            CellGameActive cell = row.GetComponent<CellGameActive>();
            if (Field(cell, "SelfRound").GetValue(cell) == null)
            {
                Carry(cell, "SelfRound", typeof(UILabel));
                Carry(cell, "OpponentRound", typeof(UILabel));
                // The opponent's jack shows its skin (TextureLoader sets the renderer's material).
                Carry(cell, "OpponentJackMesh", typeof(MeshRenderer));
            }
            return row;
        }
    }
}
