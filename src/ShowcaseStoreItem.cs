/*
 * Plays a store item's close-up preview as a chain of tweens linked through onFinished callbacks,
 * and spins the item while it is shown. StartShowcase reads the chosen item from the parent cell,
 * sets whether Buy or Ok appears and reports the preview. It then links the item's move to the
 * background tween and the spin, and the background to the lights and buttons; a back button click
 * calls CloseShowcase. CloseShowcase unlinks those steps and links a reverse run, which ends in
 * the store's callback and ClearEventDelegates. Start must run before StartShowcase, because the
 * saved rotation comes from the cached transform.
 */
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservices.Store;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Achievements;
using System.Collections.Generic;
using System;

public class ShowcaseStoreItem : MonoBehaviour
{
    // inspector vars
    public Vector3 showcaseLocation = new Vector3(0, 0, -1.2f);
    public GameObject showcaseItem;
    public GameObject showcaseBackground;
    public GameObject clickInterceptor;
    public GameObject containerBuyOk;
    public GameObject buttonBuy;
    public GameObject buttonOk;
    public GameObject buttonBack;
    public MenuStore menuStore;
    public GameObject fingerGestures;
    /// <summary>
    /// Switched on together after the background arrives, and off together when the back button's
    /// reverse tween ends.
    /// </summary>
    public GameObject[] Spotlights;

    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>
    /// Turns per second on each axis. StartShowcase replaces it per item type; 0.1 on one axis
    /// gives 0.1 times 360 = 36 degrees a second.
    /// </summary>
    public Vector3 rotationsPerSecond = new Vector3(0, 0, .1f);

    private Rigidbody mRb;
    private Transform mTrans;
    /// <summary>
    /// mShouldRotate spins the item while it is shown; mRotateBackToStart keeps it turning after
    /// close until it reaches a resting angle.
    /// </summary>
    private bool mShouldRotate;
    private bool mRotateBackToStart;

    void Start()
    {
        mTrans = transform;
        mRb = rigidbody;
    }

    /// <summary>
    /// Kept in fields because removing a callback later needs the same object that was added.
    /// </summary>
    private EventDelegate eventShowcaseBackground;
    private EventDelegate eventShowcaseItemRotation;
    private EventDelegate eventLights;
    private EventDelegate eventButtonBuyOk;
    private EventDelegate eventButtonBack;
    private EventDelegate eventButtonCloseShowcase;
    private EventDelegate eventShowcaseItemReturn;
    private EventDelegate eventClearEventDelegates;
    private EventDelegate eventBuyOkAnimationDone;

    /// <summary>
    /// Rotation saved at StartShowcase and compared against while turning back.
    /// </summary>
    Quaternion OriginalRotation;
    WebStoreOption.StoreItemType ItemType;

