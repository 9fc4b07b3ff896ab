/*
 * Loads a scene by index, either directly or by first loading the loading scene, whose Start then
 * loads the stored index asynchronously.
 */
using Storm.Jacks.Logging;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    private AsyncOperation loadLevelOp;

    /// <summary>
    /// Static so the target index survives the change to the loading scene.
    /// </summary>
    private static int levelId;

    void Start()
    {
        Application.LoadLevelAsync(levelId);
    }

    public static void LoadLevel(int _levelId, bool _showLoadingScreen = false)
    {
        UIUtils.StopActivityIndicator(false);
        levelId = _levelId;
        if (_showLoadingScreen)
        {
            Application.LoadLevel((int)Constants.SceneIdentifier.LOADING_SCREEN);
        }
        else
        {
            Application.LoadLevel(_levelId);
        }
    }
}
