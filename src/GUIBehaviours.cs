/*
 * Handlers for UI events: choosing Cardboard mode when fullscreen and Swipe otherwise, toggling
 * this object, and flashing imageToAffect in a chosen color.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIBehaviours : MonoBehaviour {

    public Image imageToAffect;
    public Color[] colorsToUse;

    public void SetToFullscreenMode(bool fullscreen){
        CameraModeManager.CameraMode mode = CameraModeManager.CameraMode.Swipe;//defaults to swipe's pref (1st value).
        if(fullscreen){
            mode = CameraModeManager.CameraMode.Cardboard;//if fullscreen boolean has been selected, use cardboard.
        }
        CameraModeManager.cameraMode = mode;
    }

    public void toggleGameObject(){
        gameObject.SetActive(!gameObject.activeInHierarchy);
    }

    public void SetColor(int index){
        // Cancelling first restarts the 0.25 s timer, so the color reverts to colorsToUse[0] only
        // after the last call; an out-of-range index still schedules that revert.
        CancelInvoke();
        if(index < colorsToUse.Length){
            imageToAffect.color = colorsToUse[index];
        }
        Invoke("timeout",0.25f);
    }

    void timeout(){
            imageToAffect.color = colorsToUse[0];
    }

}
