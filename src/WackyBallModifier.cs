/*
 * Makes the ball bounce unpredictably after a catch event. PerformCatchEvent fires once per
 * instance: it saves the ball, catch area and camera, measures the visible height range and the
 * top of the catch area, and picks one to three bounces. Update then runs a state machine. INITIAL
 * kicks the ball up if it is already at or below the catch area. FALLING picks a random height and
 * kicks the ball up when it drops below that height. RISING waits for the peak, pushes the ball
 * down, and then either schedules another bounce or stops.
 */
using Storm.Jacks.Modifiers;
using UnityEngine;
using System.Linq;
using System;
using Storm.Jacks.Common.Modifiers;
using Storm.Jacks.Logging;

public class WackyBallModifier : Modifier
{
    private const int MIN_BOUNCES = 1;
    /// <summary>
    /// UnityEngine.Random.Range with ints excludes its maximum, so the call adds one to make 3
    /// reachable.
    /// </summary>
    private const int MAX_BOUNCES = 3;

    private enum WackyState 
    {
        NONE = 0,
        INITIAL = 1,
        RISING = 2,
        FALLING = 3
    }

    public override string Name
    {
        get { return "Wacky Ball"; }
    }

    public override short Cost
    {
        get { return 80; }
    }

    public override ModifierType ModType
    {
        get { return ModifierType.wacky_ball; }
    }

    private WackyState CurrentState;
    private GameObject BallObject;
    private GameObject CatchObject;
    private Camera BallCamera;
    private int BouncesToDo;

    private float CameraTop;
    private float CameraBottom;
    private float TopOfCatchArea;

    /// <summary>
    /// -1 marks the target height as not chosen and the last height as not sampled.
    /// </summary>
    private float PositionToBounceNext = -1;
    private float LastBallPosition = -1;

    public override void PerformCatchEvent(MonoBehaviour behaviour, GameObject ballObject, GameObject catchObject, Camera ballCamera)
    {
        if (!Enabled)
        {
            return;
        }

        // Switching off here limits the effect to the first catch event this instance sees.
        Enabled = false;

        LoggingUtils.Log("Balled bounced. Wacky time");
        BallObject = ballObject;
        CatchObject = catchObject;
        BallCamera = ballCamera;

        CameraTop = FindCameraTop(BallObject, BallCamera);
        CameraBottom = FindCameraBottom(BallObject, BallCamera);
        TopOfCatchArea = FindTopOfObject(CatchObject);
        
        BouncesToDo = UnityEngine.Random.Range(MIN_BOUNCES, MAX_BOUNCES + 1);

        PositionToBounceNext = -1;
        LastBallPosition = -1;
        CurrentState = WackyState.INITIAL;
    }

