/*
 * On click, grows the selection object to 1.6 times its size over 0.1 seconds, then slides it to
 * this object's local position over 0.3 seconds.
 */
using UnityEngine;

public class GUIModifierClickScript : MonoBehaviour {

	[SerializeField]
	private GameObject SelectionObject;
	
	
	public void OnClick() {
		
		TweenScale tween = TweenScale.Begin(SelectionObject, 0.1f, new Vector3(1.6f, 1.6f, 1f));
		// Set replaces earlier handlers, so repeated clicks don't stack callbacks.
		EventDelegate.Set(tween.onFinished, OnScaleFinishedHandler);
	}
	
	private void OnScaleFinishedHandler() {
		TweenPosition tPos = TweenPosition.Begin(SelectionObject, 0.3f, transform.localPosition);
		EventDelegate.Set(tPos.onFinished, OnTweenFinishedHandler);
	}
	
	private void OnTweenFinishedHandler() {
	}
	
	
}