    public void StartShowcase()
    {
        // Any exception, such as from an unassigned field, is ignored so the showcase still opens.
        try
        {
            fingerGestures.SetActive(false);
        }
        catch (System.Exception) { }

        OriginalRotation = mTrans.rotation;

        try 
        {
            // A parent without CellJackBall throws here, and the method returns before any
            // buttons, tweens or analytics are touched.
            MenuStore.sSelectedItem = transform.parent.gameObject.GetComponent<CellJackBall>().StoreItem;
        }
        catch (System.Exception)
        {
            return;
        }

        WebStoreOption selectedOption = MenuStore.GetCurrentStoreOption();
        if (selectedOption != null)
        {
            ItemType = selectedOption.ItemType;

            //Select Logic
            if (selectedOption.Selected)
            {
                // An already selected item shows neither button, an owned or free coin item shows
                // Ok, and every other item shows Buy.
                containerBuyOk.SetActive(false);
            }
            else if (selectedOption.Owned || (selectedOption.UnlockableViaCoins && selectedOption.Cost == 0))
            {
                containerBuyOk.SetActive(true);
                buttonBuy.SetActive(false);
                buttonOk.SetActive(true);
            }
            else if (selectedOption.UnlockableViaCoins)
            {
                containerBuyOk.SetActive(true);
                buttonBuy.SetActive(true);
                buttonOk.SetActive(false);
            }
            else 
            {
                containerBuyOk.SetActive(true);
                buttonBuy.SetActive(true);
                buttonOk.SetActive(false);
            }

            // Analytics section
            Analytics.ActionType actionType = Analytics.ActionType.BALL;
            // Each type sets its own spin axis: balls turn on Y, jacks on Z, and bundles and coins
            // not at all; any other type keeps the previous value. Only balls and jacks count
            // toward the preview achievement.
            switch (selectedOption.ItemType)
            {
                case WebStoreOption.StoreItemType.BALL:
                    actionType = Analytics.ActionType.BALL;
                    AchievementManagerClient.Instance().ItemPreviewed(AchievementCategory.Extras.PreviewItemTypeYXTimes.BALL);
                    rotationsPerSecond = new Vector3(0, .1f, 0);
                    break;
                case WebStoreOption.StoreItemType.JACK:
                    actionType = Analytics.ActionType.JACK;
                    AchievementManagerClient.Instance().ItemPreviewed(AchievementCategory.Extras.PreviewItemTypeYXTimes.JACK);
                    rotationsPerSecond = new Vector3(0, 0, .1f);
                    break;
                case WebStoreOption.StoreItemType.MODIFIER_BUNDLE:
                    actionType = Analytics.ActionType.BUNDLE;
                    rotationsPerSecond = new Vector3(0, 0, 0);
                    break;
                case WebStoreOption.StoreItemType.COINS:
                    actionType = Analytics.ActionType.COIN;
                    rotationsPerSecond = new Vector3(0, 0, 0);
                    break;
                default:
                    break;
            }
            Analytics.RegisterEvent(Analytics.CategoryType.STORE_INQUERY, actionType, selectedOption.StoreItemId + "", 0);
         
        }
        
        // build all event delegates
        TweenPosition tweenPosition = showcaseItem.GetComponent<TweenPosition>();
        TweenPosition tweenBackground = showcaseBackground.GetComponent<TweenPosition>();
        TweenPosition tweenButtonBack = buttonBack.GetComponent<TweenPosition>();
        TweenPosition tweenContainerBuyOk = containerBuyOk.GetComponent<TweenPosition>();
        ShowcaseStoreItem scriptShowcaseStoreItem = showcaseItem.GetComponent<ShowcaseStoreItem>();
        UIButton buttonOfButtonBack = buttonBack.GetComponent<UIButton>();

        // Converts the world-space target into the item's parent space before it becomes the
        // tween's end point.
        Vector3 locationInParentSpace = tweenPosition.transform.parent.InverseTransformPoint(showcaseLocation);
     
        tweenPosition.to = locationInParentSpace;     
        // Each callback is named by passing the method to GetMethodName, so renaming the target
        // method changes the string with it.
        eventShowcaseBackground = new EventDelegate(tweenBackground, GetMethodName(tweenBackground.PlayForward));
        eventShowcaseItemRotation = new EventDelegate(scriptShowcaseStoreItem, GetMethodName(scriptShowcaseStoreItem.StartRotation));
        eventLights = new EventDelegate(scriptShowcaseStoreItem, GetMethodName(scriptShowcaseStoreItem.EnableLights));
        eventButtonBuyOk = new EventDelegate(tweenContainerBuyOk, GetMethodName(tweenContainerBuyOk.PlayForward));
        eventButtonBack = new EventDelegate(tweenButtonBack, GetMethodName(tweenButtonBack.PlayForward));       
        eventButtonCloseShowcase = new EventDelegate(scriptShowcaseStoreItem, GetMethodName(scriptShowcaseStoreItem.CloseShowcase));

        // add all event delegates
        tweenPosition.onFinished.Add(eventShowcaseBackground);
        tweenPosition.onFinished.Add(eventShowcaseItemRotation);
        tweenBackground.onFinished.Add(eventLights);
        tweenBackground.onFinished.Add(eventButtonBuyOk);
        tweenBackground.onFinished.Add(eventButtonBack);
        buttonOfButtonBack.onClick.Add(eventButtonCloseShowcase);

        // The click interceptor stays on until CloseShowcase turns it off.
        clickInterceptor.SetActive(true);
        tweenPosition.PlayForward();
    }

