/*
 * Drives the tutorial as a state machine. It registers with the level as a tutorial listener, and
 * each event passed to EventTriggered may move CurrentTutorialState through the A, B and C steps
 * to TUTORIAL_DONE. Setting the state hides every step overlay and shows the one mapped to the new
 * state. BringItemsIntoFocus lifts the new step's highlighted widgets above others and restores
 * the previous step's depths. Alongside this it enables or disables the throw bar collider,
 * freezes and restores the time scale around jack collection and toggles the level's
 * CanPickUpJacks. ThrowFailed shows the retry step with the failure text.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialScript : MonoBehaviour, ITutorialState
{
    /// <summary>
    /// This is set in Awake, and a later instance overwrites it.
    /// </summary>
    private static TutorialScript sInstance;

    /// <summary>
    /// The declaration order follows the flow, but EventTriggered picks every transition by
    /// explicit state checks, never by stepping through the enum.
    /// </summary>
    public enum TutorialState
    {
        NOT_STARTED,
        A1,
        A2,
        A3,
        A4,
        B1,
        B2,
        B3,
        B4,
        B5,
        B6,
        C1,
        C2,
        C3,
        TUTORIAL_DONE
    }

    /// <summary>
    /// Saved depths of the currently focused widgets, by index. The next BringItemsIntoFocus
    /// restores from them, so they always belong to the last non-null focusItems passed in.
    /// </summary>
    private int[] focusItemsPreviousDepth;

    [SerializeField]
    private GameObject a1;
    [SerializeField]
    private UIWidget[] focusItemsA1;
    [SerializeField]
    private GameObject a2;
    [SerializeField]
    private UIWidget[] focusItemsA2;
    [SerializeField]
    private GameObject a3;
    [SerializeField]
    private GameObject a4;
    [SerializeField]
    private UIWidget[] focusItemsA4;
    [SerializeField]
    private GameObject b1;
    [SerializeField]
    private UIWidget[] focusItemsB1;
    [SerializeField]
    private GameObject b2;
    [SerializeField]
    private UIWidget[] focusItemsB2;
    [SerializeField]
    private GameObject b3;
    [SerializeField]
    private UIWidget[] focusItemsB3;
    [SerializeField]
    private GameObject b4;
    [SerializeField]
    private UIWidget[] focusItemsB4;
    [SerializeField]
    private GameObject b5;
    [SerializeField]
    private GameObject b6;
    [SerializeField]
    private UIWidget[] focusItemsB6;
    [SerializeField]
    private GameObject c1;
    [SerializeField]
    private UIWidget[] focusItemsC1;
    [SerializeField]
    private GameObject c2;
    [SerializeField]
    private UIWidget[] focusItemsC2;
    [SerializeField]
    private GameObject c3;
    [SerializeField]
    private UIWidget[] focusItemsC3;

    /// <summary>
    /// Retry step that ThrowFailed shows with the failure description.
    /// </summary>
    [SerializeField]
    private TutorialStepC1B c1b;

    /// <summary>
    /// Throwing is allowed only while this collider is enabled. It is off from Start until state
    /// A2.
    /// </summary>
    [SerializeField]
    private Collider ThrowBarCollider;

    public static TutorialScript Instance
    {
        get { return sInstance; }
    }

    /// <summary>
    /// Jacks still to collect in A3 or B5 before time resumes. It is reset to 4 whenever the ball
    /// reaches the top in A2, B4 or B5, and on a failed throw in B5.
    /// </summary>
    private int JacksToCollect = 4;

    private TutorialState currentTutorialState;
    public TutorialState CurrentTutorialState
    {
        get { return currentTutorialState; }
        // Every assignment hides all overlays and then shows the new state's overlay, skipping
        // null entries while hiding. NOT_STARTED and TUTORIAL_DONE have no overlay, so they leave
        // none visible. StepOverlays is built in Start, so setting the state before then fails.
        set
        {
            currentTutorialState = value;
            foreach (GameObject gO in StepOverlays.Values)
            {
                if (gO != null)
                    gO.SetActive(false);
            }
            if (StepOverlays.ContainsKey(value))
                StepOverlays[value].SetActive(true);
        }
    }

    void Awake()
    {
        sInstance = this;
    }

    private Dictionary<TutorialState, GameObject> StepOverlays;
    
    void Start()
    {
        // Registering with the level routes its events to EventTriggered. The throw bar starts
        // disabled.
        Level.getInstance().AddTutorialListener(this);
        StepOverlays = new Dictionary<TutorialState, GameObject>
            {{TutorialState.A1, a1},{TutorialState.A2, a2},{TutorialState.A3, a3},{TutorialState.A4, a4},
            {TutorialState.B1, b1},{TutorialState.B2, b2},{TutorialState.B3, b3},{TutorialState.B4, b4},{TutorialState.B5, b5},{TutorialState.B6, b6},
            {TutorialState.C1, c1},{TutorialState.C2, c2},{TutorialState.C3, c3}};
        DisableThrow();
    }

    /// <summary>
    /// First this restores previousFocusItems' depths by index from the saved array, so that
    /// argument must be the array focused last. Then it saves the new items' depths and lifts them
    /// to 500 upward: three items get 500, 501 and 502. A null focusItems leaves the old saved
    /// depths in place.
    /// </summary>
    private void BringItemsIntoFocus(UIWidget[] previousFocusItems, UIWidget[] focusItems)
    {
        if (previousFocusItems != null)
        {
            for (int a = 0; a < previousFocusItems.Length; a++)
            {
                UIWidget widget = previousFocusItems[a];
                widget.depth = focusItemsPreviousDepth[a];
            }
        }
        if (focusItems != null)
        {
            focusItemsPreviousDepth = new int[focusItems.Length];
            for (int a = 0; a < focusItems.Length; a++)
            {
                UIWidget widget = focusItems[a];
                focusItemsPreviousDepth[a] = widget.depth;
                widget.depth = 500 + a;
            }
        }
    }

    private void DisableThrow()
    {
        ThrowBarCollider.enabled = false;
    }

    private void EnableThrow()
    {
        ThrowBarCollider.enabled = true;
    }

    public void EventTriggered(TutorialEventEnum tutEvent)
    {
        Storm.Jacks.Logging.LoggingUtils.Log("EventTriggered: " + tutEvent);
        switch (tutEvent)
        {
            // A pick-up starts the tutorial at A1, or moves B6 to C1, which THROW_ABOUT_TO_BEGIN
            // also does.
            case TutorialEventEnum.PICK_UP_ANIMATION_BOTTOM:
                if (CurrentTutorialState == TutorialState.NOT_STARTED)
                {
                    CurrentTutorialState = TutorialState.A1;
                    BringItemsIntoFocus(null, focusItemsA1);
                }
                else if (CurrentTutorialState == TutorialState.B6)
                {
                    CurrentTutorialState = TutorialState.C1;
                    BringItemsIntoFocus(focusItemsB6, focusItemsC1);
                }
                break;
            // Reaching the power bar moves A1 to A2 or B3 to B4, and either move enables the
            // throw.
            case TutorialEventEnum.POWER_BAR_POSITION_REACHED:
                if (CurrentTutorialState == TutorialState.A1)
                {
                    CurrentTutorialState = TutorialState.A2;
                    BringItemsIntoFocus(focusItemsA1, focusItemsA2);
                    EnableThrow();
                }
                else if (CurrentTutorialState == TutorialState.B3)
                {
                    CurrentTutorialState = TutorialState.B4;
                    BringItemsIntoFocus(focusItemsB3, focusItemsB4);
                    EnableThrow();
                }
                break;
            // In A2 or B4 the throw has begun. Jack pickup is blocked and the step's overlay is
            // hidden directly, with no change of state.
            case TutorialEventEnum.PLAY_STARTED:
                if (CurrentTutorialState == TutorialState.A2)
                {
                    Level.getInstance().CanPickUpJacks = false;
                    a2.SetActive(false);
                }
                else if (CurrentTutorialState == TutorialState.B4)
                {
                    Level.getInstance().CanPickUpJacks = false;
                    b4.SetActive(false);
                }
                break;
            // A3 goes to A4 and B5 goes to B6. BALL_BELOW_CIRCLE makes the same moves, so
            // whichever event arrives first advances the state.
            case TutorialEventEnum.BALL_ENTERED_CIRCLE:
                if (CurrentTutorialState == TutorialState.A3)
                {
                    CurrentTutorialState = TutorialState.A4;
                    BringItemsIntoFocus(null, focusItemsA4);
                }
                else if (CurrentTutorialState == TutorialState.B5)
                {
                    CurrentTutorialState = TutorialState.B6;
                    BringItemsIntoFocus(null, focusItemsB6);
                }
                break;
            // A4 goes to B1 and the throw is disabled again.
            case TutorialEventEnum.PREPARE_DIALOG_SHOWN:
                if (CurrentTutorialState == TutorialState.A4)
                {
                    CurrentTutorialState = TutorialState.B1;
                    BringItemsIntoFocus(focusItemsA4, focusItemsB1);
                    DisableThrow();
                }
                break;
            case TutorialEventEnum.STEP_CONTINUED_PRESSED:
                //when Continue button on info dialog is pressed
                if (CurrentTutorialState == TutorialState.B1)
                {
                    // B1 goes to B2. In B5 and A3, Continue allows jack pickup again, and in C1 it
                    // enables the throw. In A1 it counts as reaching the power bar, moving to A2
                    // through a recursive call.
                    CurrentTutorialState = TutorialState.B2;
                    BringItemsIntoFocus(focusItemsB1, focusItemsB2);
                }
                else if (CurrentTutorialState == TutorialState.B5)
                    Level.getInstance().CanPickUpJacks = true;
                else if (CurrentTutorialState == TutorialState.A3)
                    Level.getInstance().CanPickUpJacks = true;
                else if (CurrentTutorialState == TutorialState.C1)
                    EnableThrow();
                else if (CurrentTutorialState == TutorialState.A1)
                    EventTriggered(TutorialEventEnum.POWER_BAR_POSITION_REACHED);
                break;
            case TutorialEventEnum.FREE_CATCH_SELECTED:
                //when game type has been selected
                if (CurrentTutorialState == TutorialState.B2)
                {
                    CurrentTutorialState = TutorialState.B3;
                    BringItemsIntoFocus(focusItemsB2, focusItemsB3);
                }
                break;
            case TutorialEventEnum.BALL_BELOW_CIRCLE:
                if (CurrentTutorialState == TutorialState.B5)
                {
                    CurrentTutorialState = TutorialState.B6;
                    BringItemsIntoFocus(null, focusItemsB6);
                }
                else if (CurrentTutorialState == TutorialState.A3)
                {
                    CurrentTutorialState = TutorialState.A4;
                    BringItemsIntoFocus(null, focusItemsA4);
                }
                break;
            case TutorialEventEnum.ATTACK_DIALOG_SHOWN:
                if (CurrentTutorialState == TutorialState.C1)
                {
                    CurrentTutorialState = TutorialState.C2;
                    BringItemsIntoFocus(focusItemsC1, focusItemsC2);
                }
                break;
            // When the ball reaches the top in A2 or B4, time is frozen and the state advances.
            // Focus is cleared without new items, four jacks are required and the throw is
            // disabled. A further top in B5 only refreezes time and resets the count.
            case TutorialEventEnum.BALL_REACHED_TOP:
                if (CurrentTutorialState == TutorialState.A2)
                {
                    TimeUtils.AdjustTimeScale(0.0f);
                    CurrentTutorialState = TutorialState.A3;
                    BringItemsIntoFocus(focusItemsA2, null);
                    JacksToCollect = 4;
                    DisableThrow();
                }
                else if (CurrentTutorialState == TutorialState.B4)
                {
                    TimeUtils.AdjustTimeScale(0.0f);
                    CurrentTutorialState = TutorialState.B5;
                    BringItemsIntoFocus(focusItemsB4, null);
                    JacksToCollect = 4;
                    DisableThrow();
                }
                else if (CurrentTutorialState == TutorialState.B5)
                {
                    TimeUtils.AdjustTimeScale(0.0f);
                    JacksToCollect = 4;
                }
                break;
            case TutorialEventEnum.JACK_COLLECTED:
                // Jacks count down only in A3 or B5. At zero time resumes and the ball can move
                // only along Y and cannot rotate about Y. Further jacks push the count below zero
                // with no effect.
                if (CurrentTutorialState == TutorialState.A3 || CurrentTutorialState == TutorialState.B5)
                {
                    JacksToCollect--;
                    if (JacksToCollect == 0)
                    {
                        TimeUtils.AdjustTimeScale(1.0f);

                        Level.getInstance().ball.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
                    }
                }
                break;
            case TutorialEventEnum.THROW_ABOUT_TO_BEGIN:
                if (CurrentTutorialState == TutorialState.B6)
                {
                    CurrentTutorialState = TutorialState.C1;
                    BringItemsIntoFocus(focusItemsB6, focusItemsC1);
                }
                break;
            case TutorialEventEnum.ATTACK_MODIFIER_SELECTED:
                if (CurrentTutorialState == TutorialState.C2)
                {
                    CurrentTutorialState = TutorialState.C3;
                    BringItemsIntoFocus(focusItemsC2, focusItemsC3);
                }
                break;
            // C1 goes to C2 when the attack dialog shows, and C2 to C3 when a modifier is chosen.
            // C3 ends here, when the attack dialog finishes, and marks the tutorial completed in
            // settings.
            case TutorialEventEnum.ATTACK_DIALOG_FINISHED:
                if (CurrentTutorialState == TutorialState.C3)
                {
                    SettingsHelper.TutorialCompleted = true;
                    CurrentTutorialState = TutorialState.TUTORIAL_DONE;
                }
                break;
        }
    }


    /// <summary>
    /// Shows the retry step with the failure text, and in B5 the jack count restarts at four.
    /// </summary>
    public void ThrowFailed(Level.FailReason reason, string description)
    {
        c1b.ShowWithError(reason, description);
        if (CurrentTutorialState == TutorialState.B5)
        {
             JacksToCollect = 4;
        }
    }
}
