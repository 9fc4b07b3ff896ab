/*
 * Flags when a Ball-tagged collider is inside this trigger, counting entry only once the level
 * reports BallBouncedOnce, and tints the reticle green or red to match.
 */
using Storm.Jacks.Logging;
using UnityEngine;

public class BallCatchColliderNotifications : MonoBehaviour
{
	public void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Ball" && Level.getInstance ().LevelState == Level.GameState.BallBouncedOnce) {
			LoggingUtils.Log ("Entered collision");
			BallInRange = true;
			BallCatchReticle.color = Color.green;
		}
	}

	public void OnTriggerExit(Collider other){
		if (other.gameObject.tag == "Ball") {
			LoggingUtils.Log ("Exited collision");
			BallInRange = false;
			BallCatchReticle.color = Color.red;
		}
	}

	/// <summary>
	/// Static, so every instance shares one flag; exit clears it whatever the level state.
	/// </summary>
	public static bool BallInRange = false;

	[SerializeField] UISprite BallCatchReticle;
}
