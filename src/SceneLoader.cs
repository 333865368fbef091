/*
 * Acts as a timed loading screen. Start sets up the Cardboard rig for the saved camera mode,
 * applies the stored stereo strength and fades in the music and the HUD. A coroutine then waits
 * and loads the scene named by level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SceneLoader : MonoBehaviour {
    public string level;
    public Cardboard cardboardComponent;
    public Camera mainCardboardCamera;
    public Camera flareRenderer;
    public AudioClip music;
    public HUDManager hudManager;
    public Text loadingText;

    void Start () {

        switch (CameraModeManager.cameraMode) {
            case CameraModeManager.CameraMode.Swipe:
            // Unrecognised modes fall through to the swipe setup along with Swipe.
            default:
                SetupSwipeCamera();
                loadingText.transform.localScale = hudManager.fullScreenPostGameLocation.localScale;
                break;
            case CameraModeManager.CameraMode.Cardboard:
                SetupCardboardCamera();
                loadingText.transform.localScale = hudManager.VRPostGameLocation.localScale;
                break;
        }

        // -1 is treated as a sentinel and maps to a stereo multiplier of 0.
        if(CameraModeManager.stereoEffect != -1.0f)
        {
            mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier = CameraModeManager.stereoEffect;
        }
        else
        {
            mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier = 0.0f;
        }

        AudioManager.instance.fadeTo(music, "bg", 1, 1, false, null);
        hudManager.fadeInFromBlack();
        StartCoroutine(LoadSequence());
    }

    IEnumerator LoadSequence()
    {
        // Six seconds of loading screen plus one second for the fade to black means the new level
        // starts seven seconds after Start.
        yield return new WaitForSeconds(6);
        hudManager.fadeToBlack();
        yield return new WaitForSeconds(1);
        Application.LoadLevel(level);
    }	

    private void SetupCardboardCamera()
    {
        cardboardComponent.VRModeEnabled = true;
        mainCardboardCamera.fieldOfView = 100;
        flareRenderer.enabled = false;
    }

    private void SetupSwipeCamera()
    {
        cardboardComponent.VRModeEnabled = false;
        mainCardboardCamera.fieldOfView = 75;
        flareRenderer.enabled = true;
    }	
}
