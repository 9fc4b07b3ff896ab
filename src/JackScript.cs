/*
 * Collects a tapped jack and returns it to the level's spawn pool, but only while the level's
 * CanPickUpJacks flag is true; otherwise the tap is only logged.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class JackScript : MonoBehaviour
{
    void OnPress()
    {
        Storm.Jacks.Logging.LoggingUtils.Log("on press");
        HandleClick();
    }

    public void HandleClick()
    {
        if (Level.getInstance().CanPickUpJacks)
        {
            Storm.Jacks.Logging.LoggingUtils.Log("Clicked jack, collecting");
            Level.getInstance().CollectJack();
            Level.getInstance().LevelSpawnPool.Despawn(transform);   
        }
        else
        {
            Storm.Jacks.Logging.LoggingUtils.Log("Clicked jack, but not allowed to pick up");
        }
    }
}
