/*
 * Turns one vertical touch drag into scrubbing of an Animator float across three stacked pages,
 * then animates that float to an end when the finger lifts. OnInitializePotentialDrag records the
 * single pointer, and OnBeginDrag fixes the direction and a drag range one screen height long,
 * then cross-fades into the matching blend state. OnDrag writes NormalizedY to the animator and
 * jumps between blend states past either end. OnPointerUp starts an ease forward or a snap back.
 * homeState and nextState are shared with those coroutines, which clear them to zero, and
 * pauseRoutine holds a running coroutine while a finger is down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using PandaCore;
using UnityEngine.EventSystems;

public class GUISwipe : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
{
	public Animator animatorRef;
	public AnimationCurve nextStateTransitionCurve;
	public string parameterName;

	/// <summary>
	/// OnDrag scales deltaY by Screen.height / referenceResolutionY, so on a 1104-pixel-tall screen
	/// a 20-pixel step becomes 10.
	/// </summary>
	public float referenceResolutionY = 2208;
	/// <summary>
	/// The coroutines advance lerpValue by Time.deltaTime / snapSeconds, so a value of 1 makes a
	/// release animation last about one second.
	/// </summary>
	public float snapSeconds = 1;

	private float lastMousePositionY;
	private float dragStartY;
	private float referenceEndY;
	private float lastY;
	private float deltaY;

    private static int PAGE_1 = Animator.StringToHash("Page1");
    private static int PAGE_1_TO_2 = Animator.StringToHash("Page1->Page2");
    private static int PAGE_2 = Animator.StringToHash("Page2");
    private static int PAGE_2_TO_3 = Animator.StringToHash("Page2->Page3");
    private static int PAGE_3 = Animator.StringToHash("Page3");

    private bool isSwipingUp;

    /// <summary>
    /// Holds the progress reached at release, which the coroutines refresh every frame, so a new
    /// touch mid-animation can rebuild the drag range from the current blend position.
    /// </summary>
    private float releasedNormalizedY;

    /// <summary>
    /// Zero means no page move is pending; OnPointerUp only snaps back when this is non-zero.
    /// </summary>
    public int homeState {
        get;
        private set;
    }
    public int nextState {
        get;
        private set;
       }

    private bool pauseRoutine;

	private float InputY {
		get {
            // This always reads touch 0 rather than the event's pointer, so all drag maths follows
            // the first finger.
            return Input.GetTouch(0).position.y;
		}
	}

	public float NormalizedY {
		get {
            // Example, swiping up on a 1920-pixel screen: dragStartY 500 and referenceEndY 2420
            // with the finger at 980 give 0.25. Swiping down, referenceEndY is -1420 and the
            // finger at 20 also gives 0.25, which is returned as 0.75, so downward drags run from
            // 1 toward 0.
            float normalizedValue = ((InputY - dragStartY) / (referenceEndY - dragStartY));
            return isSwipingUp ? normalizedValue : 1 - normalizedValue;
		}
	}

	private float ScreenNormalizedY {
		get {
			return InputY / Screen.height;
		}
	}

    public bool OnPage1 { get { return animatorRef.GetCurrentAnimatorStateInfo(0).shortNameHash == PAGE_1; } }
    public bool OnPage2 { get { return animatorRef.GetCurrentAnimatorStateInfo(0).shortNameHash == PAGE_2; } }
    public bool OnPage3 { get { return animatorRef.GetCurrentAnimatorStateInfo(0).shortNameHash == PAGE_3; } }
    private bool OnPage1To2 { get { return animatorRef.GetCurrentAnimatorStateInfo(0).shortNameHash == PAGE_1_TO_2; } }
    private bool OnPage2To3 { get { return animatorRef.GetCurrentAnimatorStateInfo(0).shortNameHash == PAGE_2_TO_3; } }
    private bool OnSinglePage { get { return OnPage1 || OnPage2 || OnPage3; } }
	private int currentPointerID;

	void Update()
	{
		// Eight or more simultaneous touches fire the "Page1Debug" trigger on every frame while
		// they last.
		if (Input.touchCount > 7){
			animatorRef.SetTrigger("Page1Debug");
		}
	}

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		// With more than one finger down, currentPointerID keeps its old value and neither the
		// press position nor pauseRoutine is set.
		if (Input.touchCount == 1) {
			currentPointerID = eventData.pointerId;
		} else {
			return;
		}

		lastMousePositionY = InputY;
		pauseRoutine = true;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
        if (eventData.pointerId != currentPointerID) {
            return;
        }

        // Stops a running ease or snap so it no longer writes the parameter the finger now drives.
        StopAllCoroutines();
        // The first step of the flick is measured from here.
        lastY = InputY;

        // Mid-transition, the range is rebuilt so NormalizedY at this finger equals
        // releasedNormalizedY. For example, swiping up with 0.4, a 1000-pixel screen and the
        // finger at 600 gives a start of 200 and an end of 1200, which yields (600-200)/1000 =
        // 0.4.
        if (OnSinglePage) {
			InitializeDrag();
        }else if (isSwipingUp) { //already transitioning and upward
            referenceEndY = InputY + Screen.height * (1 - releasedNormalizedY);
            dragStartY = InputY - Screen.height * releasedNormalizedY;
        } else if (!isSwipingUp) { //already transitioning and downward
            dragStartY = InputY + Screen.height * (1 - releasedNormalizedY);
            referenceEndY = InputY - Screen.height * releasedNormalizedY;
        }
        
        //needs to be called after InitializeDrag
        if (OnPage1 && isSwipingUp)
        {
            // Page 1 swiping down and page 3 swiping up match no branch, so nothing cross-fades
            // and homeState and nextState keep their values.
            homeState = PAGE_1;
            animatorRef.CrossFade (PAGE_1_TO_2, 0.1f); //ease into next state
            nextState = PAGE_2;

        } else if (OnPage2 && !isSwipingUp)
        {
            homeState = PAGE_2;
            animatorRef.CrossFade(PAGE_1_TO_2, 0.1f); //ease into next state
            nextState = PAGE_1;
        } else if (OnPage2 && isSwipingUp)
        {
            homeState = PAGE_2;
            animatorRef.CrossFade(PAGE_2_TO_3, 0.1f); //ease into next state
            nextState = PAGE_3;
        } else if (OnPage3 && !isSwipingUp)
        {
            homeState = PAGE_3;
            animatorRef.CrossFade(PAGE_2_TO_3, 0.1f); //ease into next state
            nextState = PAGE_2;
        }

    }

	public void OnDrag (PointerEventData eventData)
	{
        if (eventData.pointerId != currentPointerID) {
            return;
        }

        UpdateAnimator();

        // Past the top of Page1->Page2, the range restarts at the finger and playback jumps
        // straight to Page2->Page3 near 0. The next branch mirrors this below 0 of Page2->Page3.
        if (OnPage1To2 && NormalizedY > 1)
		{
            isSwipingUp = true;
            dragStartY = InputY;
            referenceEndY = dragStartY + Screen.height;
            nextState = PAGE_3;
            homeState = PAGE_2;
            UpdateAnimator();
            animatorRef.Play(PAGE_2_TO_3);
            
        }
		else if (OnPage2To3 && NormalizedY < 0)
		{
            isSwipingUp = false;
            dragStartY = InputY;
            referenceEndY = dragStartY - Screen.height;
            nextState = PAGE_1;
            homeState = PAGE_2;
            UpdateAnimator();
            animatorRef.Play(PAGE_1_TO_2);

		}
		// deltaY is positive when the finger moved down since the last drag event; OnPointerUp
		// reads it for flick detection.
		deltaY = lastY - InputY;
		deltaY = deltaY / referenceResolutionY * Screen.height;
		lastY = InputY;
	}

	public void OnPointerDown(PointerEventData eventData){

	}

	public void OnPointerUp (PointerEventData eventData)
	{

		if (eventData.pointerId != currentPointerID) {
			return;
		}

		pauseRoutine = false;

        releasedNormalizedY = NormalizedY;
        
		// A move commits when released in the top 30% of the screen going up (bottom 30% going
		// down), past halfway, or after a last step over 10 scaled pixels in the swipe direction.
		bool validTap = (ScreenNormalizedY > 0.7f && isSwipingUp) || (ScreenNormalizedY < 0.3f && !isSwipingUp);
		bool validSwipe = ((NormalizedY > 0.5f && isSwipingUp) || (NormalizedY < 0.5f && !isSwipingUp));
        bool validFlick = isSwipingUp ? (deltaY < -10) : (deltaY > 10);

		if (nextState != 0 && (validTap || validSwipe || validFlick))
        {
            StartCoroutine(EaseToNextState());
		}
		else if (homeState != 0)
		{
			StartCoroutine(ReturnToOriginalPositionRoutine());
		}
		// Cleared so a later release without a drag cannot count as a flick.
		deltaY = 0;
	}

    private void InitializeDrag()
    {
        // Screen y grows upward, so a finger that rose between press and drag start means swiping
        // up.
        isSwipingUp = (lastMousePositionY - InputY) < 0;
        dragStartY = InputY;
        referenceEndY = isSwipingUp ? dragStartY + Screen.height : dragStartY - Screen.height;
    }

	private void UpdateAnimator()
	{
        animatorRef.SetFloat(parameterName, NormalizedY);
	}

	private bool Touchdown
	{
		get
		{
			return Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began);
		}
	}
	
    IEnumerator ReturnToOriginalPositionRoutine()
    {
        float destination;

        // The snap-back target is the end the drag started from: 0 for upward drags and 1 for
        // downward ones.
        if (isSwipingUp) {
            destination = 0;
        }
        else { 
            destination = 1;
        }

        float start = NormalizedY;
        float lerpValue = 0;
        // While paused, lerpValue does not advance, so the animation resumes where it stopped.
        while (lerpValue < 1) {
            while (pauseRoutine) {
                yield return null;
            }
            lerpValue += Time.deltaTime / snapSeconds;
            animatorRef.SetFloat(parameterName, Mathf.Lerp(start, destination, nextStateTransitionCurve.Evaluate(lerpValue)));
            releasedNormalizedY = animatorRef.GetFloat(parameterName);
            yield return null;
        }

        // Landing on homeState and clearing both states marks the gesture as finished.
        animatorRef.CrossFade(homeState, 0.01f);
        homeState = 0;
        nextState = 0;
    }


	IEnumerator EaseToNextState()
	{
        float destination;

        // The ease-forward target is the far end of the drag range, mirroring the snap-back
        // choice.
        if (isSwipingUp) {
            destination = 1; 
        }
        else { 
            destination = 0;
        }
        
		float lerpValue = 0;
        float start = NormalizedY;
        while (lerpValue < 1)
        {
            while (pauseRoutine)
            {
                yield return null;
            }
            lerpValue += Time.deltaTime / snapSeconds;
            animatorRef.SetFloat(parameterName, Mathf.Lerp(start, destination, nextStateTransitionCurve.Evaluate(lerpValue)));
            releasedNormalizedY = animatorRef.GetFloat(parameterName);
            yield return null;
        }

        // Once the float reaches its end, the animator cross-fades to the page this gesture aimed
        // for.
        animatorRef.CrossFade(nextState, 0.01f);
        nextState = 0;
        homeState = 0;
    }
}
