using UnityEngine;

public static class TimeUtils
{
    public static void AdjustTimeScale( float desiredTimeScale = 1.0f, bool AdjustPhysics = true ) {
        Time.timeScale = desiredTimeScale;
        if ( AdjustPhysics ) {
            // Example: timeScale 0.5 gives fixedDeltaTime 0.01, which keeps 50 physics steps per
            // game-time second.
            Time.fixedDeltaTime = Constants.FixedDeltaTime * Time.timeScale; //Time.fixedDeltaTime stores how many "real" seconds should pass between Physics Timesteps. We use this to adjust the physics during timepauses or timewarps.
        }
    }
}