    /// <summary>
    /// Before any catch, CurrentState is NONE, and the switch does nothing.
    /// </summary>
    public override void Update()
    {
        // If the game ends, no sense in doing anything else.
        if (Level.getInstance().LevelState == Level.GameState.GameEnded)
        {
            CurrentState = WackyState.NONE;
            return;
        }

        switch(CurrentState)
        {
            // First time through.
            case WackyState.INITIAL:
                {
                    float ballBottom = FindBottomOfObject(BallObject);
                    // This first kick does not use up one of BouncesToDo.
                    if (ballBottom <= TopOfCatchArea)
                    {
                        // Cancels the current velocity before the upward push, so the bounce
                        // height depends only on the random force.
                        Vector3 undoVelocity = ForceToUndoVelocity(BallObject);
                        BallObject.rigidbody.AddForce(undoVelocity, ForceMode.Impulse);

                        BallObject.rigidbody.AddForce(Vector3.up * UnityEngine.Random.Range(300f, 350f));

                        LastBallPosition = -1;
                        CurrentState = WackyState.RISING;
                    }
                    else
                    {
                        CurrentState = WackyState.FALLING;
                    }
                }
                break;
            // possibility of going to the falling state.
            case WackyState.FALLING:
                {
                    float ballBottom = FindBottomOfObject(BallObject);
                    // Example: with CameraBottom 0 and CameraTop 10, the camera cap is 9. With the
                    // ball bottom at 6 and the catch top at 2, the catch cap is 2 + 4 × 0.75 = 5,
                    // so the target falls between 2 and 5.
                    if (PositionToBounceNext == -1)
                    {
                        float cameraRange = CameraTop - CameraBottom;
                        float cameraMaxHeight = cameraRange * 0.9f + CameraBottom;

                        // Cap the bounce height. Always need to bounce higher than the catch area so you can reach it.
                        float catchAreaRange = ballBottom - TopOfCatchArea;
                        float catchAreaMaxHeight = (catchAreaRange * 0.75f) + TopOfCatchArea;

                        PositionToBounceNext = UnityEngine.Random.Range(TopOfCatchArea, Mathf.Min(catchAreaMaxHeight, cameraMaxHeight));
                    }
                    else if (ballBottom < PositionToBounceNext)
                    {
                        Vector3 undoVelocity = ForceToUndoVelocity(BallObject);
                        BallObject.rigidbody.AddForce(undoVelocity, ForceMode.Impulse);

                        BallObject.rigidbody.AddForce(Vector3.up * UnityEngine.Random.Range(250f, 300f));

                        PositionToBounceNext = -1;
                        LastBallPosition = -1;

                        BouncesToDo--;

                        CurrentState = WackyState.RISING;
                    }
                }
                break;
            // going to check if we've peaked.
            case WackyState.RISING:
                {
                    float ballBottom = FindBottomOfObject(BallObject);


                    // The ball has peaked once its bottom is lower than in the previous update;
                    // the first update after a bounce only records the height.
                    if (LastBallPosition == -1)
                    {
                        LastBallPosition = ballBottom;
                    }
                    else if (ballBottom < LastBallPosition)
                    {
                        BallObject.rigidbody.AddForce(Vector3.down * UnityEngine.Random.Range(150f, 250f));

                        // When bounces remain, FALLING picks a fresh target on its next run;
                        // otherwise NONE leaves the ball alone.
                        if (BouncesToDo > 0)
                        {
                            PositionToBounceNext = -1;
                            CurrentState = WackyState.FALLING;
                        }
                        else
                        {
                            CurrentState = WackyState.NONE;
                        }
                    }
                    else
                    {
                        LastBallPosition = ballBottom;
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// An impulse of minus mass times velocity stops the body; mass 2 and velocity (0, -3, 0) give
    /// (0, 6, 0).
    /// </summary>
    Vector3 ForceToUndoVelocity(GameObject obj)
    {
        return -(obj.rigidbody.mass * obj.rigidbody.velocity);
    }

    /// <summary>
    /// Projects the ball to the screen, moves to the bottom edge at the same x and depth, and
    /// converts back, giving the world y of the view's bottom at the ball's depth.
    /// </summary>
    float FindCameraBottom(GameObject ballObject, Camera ballCamera)
    {
        Vector3 ballPositionScreen = ballCamera.WorldToScreenPoint(ballObject.transform.position);
        Vector3 ballPositionWorld = ballCamera.ScreenToWorldPoint(new Vector3(ballPositionScreen.x, 0, ballPositionScreen.z));
        return ballPositionWorld.y;
    }

    float FindCameraTop(GameObject ballObject, Camera ballCamera)
    {
        Vector3 ballPositionScreen = ballCamera.WorldToScreenPoint(ballObject.transform.position);
        Vector3 ballPositionWorld = ballCamera.ScreenToWorldPoint(new Vector3(ballPositionScreen.x, Screen.height, ballPositionScreen.z));
        return ballPositionWorld.y;
    }

    float FindTopOfObject(GameObject obj)
    {
       var bounds = GetBoundsForObject(obj);
       return bounds.Value.max.y;
    }
    
    float FindBottomOfObject(GameObject obj)
    {
        var bounds = GetBoundsForObject(obj);
        return bounds.Value.min.y;
    }

    /// <summary>
    /// Merges the bounds of every Renderer on the object and its children; GetComponentsInChildren
    /// includes the object's own renderer, so adding it again leaves the result unchanged. With no
    /// renderer the result is null, and Value then throws in the callers.
    /// </summary>
    static Bounds? GetBoundsForObject(GameObject obj)
    {
        Bounds? toReturn = new Bounds? ();

        foreach(Renderer renderer in obj.GetComponentsInChildren<Renderer>())
        {
            if (toReturn == null || !toReturn.HasValue)
            {
                toReturn = new Bounds(renderer.bounds.center, renderer.bounds.size);
            }
            else
            {
                Bounds combined = toReturn.Value;
                combined.Encapsulate(renderer.bounds);
                toReturn = combined;
            }
        }

        if (obj.renderer != null)
        {
            if (toReturn == null || !toReturn.HasValue)
            {
                toReturn = new Bounds(obj.renderer.bounds.center, obj.renderer.bounds.size);
            }
            else
            {
                Bounds combined = toReturn.Value;
                combined.Encapsulate(obj.renderer.bounds);
                toReturn = combined;
            }
        }

        return toReturn;
    }
}
