using UnityEngine;

/// <summary>
/// Gives the menu's state machine the swipe detector and the four arrows that show a swipe's
/// progress.
/// </summary>
public class DinoTrekMobileGUIManager : MonoBehaviour {
    public static DinoTrekMobileGUIManager instance { get; private set; }

    public GUISwipe swipeDetection;

    public SwipeArrow swipeUp1;
    public SwipeArrow swipeDown2;
    public SwipeArrow swipeUp2;
    public SwipeArrow swipeDown3;

    void Awake() {
        instance = this;
    }

    public void ResetAllArrows() {
        swipeUp1.NormalizedY = 0;
        swipeDown2.NormalizedY = 0;
        swipeUp2.NormalizedY = 0;
        swipeDown3.NormalizedY = 0;
    }
}
