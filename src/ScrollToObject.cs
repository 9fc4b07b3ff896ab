/*
 * Tab component that scrolls a shared scroll view to this tab's page and turns left/right swipes
 * into clicks on the neighbouring tab. CurrentPageIndex and lastHandledSwipeStartTime are static,
 * so every instance sees the same current page. A swipe that every instance receives is therefore
 * handled by at most one tab.
 */
using UnityEngine;

public class ScrollToObject : MonoBehaviour {
	
	public SwipeRecognizer swipeRecognizer;

	public UIScrollView TargetScrollView;
	private static int CurrentPageIndex = 0;
	public int MyTabIndex;
	public GameObject[] ScrollObjects;
	
	private static float lastHandledSwipeStartTime = 0;

	// Use this for initialization
	void Start () {
		if (swipeRecognizer != null)
			this.swipeRecognizer.OnGesture += OnSwipe;
	}
	
	private void OnDestroy()
	{
		if (swipeRecognizer != null)
			this.swipeRecognizer.OnGesture -= OnSwipe;
	}
	
	public void OnTabPress()
	{
		if( UIToggle.current.value == true )
		{
			ScrollToIndex( this.MyTabIndex );
		}
	}
	
	public void OnSwipe( SwipeGesture gesture )
	{
		FingerGestures.SwipeDirection direction = gesture.Direction;
		switch( direction )
		{
		case FingerGestures.SwipeDirection.Right:
			// A right swipe is taken by the tab just before the current page, a left swipe by the
			// tab just after. Comparing StartTime with the shared last value stops the same swipe
			// from being handled twice.
			if( this.MyTabIndex == ScrollToObject.CurrentPageIndex - 1 && gesture.StartTime != lastHandledSwipeStartTime )
			{
				lastHandledSwipeStartTime = gesture.StartTime;
				transform.GetComponent<UIToggle>().SendMessage( "OnClick" );
			}
			break;
		case FingerGestures.SwipeDirection.Left:
			if( this.MyTabIndex == ScrollToObject.CurrentPageIndex + 1 && gesture.StartTime != lastHandledSwipeStartTime )
			{
				lastHandledSwipeStartTime = gesture.StartTime;
				transform.GetComponent<UIToggle>().SendMessage( "OnClick" );
			}
			break;
		}
	}
	
	private void ScrollToIndex( int targetIndex )
	{
		// The target's world position is turned into the scroll view's local space, and y is
		// replaced by the scroll view's own y. SpringPanel then moves toward the negated point at
		// strength 8, bringing the object to the view's origin.
		Vector3 target = TargetScrollView.transform.worldToLocalMatrix.MultiplyPoint3x4( this.ScrollObjects[ targetIndex ].transform.position );
		target.y = TargetScrollView.transform.position.y;
		SpringPanel.Begin( TargetScrollView.gameObject, -target, 8f );
		
		ScrollToObject.CurrentPageIndex = targetIndex;
	}
}
