/*
 * Fades a splash image from white to transparent on start and lets the player choose swipe or
 * Cardboard mode. The choice is stored in the static CameraModeManager.cameraMode, which later
 * scenes read, before the main menu loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartGUIManager : MonoBehaviour {

    public Image splashScreenImage;
    /// <summary>
    /// The lower bound keeps the per-frame division in the fade above zero.
    /// </summary>
    [Range(0.00001f, 5.0f)]
    public float fadeOutLength = 1.0f;

    const string LEVEL_TO_LOAD = "MainMenu";

    Color transparent = new Color(1, 1, 1, 0);

    void Awake() {
        StartCoroutine(SplashScreenFadeOutRoutine());
    }

    public void OnFullScreenButtonClicked() {
        CameraModeManager.cameraMode = CameraModeManager.CameraMode.Swipe;
        Application.LoadLevel(LEVEL_TO_LOAD);
    }

    public void OnVRButtonClicked() {
        CameraModeManager.cameraMode = CameraModeManager.CameraMode.Cardboard;
        Application.LoadLevel(LEVEL_TO_LOAD);
    }

    IEnumerator SplashScreenFadeOutRoutine() {
        splashScreenImage.gameObject.SetActive(true);
        float lerpHelper = 0.0f;

        // Progress grows by frame time over fadeOutLength, so a 1-second fade at 60 fps takes
        // about 60 frames. Color.Lerp clamps values past 1, so the image ends fully transparent.
        while (lerpHelper < 1.0f) {
            lerpHelper += Time.deltaTime / fadeOutLength;
            splashScreenImage.color = Color.Lerp(Color.white, transparent, lerpHelper);
            yield return null;
        }

        splashScreenImage.gameObject.SetActive(false);
    }

}
