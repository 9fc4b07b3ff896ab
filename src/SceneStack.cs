using System.Collections.Generic;

/// <summary>
/// The stack of screens the player went through; Back pops it. Scenes are loaded by build index
/// (Constants.SceneIdentifier values) through LoadingScreen.LoadLevel.
/// </summary>
public static class SceneStack
{
    private static readonly List<int> sScenes = new List<int>();

    /// <summary>
    /// Puts the scene on top. With load false the scene is only recorded (the caller is already in
    /// it, or a load follows); showLoadingScreen goes through the loading screen first.
    /// </summary>
    public static void PushScene(Constants.SceneIdentifier scene, bool load = true, bool showLoadingScreen = false)
    {
        PushScene((int)scene, load, showLoadingScreen);
    }

    public static void PushScene(int sceneId, bool load = true, bool showLoadingScreen = false)
    {
        sScenes.Add(sceneId);
        if (load)
        {
            LoadingScreen.LoadLevel(sceneId, showLoadingScreen);
        }
    }

    /// <summary>
    /// Goes back one scene. The first scene is never popped.
    /// </summary>
    public static void PopScene(bool load = true)
    {
        if (sScenes.Count <= 1)
        {
            return;
        }
        sScenes.RemoveAt(sScenes.Count - 1);
        LoadTop(load);
    }

    /// <summary>
    /// Goes back to the first scene pushed.
    /// </summary>
    public static void PopToFirst(bool load = true)
    {
        if (sScenes.Count > 1)
        {
            sScenes.RemoveRange(1, sScenes.Count - 1);
        }
        LoadTop(load);
    }

    public static void PopAll()
    {
        sScenes.Clear();
    }

    private static void LoadTop(bool load)
    {
        if (load && sScenes.Count > 0)
        {
            LoadingScreen.LoadLevel(sScenes[sScenes.Count - 1]);
        }
    }
}