    public void CloseShowcase()
    {   
        MenuStore.sSelectedItem = null;

        // find all components
        TweenPosition tweenPosition = showcaseItem.GetComponent<TweenPosition>();
        TweenPosition tweenBackground = showcaseBackground.GetComponent<TweenPosition>();
        TweenPosition tweenButtonBack = buttonBack.GetComponent<TweenPosition>();
        TweenPosition tweenContainerBuyOk = containerBuyOk.GetComponent<TweenPosition>();
        ShowcaseStoreItem scriptShowcaseStoreItem = showcaseItem.GetComponent<ShowcaseStoreItem>();
        UIButton buttonOfButtonBack = buttonBack.GetComponent<UIButton>();

        // remove all event delegates
        tweenPosition.onFinished.Remove(eventShowcaseBackground);
        tweenPosition.onFinished.Remove(eventShowcaseItemRotation);
        tweenBackground.onFinished.Remove(eventLights);
        tweenBackground.onFinished.Remove(eventButtonBuyOk);
        tweenBackground.onFinished.Remove(eventButtonBack);
        buttonOfButtonBack.onClick.Remove(eventButtonCloseShowcase);
   
        // build reverse event delegates
        eventLights = new EventDelegate(scriptShowcaseStoreItem, GetMethodName(scriptShowcaseStoreItem.DisableLights));
        eventShowcaseItemRotation = new EventDelegate(scriptShowcaseStoreItem, GetMethodName(scriptShowcaseStoreItem.StopRotation));
        eventShowcaseBackground = new EventDelegate(tweenBackground, GetMethodName(tweenBackground.PlayReverse));
        eventShowcaseItemReturn = new EventDelegate(tweenPosition, GetMethodName(tweenPosition.PlayReverse));
        eventClearEventDelegates = new EventDelegate(scriptShowcaseStoreItem, GetMethodName(scriptShowcaseStoreItem.ClearEventDelegates));
        eventBuyOkAnimationDone = new EventDelegate(menuStore, GetMethodName(menuStore.StoreOkBuyAnimationDone));

        // Reverse chain: when the back button finishes sliding out, the lights go off, the spin
        // stops and the background reverses. The background's end returns the item, and the item's
        // end tells the store and clears these links.
        tweenButtonBack.onFinished.Add(eventLights);
        tweenButtonBack.onFinished.Add(eventShowcaseItemRotation);
        tweenButtonBack.onFinished.Add(eventShowcaseBackground);
        tweenBackground.onFinished.Add(eventShowcaseItemReturn);
        tweenPosition.onFinished.Add(eventBuyOkAnimationDone);
        tweenPosition.onFinished.Add(eventClearEventDelegates);

        clickInterceptor.SetActive(false);
        try
        {
            fingerGestures.SetActive(true);           
        }
        catch (System.Exception) { }

        // Only these two tweens are started directly; the rest of the close follows from the back
        // button's onFinished.
        tweenButtonBack.PlayReverse();
        tweenContainerBuyOk.PlayReverse();
    }

