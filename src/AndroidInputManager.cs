/*
 * Toggles a pause state on the Escape key by freezing or restoring Time.timeScale, raising
 * OnPauseToggle and flipping the pause menu. The coroutine then holds delayingInput so that Update
 * starts no second toggle until it is released.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class AndroidInputManager : MonoBehaviour {
    public GameObject pauseMenu;

    private bool timePaused = false;
    private bool delayingInput = false;

    public UnityEvent OnPauseToggle;

	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.Escape) && !delayingInput) {
            delayingInput = true;
            StartCoroutine("pauseToggle");
        }
	}

    IEnumerator pauseToggle()
    {


        timePaused = !timePaused;
        Time.timeScale = (timePaused) ? 0 : 1;
        OnPauseToggle.Invoke();
        // The menu flips from its own active state rather than from timePaused, so the two stay in
        // step only if nothing else shows or hides the menu.
        bool currentState = pauseMenu.activeInHierarchy;

        pauseMenu.SetActive(!currentState);

        // Escape is ignored for 10 frames after each toggle, and until it is released.
        int tmpFrameCount = 10;

        while(tmpFrameCount > 0 || Input.GetKey(KeyCode.Escape))
        {
            tmpFrameCount--;
            // WaitForEndOfFrame is not scaled by Time.timeScale, so this wait still advances while
            // the game is paused at 0.
            yield return new WaitForEndOfFrame();
        }

        delayingInput = false;

    }
}
