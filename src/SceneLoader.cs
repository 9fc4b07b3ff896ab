/*
 * Exposes SceneToLoad as a forward push onto the scene stack, plus a plain back step.
 */
using UnityEngine;

using static Constants;

public class SceneLoader : MonoBehaviour
{

	[SerializeField]
	public SceneIdentifier SceneToLoad;

	public void LoadForward() {
        SceneStack.PushScene(SceneToLoad, true);
	}

	public void LoadPrevious() {
        SceneStack.PopScene();
	}


}