    /// <summary>
    /// Runs from the item tween's onFinished at the end of a close and removes every reverse link,
    /// so those steps do not fire again during the next showcase.
    /// </summary>
    public void ClearEventDelegates()
    {
        // find all components
        TweenPosition tweenPosition = showcaseItem.GetComponent<TweenPosition>();
        TweenPosition tweenBackground = showcaseBackground.GetComponent<TweenPosition>();
        TweenPosition tweenButtonBack = buttonBack.GetComponent<TweenPosition>();

        // remove event delegates
        tweenPosition.onFinished.Remove(eventClearEventDelegates);
        tweenBackground.onFinished.Remove(eventShowcaseItemReturn);
        tweenButtonBack.onFinished.Remove(eventLights);
        tweenButtonBack.onFinished.Remove(eventShowcaseItemRotation);
        tweenButtonBack.onFinished.Remove(eventShowcaseBackground);
        tweenPosition.onFinished.Remove(eventBuyOkAnimationDone);
    }

    /// <summary>
    /// Returns only the method's name; the target object is passed to EventDelegate separately.
    /// </summary>
    string GetMethodName(Action method)
    {
        return method.Method.Name;
    }

    void Update()
    {
        // The spin runs only without a rigidbody; when one is present, the frame falls through to
        // the return branch.
        if (mShouldRotate && mRb == null)
        {
            ApplyDelta(Time.deltaTime);
        }
        else if (mRotateBackToStart){
            RotateToStartPosition(Time.deltaTime);
        }
    }

    public void StartRotation()
    {
        mShouldRotate = true;
        mRotateBackToStart = false;
    }
    
    void StopRotation()
    {
        mShouldRotate = false;
        mRotateBackToStart = true;
    }

    /// <summary>
    /// Keeps turning in the same direction at the spin rate rather than reversing, and stops once
    /// it is near a resting angle.
    /// </summary>
    void RotateToStartPosition(float delta)
    {
        // Apply the delta.
        delta *= 360.0f;
        Quaternion dRot = Quaternion.Euler(rotationsPerSecond * delta);
        if (mRb == null)
        {   
            mTrans.rotation = mTrans.rotation * dRot;
        }
        else
        {
            mRb.MoveRotation(mRb.rotation * dRot);
        }

        // Example: at 0.1 turns a second and 60 frames a second, each step is 0.1 times 360 / 60 =
        // 0.6 degrees. That is smaller than the 1-degree margins, so at that rate the check
        // catches the angle instead of stepping past it.
        float difference = Math.Abs(Quaternion.Angle(mTrans.rotation, OriginalRotation));

        // Only UNKNOWN, BALL and JACK types stop here. Other types keep mRotateBackToStart set.
        if ((ItemType == WebStoreOption.StoreItemType.UNKNOWN || ItemType == WebStoreOption.StoreItemType.BALL || ItemType == WebStoreOption.StoreItemType.JACK)
            && (difference < 1 || difference > 359 || (difference > 179 && difference < 181)))
        {
            mRotateBackToStart = false;
        }
        else if (ItemType == WebStoreOption.StoreItemType.UNKNOWN)
        {
            // UNKNOWN items may also stop near a quarter turn.
            if ((difference > 269 && difference < 271) || (difference > 89 && difference < 91))
            {
                mRotateBackToStart = false;
            }  
        }  
    }

    void ApplyDelta(float delta)
    {
        // Apply the delta.
        delta *= 360.0f;
        // Degrees this frame are seconds times 360 times turns per second on each axis. The
        // rigidbody path uses MoveRotation instead of setting the transform.
        Quaternion dRot = Quaternion.Euler(rotationsPerSecond * delta);
        if (mRb == null)
        {
            mTrans.rotation = mTrans.rotation * dRot;
        }
        else
        {
            mRb.MoveRotation(mRb.rotation * dRot);
        }
    }

    void EnableLights()
    {
        // Reached through the showcase's event callbacks rather than called directly.
        for (int i = 0; i < Spotlights.Length; i++)
        {
            Spotlights[i].SetActive(true);
        }
    }
    void DisableLights()
    {
        for (int i = 0; i < Spotlights.Length; i++)
        {
            Spotlights[i].SetActive(false);
        }
    }
}
