/*
 * Routes each way of starting or configuring a game to the selection scene. Every method stores
 * its request in exactly one of the four static request fields on MenuSceneSelection, clears the
 * other three, then pushes the selection scene onto SceneStack. Clearing the others means a
 * request left over from an earlier visit cannot remain beside the new one.
 */
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservice.Game;

public static class CreateGameHelper
{
    public static void CreateGame(WebCreateGameRequest createGameRequest)
    {
        MenuSceneSelection.createGameRequest = createGameRequest;
        MenuSceneSelection.createGameRematchRequest = null;
        MenuSceneSelection.createGameRandomRequest = null;
        MenuSceneSelection.updateLevelRequest = null;

        pushScene();
    }

    public static void CreateGame(WebCreateGameRematchRequest createGameRequest)
    {
        MenuSceneSelection.createGameRequest = null;
        MenuSceneSelection.createGameRematchRequest = createGameRequest;
        MenuSceneSelection.createGameRandomRequest = null;
        MenuSceneSelection.updateLevelRequest = null;

        pushScene();
    }

    public static void CreateGame(WebCreateGameRandomRequest createGameRequest)
    {
        MenuSceneSelection.createGameRequest = null;
        MenuSceneSelection.createGameRematchRequest = null;
        MenuSceneSelection.createGameRandomRequest = createGameRequest;
        MenuSceneSelection.updateLevelRequest = null;

        pushScene();
    }

    public static void SelectLevel(WebUpdateLevelForGameRequest updateLevelRequest)
    {
        MenuSceneSelection.createGameRequest = null;
        MenuSceneSelection.createGameRematchRequest = null;
        MenuSceneSelection.createGameRandomRequest = null;
        MenuSceneSelection.updateLevelRequest = updateLevelRequest;

        pushScene();
    }

    /// <summary>
    /// Called last in every method, so all four fields are already in place when the scene is
    /// pushed.
    /// </summary>
    private static void pushScene()
    {
        SceneStack.PushScene(Constants.SceneIdentifier.SCENE_SELECTION);
    }
}
