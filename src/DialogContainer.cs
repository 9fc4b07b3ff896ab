using UnityEngine;

/// <summary>
/// Holds all in game dialogs
/// </summary>
/// <remarks>
/// This implements a singleton pattern, which holds all the dialogs.
/// </remarks>
public class DialogContainer : MonoBehaviour
{
    private static DialogContainer sInstance;

    public static DialogContainer Instance
    {
        get { return sInstance; }
    }

    private void Awake()
    {
        // The first instance is kept across scene loads; any later copy is destroyed, so only one
        // holds the dialogs.
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (sInstance == this)
        {
            return;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the reference, so destroying a duplicate leaves the
        // live one in place.
        if (sInstance == this)
        {
            sInstance = null;
        }
    }
}
