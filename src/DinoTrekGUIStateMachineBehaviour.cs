/*
 * Copies the animator's "Transition" float into one of four swipe objects on the GUI manager while
 * a page-to-page blend state runs. It resets the manager's arrows whenever a state that carries
 * this behaviour exits. Each blend state serves both directions, so the target is picked from the
 * state's short name hash together with the swipe detector's pending next state.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using PandaCore;
using UnityEngine.EventSystems;

public class DinoTrekGUIStateMachineBehaviour : StateMachineBehaviour
{

    /// <summary>
    /// These hashes must match the animator state names exactly, or no branch in OnStateUpdate ever
    /// matches.
    /// </summary>
    private static int PAGE_1 = Animator.StringToHash("Page1");
    private static int PAGE_1_TO_2 = Animator.StringToHash("Page1->Page2");
    private static int PAGE_2 = Animator.StringToHash("Page2");
    private static int PAGE_2_TO_3 = Animator.StringToHash("Page2->Page3");
    private static int PAGE_3 = Animator.StringToHash("Page3");
    private static int TRANSITION = Animator.StringToHash("Transition");
    
    
    
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

	    // nextState tells the two directions of one blend state apart: PAGE_2 means leaving page 1
	    // upward, PAGE_1 means leaving page 2 downward. Any other value, such as zero once a
	    // transition has finished, writes nothing.
	    if (stateInfo.shortNameHash == PAGE_1_TO_2 && DinoTrekMobileGUIManager.instance.swipeDetection.nextState == PAGE_2) //transitioning from 1 to 2
        {
            DinoTrekMobileGUIManager.instance.swipeUp1.NormalizedY = animator.GetFloat(TRANSITION);
        }else if (stateInfo.shortNameHash == PAGE_1_TO_2 && DinoTrekMobileGUIManager.instance.swipeDetection.nextState == PAGE_1) //transitioning from 2 to 1
        {
            DinoTrekMobileGUIManager.instance.swipeDown2.NormalizedY = animator.GetFloat(TRANSITION);
        }else if (stateInfo.shortNameHash == PAGE_2_TO_3 && DinoTrekMobileGUIManager.instance.swipeDetection.nextState == PAGE_3) //transitioning from 2 to 3
        {
            DinoTrekMobileGUIManager.instance.swipeUp2.NormalizedY = animator.GetFloat(TRANSITION);
        }else if (stateInfo.shortNameHash == PAGE_2_TO_3 && DinoTrekMobileGUIManager.instance.swipeDetection.nextState == PAGE_2) //transitioning from 3 to 2
        {
            DinoTrekMobileGUIManager.instance.swipeDown3.NormalizedY = animator.GetFloat(TRANSITION);
        }

    }
    
    
    /// <summary>
    /// This runs on exit of every state the behaviour is attached to, not only blend states.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        DinoTrekMobileGUIManager.instance.ResetAllArrows();
    }
    
}
