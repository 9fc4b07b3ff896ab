/*
 * A help screen that opens either as a scene on the stack or over a running game, chosen by the
 * static FromGame flag set before it opens.
 */
using Storm.Jacks.Common.Entities.Webservices.User;
using Storm.Jacks.Logging;
using UnityEngine;

public class MenuHelp : Menu
{
    public static bool FromGame = false;

    public static GameObject ObjectToReEnable;

    [SerializeField]
    private GameObject TutorialButton;

    [SerializeField]
    private GameObject TopLevel;

    protected override void Start()
    {
        if (FromGame)
        {
            TutorialButton.SetActive(false);
        }
        else
        {
            TutorialButton.SetActive(true);
        }
        base.Start();
    }

    public void BackPressed()
    {
        // When opened over a game, Back restores ObjectToReEnable and destroys TopLevel instead of
        // popping a scene.
        if (FromGame)
        {
            ObjectToReEnable.SetActive(true);
            UnityEngine.Object.Destroy(TopLevel);
        }
        else
        {
            SceneStack.PopScene(true);
        }
    }

    void Destroy()
    {
        FromGame = false;
    }

    void OnDisable()
    {
        // Resetting the flag here makes the next opening use the scene-stack path unless FromGame
        // is set again.
        FromGame = false;
    }

    public void TutorialPressed()
    {
        GameplayLoader.LoadGame(Level.GameModeType.TUTORIAL, null);
    }
}
