/*
 * Plays every UITweener on this object forward whenever the object is enabled.
 * DisableObjectWithAnimation starts them in reverse and deactivates the object once the first
 * tweener reports finishing. Each coroutine waits one fixed update before it touches the tweeners,
 * and OnDisable rewinds all of them so the next enable starts from the beginning. The finish
 * callback lives in one field and is hooked only to the component GetComponent returns.
 * AnimationDone unhooks it, clears the field and sets the tweeners forward before the object is
 * switched off.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof ( UITweener ) )]
public class AutoTweenScript : MonoBehaviour {

    void OnEnable() {
        StartCoroutine( AnimateOn() );
    }

    void OnDisable() {
        UITweener[] tweeners = GetComponents<UITweener>();
        for ( int i = 0; i < tweeners.Length; i++ ) {
            tweeners[i].ResetToBeginning();
        }
    }

    IEnumerator AnimateOn() {
        yield return new WaitForFixedUpdate();
        foreach(UITweener tweener in GetComponents<UITweener>() )
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    public void DisableObjectWithAnimation() {
        if ( enabled && gameObject.activeInHierarchy ) {
            StartCoroutine( AnimateOff() );
        }
    }

    IEnumerator AnimateOff() {
        yield return new WaitForFixedUpdate();
        foreach(UITweener tweener in GetComponents<UITweener>() )
        {
            tweener.PlayReverse();
            tweener.ResetToBeginning();
            if(AnimationDoneDelegate == null)
            {
                AnimationDoneDelegate = new EventDelegate( AnimationDone );
                GetComponent<UITweener>().AddOnFinished( AnimationDoneDelegate );
            }
        }
    }
    
    private EventDelegate AnimationDoneDelegate;
    private void AnimationDone()
    {
        foreach(UITweener tweener in GetComponents<UITweener>() )
        {
            if(AnimationDoneDelegate != null)
            {
                tweener.RemoveOnFinished( AnimationDoneDelegate );
                AnimationDoneDelegate = null;
            }
            tweener.PlayForward();
        }
        gameObject.SetActive( false );
    }
}
